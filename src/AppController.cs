/*
 * Central controller for the main app scene. Start checks that a team configuration exists,
 * prepares the screens, decides whether to run the tutorial, then calls IniciarDados. IniciarDados
 * resets cached rankings and messages, loads the initial data from the web service and, once
 * parsed, sets push tags, starts polling for notices and handles Facebook login. When the user
 * still has prediction slots left, it then chooses between a video and an ad to unlock another
 * prediction. The static partidaAtual and palpiteAtual, plus StaticData, hold the state shared by
 * the screens and the prediction-editing methods below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppData;
using AppData.DataTypes;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class AppController : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled lazily by the instance getter.
    /// </summary>
    private static AppController _myInstance;

    //Controladores de interface
    public TelasController telasController;

    public bool forceTutorial;

    //Atributos estáticos
    public static Partida partidaAtual;
    public static Palpite palpiteAtual;

    /// <summary>
    /// Counts consecutive Facebook login errors that were not cancellations; reset on success or
    /// after the third error.
    /// </summary>
    private int _myTentativas;
    /// <summary>
    /// Callback stored by EntrarComFacebook and invoked later by RetornoLoginFacebook (true) or
    /// RetornoErroFacebook (false).
    /// </summary>
    private Delegates.BoolDelegate _myOnEntrarComFacebook;

    public static AppController instance
    {
        get
        {
            // Searches the scene only while nothing is cached; returns null if no AppController
            // exists.
            if (_myInstance == null)
            {
                _myInstance = FindObjectOfType<AppController>();
            }
            return _myInstance;
        }
    }

    /// <summary>
    /// Inicializa todos os dados necessarios para o uso do aplicativo.
    /// </summary>
    public void Start()
    {
        // Without a team configuration nothing below can work, so it goes back to the first scene
        // and skips all initialization.
        if (ConfiguracaoTime.instance == null)
        {
            SceneManager.LoadScene(0);
            return;
        }

        Debug.Log("Telas controler initialized!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        telasController.Initialize();

        PalpiteEstaticoPalpites.SetComprarPalpite(false, false);
        PopupController.instance.FecharPopups();

        //Inicia o tutorial do app
        if (!PlayerPrefs.HasKey("Tutorial Done") || forceTutorial)
        {
            // The key is written before the tutorial starts, so the tutorial runs once per install
            // unless forceTutorial is set.
            PlayerPrefs.SetInt("Tutorial Done", 1);
            TutorialController.instance.StartTutorial();
        }
        else
            TutorialController.instance.DestroyTutorial();

        IniciarDados();
    }

    private void Update()
    {
        // Escape is also the Android back button, so back quits the app from this scene.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.TempoAtivo))
            {
                // The timestamp is written and parsed with the device's current culture, so both
                // sides use the same format.
                var myPauseTime = DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsKeys.TempoAtivo));
                var myTimeSpan = DateTime.Now - myPauseTime;

                // After more than 300 seconds (5 minutes) in the background, the app restarts from
                // the Login scene instead of resuming.
                if (myTimeSpan.TotalSeconds > 300)
                {
                    Debug.Log("\tRESTART EVERYTHING");
                    SceneManager.LoadScene("Login");
                }
            }
        }
        else
        {
            // Losing focus records the moment the app was paused, for the check above.
            PlayerPrefs.SetString(PlayerPrefsKeys.TempoAtivo, DateTime.Now.ToString());
        }
    }

    /// <summary>
    /// Destroys the current instance, and starts the scene with the specified id.
    /// </summary>
    /// <param name="idTime">Is the id of the new team to be loaded.</param>
    public void TrocarTime(int idTime)
    {
        // Destroys only the ConfiguracaoTime component; the next scene name is built from the id,
        // so 3 loads "Inicial Time 3".
        Destroy(ConfiguracaoTime.instance);
        SceneManager.LoadScene("Inicial Time " + idTime);
    }


    public void IniciarDados()
    {
        // The picture cache is created once and kept across later calls, sized to one ranking
        // page.
        if (StaticData.facebookPictures == null)
        {
            StaticData.facebookPictures = new Dictionary<string, Sprite>(GameDataConstants.QuantUsuariosRankingPorPagina);
        }
        if (!string.IsNullOrEmpty(ControladorFacebook.id))
		{
			StaticData.idFacebook = ControladorFacebook.id;
        	Debug.Log("===> picture: " + ControladorFacebook.userPicture);
        	if (ControladorFacebook.userPicture != null)
        	{
        	    // Builds a sprite covering the whole texture with its pivot at the centre (0.5,
        	    // 0.5).
        	    telasController.telaRanking.fotoUsuario.sprite = Sprite.Create(ControladorFacebook.userPicture, new Rect(0, 0, ControladorFacebook.userPicture.width, ControladorFacebook.userPicture.height), Vector2.one * 0.5f);
        	}
        }
        // Rankings are reset to a single empty league under key 0, plus an empty Facebook ranking.
        StaticData.rankings = new Dictionary<int, LigaRanking>(1);
        StaticData.rankingFacebook = new LigaRanking();
        StaticData.rankings.Add(0, new LigaRanking());
        // Messages and feed are fetched again for this user and club.
        StaticData.listaMensagens = null;
        StaticData.listaSocial = null;

		var myStatus = OneSignal.GetPermissionSubscriptionState();

		// An empty string is sent when OneSignal has no subscription id yet.
		var myOneSignalId = string.Empty;
		if (!string.IsNullOrEmpty(myStatus.subscriptionStatus.userId))
		    myOneSignalId = myStatus.subscriptionStatus.userId;

		WebserviceController.instance.PegarDadosIniciais(myOneSignalId, (dados) =>
		{
			// An empty response stops the chain here; no screen is opened and no polling starts.
			if (string.IsNullOrEmpty(dados))
			{
				Debug.LogError("Erro ao ler os dados iniciais");
				return;
			}
			// Splits consecutive JSON objects onto separate lines only to make the log readable.
			Debug.Log("----- Dados iniciais -----\n" + dados.Replace("},{", "}\n{"));
			ParserDadosIniciais.CriarDadosIniciais(dados, () =>
			{
				Debug.Log("DADOS INICIAIS LIDOS");
				// Push preferences are sent as the strings "true"/"false" so OneSignal can segment
				// by them.
				OneSignal.SendTag("partidas", StaticData.pushPartida ? "true" : "false");
				OneSignal.SendTag("ligas", StaticData.pushLiga ? "true" : "false");
				OneSignal.SendTag("promocoes", StaticData.pushPromocao ? "true" : "false");

				StartCoroutine(AtualizaTemMensagem());

				if (!string.IsNullOrEmpty(ControladorFacebook.id))
				{
					Debug.Log("Tentando enviar dados do usuario do facebook");
					WebserviceController.instance.EnviarDadosFacebookUsuario(ControladorFacebook.id, ControladorFacebook.token);
				}

				Debug.Log("Pegando Localização do usuario");
				ControladorLocalizacao.instance.Initialize();

				// A user with a known Facebook id but no active SDK session is logged in again
				// without registration (OnLoginFacebook).
				if (!string.IsNullOrEmpty(StaticData.idFacebook) && !FB.IsLoggedIn)
					ControladorFacebook.instance.Login(OnLoginFacebook);

				Debug.Log(" -p-p-p- palpites prox partida = " + StaticData.palpitesProximaPartida.Count + "  -p-p-p- ");
				// The video/ad path is only entered when the next match still has free prediction
				// slots.
				if (StaticData.palpitesProximaPartida.Count < GameData.Constants.MaxApostasPorRodada)
				{
					//Buscar as urls da propaganda e verificar a possibilidade de tocar o video
					WebserviceController.instance.BuscarVideos((temVideo) =>
					{
                        Debug.Log("Terminou de buscar a url dos videos - TemVideo pra mostrar? = " + temVideo );

                        if (temVideo)
					    {
                            // se tem video pra mostrar prepara o video e nao inicia a propaganda/ tmb nao habilita botao comprar palpite
						    VideoController.instance.carregaVideo();
					    }
					    else
					    {
                            //Comprar o próximo palpite, não tem video para ser apresentado, então inicializa o serviço de propagandas
                            PalpiteEstaticoPalpites.SetComprarPalpite(true, false);
						    // Registers the ad callbacks: HabilitarComprarPalpite when an ad is
						    // ready, CriarNovoPalpiteNoServidor as the reward, ErroAoCarregarVideo
						    // on failure.
						    ControladorPropaganda.instance.Initialize(HabilitarComprarPalpite, null, CriarNovoPalpiteNoServidor, ErroAoCarregarVideo);
						    ControladorPropaganda.instance.PedirPropaganda();
					    }
                    });
                }

			    // Runs immediately after the BuscarVideos request starts, without waiting for its
			    // answer, so the news screen opens in any case.
			    partidaAtual = StaticData.proximaPartida;
			    telasController.AbrirNoticiasPrincipais();

			});
		});
	}

    public IEnumerator AtualizaTemMensagem()
    {
        JSONNode myJson;

        // The form is built once and reused by every poll, so the token and team id are those
        // present when the coroutine started.
        var myForm = new WWWForm();
        myForm.AddField("Token", GameData.token);
        myForm.AddField("IdTime", ConfiguracaoTime.instance.idTime);

        // Polls every 10 seconds while a user is logged in; TrocarUsuario sets idUsuario to 0,
        // which ends the loop at its next check.
        while (StaticData.idUsuario > 0)
        {
            // Each poll adds a new WebserviceRequest component to this GameObject.
            WebserviceRequest myRequest = gameObject.AddComponent<WebserviceRequest>();
            myRequest.Initialize(StaticData.webServicePath + "selecionaTemMensagemUsuario", myForm, (result) =>
            {
                // A response containing "!" is treated as a connection error and leaves the flags
                // unchanged.
                if (!result.Contains("!"))
                {
                    myJson = JSON.Parse(result);
                    StaticData.temMensagem = myJson["TemMensagem"].AsInt == 1;
                    StaticData.temConvite = myJson["TemConvite"].AsInt == 1;
                    StaticData.temPromocao = myJson["TemPromocao"].AsInt == 1;

                    Debug.Log("avisos \n tem mensagem: " + StaticData.temMensagem + " - tem convite: " + StaticData.temConvite + " - tem promocao: " + StaticData.temPromocao );
                    InterfaceMenuHamburguer.instance.AtivaAvisos();
                    InterfaceMenuHamburguer.instance.verificaAvisoNovidade();
                }
                else
                {
                    Debug.Log("Erro de conexão: selecionaTemMensagemUsuario");
                }
            });
            yield return new WaitForSeconds(10);
        }
    }

    public void _MostrarInfoPartida()
    {
        PopupController.instance.MostrarInfoPartida(partidaAtual);
    }

    
    public void SelecionarJogadorLista(int id)
    {
        // Toggle: if the player is already chosen he is removed; returning right after Remove
        // keeps the foreach from continuing over the changed list.
        foreach (Jogador jogador in palpiteAtual.jogadores)
        {
            if (jogador != null && jogador.id == id)
            {
                palpiteAtual.jogadores.Remove(jogador);
                TelasController.instance.telaEdicaoPalpite2.SelecionarJogador(id, false);
                return;
            }
        }

        // A new player is only added while fewer than 11 are selected; at 11 the tap is ignored.
        if (palpiteAtual.jogadores.Count < 11)
        {
            palpiteAtual.jogadores.Add(Methods.PegarJogadorPorId(id, StaticData.jogadores));
            TelasController.instance.telaEdicaoPalpite2.SelecionarJogador(id, true);
        }
    }
    

    /// <summary>
    /// Each call adds or removes one goal for that player, so a scorer with two goals appears twice
    /// in goleadores.
    /// </summary>
    public void AlterarGolsGoleador(int id, bool adicionar)
    {
        if (adicionar)
        {
            palpiteAtual.goleadores.Add(Methods.PegarJogadorPorId(id, StaticData.jogadores));
        }
        else
        {
            palpiteAtual.goleadores.Remove(Methods.PegarJogadorPorId(id, StaticData.jogadores));
        }
    }

    public void TestarPropagandaAposTutorial()
    {
        // Statuses other than these two cases do nothing.
        switch (StaticData.temPropaganda)
        {
            case StaticData.StatusPropaganda.TemPropaganda:
                HabilitarComprarPalpite();
                break;
            case StaticData.StatusPropaganda.NaoTemPropaganda:
                ErroAoCarregarVideo();
                break;
        }
    }

    public void ErroAoCarregarVideo()
    {
        // ReferenceEquals tests for a real C# null, bypassing Unity's overloaded null check, so
        // while a tutorial object reference still exists the buy button is left untouched.
        if (ReferenceEquals(TutorialController.instance, null))
        {
            Debug.Log(" -- desabilitar comprar palpite -- ");
            // Same call as the no-video branch in IniciarDados; its second flag is false, unlike
            // HabilitarComprarPalpite.
            PalpiteEstaticoPalpites.SetComprarPalpite(true, false);
        }
    }

    public void HabilitarComprarPalpite()
    {
        if (ReferenceEquals(TutorialController.instance, null))
        {
            PalpiteEstaticoPalpites.SetComprarPalpite(true, true);
        }
    }

    public void ComprarPalpiteComPropaganda()
    {
        //REGISTRA LOG 
        WebserviceController.instance.EnviarLogUser( GameData.token, "5", "0", "0");
       
        // A positive videoMaximo means the video from BuscarVideos is shown; otherwise the ad
        // service shows an ad.
        if (StaticData.videoMaximo > 0)
        {
            //Mostra o video no layout
            Debug.Log("tocar video");

            PopupController.instance.FecharPopups();
            TelasController.instance.AbrirVideo();
        }
        else
        {
            //Mostrar a propaganda
            Debug.Log("mostrar propaganda");

            PopupController.instance.FecharPopups();
            ControladorPropaganda.instance.MostrarPropaganda();
        }
    }


    public void CriarNovoPalpiteNoServidor()
    {
        WebserviceController.instance.CriarNovoPalpite((int idNovoPalpite) =>
        {
            PalpiteEstaticoPalpites.SetComprarPalpite(false, false);
            // The new prediction is appended and index 1 is selected and opened as the next-match
            // prediction.
            StaticData.palpitesProximaPartida.Add(new Palpite(idNovoPalpite));
            palpiteAtual = StaticData.palpitesProximaPartida[1];
            
            telasController._AbrirPalpiteProximaPartida(1);
        });
    }

    /// <summary>
    /// Salva o palpite no servidor.
    /// </summary>
    /// <param name="idPalpite">Id do palpite a ser salvo, geralmente é 0 - id do proxima palpite, ou 1 - prox proxima partida.</param>
    /// <param name="onSalvar">(Opcional) Evento que será chamado caso o palpite seja salvo</param>
    public void SalvarPalpite(int idPalpite, Delegates.EmptyDelegate onSalvar)
    {
        // idPalpite is an index into palpitesProximaPartida, not a server id.
        WebserviceController.instance.SalvarPalpite(StaticData.palpitesProximaPartida[idPalpite], (sucesso) =>
        {
            // Popups close on both outcomes; onSalvar is optional and runs only after a successful
            // save.
            PopupController.instance.FecharPopups();
            if (sucesso)
            {
                Debug.Log("Palpite salvo!\nid: " + StaticData.palpitesProximaPartida[idPalpite]);
                PopupController.instance.MostrarNotificacao("Seu palpite foi salvo com sucesso.");
				ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Atividade.AtividadeNoJogo, StaticData.proximaPartida.id);
                if (null != onSalvar)
                {
                    onSalvar();
                }
            }
            else
            {
                PopupController.instance.MostrarAviso("Ocorreu um erro ao salvar o palpite. Tente novamente mais tarde.", null);
            }
        });
    }

    /// <summary>
    /// Shows the waiting popup, which the login callbacks close on every outcome.
    /// </summary>
    public void EntrarComFacebook(Delegates.BoolDelegate onEntrar = null)
    {
        _myOnEntrarComFacebook = onEntrar;
        PopupController.instance.MostrarAguarde();
        ControladorFacebook.instance.Login(OnLoginFacebookCadastrar);
    }

	private void OnLoginFacebook(string erro)
	{
		// Silent re-login: on success it only resets the retry counter and does not register with
		// the server.
		OnLoginFacebookCadastrarFinal(erro, false);
	}

    private void OnLoginFacebookCadastrar(string erro)
    {
        OnLoginFacebookCadastrarFinal(erro, true);
    }

    private void OnLoginFacebookCadastrarFinal(string erro, bool cadastrar = false)
    {
        // A non-empty error string means the login failed.
        if (!string.IsNullOrEmpty(erro))
        {
            //Erro no login total
            ControladorFacebook.instance.Logout();
            Debug.Log("(app controller) Erro login facebook:\n" + erro);
            // An error containing "cancelado" (any case) is treated as the user cancelling: no
            // retry, just close the popups.
            if (!erro.ToLower().Contains("cancelado"))
            {
                _myTentativas++;
                // The third consecutive error gives up: the first login plus two retries, each
                // with the same callback as the failed one.
                if (_myTentativas >= 3)
                {
                    _myTentativas = 0;
                    Debug.LogError("Não conseguiu fazer login no facebook:\n" + erro);
                    PopupController.instance.FecharPopups();
                    return;
                }
                Debug.Log("tentando de novo: " + _myTentativas + " (cadastrar = " + cadastrar);
                if (cadastrar)
                    ControladorFacebook.instance.Login(OnLoginFacebookCadastrar);
                else
                    ControladorFacebook.instance.Login(OnLoginFacebook);
            }
            else
            {
                PopupController.instance.FecharPopups();
            }
        }
        else
        {
			Debug.Log("Login facebook deu certo");
            _myTentativas = 0;
            // Only the registration flow sends the stored email and name with the Facebook id and
            // token to the server.
            if (cadastrar)
                WebserviceController.instance.CadastrarComFacebook(PlayerPrefs.GetString(PlayerPrefsKeys.Email), ControladorFacebook.id, PlayerPrefs.GetString(PlayerPrefsKeys.Nome), ControladorFacebook.token, RetornoLoginFacebook, RetornoErroFacebook);
        }
    }

    private void RetornoLoginFacebook(string mensagem)
    {
        Debug.Log("deu certo gente! :D");
        // The Facebook id is stored only after the server accepted it.
        StaticData.idFacebook = ControladorFacebook.id;
        PopupController.instance.FecharPopups();
        if (null != _myOnEntrarComFacebook)
            _myOnEntrarComFacebook(true);
    }

    private void RetornoErroFacebook(string mensagem)
    {
        Debug.LogWarning("deu errado:\n" + mensagem);
        // Clears both copies of the Facebook id and logs out, so IniciarDados will not attempt a
        // silent login later.
        StaticData.idFacebook = string.Empty;
        ControladorFacebook.id = string.Empty;
        ControladorFacebook.instance.Logout();
        PopupController.instance.FecharPopups();
        // The caller gets false only after the user dismisses the warning.
        PopupController.instance.MostrarAviso(mensagem, () =>
        {
            if (null != _myOnEntrarComFacebook)
                _myOnEntrarComFacebook(false);
        });
    }

    public void AbrirPaginaFacebook()
    {
        var myFacebookInstalled = ControladorBanners.checkPackageAppIsPresent("com.facebook.katana");
        if (myFacebookInstalled >= 0)
        {
            Application.OpenURL("fb://page/" + ConfiguracaoTime.instance.facebookPageId);
        }
        else
        {
            Application.OpenURL("https://facebook.com/" + ConfiguracaoTime.instance.facebookPageId);
        }
    }

    public void EnviarEmailParaSuporte()
    {
        // Hands a mailto address to the operating system, which opens the default mail app.
        Application.OpenURL("mailto:suporte@support.example");
    }

    public void TrocarUsuario()
    {
        PopupController.instance.MostrarConfirmarAcao("Quer trocar o usuário?", () =>
        {
            // Removing both saved login keys prevents an automatic login into the previous
            // account.
            PlayerPrefs.DeleteKey("Login Normal");
            PlayerPrefs.DeleteKey("Login Facebook");
            // Setting idUsuario to 0 also ends the AtualizaTemMensagem polling loop.
            StaticData.idUsuario = 0;
            StaticData.nomeUsuario = string.Empty;
            StaticData.idFacebook = string.Empty;
            ControladorFacebook.id = string.Empty;
            ControladorFacebook.instance.Logout();
            // Unlike TrocarTime, the whole configuration GameObject is destroyed, so the next
            // scene starts without it.
            Destroy(ConfiguracaoTime.instance.gameObject);
            SceneManager.LoadScene("Login");
        }, null);
    }
}
