/*
 * Drives the app's startup and account flows up to entering the game. Start sends a first-install
 * analytics event once, sets frame rate and display, builds the web service base URL from the
 * chosen server and initializes Facebook. From there control passes through callbacks: Facebook
 * init, then a connection test, then either automatic login with saved data or the login screen.
 * Normal login, Facebook login and registration all end in Iniciar, which stores the token and
 * then either opens team selection or loads the saved team's scene. One attempt counter is shared
 * by these steps, and saved login mode lives in PlayerPrefs, where writing one mode key deletes
 * the other.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class ControladorLogin : MonoBehaviour
{
	public enum ServidorType
	{
		Testes,
		MyTeam2
	}

	/// <summary>
	/// Set only by the first instance whose Start runs; later instances leave it unchanged.
	/// </summary>
	static public ControladorLogin instance;

	InterfaceLoginController interfaceLogin;
	public bool apagarLoginSalvo	= false;
	public ServidorType usarServidor;

	/// <summary>
	/// Shared by Facebook init, connection test, Facebook login and email fetch, which run one
	/// after another. Each step resets it to zero on success or after its third failure, so the
	/// next step starts counting from zero.
	/// </summary>
	int _myTentativas = 0;
	/// <summary>
	/// Registration data taken either from the form or from the Facebook profile. It is read later
	/// by CadastrarUsuario and RetornoCadastro, after the EULA and team popups close.
	/// </summary>
	string _myEmail = string.Empty;
	string _myNome = string.Empty;
	string _mySenha = string.Empty;
	bool _myIsCadastrando = false;

	/// <summary>
	/// Static so it survives scene loads. A value below 1 means no team is chosen, and Iniciar then
	/// opens the team picker.
	/// </summary>
	static public int idTime = 0;

	void Start() 
	{
		if (instance == null)
		{
			instance = this;
		}

		// Only the key's presence is checked, so the stored 0 just marks that the install event
		// was already sent.
		if (!PlayerPrefs.HasKey("NovaInstalacao"))
		{
			ControladorAnalytics.RegistrarEvento(
				ControladorAnalytics.Geral.NovaInstalacao,
				1);
			PlayerPrefs.SetInt("NovaInstalacao", 0);
		}

		Application.targetFrameRate = 30;
		Screen.fullScreen = false;
		Camera.main.backgroundColor = new Color(0, 0, 0); // tela toda branca ao iniciar, ajustando para preto
		Resources.UnloadUnusedAssets();
		GC.Collect();

		// Must be set before any web service call. TestarConexao only runs after the Facebook init
		// callback, so the URL is set by then.
		AppData.StaticData.webServicePath = "http://" + usarServidor.ToString() + ".backend.example/public/";

		ControladorFacebook.instance.Initialize(OnFacebookInitialized);
	}

	/// <summary>
	/// On failure, attempts 1 and 2 retry Initialize. Attempt 3 shows the warning, resets the
	/// counter to 0 and stops, so the connection test never runs.
	/// </summary>
	private void OnFacebookInitialized(bool sucesso)
	{
		if (!sucesso)
		{
			_myTentativas++;
			if (_myTentativas >= 3)
			{
				_myTentativas = 0;
				interfaceLogin = FindObjectOfType<InterfaceLoginController>();
				interfaceLogin.MostrarAviso("ERRO AO INICIAR FACEBOOK");
				Debug.LogError("Erro ao iniciar Facebook");
			}
			else
			{
				Debug.LogWarning("Facebook nao foi inicializado, tentativa " + _myTentativas.ToString());
				ControladorFacebook.instance.Initialize(OnFacebookInitialized);
			}
			return;
		}
		_myTentativas = 0;

		// The interface is first looked up here. Every later method uses interfaceLogin, so they
		// rely on this callback having run first.
		interfaceLogin = FindObjectOfType<InterfaceLoginController>();
		interfaceLogin.Initialize();
		interfaceLogin.MostrarLogoGrande(true);

		TestarConexao();
	}

	/// <summary>
	/// If the last failed connection test supplied a URL, the button opens that URL; otherwise it
	/// retries the test.
	/// </summary>
	public void BotaoPing()
	{
		if (interfaceLogin.avisoPingUrl == string.Empty)
		{
			TestarConexao();
		}
		else
		{
			Application.OpenURL(interfaceLogin.avisoPingUrl);
		}
	}

	public void TestarConexao()
	{
		interfaceLogin.MostrarAvisoConectando();
		WebserviceController.instance.TestConnection(OnTesteConexao);
	}

	/// <summary>
	/// Retries failed tests in the same three-attempt way. On success, the presence of either saved
	/// login-mode key chooses automatic login over the login screen.
	/// </summary>
	private void OnTesteConexao(bool ok, string aviso, string textButton, string url)
	{
		if (!ok)
		{
			_myTentativas++;
			if (_myTentativas >= 3)
			{
				_myTentativas = 0;
				interfaceLogin.MostrarAvisoPing(aviso, textButton, url);
				Debug.LogError(aviso);
			}
			else
			{
				Debug.LogWarning("Conexao falhou, tentativa " + _myTentativas.ToString());
				WebserviceController.instance.TestConnection(OnTesteConexao);
			}
			return;
		}
		_myTentativas = 0;

		if (PlayerPrefs.HasKey(AppData.PlayerPrefsKeys.LoginNormal) || PlayerPrefs.HasKey(AppData.PlayerPrefsKeys.LoginFacebook))
		{
			FazerLoginSalvo();
		}
		else
		{
			_MostrarTelaLogin();
		}
	}

	static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
	}


	/// <summary>
	/// The token is stored globally before branching. With idTime 0 the team picker opens with no
	/// callbacks; with idTime 2 the scene "Inicial Time 2" loads.
	/// </summary>
	public void Iniciar(string token, bool mostrarEula = false)
	{
		GameData.token = token;
		if (idTime < 1)
		{
			PopupController.instance.MostrarTimes(null, null);
		}
		else 		
		{
			SceneManager.LoadScene("Inicial Time " + idTime);
		}
	}

	public void _MostrarTelaLogin()
	{
		interfaceLogin.MostrarLogoGrande(true);
		interfaceLogin.MostrarTelaLogin();	
	}

	public void _MostrarTelaCadastro()
	{
		interfaceLogin.MostrarLogoGrande(true);
		interfaceLogin.MostrarTelaCadastro();	
	}

	public void EsqueciSenha()
	{
		Debug.Log("Esqueci a senha");
	}

	// LOGIN NORMAL
	public void FazerLoginSalvo()
	{
		// If both mode keys exist, the normal login wins. The Facebook path uses no stored
		// credentials and runs the Facebook login again.
		if (PlayerPrefs.HasKey(AppData.PlayerPrefsKeys.LoginNormal))
		{
			WebserviceController.instance.TryLogin(PlayerPrefs.GetString(AppData.PlayerPrefsKeys.Email), PlayerPrefs.GetString(AppData.PlayerPrefsKeys.Senha), RetornoLoginSalvo, RetornoErroLogin);
		}
		else
		{
			_FazerLoginFacebook();
		}
	}

	public void _FazerLoginBotao()
	{
		interfaceLogin.MostrarMensagem("EFETUANDO LOGIN...");
		// RetornoLogin re-reads these same fields to save them, so their text must not change
		// before the reply arrives.
		WebserviceController.instance.TryLogin(interfaceLogin.textoLoginEmail.text, interfaceLogin.textoLoginSenha.text, RetornoLogin, RetornoErroLogin);
	}

	/// <summary>
	/// id_video must be integer text, because int.Parse runs before the token is checked. An empty
	/// token means the EULA must be accepted: accepting calls AtualizaEULA, which supplies a new
	/// token; declining returns to the login screen with an empty warning.
	/// </summary>
	private void RetornoLoginSalvo(string token, string id_video)
	{
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.IdVideo, int.Parse(id_video));

		if (string.IsNullOrEmpty(token))
		{
			PopupController.instance.MostrarEula(
				delegate
				{
					WebserviceController.instance.AtualizaEULA(delegate(string token2){ Iniciar(token2); });
				},
				delegate
				{
					RetornoErroLogin(string.Empty);
				}
			);
		}
		else
		{
			Debug.Log("-- retorno login salvo");
			Iniciar(token);
		}
	}

	/// <summary>
	/// Works like RetornoLoginSalvo but also saves credentials and login mode. They are written
	/// only once a token is in hand, so declining the EULA leaves any earlier saved login as it
	/// was.
	/// </summary>
	private void RetornoLogin(string token, string id_video)
	{
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.IdVideo, int.Parse(id_video));

		if (string.IsNullOrEmpty(token))
		{
			PopupController.instance.MostrarEula(
				delegate
				{
					WebserviceController.instance.AtualizaEULA(
						delegate(string token2)
						{
							PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginNormal, 1);
							PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginFacebook);
							PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, interfaceLogin.textoLoginEmail.text);
							PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Senha, interfaceLogin.textoLoginSenha.text);
							ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Geral.NovaInstalacao);
							Iniciar(token2);
						});
				},
				delegate
				{
					RetornoErroLogin(string.Empty);
				});
		}
		else 
		{
			PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginNormal, 1);
			PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginFacebook);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, interfaceLogin.textoLoginEmail.text);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Senha, interfaceLogin.textoLoginSenha.text);

			ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Geral.NovaInstalacao);
			Iniciar(token);
		}
	}

	private void RetornoErroLogin(string mensagem)
	{
		interfaceLogin.MostrarTelaLogin();
		interfaceLogin.MostrarAviso(mensagem);
	}

	// LOGIN FACEBOOK
	public void _FazerLoginFacebook()
	{
		Debug.Log("--> logando no facebook");
		interfaceLogin.MostrarMensagem("CONECTANDO AO FACEBOOK...");
		ControladorFacebook.instance.Login(OnLoginFacebook);
	}

	/// <summary>
	/// An error containing "cancelado", in any letter case, returns to the login screen without
	/// counting an attempt. Other errors retry the Facebook login until the third failure.
	/// </summary>
	void OnLoginFacebook(string erro)
	{
		Debug.Log("--> logou facebook:\n" + erro);

		if (!string.IsNullOrEmpty(erro))
		{			
			if (erro.ToLower().Contains("cancelado"))
			{
				_MostrarTelaLogin();
			}
			else
			{
				_myTentativas++;
				if (_myTentativas >= 3)
				{
					_myTentativas = 0;
					Debug.LogError("Não conseguiu fazer login no facebook:\n" + erro);
					RetornoErroLogin("ERRO COM FACEBOOK");
				}
				else
				{
					_FazerLoginFacebook();
				}
			}
		} 
		else 
		{
			Debug.Log("Login facebook deu certo");
			_myTentativas = 0;
			_myIsCadastrando = false;
			// The Facebook id and token used here come from the Facebook login that just
			// succeeded.
			WebserviceController.instance.LoginComFacebook(ControladorFacebook.id, ControladorFacebook.token, OnLoginComFacebookOk, OnLoginComFacebookErro);
		}
	}

	void OnLoginComFacebookOk(string nome, string token, string id_video)
	{
		Debug.Log("--> login no facebook OK");
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginFacebook, 1);
		PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginNormal);
		PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Nome, nome);
		PlayerPrefs.SetString(AppData.PlayerPrefsKeys.IdFacebook, ControladorFacebook.id);
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.IdVideo, int.Parse(id_video));

		ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Geral.NovaInstalacao);
		Iniciar(token);
	}

	/// <summary>
	/// The first character is read as a code. '2' shows the message as a login error, and '1'
	/// starts Facebook registration. The message must not be empty, since index 0 is read.
	/// </summary>
	void OnLoginComFacebookErro(string mensagem)
	{
		Debug.Log("--> login no facebook erro:\n" + mensagem);
		if (mensagem[0] == '2')
		{
			Debug.LogWarning("Não conseguiu fazer login no facebook:\n" + mensagem);
			RetornoErroLogin(mensagem);
		}
		else if (mensagem[0] == '1')
		{
			Debug.Log("Cadastro com facebook");
			CadastrarComFacebook(string.Empty);
		}
		else
		{
			Debug.LogError("Erro desconhecido:\n" + mensagem);
			RetornoErroLogin(mensagem);
		}
	}

	void RetornoLoginFacebook(string token)
	{
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginFacebook, 1);
		PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginNormal);
		PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, _myEmail);
		PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Nome, _myNome);
		PlayerPrefs.SetString(AppData.PlayerPrefsKeys.IdFacebook, ControladorFacebook.id);

		if (!PlayerPrefs.HasKey(AppData.PlayerPrefsKeys.AceitouEula))
		{
			PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.AceitouEula, 1);
		}

		Iniciar(token);
	}

	// CADASTRO
	public void _VerificarDadosCadastro(string naoUsar)
	{
		_MyDadosCorretos();
	}

	/// <summary>
	/// Checks run in order and only the first failing rule's warning is shown. For example, a valid
	/// email, a 6-character password and the name "Jo" give "Nome muito curto" and false, even if
	/// the passwords differ. The final check uses string.Compare, which is case-sensitive.
	/// </summary>
	bool _MyDadosCorretos()
	{
		if (!ValidateUserData.Email(interfaceLogin.textoCadastroEmail.text))
		{
			interfaceLogin.MostrarAviso("Email inválido"); 
		}
		else if (!ValidateUserData.Senha(interfaceLogin.textoCadastroSenha.text))
		{
			interfaceLogin.MostrarAviso("Senha deve ter pelo menos 6 caracteres");
		}
		else if (interfaceLogin.textoCadastroNome.text.Length < 3)
		{
			interfaceLogin.MostrarAviso("Nome muito curto");
		}				
		else if (string.Compare(interfaceLogin.textoCadastroSenha.text, interfaceLogin.textoCadastroConfirmarSenha.text) != 0)
		{
			interfaceLogin.MostrarAviso("Senhas devem ser iguais");
		}
		else
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Form values are copied into the fields before the asynchronous existence check. The later
	/// CadastrarUsuario sends these copies, not the live form.
	/// </summary>
	public void _CadastrarUsuario()
	{
		if (_MyDadosCorretos())
		{
			_myEmail = interfaceLogin.textoCadastroEmail.text;
			_myNome = interfaceLogin.textoCadastroNome.text;
			_mySenha = interfaceLogin.textoCadastroSenha.text;

			WebserviceController.instance.VerificaUsuarioExiste(_myEmail, 
				delegate(bool existe)
				{
					if (!existe)
					{
						MostrarEulaCadastro();
					}
					else
					{
						interfaceLogin.MostrarAviso("Usuário já existe");
					}
				});
		}
	}

	/// <summary>
	/// Fetches the EULA and shows it. Accepting opens the team picker, and the picked team is
	/// stored in the static idTime so that Iniciar later loads that team's scene. Declining either
	/// popup returns to the registration screen with an empty warning.
	/// </summary>
	public void MostrarEulaCadastro()
	{
		_myIsCadastrando = true;

		WebserviceController.instance.PegarEULA(delegate
		{
			PopupController.instance.MostrarEula(
				delegate
				{
					PopupController.instance.MostrarTimes(
						delegate(int IdTime)
						{
							idTime = IdTime;
							CadastrarUsuario(idTime);
						}, delegate()
						{
							RetornoErroCadastro(string.Empty);
						});
				},
				delegate
				{
					RetornoErroCadastro(string.Empty);
				});
		});
	}

	public void CadastrarUsuario(int idTime)
	{
		interfaceLogin.MostrarMensagem("Criando conta...");
		// RetornoCadastro checks whether ControladorFacebook.id is empty to decide which login
		// mode to save.
		WebserviceController.instance.TryCadastro(_myEmail, _mySenha, _myNome, ControladorFacebook.id, ControladorFacebook.token, idTime, 
			RetornoCadastro, RetornoErroCadastro
		);
	}

	/// <summary>
	/// Also serves as the Facebook Login callback, so a non-empty message is a login error. If the
	/// id or token is empty, or Facebook is not logged in, a fresh login runs and calls back here.
	/// </summary>
	public void CadastrarComFacebook(string mensagem)
	{
		Debug.Log("--> cadastrando com facebook");
		if (!string.IsNullOrEmpty(mensagem))
		{
			Debug.LogWarning("Erro ao cadastrar com Facebook:\n" + mensagem);
			interfaceLogin.MostrarTelaLogin();
		}
		else
		{
			if (string.IsNullOrEmpty(ControladorFacebook.id) || 
				string.IsNullOrEmpty(ControladorFacebook.token) || 
				!Facebook.Unity.FB.IsLoggedIn)
			{
				ControladorFacebook.instance.Login(CadastrarComFacebook);
			}
			else
			{
				ControladorFacebook.instance.GetEmail(OnPegarEmail);
			}
		}
	}

	/// <summary>
	/// An empty result or a JSON "error" field counts as a failure. The fetch is retried, and the
	/// third failure shows the login error and resets the counter.
	/// </summary>
	void OnPegarEmail(string result)
	{
		JSONNode nodes = JSON.Parse(result);
		Debug.Log("--> get email: " + result);

		if (string.IsNullOrEmpty(result) || !string.IsNullOrEmpty(nodes["error"]))
		{
			_myTentativas++;
			if (_myTentativas >= 3)
			{
				_myTentativas = 0;
				Debug.LogError("Não conseguiu pegar email no facebook:\n" + result);
				RetornoErroLogin("ERRO COM FACEBOOK (2)");
			}
			else
			{
				ControladorFacebook.instance.GetEmail(OnPegarEmail);
			}
			return;
		}

		_myNome = nodes["name"];
		_mySenha = string.Empty;

		// Tests the raw text for "email". When it is absent, registration goes on with an empty
		// email and skips the existence check.
		if (result.Contains("email"))
		{				
			_myEmail = nodes["email"];
			WebserviceController.instance.VerificaUsuarioExiste(_myEmail, 
				delegate(bool existe)
				{
					if (!existe)
					{
						MostrarEulaCadastro();
					}
					else
					{
						interfaceLogin.MostrarAviso("Email ja existe, use-o para entrar no My Team");
					}
				});
		}
		else
		{
			_myEmail = string.Empty;
			MostrarEulaCadastro();
		}
	}

	/// <summary>
	/// The login mode saved depends on whether a Facebook id exists; the form path re-reads the
	/// registration fields. The EULA flag is always set, because TryCadastro is reached only after
	/// the EULA is accepted.
	/// </summary>
	private void RetornoCadastro(string token)
	{
		if (string.IsNullOrEmpty(ControladorFacebook.id))
		{
			PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginNormal, 1);
			PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginFacebook);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, interfaceLogin.textoCadastroEmail.text);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Senha, interfaceLogin.textoCadastroSenha.text);
		}
		else
		{
			PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginFacebook, 1);
			PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginNormal);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Email, _myEmail);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.Nome, _myNome);
			PlayerPrefs.SetString(AppData.PlayerPrefsKeys.IdFacebook, ControladorFacebook.id);
		}
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.AceitouEula, 1);

		ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Geral.NovoCadastro);
		Iniciar(token, true);
	}

	private void RetornoCadastroFacebook(string token)
	{
		Debug.Log("--> cadastrou no facebook OK");
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.LoginFacebook, 1);
		PlayerPrefs.DeleteKey(AppData.PlayerPrefsKeys.LoginNormal);
		PlayerPrefs.SetInt(AppData.PlayerPrefsKeys.AceitouEula, 1);

		ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Geral.NovoCadastro, 1);
		Iniciar(token, true);
	}

	/// <summary>
	/// Returns to the registration form so the user can correct the data; an empty message shows an
	/// empty warning.
	/// </summary>
	private void RetornoErroCadastro(string mensagem)
	{
		Debug.Log("--> cadastro erro:\n" + mensagem);
		interfaceLogin.MostrarTelaCadastro();
		interfaceLogin.MostrarAviso(mensagem);
	}

	/// <summary>
	/// In Unity the Android back button also reports as Escape, so it quits the app too.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
