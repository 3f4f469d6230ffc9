using System.Collections.Generic;
using System.Linq;
using AppData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 34, the scene components, and the rules under issue 8's jobs (skins, banners, clubs, self-check).
/// </summary>
public class ComponentesTeste : TesteApp {

    /// <summary>
    /// Passing true includes inactive children, so components under screens that are hidden right
    /// now are still found.
    /// </summary>
    static T Achar<T>(Component tela) where T : Component => tela.GetComponentInChildren<T>(true);

    /// <summary>
    /// Counts how many of the given objects are active; used to check that exactly one, or exactly
    /// two, of a set is shown.
    /// </summary>
    static int Ativos(params GameObject[] objetos) => objetos.Count(o => o.activeSelf);

    [Fact]
    public void ComponentesDaCenaFazemOQueDizem() {
        // Logging in first brings up the main scene with the club's ConfiguracaoTime, which every
        // check below reads from.
        Entrar();
        ConfiguracaoTime cfg = ConfiguracaoTime.instance;

        // Skins: the club's colours and sprites, and each skin component gone once applied.
        Transform noticias = TelasController.instance.telaNoticiasPrincipalController.transform;
        Assert.Equal(cfg.coresDoTime[0], noticias.Find("Fundo").GetComponent<Image>().color);
        Text titulo = noticias.Find("Titulo").GetComponent<Text>();
        Assert.Equal(cfg.coresDoTime[1], titulo.color);
        Assert.Equal(cfg.coresDoTime[2], titulo.GetComponent<Outline>().effectColor);
        Assert.Same(cfg.spriteArteConfira, noticias.Find("Arte Confira").GetComponent<Image>().sprite);
        Button botao = TelasController.instance.telaNoticiasPrincipalController.botoesSuperiores.GetComponentsInChildren<Button>()[0];
        // All three sprites of the first top button (normal, pressed, disabled) are compared as
        // one sequence against the club's button sprites.
        Assert.Equal(cfg.spriteBotaoNormal, new[] { botao.image.sprite, botao.spriteState.pressedSprite, botao.spriteState.disabledSprite });
        InputField campo = TelasController.instance.telaConvites.inputInserirCodigo;
        Assert.Equal(cfg.coresDoTime[1], campo.caretColor);
        Assert.Same(cfg.spriteInputField[0], campo.image.sprite);
        Assert.Same(cfg.spriteToggleField[0], TelasController.instance.telaOpcoes.togglePush.image.sprite);
        // Concat puts both component kinds in one assertion: none of either may be left in the
        // scene.
        Assert.Empty(Object.FindObjectsOfType<TrocaCorText>().Concat<Component>(Object.FindObjectsOfType<TrocaSpriteButton>()));

        // Notices: one button, or two; a button hides the notice and runs its action; a notice shown
        // again keeps only its own buttons.
        AvisosController avisos = AvisosController.instance;
        int nao = 0;
        // The right-hand action counts its calls in nao, and the left-hand action is null.
        avisos.MostrarAviso(AvisosController.TipoAviso.Grande, "Sair?", "Sim", "Não", true, null, () => nao++);
        AvisosController.AvisoData grande = avisos.avisoGrande;
        Assert.Equal(("Sair?", "Sim", "Não"), (grande.texto.text, grande.botaoEsquerdoTexto.text, grande.botaoDireitoTexto.text));
        Assert.Equal(2, Ativos(grande.botaoEsquerdo, grande.botaoDireito, grande.botaoUnico));
        // Pressing the right button must run the counter exactly once and hide the large notice.
        avisos._BotaoDireito();
        Assert.Equal((1, false), (nao, grande.aviso.activeSelf));
        // With only a text, the notice falls back to a single button labelled "OK" and hides the
        // two-button pair shown before.
        avisos.MostrarAviso(AvisosController.TipoAviso.Grande, "Pronto");
        Assert.Equal("OK", grande.botaoUnicoTexto.text);
        Assert.True(grande.botaoUnico.activeSelf && grande.aviso.activeSelf);
        Assert.Equal(1, Ativos(grande.botaoEsquerdo, grande.botaoDireito, grande.botaoUnico));
        // The small notice is not touched by what the large one did.
        Assert.Equal("", avisos.avisoPequeno.texto.text);
        // A second AvisosController built by Host.Fill on a bare GameObject must show a small
        // notice without logging an error, which the final check of this test would catch.
        Host.Fill<AvisosController>(new GameObject("Avisos do editor")).MostrarAviso(AvisosController.TipoAviso.Pequeno, "Oi");

        // Button bars and titles: exactly one shown (none for Desativado / Nenhum).
        BotoesController botoes = Achar<BotoesController>(TelasController.instance.telaPalpiteEscalacao);
        GameObject[] barras = { botoes.botoesNavegacaoInicial, botoes.botoesNavegacao, botoes.botoesNavegacaoFinal.gameObject,
            botoes.botoesPalpitesProximoJogo.gameObject, botoes.botoesPalpitesJogoAnterior.gameObject, botoes.botoesNormalJogoAnterior.gameObject };
        // Loops over every value of the enum, so any value added later must show exactly one bar
        // or be Desativado.
        foreach (BotoesController.TipoBotoes tipo in System.Enum.GetValues(typeof(BotoesController.TipoBotoes))) {
            botoes.Initialize(tipo);
            // For example Desativado gives 0 active bars and NormalJogoAnterior gives 1.
            Assert.Equal(tipo == BotoesController.TipoBotoes.Desativado ? 0 : 1, Ativos(barras));
        }
        // The variant without guesses hides the see-guesses button; calling the plain variant
        // afterwards shows that Initialize switches it back on.
        botoes.Initialize(BotoesController.TipoBotoes.NormalJogoAnteriorSemPalpites);
        Assert.False(botoes.botoesNormalJogoAnterior.botaoVerPalpites.activeSelf);
        botoes.Initialize(BotoesController.TipoBotoes.NormalJogoAnterior);
        Assert.True(botoes.botoesNormalJogoAnterior.botaoVerPalpites.activeSelf);
        TituloController titulos = Achar<TituloController>(TelasController.instance.telaPalpiteEscalacao);
        titulos.Initialize(TituloController.TipoTitulo.Ranking);
        // Reads every public field of TituloController as a GameObject, so a public field of
        // another type would make this cast throw.
        GameObject[] todos = typeof(TituloController).GetFields().Select(f => (GameObject)f.GetValue(titulos))
            .Where(t => t != titulos.tituloTimes).ToArray();       // tituloTimes is left as it is
        Assert.Equal(new[] { titulos.tituloRanking }, todos.Where(t => t.activeSelf));
        titulos.Initialize(TituloController.TipoTitulo.Nenhum);
        Assert.Equal(0, Ativos(todos));

        // Tabs: only the first at start; a press on another switches and tells, on the same one nothing.
        CustomToggleGroup abas = Achar<CustomToggleGroup>(TelasController.instance.telaRanking);
        var apertadas = new List<int>();
        // apertadas.Add is the callback, so the list records each tab index the group reports.
        abas.Initialize(apertadas.Add);
        Assert.Equal(new[] { true, false }, abas.toggleList.Select(a => a.activeSelf));
        abas.PressButton(1);
        // A second press on the tab already chosen must report nothing, which is why apertadas
        // ends as just {1}.
        abas.PressButton(1);
        Assert.Equal(new[] { false, true }, abas.toggleList.Select(a => a.activeSelf));
        Assert.Equal(new[] { 1 }, apertadas);

        // Swap button: each swap flips the button and the object shown, in the pairing Initialize sets.
        ButtonSwapObjects troca = Achar<ButtonSwapObjects>(TelasController.instance.telaRanking);
        Button botaoTroca = troca.GetComponent<Button>();
        // After Initialize the button can be pressed while activeObject is hidden and
        // inactiveObject shown; each Swap flips all three.
        troca.Initialize();
        Assert.Equal((true, false, true), (botaoTroca.interactable, troca.activeObject.activeSelf, troca.inactiveObject.activeSelf));
        troca.Swap();
        Assert.Equal((false, true, false), (botaoTroca.interactable, troca.activeObject.activeSelf, troca.inactiveObject.activeSelf));
        troca.Swap();
        Assert.Equal((true, false, true), (botaoTroca.interactable, troca.activeObject.activeSelf, troca.inactiveObject.activeSelf));

        // The menu slides to position 2 and calls back; asking for where it is does nothing.
        RectPosTweenX menu = InterfaceMenuHamburguer.instance.GetComponent<RectPosTweenX>();
        RectTransform rect = menu.GetComponent<RectTransform>();
        int chegou = 0;
        menu.MoveToPosition(2, () => chegou++);
        // A tenth of a second of game time and one frame leave the menu part of the way along its
        // slide.
        Host.AdvanceTime(0.1f);
        Host.RunFrame();
        // Strictly inside the range: the menu has left its start but not reached 0.
        Assert.InRange(rect.anchoredPosition.x, -899.9f, -0.1f);
        // Up to three seconds of frames for the slide to finish and call back once.
        Esperar(() => chegou == 1, "o menu aberto", 3);
        Assert.Equal(0f, rect.anchoredPosition.x);
        Assert.False(menu.atPosition1);
        // Asking again for position 2 while already there must not run the new callback, so chegou
        // stays 1.
        menu.MoveToPosition(2, () => chegou++);
        Host.RunFrame();
        Assert.Equal(1, chegou);

        // The last popup shown is drawn above its siblings.
        PopupNotificacao notificacao = PopupController.instance.popupNotificacao;
        // Hidden and moved to the first sibling slot, so the check below proves MostrarNotificacao
        // itself puts it last.
        notificacao.gameObject.SetActive(false);
        notificacao.transform.SetAsFirstSibling();
        PopupController.instance.MostrarNotificacao("Salvo");
        // The last index is childCount - 1; with three children that is index 2.
        Assert.Equal(notificacao.transform.parent.childCount - 1, notificacao.transform.GetSiblingIndex());

        // The tutorial's last step blinks its hint; skipping ends the tutorial from there.
        TutorialController tutorial = TutorialController.instance;
        // Two NextStep calls from the start reach steps[2], whose first object holds the blinking
        // hint.
        tutorial.NextStep();
        tutorial.NextStep();
        BlinkImage dica = tutorial.steps[2].activateObjects[0].GetComponentInChildren<BlinkImage>();
        Host.RunFrame();
        // On the first frame the "on" image shows and the "off" image is hidden.
        Assert.Equal((true, false), (dica.imageOn.enabled, dica.imageOff.enabled));
        // Exactly one blink interval of game time and one frame swap the two images.
        Host.AdvanceTime(dica.blinkInterval);
        Host.RunFrame();
        Assert.Equal((false, true), (dica.imageOn.enabled, dica.imageOff.enabled));
        GameObject passo = tutorial.steps[2].activateObjects[0];
        tutorial._EndTutorial();
        Host.RunFrame();
        Assert.False(passo.activeSelf);
        // Compared with == rather than Assert.Null, so the check goes through UnityEngine.Object's
        // equality operator once the tutorial is destroyed.
        Assert.True(TutorialController.instance == null);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    [Fact]
    public void TrocaCorTextEscolheACorPelaListaDeClubes() {
        // No scene here: the configuration is built by Host.Fill and set as the instance by hand.
        var cfg = Host.Fill<ConfiguracaoTime>(new GameObject("Configuracao"));
        cfg.idTime = 7;
        // Four colours, indices 0 to 3; index 4 lies past them (see the last check).
        cfg.coresDoTime = new[] { Color.black, Color.white, Color.red, Color.blue };
        ConfiguracaoTime.instance = cfg;

        Text Pintar(string times, bool outraCorParaTimes = true) {
            var go = new GameObject("Texto");
            go.SetActive(false);           // fields set before Awake, as a scene's are
            Text texto = go.AddComponent<Text>();
            texto.color = new Color(0, 0, 0, 0.5f);
            go.AddComponent<Outline>();
            TrocaCorText troca = go.AddComponent<TrocaCorText>();
            // Index 1 is white, 2 red and 3 blue, so the text's colour shows which rule was
            // chosen.
            troca.novaCor = 1; troca.novaCorOutline = 2; troca.outraCor = 3;
            troca.outraCorParaTimes = outraCorParaTimes; troca.times = times;
            go.SetActive(true);
            // The outline always takes colour 2 (red), whatever the list of clubs says.
            Assert.Equal(Color.red, go.GetComponent<Outline>().effectColor);
            return texto;
        }
        Color Cor(Color c) => new Color(c.r, c.g, c.b, 0.5f);    // the text's own alpha is kept

        // "3;7-12" splits into the ids 3, 7 and 12; club 7 is among them, so outraCor (blue) is
        // used.
        Assert.Equal(Cor(Color.blue), Pintar("3;7-12").color);
        // Commas and spaces separate ids as well and the non-numeric "x" matches nothing; 7 is
        // still found, giving blue.
        Assert.Equal(Cor(Color.blue), Pintar("x, 12,7").color);
        Assert.Equal(Cor(Color.white), Pintar("3-12").color);      // '-' separates ids: 3 and 12, not 3 to 12
        // With outraCorParaTimes false, club 7 being listed does not matter and novaCor (white) is
        // used.
        Assert.Equal(Cor(Color.white), Pintar("7", false).color);
        // GetColor with an index past the four colours gives magenta.
        Assert.Equal(Color.magenta, cfg.GetColor(4));
    }

    [Fact]
    public void BannersUmSoSlotDoisSemGiroEGiroCircular() {
        // Builds a controller with two slots and n banners and starts it, all on bare GameObjects.
        ControladorBanners Banners(int n) {
            var c = new GameObject("Banners").AddComponent<ControladorBanners>();
            c.bannerChildren = new GameObject[2];
            for (int i = 0; i < 2; i++) {
                c.bannerChildren[i] = new GameObject("Banner " + i);
                c.bannerChildren[i].AddComponent<Image>();
                c.bannerChildren[i].AddComponent<BannerClicavel>();
                c.bannerChildren[i].SetActive(false);
            }
            c.maximo = n;
            // Banner i gets id "i" and url "ui" with its own sprite, so the slots can be told
            // apart by url.
            c.bannerSprite = Enumerable.Range(1, n).Select(i => new Banner { id = "" + i, url = "u" + i, sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) }).ToArray();
            c.iniciaBanner();
            return c;
        }
        // A hidden slot shows as "-".
        string[] Urls(ControladorBanners c) => c.bannerChildren.Select(b => b.activeSelf ? b.GetComponent<BannerClicavel>().url : "-").ToArray();

        ControladorBanners um = Banners(1), dois = Banners(2), tres = Banners(3);
        // One banner fills slot 0 only and leaves slot 1 hidden.
        Assert.Equal(new[] { "u1", "-" }, Urls(um));
        Assert.Same(um.bannerSprite[0].sprite, um.bannerChildren[0].GetComponent<Image>().sprite);
        Assert.Equal(new[] { "u1", "u2" }, Urls(dois));
        // Three steps of two seconds each, with a frame after each, let any rotation run.
        for (int i = 0; i < 3; i++) {
            Host.AdvanceTime(2);
            Host.RunFrame();
        }
        // With two banners for two slots nothing rotates: the order is the same as at the start.
        Assert.Equal(new[] { "u1", "u2" }, Urls(dois));
        Assert.Equal(new[] { "u1", "u3" }, Urls(tres));    // 0→1→2→0: slot 1 keeps the one before
        Assert.Equal(0, tres.atual);
    }

