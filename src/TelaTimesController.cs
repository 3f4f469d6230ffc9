/*
 * Fetches the user's teams into a fresh StaticData.listaTimes and then shows them in
 * ListaTimesController in plain list mode, with no callback.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class TelaTimesController : MonoBehaviour
{
	public GameObject rootCanvas
	{
		get
		{
			return transform .root.gameObject;
		}
	}
	
	public ListaTimesController listaTimesController;

	public void Initialize ()
	{
		// A new list is made on every call, so reopening the screen fetches the teams again.
		AppData.StaticData.listaTimes = new List<ObjetoTimeData>();

		WebserviceController.instance.pegarTimes (() =>
		                                        {
			listaTimesController .Initialize (AppData.StaticData.listaTimes, false);
		});
	}
}
