using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paged ranking list; the prefab and data list are supplied by the caller.
/// </summary>
public class ListaRankingController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller targetScroller;

    private Delegates.EmptyDelegate _myOnEndOfList;

    private EnhancedScrollerCellView _myPrefab;
    private List<ObjetoRankingData> _myList;

    #region Métodos
    public void Initialize(Delegates.EmptyDelegate onEndOfList, EnhancedScrollerCellView prefab, List<ObjetoRankingData> lista, bool resetList = false)
    {
        _myOnEndOfList = onEndOfList;
        _myPrefab = prefab;
        _myList = lista;
        
        // -1 keeps the scroll position from being restored when the list is reset.
        float startPos = -1f;
        if (resetList)
            targetScroller.ClearAll();
        else
            startPos = targetScroller.ScrollPosition;

        // The delegate must be assigned before ReloadData so the new list drives the cell count.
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
        // Every ranking cell gets the same fixed size of 200 units.
        return 200;
    }

    // Gets the cell for the specific data index.
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        ObjetoRankingView cell = scroller.GetCellView(_myPrefab) as ObjetoRankingView;

        // set the data in the cell
        cell.SetData(_myList[dataIndex]);

        // return the cell to the scroller
        return cell;
    }

    public void LimparLista()
    {
        targetScroller.ClearAll();
    }

    // Update is called once per frame
    void Update()
    {
        // While the view is past 95% this fires on every frame, so the callback has to ignore
        // repeated calls itself.
        if (targetScroller.NormalizedScrollPosition >= 0.95f)
        {
            if (_myOnEndOfList != null) _myOnEndOfList();
        }
    }
    #endregion

    #endregion
}