    [Fact]
    public void EditarTimesTodosAtivosEModoTrocarDireto() {
        // User 1 is given club 2 as well, so every club is already active for them.
        Loja.PorId(1).Times.Add(2);
        Entrar();
        PopupTrocarTimesController editar = PopupController.instance.popupTrocarTimesController;
        PopupController.instance.MostrarTrocarTimes();
        // The editor's list must hold both clubs before its buttons are used.
        Esperar(() => StaticData.listaTodosTimes.Count == 2, "os clubes");
        // With every club active, asking to activate one shows the message and leaves the switch
        // button available.
        editar.ativaNovoTime();
        Assert.Equal("Você já ativou todos os times", editar.msgFeedback.text);
        Assert.True(editar.buttonTrocarDeTime.gameObject.activeSelf);
        // Switch mode clears the message; the next frame rebuilds the list cells.
        editar.trocaDeTime();
        Assert.Equal("", editar.msgFeedback.text);
        Host.RunFrame();
        ObjetoTimeView[] times = editar.listaTimesController.GetComponentsInChildren<ObjetoTimeView>();
        // The first cell is the club in use and the second an active one, which the mode's markers
        // show.
        Assert.Equal(new[] { true, false }, times.Select(t => t.statusTimeAtual.activeSelf));
        Assert.Equal(new[] { false, true }, times.Select(t => t.statusTimeAtivo.activeSelf));
        Assert.True(editar.buttonAtivarNovoTime.gameObject.activeSelf);
        // Pressing the second cell in switch mode changes to club 2; its next match, id 21,
        // confirms its data loaded.
        times[1]._AcaoTime();
        Esperar(() => ConfiguracaoTime.instance != null && ConfiguracaoTime.instance.idTime == 2 && StaticData.proximaPartida?.id == 21, "o clube 2");
        Assert.Equal(1, Loja.PorId(1).IdTime);      // a switch only: the default club on the server stays
        Assert.Single(Host.Logs, l => l.StartsWith("---> Login"));   // straight there, no new login
    }

