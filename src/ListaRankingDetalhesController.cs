using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of per-match ranking details, with an optional callback when the view reaches the end.
/// </summary>
public class ListaRankingDetalhesController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller targetScroller;

    private Delegates.EmptyDelegate _myOnEndOfList;

    public ObjetoRankingDetalhesView _myPrefab;
    private List<ObjetoRankingDetalhesData> _myList;

    #region Métodos
    public void Initialize(Delegates.EmptyDelegate onEndOfList, List<ObjetoRankingDetalhesData> lista, bool resetList = false)
    {
        _myOnEndOfList = onEndOfList;
        _myList = lista;
        
        // Starting at -1 means no position is restored when resetList clears the scroller;
        // otherwise the current position is kept.
        float startPos = -1f;
        if (resetList)
            targetScroller.ClearAll();
        else
            startPos = targetScroller.ScrollPosition;

        // The delegate is set before ReloadData so the reload reads from the new list.
        targetScroller.Delegate = this;
        targetScroller.ReloadData();
        if (startPos > 0)
            targetScroller.ScrollPosition = startPos;
    }

    #region IEnhancedScrollerDelegate implementation    
    // Returns the number of cells in the scroller.
    // Each data entry can represent multiple cells in the scroller.
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _myList.Count;
    }

    // Returns the width of each cell.
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every detail cell gets the same fixed size of 200 units.
        return 200;
    }

    // Gets the cell for the specific data index.
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        ObjetoRankingDetalhesView cell = scroller.GetCellView(_myPrefab) as ObjetoRankingDetalhesView;

        // set the data in the cell
        cell.SetData(_myList[dataIndex]);

        // return the cell to the scroller
        return cell;
    }

    public void LimparLista()
    {
        targetScroller.ClearAll();
    }

    /// <summary>
    /// Empties the shared StaticData list rather than _myList, so the reload shows nothing only if
    /// both are the same list.
    /// </summary>
    public void ApagarTodos()
    {
        AppData.StaticData.listaRankingDetalhes.Clear();
        targetScroller.ReloadData();
    }

    // Update is called once per frame
    void Update()
    {
        // With no flag for more pages and no in-flight guard here, the callback fires on every
        // frame while the view is past 95%.
        if (targetScroller.NormalizedScrollPosition >= 0.95f)
        {
            if (_myOnEndOfList != null) _myOnEndOfList();
        }
    }
    #endregion

    #endregion
}
