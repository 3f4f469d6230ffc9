/*
 * Binds one player row in one of two layouts. If botaoNormal is assigned, the row shows the full
 * name and the position on the normal button; otherwise it shows the abbreviated name. Selection
 * is shown by switching which of two buttons is active, and a click reports the id with the
 * opposite of the current selected state.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoJogadorView : EnhancedScrollerCellView
{
	public int id;

	public Text nome;
	public Button botaoNormal;
	public Text botaoNormalText;
	public Button botaoSelecionado;
	public Text botaoSelecionadoText;
	
	private Delegates.IntBoolDelegate _myOnClickIdSelecionar;

	public void SetData (ObjetoJogadorData dadosJogador, Delegates.IntBoolDelegate onClick)
	{
		_myOnClickIdSelecionar = onClick;

		id = dadosJogador.id;
		
		if (botaoNormal != null)
		{
			nome.text = dadosJogador .nome;
			botaoNormalText.text = dadosJogador.posicao;
			botaoNormal.gameObject.SetActive(!dadosJogador.selecionado);
		}
		else
		{
			nome.text = dadosJogador.nomeAbreviado;
		}
		
		if (botaoSelecionado != null)
		{
			botaoSelecionadoText.text = dadosJogador.posicao;
			botaoSelecionado.gameObject.SetActive(dadosJogador.selecionado);
		}
	}
	
	public void _ClickJogador ()
	{
		if (_myOnClickIdSelecionar != null)
		{
			// The opposite of the selected button's visibility is sent, so a row that is shown as
			// selected asks to be deselected.
			_myOnClickIdSelecionar.Invoke (id, !botaoSelecionado .gameObject.activeSelf);
		}
	}

	/// <summary>
	/// Only the visuals change here, and the click callback is not called.
	/// </summary>
	public void Selecionar (bool selecionado)
	{
		if (botaoNormal != null)
		{
			botaoNormal.gameObject.SetActive (!selecionado);
		}
		
		if (botaoSelecionado != null)
		{
			botaoSelecionado.gameObject.SetActive (selecionado);
		}
	}
}
