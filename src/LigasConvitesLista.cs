/*
 * Feeds an EnhancedScroller with one 200-unit LigasConvitesView per entry of
 * StaticData.ligasConvites, pooled from ConfiguracaoTime's invite prefab. LigasConvitesController
 * calls Initialize whenever that list changes.
 */
using System;
using AppData;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class LigasConvitesLista : MonoBehaviour, IEnhancedScrollerDelegate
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
        // Set before ReloadData, which queries this delegate for the cell count and the cells.
        targetScroller.Delegate = this;
        targetScroller.ReloadData();
    }

    #region scroller methods
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
        // The count follows the list as it stands at reload time, so a removed invite only
        // disappears after another Initialize.
        return StaticData.ligasConvites.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
        return 200.0f;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		LigasConvitesView itemView = scroller.GetCellView(ConfiguracaoTime.instance.prefabLigasConvite) as LigasConvitesView;
        itemView.SetData(StaticData.ligasConvites[dataIndex]);

		return itemView;
	}
	#endregion

    public void LimparLista(){
        targetScroller.ClearAll();
        targetScroller.ReloadData();
    }
}
