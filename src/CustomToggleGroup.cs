/*
 * Shows one object of toggleList at a time. Initialize stores the callback and shows only
 * firstIndexAtive, and PressButton switches the shown object and reports the new index.
 */
using UnityEngine;

public class CustomToggleGroup : MonoBehaviour {

	public int firstIndexAtive = 0;

	public GameObject[] toggleList;

	private Delegates.IntDelegate _myOnPressButton;

	public void Initialize(Delegates.IntDelegate onPressButton){

		_myOnPressButton = onPressButton;

		for(int i = 0; i < toggleList.Length; i++){
			if(i == firstIndexAtive){
				toggleList[i].SetActive(true);
			}else{
				toggleList[i].SetActive(false);
			}
		}
	}

	public void PressButton(int index){

		for(int i = 0; i < toggleList.Length; i++){
			if(toggleList[i].activeSelf){
				// Pressing the index that is already shown returns early and does not invoke the
				// callback.
				if(i == index)
					return;
				
				toggleList[i].SetActive(false);
			}
		}

		toggleList[index].SetActive(true);

		if(_myOnPressButton != null)
			_myOnPressButton(index);
	}
}
