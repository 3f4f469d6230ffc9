/*
 * Central screen switcher for the app. It holds a reference to every screen controller, and each
 * Abrir method first calls FecharTelas to hide the others, then initializes and activates one
 * screen. It also runs the three-step editing of a guess for the next match, keeping the selected
 * guess index and current step in fields shared by _EditarPalpite, _EditarPalpiteProximaEtapa and
 * AbrirEdicaoPalpite. Finally it keeps a list of Image components showing the user's photo and
 * refreshes them, and ranking rows, from the Facebook picture cache in AppData.StaticData.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData;
using AppData.DataTypes;

using System.Collections.Generic;

/* Esse script deve ser atribuido a um GameObject contendo todos os ScreenControllers do layout */
public class TelasController : MonoBehaviour
{

    /// <summary>
    /// Found in the scene with FindObjectOfType on first access, then cached; nothing is created
    /// when it is absent, so the getter returns null if the scene has no TelasController.
    /// </summary>
    public static TelasController instance
    {
        get
        {
            if (_myInstance == null)
                _myInstance = FindObjectOfType<TelasController>();
            return _myInstance;
        }
    }

    static TelasController _myInstance;
	//Referencias s outras telas
    public PalpiteEstaticoController telaPalpiteEscalacao;
    public PalpiteEstaticoPalpites controladorPalpites;
    public TelaRankingController telaRanking;
    public TelaRankingFacebookController telaRankingFacebook;
    public LigasController telaLigas;
    public TelaTimesController telaTimes;
    public TelaBaresController telaBares;
    public TelaMensagensController telaMensagens;
    public TelaSocialController telaSocial;
    public ConvitesController telaConvites;
    public OpcoesController telaOpcoes;
    public VideoController telaVideo;
	public TelaNoticiasPrincipalController telaNoticiasPrincipalController;
    public TelaEdicaoPalpite1 telaEdicaoPalpite1;
    public TelaEdicaoPalpite2 telaEdicaoPalpite2;
    public TelaEdicaoPalpite3 telaEdicaoPalpite3;

    /* Auxiliares do controller */
    public Text botaoTrocaTime;

    /// <summary>
    /// Index into AppData.StaticData.palpitesProximaPartida of the guess being viewed or edited.
    /// </summary>
    private int _myPalpiteIndex;
    /// <summary>
    /// Current editing step, 1 to 3 while editing; a value past 3 or below 1 means the guess is
    /// being saved.
    /// </summary>
    private int _myEdicaoPalpiteEtapa = 1;
    private List<Image> _myListaDeImagensDeUsuario;

    public void Initialize()
    {
        // The list must exist before AddImageDeFotoDoUsuario runs, so Initialize has to come
        // before any other photo is registered.
        _myListaDeImagensDeUsuario = new List<Image>();
        botaoTrocaTime.text = ConfiguracaoTime.instance.siglaClube;
        AddImageDeFotoDoUsuario(telaRanking.fotoUsuario);
        Debug.Log("Executa o AtivarSet do ControladorBanners");
        ControladorBanners.instance.AtivarSet();
        // Passing false hides every screen, the leagues screen included, leaving only the main
        // view.
        FecharTelas(false);
    }
    /* Abre a tela da partida */
    public void AbrirPartida(Partida partida, List<Palpite> palpites, bool proximaPartida)
    {
        telaPalpiteEscalacao.rootCanvas.SetActive(true);
        telaPalpiteEscalacao.Initialize(partida, palpites, proximaPartida);
		// SetData(-1) is applied only when a match exists; with a null match the screen is only
		// initialized.
		if (partida != null)
		{
			telaPalpiteEscalacao.SetData(-1);
		}
    }
	
