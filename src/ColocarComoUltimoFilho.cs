/*
 * Each time this object is enabled, it is moved last among its siblings.
 */
using UnityEngine;

public class ColocarComoUltimoFilho : MonoBehaviour {

	void OnEnable () {
		transform.SetAsLastSibling();
	}
}
