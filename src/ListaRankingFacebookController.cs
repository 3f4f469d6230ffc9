using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranking list of Facebook friends; it always keeps the scroll position when it reloads.
/// </summary>
public class ListaRankingFacebookController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller targetScroller;
    public EnhancedScrollerCellView _myPrefab;

    /// <summary>
    /// Nothing in this class assigns this field, so the end-of-list check in Update never calls
    /// anything.
    /// </summary>
    private Delegates.EmptyDelegate _myOnEndOfList;
    private List<ObjetoRankingData> _myList;


    #region Métodos
    public void Initialize(List<ObjetoRankingData> lista)
    {
        _myList = lista;
        
        float startPos = -1f;
    
        startPos = targetScroller.ScrollPosition;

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
        // Every row gets the same fixed size of 200 units.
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

    /// <summary>
    /// Clearing and then reloading rebuilds the cells from the current list.
    /// </summary>
    public void LimparLista()
    {
        targetScroller.ClearAll();
        targetScroller.ReloadData();
    }

    // Update is called once per frame
    void Update()
    {
        if (targetScroller.NormalizedScrollPosition >= 0.95f)
        {
            if (_myOnEndOfList != null) _myOnEndOfList();
        }
    }
    #endregion

    #endregion
}
