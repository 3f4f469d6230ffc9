/*
 * Feeds an EnhancedScroller with one 200-unit cell per entry of StaticData.usuariosBuscaLiga. Each
 * cell is a LigasBuscaView taken from the scroller's pool using ConfiguracaoTime's prefab.
 */
using System;
using UnityEngine;
using AppData;
using EnhancedUI.EnhancedScroller;

public class LigasBuscaLista : MonoBehaviour, IEnhancedScrollerDelegate
{
    //#########################################################################
    // VARIABLES
    //#########################################################################
    public EnhancedScroller targetScroller;
    //#########################################################################
    // METHODS
    //#########################################################################
    public void Initialize()
    {
        // The delegate must be set before ReloadData, which asks it for the cell count and the
        // cells.
        targetScroller.Delegate = this;
        targetScroller.ReloadData();
    }

    #region scroller methods
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
        // Read again on every reload, so the list must exist whenever the scroller reloads.
        return StaticData.usuariosBuscaLiga.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
        return 200.0f;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		LigasBuscaView itemView = scroller.GetCellView(ConfiguracaoTime.instance.prefabLigasBusca) as LigasBuscaView;
        itemView.SetData(StaticData.usuariosBuscaLiga[dataIndex]);

		return itemView;
	}
	#endregion

    public void LimparLista(){
        // ClearAll removes the existing cell views, and the reload then builds them again from the
        // data.
        targetScroller.ClearAll();
        targetScroller.ReloadData();
    }
}
