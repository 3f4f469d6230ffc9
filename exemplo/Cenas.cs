// The app's scenes built in code, as Unity would load them: "Login", "Inicial Time 1", "Inicial Time 2", "Cena Principal".
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public static class Cenas {

    // Registers the four scenes in build order (call after Host.Reset).
    public static void Registrar() {
        // Registered first, so it is the scene that Program's LoadScene(0) opens.
        Host.RegisterScene("Login", Login);
        // The lambda builds the scene only when it loads. The four colours reach InicialTime as
        // the params array cores, keeping their order as indices 0 to 3.
        Host.RegisterScene("Inicial Time 1", () => InicialTime(1, "Alvinegro FC", "Alvinegro Futebol Clube", "Alvinegro", "ALV", "alvinegrofc",
            Color.black, Color.white, new Color(0.5f, 0.5f, 0.5f), new Color(1f, 0.8f, 0.2f)));
        Host.RegisterScene("Inicial Time 2", () => InicialTime(2, "Tricolor EC", "Tricolor Esporte Clube", "Tricolor", "TRI", "tricolorec",
            new Color(0.8f, 0.1f, 0.1f), Color.white, new Color(0.1f, 0.2f, 0.6f), Color.black));
        Host.RegisterScene("Cena Principal", Principal);
    }

    // ---------------------------------------------------------------- scenes

    static void Login() {
        Camera();
        var login = Novo<ControladorLogin>("Controlador Login");
        login.usarServidor = ControladorLogin.ServidorType.MyTeam2;

        PopupController popups = Popups();
        var ui = Novo<InterfaceLoginController>("Interface Login");
        ui.avisoPing.AddComponent<Text>();
        ui.avisoPingUrl = string.Empty;
        ui.telaLogin.SetActive(false);     // the screens open when the app shows them
        ui.telaCadastro.SetActive(false);
        // The login screen's popup slots are the PopupController's own popups.
        ui.popupEsqueciSenha = Trocar(ui.popupEsqueciSenha, popups.popupEsqueciSenha.gameObject);
        ui.popupTenhoCodigo = Trocar(ui.popupTenhoCodigo, popups.popupDigiteCodigo.gameObject);
        ui.popupCriarNovaSenha = Trocar(ui.popupCriarNovaSenha, popups.popupCriarNovaSenha.gameObject);
        // Leaving a sign-up field checks the form.
        foreach (InputField campo in new[] { ui.textoCadastroEmail, ui.textoCadastroNome, ui.textoCadastroSenha, ui.textoCadastroConfirmarSenha })
            campo.onEndEdit.AddListener(login._VerificarDadosCadastro);
        // Listas must run last, because it only resizes the scrollers that exist when it searches
        // for them.
        Listas();
    }

    static void InicialTime(int id, string nome, string nomeClube, string nomeCurto, string sigla, string paginaFacebook, params Color[] cores) {
        Camera();
        var c = new GameObject("Configuracao Time").AddComponent<ConfiguracaoTime>();
        c.idTime = id;
        c.nomeDoTime = nome;
        c.nomeClube = nomeClube;
        c.nomeClubeShort = nomeCurto;
        // For club 1 this gives "Torcida Alvinegro".
        c.nomeApp = "Torcida " + nomeCurto;
        c.siglaClube = sigla;
        c.coresDoTime = cores;
        c.corDaCamera = 0;
        // Every service id below is built from paginaFacebook with a fixed prefix or suffix. For
        // example, club 2's interstitial id is "admob-tricolorec-inter", and Android and iOS share
        // each ad id.
        c.facebookPageId = paginaFacebook;
        c.facebookPageUrl = "https://facebook.com/" + paginaFacebook;
        c.oneSignalId = "onesignal-" + paginaFacebook;
        c.oneSignalGoogleProj = "google-" + paginaFacebook;
        c.adMobAndroidRewarded = c.adMobIosRewarded = "admob-" + paginaFacebook + "-video";
        c.adMobAndroidInter = c.adMobIosInter = "admob-" + paginaFacebook + "-inter";
        // Every sprite a blank placeholder of its own; button arrays as [normal, pressed, disabled].
        foreach (FieldInfo f in typeof(ConfiguracaoTime).GetFields()) {
            // Branco names the texture after the field, so each placeholder can be told apart.
            if (f.FieldType == typeof(Sprite)) f.SetValue(c, Branco(f.Name));
            else if (f.FieldType == typeof(Sprite[])) f.SetValue(c, new[] { Branco(f.Name + " 0"), Branco(f.Name + " 1"), Branco(f.Name + " 2") });
        }

        // Modelo builds a prefab rather than a scene object, so the lists copy it instead of
        // showing it.
        var escalado = Modelo<EscaladoPrefab>("Jogador Escalado");
        c.prefabJogadorEscaladoPalpite = escalado.gameObject;
        var tres = Modelo<ObjetoTresJogadoresView>("Tres Jogadores");
        tres.jogadores = Varios<ObjetoTresJogadoresUnidade>(tres, "Jogador", 3);
        c.prefabTresJogadores = tres;
        // In this chained assignment one prefab object is stored in all four ranking fields.
        c.prefabUsuarioRanking = c.prefabRankingTemMais = c.prefabLigasRankingDono = c.prefabLigasRankingConvidado = Modelo<ObjetoRankingView>("Usuario Ranking");
        var bar = Modelo<ObjetoBaresView>("Bar");
        bar.status = Objetos(bar, "Status", 3);   // won, active, not available
        c.prefabBares = bar;
        c.prefabLigasConvite = Modelo<LigasConvitesView>("Convite Liga");
        c.prefabMinhasLigas = Modelo<MinhasLigasView>("Minha Liga");
        c.prefabLigasBusca = Modelo<LigasBuscaView>("Usuario Busca");
        // GoleadorEstatico makes a fresh prefab on each call, so the three uses in this file never
        // share one.
        c.prefabGoleadorOficial = GoleadorEstatico().gameObject;
        c.prefabGoleadorSelecao = Modelo<ObjetoGoleadorView>("Goleador Selecao").gameObject;
    }

    static void Principal() {
        Camera();
        PopupController popups = Popups();
        // PopupTrocarUsuario is a child of the popups object and starts hidden.
        Novo<PopupTrocarUsuario>("popupTrocarUsuario", popups).gameObject.SetActive(false);
        popups.popupNotificacao.gameObject.AddComponent<ColocarComoUltimoFilho>();

        // Every screen is a root of its own: the app shows and hides a screen through transform.root.
        var telas = Novo<TelasController>("Telas");
        foreach (Component tela in new Component[] { telas.telaPalpiteEscalacao, telas.telaRanking, telas.telaRankingFacebook,
                telas.telaLigas, telas.telaTimes, telas.telaBares, telas.telaMensagens, telas.telaSocial, telas.telaConvites,
                telas.telaOpcoes, telas.telaVideo, telas.telaNoticiasPrincipalController,
                telas.telaEdicaoPalpite1, telas.telaEdicaoPalpite2, telas.telaEdicaoPalpite3 })
            tela.transform.SetParent(null);

        PalpiteEstaticoController palpite = telas.telaPalpiteEscalacao;
        // telas and the guess screen end up holding the same palpitesController. The copy that
        // Fill made for telas is destroyed.
        telas.controladorPalpites = Trocar(telas.controladorPalpites, palpite.palpitesController);
        // This creates two buttons, "Palpite 0" and "Palpite 1", under the guesses controller.
        palpite.palpitesController.botoesPalpites = Varios<Button>(palpite.palpitesController, "Palpite", 2);
        palpite.escalacaoController.prefabJogador = Trocar(palpite.escalacaoController.prefabJogador, Modelo<ObjetoJogadorEstatico>("Jogador Estatico").gameObject);
        palpite.golsController.prefabGoleador = Trocar(palpite.golsController.prefabGoleador, GoleadorEstatico().gameObject);
        // Host.Fill adds TelaProximaPartida to the guess screen's own object rather than to a
        // child. Its palpiteEstatico is then swapped for that screen.
        var proxima = Host.Fill<TelaProximaPartida>(palpite.gameObject);
        proxima.palpiteEstatico = Trocar(proxima.palpiteEstatico, palpite);
        Novo<BotoesController>("Botoes", palpite);
        Novo<TituloController>("Titulos", palpite);

        // One ranking prefab serves both ranking lists. Each Trocar destroys only the object that
        // Fill made, never `ranking`.
        var ranking = Modelo<ObjetoRankingView>("Usuario Ranking");
        telas.telaRanking.prefabUsuarioRanking = Trocar(telas.telaRanking.prefabUsuarioRanking, ranking);
        telas.telaRanking.spriteUsuario = Branco("Usuario");
        telas.telaRankingFacebook.listaRankingFacebookController._myPrefab = Trocar(telas.telaRankingFacebook.listaRankingFacebookController._myPrefab, ranking);
        var abas = Novo<CustomToggleGroup>("Abas", telas.telaRanking);
        abas.toggleList = Objetos(abas, "Aba", 2);
        var troca = Novo<ButtonSwapObjects>("Botao Tipo Ranking", telas.telaRanking);
        // The swap object gets a Button, so it can be tapped.
        troca.gameObject.AddComponent<Button>();

        telas.telaTimes.listaTimesController.prefabTime = Trocar(telas.telaTimes.listaTimesController.prefabTime, Modelo<ObjetoTimeView>("Time"));
        telas.telaMensagens.listaMensagensController.prefabMensagem = Trocar(telas.telaMensagens.listaMensagensController.prefabMensagem, Modelo<ObjetoMensagensView>("Mensagem"));
        telas.telaSocial.listaSocial.prefabSocial = Trocar(telas.telaSocial.listaSocial.prefabSocial, Modelo<ObjetoSocialView>("Post"));
        telas.telaVideo.gameObject.AddComponent<AudioSource>();

        // The news screen: one cell prefab per tipo (0 to 4), the skin components on its own parts.
        TelaNoticiasPrincipalController noticias = telas.telaNoticiasPrincipalController;
        // The array is indexed by tipo, so a tipo of 5 or more has no prefab.
        noticias.listaNoticiasPrincipalController.prefabNoticias = new ObjetoNoticiasView[5];
        for (int i = 0; i < 5; i++) noticias.listaNoticiasPrincipalController.prefabNoticias[i] = Modelo<ObjetoNoticiasView>("Noticia " + i);
        // Each pair differs by the same 380 units. The buttons go from -420 to -40, the list from
        // -620 to -240, and the list size from 1080 to 1460, so the banner's band is 380 high.
        noticias.alturaBotoesComBanner = -420; noticias.alturaBotoesSemBanner = -40;
        noticias.alturaListaComBanner = -620; noticias.alturaListaSemBanner = -240;
        noticias.tamanhoListaComBanner = 1080; noticias.tamanhoListaSemBanner = 1460;
        Pele<TrocaCorImage>(Novo<Image>("Fundo", noticias)).novaCor = 0;
        var titulo = Novo<Text>("Titulo", noticias);
        titulo.gameObject.AddComponent<Outline>();
        var corTitulo = Pele<TrocaCorText>(titulo);
        corTitulo.novaCor = 1;
        corTitulo.novaCorOutline = 2;
        Pele<TrocaSpriteImage>(Novo<Image>("Arte Confira", noticias)).sprite = ConfiguracaoTime.SpriteList.ArteConfira;
        foreach (string nome in new[] { "Botao Palpite", "Botao Ranking", "Botao Promocoes" }) {
            // Each button gets an Image and a TrocaSpriteButton with BotaoNormal on the button's
            // own object.
            var botao = Novo<Button>(nome, noticias.botoesSuperiores);
            botao.gameObject.AddComponent<Image>();
            Pele<TrocaSpriteButton>(botao).sprite = ConfiguracaoTime.ButtonTypeList.BotaoNormal;
        }
        // The skin goes on the invite screen's code field; corCaret is set as the second setting.
        var campo = Pele<TrocaSpriteInputField>(telas.telaConvites.inputInserirCodigo);
        campo.sprite = ConfiguracaoTime.ButtonTypeList.InputField;
        campo.corCaret = 1;

        // The options' switches call their handlers as the scene's toggles do.
        OpcoesController opcoes = telas.telaOpcoes;
        foreach (Toggle t in new[] { opcoes.togglePush, opcoes.togglePartidas, opcoes.togglePromocoes, opcoes.toggleLiga })
            Pele<TrocaSpriteToggle>(t).sprite = ConfiguracaoTime.ButtonTypeList.ToggleField;
        // Toggle events pass a bool, and the lambdas drop it. A change either way calls the
        // handler with no argument.
        opcoes.togglePush.onValueChanged.AddListener(v => opcoes._LigarPush());
        opcoes.togglePartidas.onValueChanged.AddListener(v => opcoes._LigarPushPartidas());
        opcoes.togglePromocoes.onValueChanged.AddListener(v => opcoes._LigarPushPromocoes());
        opcoes.toggleLiga.onValueChanged.AddListener(v => opcoes._LigarPushLiga());
        LigasBuscaController busca = telas.telaLigas.buscaUsuario;
        // Every keystroke in the search field passes the field's new text to _AlteraTextoBusca.
        busca.campoDeBusca.onValueChanged.AddListener(busca._AlteraTextoBusca);

        // The guess's steps: typed scores are checked as the fields change; step 3's own prefabs.
        TelaEdicaoPalpite1 passo1 = telas.telaEdicaoPalpite1;
        // Each change of a score field passes its current text, so the score is checked while
        // typing, not only when the field is left.
        passo1.placarMeuTime.onValueChanged.AddListener(passo1._AtualizarGolsMeuTime);
        passo1.placarOponente.onValueChanged.AddListener(passo1._AtualizarGolsOponente);
        TelaEdicaoPalpite3 passo3 = telas.telaEdicaoPalpite3;
        // Step 3 gets its own fresh static scorer prefab and a separate ObjetoGoleadorView prefab.
        // It shares neither with the guess screen.
        passo3.golsController.prefabGoleador = Trocar(passo3.golsController.prefabGoleador, GoleadorEstatico().gameObject);
        passo3.prefabJogador = Trocar(passo3.prefabJogador, Modelo<ObjetoGoleadorView>("Goleador"));

        // AppController is created only after the screens are detached and wired, and it is given
        // the same TelasController.
        var app = new GameObject("App").AddComponent<AppController>();
        app.telasController = telas;

        // The side menu slides in; its button is hidden while the tutorial runs.
        var menu = Novo<InterfaceMenuHamburguer>("Menu");
        // botaoMenu is a plain child of the menu. Its only role here is to be passed to Tutorial
        // as the object hidden during the tutorial.
        var botaoMenu = new GameObject("Botao Menu");
        botaoMenu.transform.SetParent(menu.transform);
        Novo<CompartilharScreenshot>("Compartilhar", menu);
        // The tween moves between x = -900 and x = 0, and the menu is placed at -900 (position1)
        // below. It therefore starts out of view to the left, and the tween can slide it in to 0.
        var desliza = menu.gameObject.AddComponent<RectPosTweenX>();
        desliza.position1 = -900;
        desliza.position2 = 0;
        desliza.speed = 0.3f;
        desliza.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
        menu.GetComponent<RectTransform>().anchoredPosition = new Vector2(-900, 0);

        // Tutorial runs after the menu, because it needs botaoMenu.
        Tutorial(botaoMenu);

        var banners = Novo<ControladorBanners>("Banners");
        // There are two banner slots, kept inactive, with slot i stored at bannerChildren[i]. Each
        // has an Image for its picture and a BannerClicavel for taps.
        banners.bannerChildren = new GameObject[2];
        for (int i = 0; i < 2; i++) {
            var banner = Novo<BannerClicavel>("Banner " + i, banners);
            banner.gameObject.AddComponent<Image>();
            banner.gameObject.SetActive(false);
            banners.bannerChildren[i] = banner.gameObject;
        }

        // Both notices are built under "Avisos" by the same Aviso helper, so they have the same
        // part names.
        var avisos = new GameObject("Avisos").AddComponent<AvisosController>();
        avisos.avisoPequeno = Aviso("Aviso Pequeno", avisos);
        avisos.avisoGrande = Aviso("Aviso Grande", avisos);
        Listas();
    }

    // ---------------------------------------------------------------- parts

    static void Camera() {
        // The full name UnityEngine.Camera is needed because this method's own name, Camera, hides
        // the type inside Cenas.
        new GameObject("Main Camera").AddComponent<UnityEngine.Camera>();
    }

    // The PopupController with every popup it names, as children (it closes them in Start).
    static PopupController Popups() {
        var p = Novo<PopupController>("Popups");
        p.popupTimesController.listaTimesController.prefabTime = Trocar(p.popupTimesController.listaTimesController.prefabTime, Modelo<ObjetoTimeView>("Time"));
        p.popupTrocarTimesController.listaTimesController.prefabTime = Trocar(p.popupTrocarTimesController.listaTimesController.prefabTime, p.popupTimesController.listaTimesController.prefabTime);
        p.popupTimesMiniController.listaTimesMiniController.prefabTime = Trocar(p.popupTimesMiniController.listaTimesMiniController.prefabTime, Modelo<ObjetoTimeMiniView>("Time Mini"));

        PopupEditarEscalacao escalacao = p.popupEditarEscalacao;
        escalacao.prefabJogador = Trocar(escalacao.prefabJogador, Modelo<ObjetoJogadorView>("Jogador"));
        // The line-up's own rows are the short kind: no normal button, the short name.
        var escalado = Modelo<ObjetoJogadorView>("Jogador Escalado");
        // Passing null makes Trocar destroy the button that Fill made and leave the field empty.
        escalado.botaoNormal = Trocar(escalado.botaoNormal, null);
        escalado.botaoNormalText = Trocar(escalado.botaoNormalText, null);
        escalacao.prefabEscalado = Trocar(escalacao.prefabEscalado, escalado);
        // Both lists use 150-high cells. With the 1500-high view from Listas, a list at the top
        // shows cells 0 to 10: offsets up to 1350 are below 1500, giving 9, and one extra cell is
        // added.
        escalacao.listaJogadores.alturaCelula = escalacao.listaEscalados.alturaCelula = 150;

        p.popupEditarGols.prefabJogador = Trocar(p.popupEditarGols.prefabJogador, Modelo<ObjetoGoleadorView>("Goleador"));
        p.popupEditarGols.prefabSelecionado = Trocar(p.popupEditarGols.prefabSelecionado, Modelo<ObjetoGoleadorView>("Goleador Selecionado"));
        p.popupRankingDetalhes.listaRankingDetalhesController._myPrefab = Trocar(p.popupRankingDetalhes.listaRankingDetalhesController._myPrefab, Modelo<ObjetoRankingDetalhesView>("Detalhe Ranking"));
        p.popupRankingDetalhes.pontosExtras.AddComponent<Text>();

        // The scroll rect needs a content child, and "Content" is parented under it before it is
        // assigned.
        var conteudo = new GameObject("Content");
        conteudo.transform.SetParent(p.popupEula.scrollRect.transform);
        p.popupEula.scrollRect.content = (RectTransform)conteudo.transform;

        PopupRegras regras = p.popupRegras;
        // The counts of marker objects are 5, 2, 5 and 3, named "Placar 0" and so on.
        regras.marcadoresPlacar = Objetos(regras, "Placar", 5);
        regras.marcadoresPlacarEmpate = Objetos(regras, "Placar Empate", 2);
        regras.marcadoresEscalacao = Objetos(regras, "Escalacao", 5);
        regras.marcadoresGols = Objetos(regras, "Gols", 3);

        PopupPromocao promocao = p.popupPromocao;
        // Each of the three requirements gets its own object with a Descricao text. It also gets
        // single "Ganhou" and "Pegou" children, which keep their plain names because Objetos is
        // asked for only one.
        promocao.requisito = new PopupPromocao.Requisito[3];
        for (int i = 0; i < 3; i++) {
            var objeto = new GameObject("Requisito " + i);
            objeto.transform.SetParent(promocao.transform);
            promocao.requisito[i] = new PopupPromocao.Requisito {
                objeto = objeto, descricao = Novo<Text>("Descricao", objeto.transform),
                ganhou = Objetos(objeto.transform, "Ganhou", 1)[0], pegou = Objetos(objeto.transform, "Pegou", 1)[0]
            };
        }
        // Each edit of the league name passes the new text to _UpdateText.
        p.popupCriarLiga.nomeLiga.onValueChanged.AddListener(p.popupCriarLiga._UpdateText);
        return p;
    }

    // Steps that show their own overlay; the second starts a delayed "next" button, the third a blinking hint.
    static void Tutorial(GameObject botaoMenu) {
        var tutorial = Novo<TutorialController>("Tutorial");
        tutorial.objectsToDeactivateGlobally = new[] { botaoMenu };
        tutorial.steps = new TutorialController.TutorialStep[3];
        for (int i = 0; i < 3; i++) {
            // Asking Objetos for one object keeps the plain name "Passo i", and [0] takes that
            // object.
            GameObject passo = Objetos(tutorial, "Passo " + i, 1)[0];
            // A step's object stays hidden until its step activates it.
            passo.SetActive(false);
            Novo<TutorialNextStep>("Proximo", passo.transform);
            tutorial.steps[i] = new TutorialController.TutorialStep {
                activateObjects = new[] { passo }, deactivateObjects = new GameObject[0], initializeObjects = new GameObject[0]
            };
        }
        // The delay component lives inside step 1's object and is also that step's only object to
        // initialize.
        var atraso = Novo<TutorialDelayActive>("Atraso", tutorial.steps[1].activateObjects[0].transform);
        tutorial.steps[1].initializeObjects = new[] { atraso.gameObject };
        Novo<BlinkImage>("Dica", tutorial.steps[2].activateObjects[0].transform);
        // The background is a root object. It is listed only so that the tutorial destroys it at
        // the end.
        var fundo = new GameObject("Fundo Tutorial");
        tutorial.objectsToDestroyOnEnd = new[] { fundo };
    }

    /// <summary>
    /// Every part of the notice is a child of one object, which is stored as aviso so the whole
    /// notice can be handled through it.
    /// </summary>
    static AvisosController.AvisoData Aviso(string nome, Component pai) {
        var aviso = new GameObject(nome);
        aviso.transform.SetParent(pai.transform);
        Transform t = aviso.transform;
        return new AvisosController.AvisoData {
            aviso = aviso, texto = Novo<Text>("Texto", t),
            botaoUnico = Objetos(t, "Botao Unico", 1)[0], botaoUnicoTexto = Novo<Text>("Texto Botao Unico", t),
            botaoEsquerdo = Objetos(t, "Botao Esquerdo", 1)[0], botaoEsquerdoTexto = Novo<Text>("Texto Botao Esquerdo", t),
            botaoDireito = Objetos(t, "Botao Direito", 1)[0], botaoDireitoTexto = Novo<Text>("Texto Botao Direito", t)
        };
    }

    static ObjetoGoleadorEstatico GoleadorEstatico() {
        var g = Modelo<ObjetoGoleadorEstatico>("Goleador Estatico");
        // Three "Certo" objects, numbered 0 to 2, go under the prefab.
        g.certos = Objetos(g, "Certo", 3);
        return g;
    }

    // Each list's view gets a phone's list area, so the scroller shows the cells in it and recycles the rest.
    static void Listas() {
        // ShowVisible uses the rect's height as the view and shows every cell when that height is
        // 0. Giving each scroller a size of 1080 by 1500 is what limits it to the visible cells.
        foreach (EnhancedScroller s in UnityEngine.Object.FindObjectsOfType<EnhancedScroller>())
            s.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1500);
    }

    // ---------------------------------------------------------------- helpers

    static readonly Assembly app = typeof(AppController).Assembly;
    /// <summary>
    /// The type is known only at run time, so Fill is fetched once by reflection and later closed
    /// over each type with MakeGenericMethod.
    /// </summary>
    static readonly MethodInfo fill = typeof(Host).GetMethod("Fill");

    // A new object (a root when pai is null) with T filled by Host.Fill; the app's own components that
    // Host.Fill leaves bare in T's fields are filled the same way, so a whole panel comes out at once.
    static T Novo<T>(string nome, Component pai = null) where T : Component {
        var go = new GameObject(nome);
        // With pai null, the object stays a root.
        if (pai != null) go.transform.SetParent(pai.transform);
        return (T)Encher(typeof(T), go, 0);
    }

    // A prefab: outside the scene, copied by Instantiate.
    static T Modelo<T>(string nome) where T : Component {
        // Host.Prefab gives the object, and Encher fills it the same way as a scene object.
        return (T)Encher(typeof(T), Host.Prefab(nome), 0);
    }

    static Component Encher(Type tipo, GameObject go, int nivel) {
        // This is the same as calling Host.Fill<tipo>(go).
        var c = (Component)fill.MakeGenericMethod(tipo).Invoke(null, new object[] { go });
        // Objects at depth 9 and below are filled but not expanded. This bounds the recursion when
        // component types refer to each other.
        if (nivel > 8) return c;
        foreach (FieldInfo f in tipo.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            if (f.FieldType.Assembly != app || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)) continue;
            var nu = f.GetValue(c) as Component;
            // Only components that Fill left as direct children of go are rebuilt. Null fields and
            // objects outside this object are kept as they are.
            if (nu == null || nu.transform.parent != go.transform) continue;
            // The child's name is read before its object is destroyed. The new child takes that
            // name and is then filled in turn, one level deeper.
            var filho = new GameObject(nu.name);
            filho.transform.SetParent(go.transform);
            UnityEngine.Object.DestroyImmediate(nu.gameObject);
            f.SetValue(c, Encher(f.FieldType, filho, nivel + 1));
        }
        return c;
    }

    // Puts a shared object (or nothing) in a field, dropping the one Host.Fill made for it.
    static T Trocar<T>(T feito, T novo) where T : UnityEngine.Object {
        // For a component, the whole object is destroyed; other objects are destroyed directly.
        // DestroyImmediate removes the object at once, so later searches in the same build, such
        // as Listas, never find it.
        if (feito != null) UnityEngine.Object.DestroyImmediate(feito is Component c ? c.gameObject : (UnityEngine.Object)feito);
        return novo;
    }

    // A skin component on a part of the screen; it applies the club's colour or sprite in Awake.
    static T Pele<T>(Component parte) where T : Component {
        return parte.gameObject.AddComponent<T>();
    }

    static T[] Varios<T>(Component pai, string nome, int n) where T : Component {
        var r = new T[n];
        // The objects are named with the given name plus " 0", " 1" and so on.
        for (int i = 0; i < n; i++) r[i] = Novo<T>(nome + " " + i, pai);
        return r;
    }

    static GameObject[] Objetos(Component pai, string nome, int n) {
        var r = new GameObject[n];
        for (int i = 0; i < n; i++) {
            // When only one object is asked for, it keeps the plain name.
            r[i] = new GameObject(n == 1 ? nome : nome + " " + i);
            r[i].transform.SetParent(pai.transform);
        }
        return r;
    }

    // A blank placeholder sprite.
    static Sprite Branco(string nome) {
        // Each call makes a new 4×4 texture named after the caller's field, and the sprite covers
        // all of it with its pivot at the centre.
        var t = new Texture2D(4, 4);
        t.name = nome;
        return Sprite.Create(t, new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
    }
}
