/*
 * Holds the per-team configuration as one persistent singleton: names, ids, prefabs, colors,
 * sprites and service keys. The Troca* components read from it to restyle UI elements. Start keeps
 * the first instance across scene loads and lets later copies remove themselves. Initialize sets
 * up the shared name, analytics, push, and the camera color, then optionally loads the main scene.
 * GetColor, GetSprite and GetMultipleSprites turn an index or enum value into the configured
 * asset. Unknown values give a fallback color or null and log a message; they do not throw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EnhancedUI.EnhancedScroller;

public class ConfiguracaoTime : MonoBehaviour
{
    // Config
    public bool inicializarNoStart = true;
    /// <summary>
    /// When this is false, Initialize leaves the current scene loaded. The duplicate path in Start
    /// loads the main scene whatever this flag is.
    /// </summary>
    public bool carregarProximaCena = true;

	// Webservice
	public string webservicePath = "http://testes.example/public/";

    // Nomes
	public string nomeDoTime = "nome do time";
    public string nomeClube = "<<clube>>";
    public string nomeClubeShort = "<<clube_short>>";
    public string nomeApp = "<<app>>";
    public string siglaClube = "---";
    /// <summary>
    /// TrocaCorText compares this id with its list of team ids. That list is split on '-' as well,
    /// so a negative entry can never parse, and the default -1 matches nothing.
    /// </summary>
    public int idTime = -1;

    // Prefabs
    public GameObject prefabGoleadorOficial;
    public GameObject prefabGoleadorSelecao;
    public GameObject prefabJogadorEscaladoPalpite;
    public EnhancedScrollerCellView prefabTresJogadores;
    public EnhancedScrollerCellView prefabUsuarioRanking;
    public EnhancedScrollerCellView prefabRankingTemMais;
    public EnhancedScrollerCellView prefabBares;
    public EnhancedScrollerCellView prefabLigasConvite;
    public EnhancedScrollerCellView prefabMinhasLigas;
    public EnhancedScrollerCellView prefabLigasRankingDono;
    public EnhancedScrollerCellView prefabLigasRankingConvidado;
    public EnhancedScrollerCellView prefabLigasBusca;

    // Cores
	public Color[] coresDoTime;
	public int corDaCamera;

	// Sprites
	public Sprite spriteBackground;
	public Sprite spriteAvatarUsuario;
	public Sprite spriteArteConfira;
	public Sprite spriteBordaFotoUsuarioRanking;

	/// <summary>
	/// The Troca* components read each button-style array by position: 0 is the normal sprite, 1 is
	/// pressed, and 2 is disabled. So an array used by them needs at least three entries. GetSprite
	/// returns only entry 0.
	/// </summary>
	public Sprite[] spriteBotaoNormal;
    public Sprite[] spriteBotaoNormalEDestaqueNoDesativado;
	public Sprite[] spriteBotaoDestacado;
    public Sprite[] spriteBotaoSemDestaque;
	public Sprite[] spriteBotaoBordaSimples;
	public Sprite[] spriteBotaoBordaDestaque;
	
	public Sprite[] spriteInputField;
	public Sprite[] spriteToggleField;

	public Sprite spriteFundoNoticia;
	public Sprite spriteFundoPopup;
    public Sprite spriteFundoJogadorEscalacao;
    public Sprite spriteFundoJogadorGols;
    public Sprite spriteFundoSeusPontos;
    public Sprite spriteFundoSeusPontosExtra;
    public Sprite spriteFundoRanking;
	public Sprite spriteFundoRankingUsuario;
	public Sprite spriteBarraResultadoPalpite;
	public Sprite spriteBarraPopupPlacar;
	public Sprite spriteBarraInfoPartida;
	public Sprite spriteBarraTopoRanking;

	public Sprite spriteIconeTrofeu;
	public Sprite spriteIconeBola;
	public Sprite spriteIconeEstrelaAcerto;
	public Sprite spriteIconeEstrelaAcertoGol;
    public Sprite spriteIconeJogadorEscalado;
    public Sprite spriteIconeJogadorGol;
    public Sprite spriteIconeCirculoPontos;
    public Sprite spriteIconeCirculoToggle;
    public Sprite spriteIconeFecharPopup;
    public Sprite spriteIconeMenuHamburguer;

    public Sprite spriteTituloNoticias;
    public Sprite spriteTituloPalpite;
    public Sprite spriteTituloJogoAnterior;
    public Sprite spriteTituloRankings;
    public Sprite spriteTituloOpcoes;
    public Sprite spriteTituloPopupInfoJogo;
    public Sprite spriteTituloPopupPlacar;
    public Sprite spriteTituloPopupEscalacao;
    public Sprite spriteTituloPopupGols;
    public Sprite spriteTituloPopupSeusPontos;
    public Sprite spriteTituloPopupRankings;
    public Sprite spriteTituloPopupTrocarSenha;
    public Sprite spriteTituloPopupNotificacoes;

    public Sprite spriteFundoEditarGoleador;
    public Sprite spriteIconeEditarGoleadorPosicao;
    public Sprite spriteIconeEditarGoleadorPosicaoSelecionado;

    // OneSignal
    public string oneSignalId;
    public string oneSignalGoogleProj;

    // Facebook
    public int facebookAppIdIndex;
    public string facebookPageUrl;
    public string facebookPageId;

    // AdMob
    public string adMobAndroidRewarded;
    public string adMobIosRewarded;
    public string adMobAndroidInter;
    public string adMobIosInter;

    // Instance --------------------------------------------------
    public static ConfiguracaoTime instance;

	/// <summary>
	/// The first instance to start claims the static slot. Any later one, such as the copy in this
	/// scene when an instance has already persisted, removes itself and moves on to the main scene.
	/// </summary>
	public void Start ()
	{
		Debug.Log ("start config time");
        if(instance != null && instance != this)
        {
            // This destroys only this component, not its GameObject. The next call then leaves for
            // the main scene, whatever carregarProximaCena says.
            Destroy(this);
            _MyCarregarProximaCena();
        }
        else
        {
            instance = this;
            // Surviving scene loads keeps instance valid. Troca* components in later scenes can
            // then find it in their Awake.
            DontDestroyOnLoad(this.gameObject);

            if (inicializarNoStart)
            {
                Initialize();
            }
        }
        
	}

	/// <summary>
	/// This reads ConfiguracaoTime.instance for the first camera color. If it is called directly
	/// while inicializarNoStart is false, instance must already have been set by Start.
	/// </summary>
	public void Initialize ()
	{
        Debug.Log("Initialize Configuracao Time");

        AppData.StaticData.nomeDoTime = nomeDoTime;

        // Inicializa integracoes (servicos)
        ControladorAnalytics.RegistrarEvento(ControladorAnalytics.TagDeTime, 0);
        PushController.Initialize();

        // Background uses custom integers
        Camera.main.backgroundColor = ConfiguracaoTime.instance.GetColor(0);

        // Camera.main refers to the camera of the scene that just loaded, so color 0 is applied to
        // every later scene. The line above covers the scene that is already active.
        SceneManager.sceneLoaded += delegate (Scene cena, LoadSceneMode modo) {
            Camera.main.backgroundColor = GetColor(0);
        };

        if (carregarProximaCena)
        {
            _MyCarregarProximaCena();
            Debug.Log("vai pra cena principal");
        }
    }

    /// <summary>
    /// The scene is loaded by name, so a scene with exactly this name must be in the build's scene
    /// list.
    /// </summary>
    private void _MyCarregarProximaCena()
    {
        SceneManager.LoadScene("Cena Principal");
    }

	/* Get a (custom) color defined at this client's configuration.
	 * The indexes used here must match the used colors
	 * (found inside each element's Image component).
	 */
	public Color GetColor (int colorIndex)
	{
		// With four configured colors, indexes 0 to 3 return a color. Index 4 or -1 logs an error
		// and returns magenta instead of throwing, so a bad index shows up on screen.
		if (colorIndex < 0 || colorIndex >= coresDoTime.Length) {
			Debug.LogError ("Cor fora do indice: " + colorIndex);
			return Color.magenta; // If invalid return error pink
		}

		return coresDoTime [colorIndex];
	}

	// Get a (custom) sprite described inside this client's configuration.
	public Sprite GetSprite(SpriteList spriteType)
	{
    	// Single sprites come straight from their fields. Button styles come from element 0 of
    	// their arrays, so an empty array throws here rather than reaching the warning below.
    	switch(spriteType)
		{
			case SpriteList.AvatarUsuario:
				return spriteAvatarUsuario;
			case SpriteList.ArteConfira:
				return spriteArteConfira;
			case SpriteList.Background:
				return spriteBackground;
			case SpriteList.BordaFotoUsuarioRanking:
				return spriteBordaFotoUsuarioRanking;

			case SpriteList.BotaoNormal:
				return spriteBotaoNormal[0];
			case SpriteList.BotaoDestacado:
				return spriteBotaoDestacado[0];
			case SpriteList.BotaoSemDestaque:
				return spriteBotaoSemDestaque[0];
			case SpriteList.BotaoBordaSimples:
				return spriteBotaoBordaSimples[0];
			case SpriteList.BotaoBordaDestaque:
				return spriteBotaoBordaDestaque[0];

			case SpriteList.InputField:
				return spriteInputField[0];
			case SpriteList.ToggleField:
				return spriteToggleField[0];

			case SpriteList.FundoNoticia:
				return spriteFundoNoticia;
			case SpriteList.FundoPopup:
				return spriteFundoPopup;
            case SpriteList.FundoJogadorEscalacao:
                return spriteFundoJogadorEscalacao;
            case SpriteList.FundoJogadorGols:
				return spriteFundoJogadorGols;
			case SpriteList.FundoSeusPontos:
				return spriteFundoSeusPontos;
            case SpriteList.FundoSeusPontosExtra:
                return spriteFundoSeusPontosExtra;
            case SpriteList.FundoRanking:
				return spriteFundoRanking;
			case SpriteList.FundoRankingUsuario:
				return spriteFundoRankingUsuario;
			case SpriteList.BarraResultadoPalpite:
				return spriteBarraResultadoPalpite;
			case SpriteList.BarraPopupPlacar:
				return spriteBarraPopupPlacar;
			case SpriteList.BarraInfoPartida:
				return spriteBarraInfoPartida;
			case SpriteList.BarraTopoRanking:
				return spriteBarraTopoRanking;

			case SpriteList.IconeTrofeu:
				return spriteIconeTrofeu;
			case SpriteList.IconeBola:
				return spriteIconeBola;
			case SpriteList.IconeEstrelaAcerto:
				return spriteIconeEstrelaAcerto;
			case SpriteList.IconeEstrelaAcertoGol:
				return spriteIconeEstrelaAcertoGol;
            case SpriteList.IconeJogadorEscalado:
                return spriteIconeJogadorEscalado;
            case SpriteList.IconeJogadorGol:
                return spriteIconeJogadorGol;
            case SpriteList.IconeCirculoPontos:
                return spriteIconeCirculoPontos;
            case SpriteList.IconeCirculoToggle:
                return spriteIconeCirculoToggle;
            case SpriteList.IconeFecharPopup:
                return spriteIconeFecharPopup;
            case SpriteList.IconeMenuHamburguer:
                return spriteIconeMenuHamburguer;

            case SpriteList.TituloNoticias:
                return spriteTituloNoticias;
            case SpriteList.TituloPalpite:
                return spriteTituloPalpite;
            case SpriteList.TituloJogoAnterior:
                return spriteTituloJogoAnterior;
            case SpriteList.TituloRankings:
                return spriteTituloRankings;
            case SpriteList.TituloOpcoes:
                return spriteTituloOpcoes;
            case SpriteList.TituloPopupInfoJogo:
                return spriteTituloPopupInfoJogo;
            case SpriteList.TituloPopupPlacar:
                return spriteTituloPopupPlacar;
            case SpriteList.TituloPopupEscalacao:
                return spriteTituloPopupEscalacao;
            case SpriteList.TituloPopupGols:
                return spriteTituloPopupGols;
            case SpriteList.TituloPopupSeusPontos:
                return spriteTituloPopupSeusPontos;
            case SpriteList.TituloPopupRankings:
                return spriteTituloPopupRankings;
            case SpriteList.TituloPopupTrocarSenha:
                return spriteTituloPopupTrocarSenha;
            case SpriteList.TituloPopupNotificacoes:
                return spriteTituloPopupNotificacoes;
            case SpriteList.IconeEditarGoleadorPosicao:
                return spriteIconeEditarGoleadorPosicao;
            case SpriteList.IconeEditarGoleadorPosicaoSelecionado:
                return spriteIconeEditarGoleadorPosicaoSelecionado;
            case SpriteList.FundoEditarGoleador:
                return spriteFundoEditarGoleador;
        }

        // This is reached for None and for any enum value with no case. The caller then gets null.
        Debug.LogWarning("Sprite nao reconhecido: " + spriteType);
		return null;
	}

	/// <summary>
	/// Returns the stored array itself, so changing its elements changes the configuration that
	/// every later caller sees.
	/// </summary>
	public Sprite[] GetMultipleSprites (ButtonTypeList button)
	{
		switch (button)
		{
			case ButtonTypeList.BotaoNormal:
				return spriteBotaoNormal;
            case ButtonTypeList.BotaoNormalEDestaqueNoDesativado:
                return spriteBotaoNormalEDestaqueNoDesativado;
            case ButtonTypeList.BotaoDestacado:
				return spriteBotaoDestacado;
			case ButtonTypeList.BotaoSemDestaque:
				return spriteBotaoSemDestaque;
			case ButtonTypeList.BotaoBordaSimples:
				return spriteBotaoBordaSimples;
			case ButtonTypeList.BotaoBordaDestaque:
				return spriteBotaoBordaDestaque;
			case ButtonTypeList.InputField:
				return spriteInputField;
			case ButtonTypeList.ToggleField:
				return spriteToggleField;
		}

		// None and the unknown values end here. The Troca* components check for None before they
		// call.
		Debug.LogWarning ("GetButtonSprite de um sprite que não é botão: " + button);
		return null;
	}

	/// <summary>
	/// Inspector fields store these values as integers. Renumbering an entry changes which style
	/// existing scene objects pick.
	/// </summary>
	public enum ButtonTypeList
	{
		None = 0,
		BotaoNormal = 1,
        BotaoNormalEDestaqueNoDesativado = 2,
        BotaoDestacado = 3,
		BotaoSemDestaque = 4,
		BotaoBordaSimples = 5,
		BotaoBordaDestaque = 6,

		InputField = 20,
		ToggleField = 30,
	}

	/// <summary>
	/// Values are grouped by range: general art 1–4, buttons 10s, fields 20s, backgrounds 30s, bars
	/// 50s, icons 60–71, titles 100s and popup titles 120s. Because Inspector fields store the
	/// number, existing values should keep their numbers.
	/// </summary>
	public enum SpriteList
	{
		None = 0,

		AvatarUsuario = 1,
		ArteConfira = 2,
		Background = 3,
		BordaFotoUsuarioRanking = 4,

		BotaoNormal = 10,
		BotaoDestacado = 11,
		BotaoSemDestaque = 12,
		BotaoBordaSimples = 13,
		BotaoBordaDestaque = 14,

		InputField = 20,
		ToggleField = 21,

		FundoNoticia = 30,
		FundoPopup = 31,
        FundoJogadorEscalacao = 32,
        FundoJogadorGols = 33,
        FundoSeusPontos = 34,
        FundoRanking = 35,
		FundoRankingUsuario = 36,
        FundoEditarGoleador = 37,
        FundoSeusPontosExtra = 38,

        BarraResultadoPalpite = 50,
		BarraPopupPlacar = 51,
		BarraTopoRanking = 52,
		BarraInfoPartida = 53,

		IconeTrofeu = 60,
		IconeBola = 61,
		IconeEstrelaAcerto = 62,
		IconeEstrelaAcertoGol = 63,
        IconeJogadorEscalado = 64,
        IconeJogadorGol = 65,
        IconeCirculoPontos = 66,
        IconeCirculoToggle = 67,
        IconeFecharPopup = 68,
        IconeMenuHamburguer = 69,
        IconeEditarGoleadorPosicao = 70,
        IconeEditarGoleadorPosicaoSelecionado = 71,

        TituloNoticias = 100,
        TituloPalpite = 101,
        TituloJogoAnterior = 102,
        TituloRankings = 103,
        TituloOpcoes = 104,
        TituloPopupInfoJogo = 120,
        TituloPopupPlacar = 121,
        TituloPopupEscalacao = 122,
        TituloPopupGols = 123,
        TituloPopupSeusPontos = 124,
        TituloPopupRankings = 125,
        TituloPopupTrocarSenha = 126,
        TituloPopupNotificacoes = 127,
    }
}
