using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paged bar promotion list; when the view nears the end, it asks the owner for the next page
/// through the callback.
/// </summary>
public class ListaBaresController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller targetScroller;

    private Delegates.EmptyDelegate _myOnEndOfList;

    private EnhancedScrollerCellView _myPrefab;
    private List<ObjetoBaresData> _myList;

    #region Métodos
    public void Initialize(Delegates.EmptyDelegate onEndOfList, EnhancedScrollerCellView prefab)
    {
        this._myOnEndOfList = onEndOfList;
        this._myPrefab = prefab;
        // This keeps a reference to the shared list, not a copy, so pages the owner appends show
        // up after the next reload.
        this._myList = AppData.StaticData.listaBares;

        // The scroll position is read before ClearAll so it can be put back afterwards; a position
        // of zero or less is left alone.
        float startPos = targetScroller.ScrollPosition;

        targetScroller.Delegate = this;
        targetScroller.ClearAll();
        if (startPos > 0) targetScroller.ScrollPosition = startPos;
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
        // Every promotion cell gets the same fixed size of 412 units.
        return 412;
    }

    // Gets the cell for the specific data index.
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        ObjetoBaresView cell = scroller.GetCellView(_myPrefab) as ObjetoBaresView;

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
    /// Reloads after new data arrives while keeping the user's current scroll position.
    /// </summary>
    public void AtualizarLista()
    {
        float startPos = targetScroller.ScrollPosition;
        targetScroller.ReloadData();

        if (startPos > 0) targetScroller.ScrollPosition = startPos;
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame while the view is past 95% and more pages exist. Repeat requests
        // are stopped only by the owner's in-flight flag.
        if (AppData.StaticData.temMaisBares && targetScroller.NormalizedScrollPosition >= 0.95f)
        {
            if(_myOnEndOfList != null) _myOnEndOfList();
        }
    }
    #endregion

    #endregion
}
