/*
 * Shows a caller-supplied team list as compact ObjetoTimeMiniView rows of one uniform height in an
 * EnhancedScroller. Initialize binds the delegate, clears the scroller and puts back a positive
 * scroll offset. Update asks for the next page when the reader scrolls close to the end.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ListaTimesMiniController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller targetScroller;
	public ObjetoTimeMiniView prefabTime;
	
	private Delegates.IntDelegate _myOnEndOfList;
	private List<ObjetoTimeData> _myList;

	/// <summary>
	/// This is set in the inspector and used for every row, so all rows are the same height.
	/// </summary>
	public float tamanhoPrefab = 200f;
	
	public void Initialize (List<ObjetoTimeData> lista)
	{
		// The list is held by reference, so the caller's later edits show on the next reload.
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
		return tamanhoPrefab;
	}
	
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		ObjetoTimeMiniView cellView = scroller.GetCellView (prefabTime) as ObjetoTimeMiniView;
		cellView .SetData (_myList[dataIndex]);

		return cellView;
	}

	public void LimparLista ()
	{
		targetScroller .ClearAll();
	}

	void Update ()
	{
		// The page number is counted from StaticData.listaTimes and not from _myList, for example
		// 30 teams at 10 per page gives page 4.
		if (targetScroller.NormalizedScrollPosition >= 0.95f)
		{
			if (_myOnEndOfList != null)
			_myOnEndOfList .Invoke (AppData.StaticData.listaTimes.Count / AppData.GameDataConstants.QuantTimesPorPagina + 1);
		}
	}
}
