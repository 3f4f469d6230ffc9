using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

/// <summary>
/// News feed; the tipo of each item picks both the prefab and the row height.
/// </summary>
public class ListaNoticiasPrincipalController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller targetScroller;
	public ObjetoNoticiasView[] prefabNoticias;

	private Delegates.IntDelegate _myOnEndOfList;
	private List<ObjetoNoticiasData> _myList;
	
	public void Initialize ()
	{
		_myList = AppData.StaticData.listaNoticias;
		
		float savedScrollPosition = -1;
		
		savedScrollPosition = targetScroller.ScrollPosition;
		
		targetScroller.Delegate = this;
		
		targetScroller.ClearAll ();
		
		if(savedScrollPosition > 0)
		{
			targetScroller.ScrollPosition = savedScrollPosition;
		}
	}
	
	// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
	public int GetNumberOfCells (EnhancedScroller scroller)
	{
		return _myList.Count;
	}
	
	// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
	// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
	// cell size will be the width.
	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		return calculoTamanho(dataIndex);
	}
	
	private float calculoTamanho (int dataIndex)
	{
		// Types 0, 1 and 4 use the short row, and types 2 and 3 use the tall one.
		if (_myList[dataIndex].tipo < 2 || _myList[dataIndex].tipo == 4)
		{
			return 320f;
		}
		else
		{
			return 387.75f;
		}
	}

	// This returns a cell for a given data index. When called the cell must be instatiated, or recycled in the case of moving back
	// into view, and it must be updated with the proper data for display. A cell index is also given. This is the cell index within
	// the active created cells. This can be useful if you want to do some special coloring effect on odd/even cells.
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// tipo indexes prefabNoticias directly, so the array needs one prefab for each type value,
		// 0 to 4.
		ObjetoNoticiasView cellView = scroller.GetCellView (prefabNoticias[_myList[dataIndex].tipo]) as ObjetoNoticiasView;
		cellView .SetData (_myList[dataIndex]);
		
		return cellView;
	}
	public void LimparLista ()
	{
		targetScroller .ClearAll();
	}

	void Update ()
	{
		if (targetScroller.NormalizedScrollPosition >= 0.95f)
		{
			if (_myOnEndOfList != null)
			_myOnEndOfList .Invoke (AppData.StaticData.listaNoticias.Count / AppData.GameDataConstants.QuantNoticiasPorPagina + 1);
		}
	}
}
