using System;
using System.Collections.Generic;
using UnityEngine;
using Delegates;

using EnhancedUI.EnhancedScroller;

/// <summary>
/// Controla a listagem dos jogadores de uma liga
/// </summary>
public class ListaGoleadoresController : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Altura da célula
    /// </summary>
    public float cellSize = 262.0f;
    public EnhancedScroller targetScroller;

    private ObjetoGoleadorView _myGoleadorPrefab;
    private List<ObjetoGoleadorData> _myList;
	private TwoIntDelegate _myOnClick;

	/// <summary>
	/// Keeps a reference to the list, not a copy. Changes made by the caller show up at the next
	/// ReloadData.
	/// </summary>
	public void Initialize(ObjetoGoleadorView goleadorPrefab, List<ObjetoGoleadorData> lista, TwoIntDelegate onClick){
		_myGoleadorPrefab = goleadorPrefab;
		_myList = lista;
		_myOnClick = onClick;


        // The delegate must be assigned before ReloadData, because the scroller asks it for the
        // counts.
        targetScroller.Delegate = this;
        targetScroller.ReloadData();
	}

    #region IEnhancedScrollerDelegate implementation
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Throws if Initialize has not been called yet.
        return _myList.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return cellSize;
    }

    /// <summary>
    /// Cells are reused by the scroller, so SetData must overwrite every field each time.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cellView = scroller.GetCellView(_myGoleadorPrefab) as ObjetoGoleadorView;

        // pass the data to our cell's view which will update its UI
        cellView.SetData(_myList[dataIndex], _myOnClick);

        // return the cell to the scroller
        return cellView;
    }
    #endregion
}
