/*
 * Switches the header shown on the top bar: Initialize first hides the titles handled by
 * FecharTitulos, then activates the one GameObject that matches the requested TipoTitulo.
 */
using UnityEngine;


public class TituloController : MonoBehaviour
{

    public GameObject tituloProximoJogo;
    public GameObject tituloPalpite1;
    public GameObject tituloPalpite2;
    public GameObject tituloJogoAnterior;
    public GameObject tituloSeusPalpites;
    public GameObject tituloRanking;
    public GameObject tituloRankingFacebook;
    public GameObject tituloOpcoes;
    public GameObject tituloBares;
    public GameObject tituloSocial;
    public GameObject tituloMensagens;
    public GameObject tituloTimes;
    public GameObject tituloPrincipal;

    /// <summary>
    /// Nenhum, Ligas and Times have no case in Initialize, so asking for them only runs the closing
    /// step.
    /// </summary>
    public enum TipoTitulo
    {
        ProximoJogo,
        Palpite1,
        Palpite2,
        JogoAnterior,
        SeusPalpites,
        Ranking,
        RankingFacebook,
        Opcoes,
        Nenhum,
        Ligas,
        Bares,
		Social,
		Mensagens,
        Times,
		Principal
    }

    public void Initialize(TipoTitulo novoTitulo)
    {
        // Closing first means a title activated by an earlier call never stays visible next to the
        // new one.
        FecharTitulos();
        switch (novoTitulo)
        {
            case TipoTitulo.JogoAnterior:
                tituloJogoAnterior.SetActive(true);
                break;
            case TipoTitulo.Palpite1:
                tituloPalpite1.SetActive(true);
                break;
            case TipoTitulo.Palpite2:
                tituloPalpite2.SetActive(true);
                break;
            case TipoTitulo.ProximoJogo:
                tituloProximoJogo.SetActive(true);
                break;
            case TipoTitulo.SeusPalpites:
                tituloSeusPalpites.SetActive(true);
                break;
            case TipoTitulo.Ranking:
                tituloRanking.SetActive(true);
                break;
            case TipoTitulo.RankingFacebook:
                tituloRankingFacebook.SetActive(true);
                break;
            case TipoTitulo.Opcoes:
                tituloOpcoes.SetActive(true);
                break;
            case TipoTitulo.Bares:
                tituloBares.SetActive(true);
                break;
            case TipoTitulo.Social:
                tituloSocial.SetActive(true);
                break;
            case TipoTitulo.Mensagens:
                tituloMensagens.SetActive(true);
                break;
			case TipoTitulo.Principal:
				tituloPrincipal.SetActive(true);
				break;
        }
    }

    /// <summary>
    /// Hides the title objects one by one; a new title needs its own line here and its own case in
    /// Initialize to be switched with the others.
    /// </summary>
    public void FecharTitulos()
    {
        tituloProximoJogo.SetActive(false);
        tituloPalpite1.SetActive(false);
        tituloPalpite2.SetActive(false);
        tituloJogoAnterior.SetActive(false);
        tituloSeusPalpites.SetActive(false);
        tituloRanking.SetActive(false);
        tituloRankingFacebook.SetActive(false);
        tituloOpcoes.SetActive(false);
        tituloBares.SetActive(false);
        tituloSocial.SetActive(false);
        tituloMensagens.SetActive(false);
        tituloPrincipal.SetActive(false);
    }
}