    public void AbrirPalpite(Partida partida, List<Palpite> palpites, int palpiteIndex, bool proximaPartida)
    {
        telaPalpiteEscalacao.rootCanvas.SetActive(true);
        telaPalpiteEscalacao.Initialize(partida, palpites, proximaPartida);
        telaPalpiteEscalacao.SetData(palpiteIndex);
    }
    /* Abre a tela de editar o palpite indicado */
    public void AbrirEdicaoPalpite(int etapa, int palpiteIndex)
    {
        FecharTelas();

        _myPalpiteIndex = palpiteIndex;
        _myEdicaoPalpiteEtapa = etapa;

        // Only step 1 loads the guess into AppController.palpiteAtual; steps 2 and 3 use the value
        // already stored there, and any step other than 1 or 2 opens the third screen.
        if (etapa == 1)
        {
            AppController.palpiteAtual = AppData.StaticData.palpitesProximaPartida[_myPalpiteIndex];
            telaEdicaoPalpite1.rootCanvas.SetActive(true);
            telaEdicaoPalpite1.Initialize();
        }
        else if (etapa == 2)
        {
            telaEdicaoPalpite2.rootCanvas.SetActive(true);
            telaEdicaoPalpite2.Initialize();
        }
        else
        {
            telaEdicaoPalpite3.rootCanvas.SetActive(true);
            telaEdicaoPalpite3.Initialize();
        }
    }
    /* Abre a tela de Rankings */
    public void AbrirRankings(int idLiga = 0)
    {
        // Opening a league's ranking (idLiga above 0) keeps the leagues screen active under it;
        // idLiga 0 hides it.
        bool mostrandoLiga = idLiga > 0;
        FecharTelas(mostrandoLiga);

        // The third argument is 0 here and 1 in AbrirRankingMes and AbrirRankingMesLiga, which
        // otherwise make the same calls.
        telaRanking.Initialize(idLiga, false, 0);

        telaRanking.rootCanvas.SetActive(true);
		
		WebserviceController.instance.EnviarLogUser(GameData.token, "6", "0", "0");

    }
    public void AbrirRankingMes()
    {
        FecharTelas(false);
        telaRanking.Initialize(0, false, 1);

        telaRanking.rootCanvas.SetActive(true);
    }
    public void AbrirRankingMesLiga(int idLiga)
    {
        FecharTelas(false);
        telaRanking.Initialize(idLiga, false, 1);

        telaRanking.rootCanvas.SetActive(true);
    }
    /* Abre o ranking mostrando apenas os amigos da rede, caso esteja logado no facebook */
    public void AbrirRankingsFacebook()
    {
        FecharTelas(false);
        Debug.Log ("idfacebook telas controller = " + AppData.StaticData.idFacebook);
        // Only a non-empty Facebook id opens the friends ranking, after the old rows are cleared;
        // otherwise a warning is shown, and its callback opens the general ranking.
        if (AppData.StaticData.idFacebook !=  null && AppData.StaticData.idFacebook != string.Empty)
        {
            telaRanking.listaRankingController.LimparLista();
            telaRanking.Initialize(0, true, 0);
            telaRanking.rootCanvas.SetActive(true);
        }
        else
        {
			PopupController.instance.MostrarAviso("Você não esta logado pelo facebook", delegate
			{
				AbrirRankings ();
			});
        }
    }
    /* Abre a tela de Ligas */
    public void AbrirLigas()
    {
        FecharTelas(false);
        telaLigas.Initialize();

        telaLigas.rootCanvas.SetActive(true);
    }
    /* Abre a tela de bares */
    public void AbrirBares()
    {
        FecharTelas(false);

        Debug.Log("abrir os bares");

        WebserviceController.instance.EnviarLogUser(GameData.token, "25", "0", "0");

        telaBares.Initialize();


        telaBares.rootCanvas.SetActive(true);
    }
    /* Abre a tela social */
    public void AbrirSocial()
    {
        FecharTelas(false);

        telaSocial.Initialize();

        telaSocial.rootCanvas.SetActive(true);
    }
    /* Abre a tela de mensagens */
    public void AbrirMensagens()
    {
        FecharTelas(false);

        telaMensagens.Initialize();

        telaMensagens.rootCanvas.SetActive(true);
    }
    /* Abre a tela de convites */
    public void AbrirConvites()
    {
        FecharTelas(false);
        telaConvites.rootCanvas.SetActive(true);
        telaConvites.Initialize();
    }
    /* Abre a tela de opcoes */
    public void AbrirOpcoes()
    {
        FecharTelas(false);
        telaOpcoes.rootCanvas.SetActive(true);
        telaOpcoes.Initialize();
    }
    /* Toca o video */
    public void AbrirVideo()
    {
        // No canvas is activated here; the video screen only gets the tocarVideo call.
        FecharTelas(false);
        telaVideo.tocarVideo();
    }
    /* Fecha todas as outras telas do jogo (deixa visivel apenas a principal) */
    public void FecharTelas(bool mostrandoLiga = false)
    {
        // CancelInvoke stops every call this component scheduled with Invoke, so a delayed action
        // from the previous screen cannot run after the switch.
        CancelInvoke();
        telaPalpiteEscalacao.rootCanvas.SetActive(false);
        telaRanking.rootCanvas.SetActive(false);
        telaMensagens.rootCanvas.SetActive(false);
        telaRankingFacebook.rootCanvas.SetActive(false);
        telaBares.rootCanvas.SetActive(false);
        telaSocial.rootCanvas.SetActive(false);
        // telaLigas is the only screen whose visibility follows the argument instead of being
        // forced off.
        telaLigas.rootCanvas.SetActive(mostrandoLiga);
        telaConvites.rootCanvas.SetActive(false);
        telaOpcoes.rootCanvas.SetActive(false);
		telaNoticiasPrincipalController.rootCanvas.SetActive(false);
        telaEdicaoPalpite1.rootCanvas.SetActive(false);
        telaEdicaoPalpite2.rootCanvas.SetActive(false);
        telaEdicaoPalpite3.rootCanvas.SetActive(false);
        // Closing also empties the bars list, so AbrirBares always starts from a cleared list.
        telaBares.listaBaresController.LimparLista();
    }

