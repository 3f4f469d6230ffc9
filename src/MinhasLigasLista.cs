using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroller delegate for the user's leagues, reading straight from AppData.StaticData.minhasLigas,
/// so that list must be filled before Initialize or a reload.
/// </summary>
public class MinhasLigasLista : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller targetScroller;

    public void Initialize ()
    {
        // The delegate has to be set before ReloadData, since the reload asks it for the cell
        // count and sizes.
        targetScroller.Delegate = this;
        targetScroller.ReloadData ();
    }

    #region IEnhancedScrollerDelegate implementation
    // Returns the number of cells in the scroller.
    // Each data entry can represent multiple cells in the scroller.
    public int GetNumberOfCells (EnhancedScroller scroller)
    {
        return AppData.StaticData.minhasLigas.Count;
    }

    // Returns the width of each cell.
    public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
    {
        // Every league cell gets the same fixed size of 200 units, whatever its content.
        return 200;
    }

    // Gets the cell for the specific data index.
    public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        MinhasLigasView cell = scroller.GetCellView (ConfiguracaoTime.instance.prefabMinhasLigas) as MinhasLigasView;

        // set the data in the cell
        cell.SetData (AppData.StaticData.minhasLigas [dataIndex]);

        // return the cell to the scroller
        return cell;
    }

    /// <summary>
    /// ClearAll drops the recycled cells and ReloadData then rebuilds them from the current
    /// contents of minhasLigas.
    /// </summary>
    public void LimparLista()
    {
        targetScroller.ClearAll ();
        targetScroller.ReloadData ();
    }

    #endregion
}