    [Fact]
    public void AutoVerificacaoApontaRespostasQueDesviam() {
        // A minimum of 2.2 is above the app's 2.1, so the ping sent with version 2.1 is refused.
        Loja.VersaoMinima = "2.2";
        UnitTest_Servidor.TestarWebserviceTestes();
        Esperar(() => Host.Logs.Contains("TestePing concluído, próximo teste"), "os 13 pings");
        // Only the first line of each error is compared.
        string[] erros = Host.Logs.Where(l => l.StartsWith("ERROR:")).Select(l => l.Split('\n')[0]).ToArray();
        // Exactly these four pings fail, in this order; the rest of the 13 pass.
        Assert.Equal(new[] {
            "ERROR: Erro no TestePing versao 2.1, campo 'Sucesso' veio false",
            "ERROR: Erro no TestePing id time 0, campo 'Sucesso' veio false",
            "ERROR: Erro no TestePing id time 1, campo 'Sucesso' veio false",
            "ERROR: Erro no TestePing id time 2, campo 'Sucesso' veio false" }, erros);
    }

    [Fact]
    public void AutoVerificacaoApontaCampoQueFalta() {
        UnitTest_Servidor.url = "http://webservice.example/public/Login?Acao=";   // Login's refusal: no "ButtonText", no "Url"
        UnitTest_Servidor.TestarWebserviceTestes();
        Esperar(() => Host.Logs.Contains("TestePing concluído, próximo teste"), "os 13 pings");
        // Each of the 13 pings reports the missing field once, so there are 13 such errors.
        Assert.Equal(13, Host.Logs.Count(l => l.StartsWith("ERROR: Erro no retorno de TestePing, um campo inexistente")));
    }
    [Fact]
    public void TextureCacheBaixaUmaVezEDepoisLeDoDisco() {
        string pasta = Application.persistentDataPath + "/fotos/";
        Texture2D baixada = null, lida = null;
        // The callback is not run before the download, which is why baixada is still null right
        // after the call.
        CustomHelpers.TextureCache.GetTexture("http://server.example/public/img/post.png?v=2", pasta, t => baixada = t);
        Assert.Null(baixada);
        Esperar(() => baixada != null, "a imagem baixada");
        Assert.True(System.IO.File.Exists(pasta + "post.png"));      // a folder takes the URL's file name
        // A path that names a file is read from the disk, so the different URL is never fetched.
        CustomHelpers.TextureCache.GetTexture("http://server.example/public/img/outra.png", pasta + "post.png", t => lida = t);
        Assert.NotNull(lida);                                          // from the disk, at once
        // Both textures come from the same bytes, so their sizes match.
        Assert.Equal((baixada.width, baixada.height), (lida.width, lida.height));
    }

    [Fact]
    public void MidiaControllerBaixaDaNovaUrlBase() {
        MidiaController.instance.urlBase = "http://server.example/public/fora?";   // a base that answers an error naming the path
        MidiaController.instance.PegarTextura("foto.png", t => { });
        Esperar(() => Host.Logs.Any(l => l.Contains("Erro ao baixar arquivo") || l.Contains("Arquivo salvo")), "o download");
        // The address is the base followed by "imagens/" and the name: "…fora?" +
        // "imagens/foto.png"; Single also requires exactly one such error.
        Assert.EndsWith("Arquivo: http://server.example/public/fora?imagens/foto.png", Host.Logs.Single(l => l.Contains("Erro ao baixar arquivo")));
    }
}
