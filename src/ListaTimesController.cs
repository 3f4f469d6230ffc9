/*
 * Shows a team list passed in by the caller in an EnhancedScroller with fixed-height
 * ObjetoTimeView cells. Initialize stores the list, the ativarTime flag and the optional onTime
 * callback, and every cell receives the same flag and callback. It then binds the delegate, clears
 * the scroller and puts back a positive scroll offset.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ListaTimesController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller targetScroller;
	public ObjetoTimeView prefabTime;

	private Delegates.IntDelegate _myOnTime;
	private bool _myAtivarTime;
	private List<ObjetoTimeData> _myList;

	public void Initialize (List<ObjetoTimeData> lista, bool ativarTime, Delegates.IntDelegate onTime = null)
	{
		_myOnTime = onTime;
		_myAtivarTime = ativarTime;
		// The caller's list is stored by reference and not copied.
		_myList = lista;

		float savedScrollPosition = -1;
		
		savedScrollPosition = targetScroller.ScrollPosition;

		targetScroller.Delegate = this;

		targetScroller.ClearAll ();

		if(savedScrollPosition > 0)
		{
			targetScroller.ScrollPosition = savedScrollPosition;
		}
	}
	
	public int GetNumberOfCells (EnhancedScroller scroller)
	{
		return _myList.Count;
	}

	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		return calculoTamanho(dataIndex);
	}
	
	private float calculoTamanho (int dataIndex)
	{
		// Every row is 204.48 units tall, whatever its index.
		return 204.48f;
	}
	
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		ObjetoTimeView cellView = scroller.GetCellView (prefabTime) as ObjetoTimeView;
		// If onTime is null, ObjetoTimeView falls back to web service calls when a team is chosen.
		cellView .SetData (_myList[dataIndex], _myAtivarTime, _myOnTime);

		return cellView;
	}

	public void LimparLista ()
	{
		targetScroller .ClearAll();
	}
}
