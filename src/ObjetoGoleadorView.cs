/*
 * Fills one recycled scroller row from an ObjetoGoleadorData and reports +1 or -1 goal clicks for
 * that row's id through the stored callback. SetData must run before _MaisGols or _MenosGols,
 * because both of them invoke _myOnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Delegates;

using EnhancedUI.EnhancedScroller;

/// <summary>
/// Instância de jogador da liga
/// </summary>
public class ObjetoGoleadorView : EnhancedScrollerCellView
{
    /// <summary>
    /// Overwritten on each SetData, so a reused cell reports the row it currently shows.
    /// </summary>
    public int id;
	public Text nome;
    public Text posicaoNormal;
    public Text posicaoSelecao;
    public Text gols;
    public GameObject bordaNormal;
    public GameObject bordaSelecao;
    public Button botaoMais;
    public Button botaoMenos;
	private TwoIntDelegate _myOnClick;

	public void SetData(ObjetoGoleadorData data, TwoIntDelegate onClick)
	{
		id = data.id;
        gols.text = data.gols.ToString();
		nome.text = data.nome;
        posicaoNormal.text = data.posicao;
        posicaoSelecao.text = data.posicao;
        bordaNormal.SetActive(!data.estaNaSelecao);
        bordaSelecao.SetActive(data.estaNaSelecao);
        botaoMais.interactable = data.podeMaisGols;
        botaoMenos.interactable = data.podeMenosGols;
		_myOnClick = onClick;
	}
    public void _MaisGols()
    {
        _myOnClick(id, 1);
    }
    public void _MenosGols()
    {
        _myOnClick(id, -1);
    }
}
