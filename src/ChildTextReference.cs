/*
 * Holds a Text reference set in the Inspector and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildTextReference : MonoBehaviour {

	public Text textReference;

}
