/*
 * Fills in the match details from a Partida. The configured team's name goes on the home or away
 * side according to souMandante, and the opponent goes on the other side. FormatString derives
 * both the weekday and the time until kick-off from the same data string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AppData;
using SimpleJSON;

public class PopupInfoPartida : PopupBase {

    public Text mandante;
    public Text desafiante;
    public Text competicao;
    public Text estadio;
    public Text data;
    public Text diaDaSemana;
    public Text iniciaEm;

    public void Initialize(AppData.DataTypes.Partida dadosPartida)
    {
        if (dadosPartida.souMandante)
        {
            mandante.text = ConfiguracaoTime.instance.nomeDoTime;
            desafiante.text = dadosPartida.oponente;
        }
        else
        {
            desafiante.text = ConfiguracaoTime.instance.nomeDoTime;
            mandante.text = dadosPartida.oponente;
        }
        competicao.text = dadosPartida.competicao;
        estadio.text = dadosPartida.estadio;
        data.text = dadosPartida.data;
        diaDaSemana.text = FormatString.PegaDiaDaSemana(dadosPartida.data);
        iniciaEm.text = FormatString.TempoParaPartida(dadosPartida.data);
    }

    public void _Fechar()
    {
        PopupController.instance.FecharPopups();
    }
}