    public void MostrarBotaoComprarPalpite()
    {
    }

    public void MostrarBotaoComprarPalpiteDesativado()
    {
    }

    public void _AbrirPartidaAnterior()
    {
        FecharTelas(false);
        telaPalpiteEscalacao.rootCanvas.SetActive(true);
        AbrirPartida(AppData.StaticData.partidaAnterior, AppData.StaticData.palpitesPartidaAnterior, false);
    }
    public void _AbrirPalpitePartidaAnterior(int index)
    {
        FecharTelas(false);
        telaPalpiteEscalacao.rootCanvas.SetActive(true);
        AbrirPalpite(AppData.StaticData.partidaAnterior, AppData.StaticData.palpitesPartidaAnterior, index, false);
    }
    public void _AbrirPalpiteProximaPartida(int index)
    {
        // An index at or beyond the number of guesses for the next match is ignored, and nothing
        // opens.
        if (index < AppData.StaticData.palpitesProximaPartida.Count)
        {
            _myPalpiteIndex = index;
            FecharTelas(false);
            telaPalpiteEscalacao.rootCanvas.SetActive(true);
            AbrirPalpite(AppData.StaticData.proximaPartida, AppData.StaticData.palpitesProximaPartida, index, true);
        }
    }

    public void _MostrarRegras()
    {
        PopupController.instance.MostrarRegras();
    }

    public void _ComprarPalpiteProximaPartida()
    {
    }

    public void _EditarPalpite()
    {
        // Editing always restarts at step 1 for the guess last selected through
        // _AbrirPalpiteProximaPartida.
        _myEdicaoPalpiteEtapa = 1;
        Debug.Log("EDITAR palpite index: " + _myPalpiteIndex + "\nid: " + AppData.StaticData.palpitesProximaPartida[_myPalpiteIndex].id);
        AbrirEdicaoPalpite(_myEdicaoPalpiteEtapa, _myPalpiteIndex);
    }

