using System;
using System.Collections.Generic;
using UnityEngine;
using Delegates;

using EnhancedUI.EnhancedScroller;

/// <summary>
/// Controla a listagem dos jogadores de uma liga
/// </summary>
public class ListaJogadoresController : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Altura da célula
    /// </summary>
	public float alturaCelula;
    public EnhancedScroller targetScroller;

    private ObjetoJogadorView prefabJogador;
    private List<ObjetoJogadorData> lista;
	private IntBoolDelegate onClick;

	/// <summary>
	/// The list is held by reference, and calls made before Initialize will find it null.
	/// </summary>
	public void Initialize(ObjetoJogadorView prefab, List<ObjetoJogadorData> listaJogadores, IntBoolDelegate onClickJogador)
	{
		lista = listaJogadores;
		prefabJogador = prefab;
		onClick = onClickJogador;

        targetScroller.Delegate = this;
        targetScroller.ReloadData();
	}

    #region IEnhancedScrollerDelegate implementation
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // The number of cells always matches the list that was passed in.
        return lista.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return alturaCelula;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cellView = scroller.GetCellView(prefabJogador) as ObjetoJogadorView;

        // pass the data to our cell's view which will update its UI
        cellView.SetData(lista[dataIndex], onClick);

        // return the cell to the scroller
        return cellView;
    }
    #endregion
}
