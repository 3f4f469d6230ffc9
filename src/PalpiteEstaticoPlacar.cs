/*
 * Writes team names and scores into the mandante and desafiante fields of a score panel, placing
 * the configured team on the side given by souMandante.
 */
using UnityEngine;
using UnityEngine.UI;

public class PalpiteEstaticoPlacar : MonoBehaviour
{
    public GameObject rootObject;
    public Text timeMandante;
    public Text timeDesafiante;
    public Text placarMandante;
    public Text placarDesafiante;

    public void Initialize(AppData.DataTypes.Partida dadosPartida)
    {
        Initialize(dadosPartida.oponente, dadosPartida.placarMeuTime, dadosPartida.placarOponente, dadosPartida.souMandante);
    }

    public void Initialize(string oponente, int placarMeuTime, int placarOponente, bool souMandante)
    {
        string my_timeMandante, my_placarMandante, my_timeDesafiante, my_placarDesafiante;

        // As desafiante with placarMeuTime 2 and placarOponente 1, the opponent takes the mandante
        // fields with 1 and the configured team the desafiante fields with 2.
        if (souMandante)
        {
            my_timeMandante = ConfiguracaoTime.instance.nomeDoTime;
            my_timeDesafiante = oponente;
            my_placarMandante = placarMeuTime.ToString();
            my_placarDesafiante = placarOponente.ToString();
        }
        else
        {
            my_timeMandante = oponente;
            my_timeDesafiante = ConfiguracaoTime.instance.nomeDoTime;
            my_placarMandante = placarOponente.ToString();
            my_placarDesafiante = placarMeuTime.ToString();
        }

        timeMandante.text = my_timeMandante;
        timeDesafiante.text = my_timeDesafiante;
        // A negative score on either side, such as -1, shows both sides as "-" rather than a
        // partial score.
        if (placarMeuTime >= 0 && placarOponente >= 0)
        {
            placarMandante.text = my_placarMandante;
            placarDesafiante.text = my_placarDesafiante;
        }
        else
        {
            placarMandante.text = "-";
            placarDesafiante.text = "-";
        }
    }
}
