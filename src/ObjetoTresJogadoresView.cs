/*
 * Spreads an ObjetoTresJogadoresData row over three ObjetoTresJogadoresUnidade slots, so the
 * jogadores array needs at least three entries.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoTresJogadoresView : EnhancedScrollerCellView
{
	public ObjetoTresJogadoresUnidade[] jogadores;

	public void SetData (ObjetoTresJogadoresData dadosJogadores)
	{
		for (int i = 0; i < 3; i++)
		{
			// Only ids above 0 fill a slot, so a row holding two players hides its third slot,
			// because ids default to 0.
			if (dadosJogadores .id[i] > 0)
			{
				jogadores[i] .gameObject.SetActive(true);
				jogadores[i] .SetData (dadosJogadores .id[i],
				                      dadosJogadores.nome[i],
				                      dadosJogadores.posicao[i],
				                      dadosJogadores.foto[i],
				                      dadosJogadores.selecionado[i]);
			}
			else
			{
				jogadores[i] .gameObject.SetActive(false);
			}
		}
	}
}
