using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Feed list whose item heights depend on the length of the text and the image's aspect ratio.
/// </summary>
public class ListaSocialController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller targetScroller;
    public ObjetoSocialView prefabSocial;
    private Delegates.IntDelegate _myOnEndOfList;

    private List<ObjetoSocialData> _myList;

    #region Métodos
    public void Initialize()
    {
        this._myList = AppData.StaticData.listaSocial;
        
        float startPos = -1f;
        
        startPos = targetScroller.ScrollPosition;

        targetScroller.Delegate = this;
        // ClearAll is used here instead of ReloadData; the saved position is put back only when it
        // was above zero.
        targetScroller.ClearAll();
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
        return calculoTamanho(dataIndex);
    }

    /// <summary>
    /// The height starts at 250, adds 82 for each full 55 characters of text (integer division),
    /// and adds 1493 times the image's height-to-width ratio. For example, 120 characters plus a
    /// 600x800 image gives 250 + 2*82 + 0.75*1493 ≈ 1533.75.
    /// </summary>
    float calculoTamanho(int dataIndex)
    {
        float tamanhoInicio = 250;

        // This throws when mensagem is null.
        tamanhoInicio += _myList[dataIndex].mensagem.Length / 55 * 82;

        if (_myList[dataIndex].image != null)
        {
            tamanhoInicio += (((float)_myList[dataIndex].image.texture.height / (float)_myList[dataIndex].image.texture.width)) * 1493;
        }

        return tamanhoInicio;
    }

    // Gets the cell for the specific data index.
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // first, we get a cell from the scroller by passing a prefab.
        // if the scroller finds one it can recycle it will do so, otherwise
        // it will create a new cell.
        ObjetoSocialView cell = scroller.GetCellView(prefabSocial) as ObjetoSocialView;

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
        if (targetScroller.NormalizedScrollPosition >= 0.95f)
        {
            // The next page number here is worked out from the bar promotion list count, not the
            // feed count.
            if (_myOnEndOfList != null) _myOnEndOfList(AppData.StaticData.listaBares.Count / AppData.GameDataConstants.QuantSocialPorPagina + 1);
        }
    }
    #endregion

    #endregion
}
