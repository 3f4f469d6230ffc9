/*
 * Shows one ranking detail row in a scroller cell by copying its strings into text fields.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class ObjetoRankingDetalhesData
{
    public string data;
    public string adversario;
    public string pontos;
    public string escalacao;
    public string placar;
    public string gols;
}

public class ObjetoRankingDetalhesView : EnhancedScrollerCellView
{
    public Text data;
    public Image escudoTime;
    public Text adversario;
    public Text pontos;
    public Text epg;

    #region Métodos
    public void SetData(ObjetoRankingDetalhesData data)
    {
        this.data.text = data.data;
        this.adversario.text = data.adversario;
        this.pontos.text = data.pontos;
        // Joins three fields with slashes, e.g. 5, 3 and 2 become "5/3/2"; a null part becomes an
        // empty segment.
        this.epg.text = data.escalacao + "/" + data.placar + "/" + data.gols;
        this.escudoTime.gameObject.SetActive(false);
    }

    public void _ExcluirUsuario()
    {
    }
    #endregion
}