    public void _EditarPalpiteProximaEtapa(int etapaDiff)
    {
        // Moves by etapaDiff and skips step 2 when the next match has status 2. For example, step
        // 1 with +1 becomes 2 and then 3, and step 3 with -1 becomes 2 and then 1.
        _myEdicaoPalpiteEtapa += etapaDiff;
        if (AppData.StaticData.proximaPartida.status == 2 && _myEdicaoPalpiteEtapa == 2)
        {
            if (etapaDiff > 0)
                _myEdicaoPalpiteEtapa = 3;
            else
                _myEdicaoPalpiteEtapa = 1;
        }
        // Leaving the range in either direction saves the guess: step 3 with +1 gives 4, and step
        // 1 with -1 gives 0.
        if (_myEdicaoPalpiteEtapa > 3 || _myEdicaoPalpiteEtapa <= 0)
        {
            //Salvar Palpite
            Debug.Log("PROXIMA palpite index: " + _myPalpiteIndex + "\nid: " + AppData.StaticData.palpitesProximaPartida[_myPalpiteIndex].id);
             AppController.instance.SalvarPalpite(_myPalpiteIndex, () =>
                 {
                    // The step is read when the save callback runs, and only leaving forward (past
                    // 3) records the completed-guess analytics event.
                    if (_myEdicaoPalpiteEtapa > 3)
                        ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Atividade.CompletouPalpite, _myPalpiteIndex);
                }
            );
        }
        else
        {
            //Trocar etapa de edicao de palpite
            AbrirEdicaoPalpite(_myEdicaoPalpiteEtapa, _myPalpiteIndex);
        }
    }

    public void AddImageDeFotoDoUsuario(Image image)
    {
        _myListaDeImagensDeUsuario.Add(image);
    }

    public void AtualizarFotosDoUsuario()
    {
        foreach (var imagem in _myListaDeImagensDeUsuario)
        {
            // Images destroyed since they were registered compare equal to null in Unity and are
            // skipped; nothing changes until a picture for the user's Facebook id is cached.
            if (imagem != null && AppData.StaticData.facebookPictures.ContainsKey(AppData.StaticData.idFacebook) && AppData.StaticData.facebookPictures[AppData.StaticData.idFacebook] != null)
            {
                imagem.sprite = AppData.StaticData.facebookPictures[AppData.StaticData.idFacebook];
            }
        }
    }

    public void AtualizarFotosDoUsuarioRanking(string idFacebook, Texture2D foto)
    {
        // FindObjectsOfType returns only active objects, so hidden ranking rows are not updated by
        // this call.
        ObjetoRankingView[] views = Object.FindObjectsOfType<ObjetoRankingView>();
        if (AppData.StaticData.facebookPictures.ContainsKey(idFacebook))
        {
            // The sprite covers the whole texture with its pivot at the center; an existing entry
            // for the same id is replaced.
            AppData.StaticData.facebookPictures[idFacebook] = Sprite.Create(foto, new Rect(0, 0, foto.width, foto.height), Vector2.one * 0.5f);
        }
        else
        {
            AppData.StaticData.facebookPictures.Add(idFacebook, Sprite.Create(foto, new Rect(0, 0, foto.width, foto.height), Vector2.one * 0.5f));
        }
        foreach (var view in views)
        {
            // Rows without a Facebook id are skipped before CompareTo, which needs a non-null
            // string.
            if (string.IsNullOrEmpty(view.idFacebook))
                continue;
            if (view != null && view.idFacebook.CompareTo(idFacebook) == 0)
            {
                view.foto.sprite = AppData.StaticData.facebookPictures[idFacebook];
            }
        }
    }

    public void EnviaLogCompartilhar()
    {
	       WebserviceController.instance.EnviarLogUser(GameData.token, "23", "0", "0");
	}
	
	public void AbrirNoticiasPrincipais()
	{
		FecharTelas(false);
		telaNoticiasPrincipalController.rootCanvas.SetActive(true);
		telaNoticiasPrincipalController.Initialize();
	}
}
