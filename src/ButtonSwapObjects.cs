/*
 * Keeps two objects in step with the Button on this object. activeObject is shown only while the
 * button is not interactable, and inactiveObject is shown otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSwapObjects : MonoBehaviour {

	public GameObject activeObject;
	public GameObject inactiveObject;

	private Button _myButton;

	/// <summary>
	/// Matches the objects to the button's current state without changing that state.
	/// </summary>
	public void Initialize(){
		if(_myButton == null)
			_myButton = gameObject.GetComponent<Button>();

		if(_myButton.interactable){
			activeObject.SetActive(false);
			inactiveObject.SetActive(true);
		}else{
			activeObject.SetActive(true);
			inactiveObject.SetActive(false);
		}
	}

	/// <summary>
	/// Inverts interactable, then shows the object that matches the new state.
	/// </summary>
	public void Swap(){
		if(_myButton == null)
			_myButton = gameObject.GetComponent<Button>();

		if(_myButton.interactable){
			_myButton.interactable = false;
			activeObject.SetActive(true);
			inactiveObject.SetActive(false);
		}else{
			_myButton.interactable = true;
			activeObject.SetActive(false);
			inactiveObject.SetActive(true);
		}
	}
}
