using System;
using System.IO;
using System.Linq;
using AppData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 25–33: clubs, switch user, notices, banners, push, screenshot, back key and focus,
/// tutorial, the web service self-check.
/// </summary>
public class TimesMenuTutorialTeste : TesteApp {

    /// <summary>
    /// The next match's id also checks that the club's own data loaded, not what was left from the
    /// other club.
    /// </summary>
    static bool NaTelaDeNoticias(int idTime) =>
        ConfiguracaoTime.instance != null && ConfiguracaoTime.instance.idTime == idTime
        && StaticData.proximaPartida?.id == (idTime == 1 ? 11 : 21)     // that club's data
        && TelasController.instance != null && TelasController.instance.telaNoticiasPrincipalController.rootCanvas.activeSelf;

    static bool SemErros() => !Host.Logs.Any(l => l.StartsWith("ERROR:"));

    // The messages screen opened: the subjects it lists.
    static string[] Mensagens() {
        // The subjects are read only once the loading label hides, with their "Assunto: " prefix
        // taken off.
        TelasController.instance.AbrirMensagens();
        Esperar(() => !TelasController.instance.telaMensagens.labelCarregando.activeSelf, "as mensagens");
        return StaticData.listaMensagens.Select(m => m.assunto.Replace("Assunto: ", "")).ToArray();
    }

    [Fact]
    public void MeusTimesTrocaParaOutroClubeAtivo() {
        // User 1 also follows club 2, giving two active clubs.
        Loja.PorId(1).Times.Add(2);
        Entrar();
        Assert.Contains("Bem-vindo", Mensagens());
        PopupController popups = PopupController.instance;
        popups.MostrarMeusTimes();
        ListaTimesMiniController lista = popups.popupTimesMiniController.listaTimesMiniController;
        Esperar(() => Celulas<ObjetoTimeMiniView>(lista).Length == 2, "os dois clubes ativos");
        ObjetoTimeMiniView[] times = Celulas<ObjetoTimeMiniView>(lista);
        Assert.Equal(new[] { "Alvinegro FC", "Tricolor EC" }, times.Select(t => t.nome.text));
        Assert.True(times[0].ativo.activeSelf);
        // The current club's button is disabled, as it can't be switched to.
        Assert.False(times[0].botao.interactable);
        Assert.False(times[1].ativo.activeSelf);
        Assert.False(times[0].temNovidade.activeSelf);
        Assert.True(times[1].temNovidade.activeSelf);     // club 2 has a message the user has not read

        times[1].AtivarTime();
        Esperar(() => NaTelaDeNoticias(2), "a cena principal do clube 2");
        Assert.Equal(2, Loja.PorId(1).IdTime);
        Assert.Equal("TRI", TelasController.instance.botaoTrocaTime.text);
        Assert.Single(Host.Logs, l => l.StartsWith("---> Login"));   // straight to the club, no new login
        // Sorted, since the listing order of these messages is not relied on.
        Assert.Equal(new[] { "Jogo fora de casa", "Promoções perto de você" }, Mensagens().OrderBy(m => m));
        Assert.True(SemErros());
    }

    [Fact]
    public void EditarTimesAtivaRemoveENaoRemoveOUltimo() {
        Entrar();
        PopupController popups = PopupController.instance;
        popups.MostrarTrocarTimes();
        PopupTrocarTimesController editar = popups.popupTrocarTimesController;
        Esperar(() => Celulas<ObjetoTimeView>(editar.listaTimesController).Length == 2, "todos os clubes");
        ObjetoTimeView[] times = Celulas<ObjetoTimeView>(editar.listaTimesController);
        // The active club offers removal, the inactive one activation.
        Assert.True(times[0].statusRemover.activeSelf);
        Assert.True(times[1].statusAtivar.activeSelf);

        // Activating club 2 moves to it.
        times[1]._AcaoTime();
        Esperar(() => NaTelaDeNoticias(2), "a cena principal do clube 2");
        // Activation adds the club after the ones already followed.
        Assert.Equal(new[] { 1, 2 }, Loja.PorId(1).Times);

        // Removing the current club asks first, then reloads the lists.
        popups = PopupController.instance;
        editar = popups.popupTrocarTimesController;
        popups.MostrarTrocarTimes();
        Esperar(() => Celulas<ObjetoTimeView>(editar.listaTimesController).Count(t => t.statusRemover.activeSelf) == 2, "dois clubes ativos");
        // Entry 1 is club 2, now the current one.
        Celulas<ObjetoTimeView>(editar.listaTimesController)[1]._AcaoTime();
        Assert.True(popups.popupConfirmarAcao.gameObject.activeSelf);
        popups.popupConfirmarAcao._Sim();
        // The list still shows both clubs once reloaded, only one of them active.
        Esperar(() => StaticData.listaTimesAtivados.Count == 1 && Celulas<ObjetoTimeView>(editar.listaTimesController).Length == 2, "a lista recarregada");
        Assert.True(Celulas<ObjetoTimeView>(editar.listaTimesController)[1].statusAtivar.activeSelf);
        Assert.Equal(new[] { 1 }, Loja.PorId(1).Times);

        // The last active club can't be removed.
        Celulas<ObjetoTimeView>(editar.listaTimesController)[0]._AcaoTime();
        Assert.Equal("Pelo menos um time deve estar ativo", popups.popupAviso.textoAviso.text);
        popups.popupAviso._Fechar();

        // Closing while the current club is no longer active moves to the first active one.
        editar.Fechar();
        Esperar(() => NaTelaDeNoticias(1), "a cena principal do clube 1");
        // Each club switch reloads without a new login.
        Assert.Single(Host.Logs, l => l.StartsWith("---> Login"));
        Assert.True(SemErros());
    }

    [Fact]
    public void TrocarUsuarioVoltaAoLoginSemLoginSalvo() {
        // Paulo, saved Facebook login.
        PlayerPrefs.SetInt(PlayerPrefsKeys.LoginFacebook, 1);
        Carregar("Login");
        Esperar(() => NaTelaDeNoticias(1), "a tela de notícias do Paulo");
        Assert.Equal(new[] { "Regulamento atualizado" }, Mensagens());
        // Found by name under the popup controller.
        var popup = PopupController.instance.transform.Find("popupTrocarUsuario").GetComponent<PopupTrocarUsuario>();
        popup.Mostrar();
        // The first yes only asks for confirmation; the second one logs out.
        popup._Sim();
        PopupConfirmarAcao confirmar = PopupController.instance.popupConfirmarAcao;
        Assert.True(confirmar.gameObject.activeSelf);
        Assert.Equal("Quer trocar o usuário?", confirmar.mensagemLabel.text);
        confirmar._Sim();
        Esperar(() => UnityEngine.Object.FindObjectOfType<InterfaceLoginController>()?.telaLogin.activeSelf == true, "a tela de login");
        Assert.False(PlayerPrefs.HasKey(PlayerPrefsKeys.LoginFacebook));
        Assert.Equal(0, StaticData.idUsuario);
        // Compared with == because a destroyed Unity object equals null only through Unity's own
        // operator.
        Assert.True(ConfiguracaoTime.instance == null);

        int consultas = Host.Logs.Count(l => l.StartsWith("avisos"));
        // Once logged out, ten seconds go by without a new notices poll.
        Host.AdvanceTime(10);
        Host.RunFrame();
        Host.RunFrame();
        Assert.Equal(consultas, Host.Logs.Count(l => l.StartsWith("avisos")));

        // Another user logs in, to that user's club.
        InterfaceLoginController login = UnityEngine.Object.FindObjectOfType<InterfaceLoginController>();
        login.textoLoginEmail.text = "rita@example.com";
        login.textoLoginSenha.text = "senha123";
        UnityEngine.Object.FindObjectOfType<ControladorLogin>()._FazerLoginBotao();
        Esperar(() => NaTelaDeNoticias(2), "a tela de notícias da Rita");
        Assert.Equal(7, StaticData.idUsuario);
        // Nothing of Paulo's: neither his Facebook account nor his messages.
        Assert.Empty(StaticData.idFacebook);
        Assert.Equal(new[] { "Jogo fora de casa" }, Mensagens());
        Assert.True(SemErros());
    }

    [Fact]
    public void AvisosDoMenuSeguemOsDadosEACadaDezSegundos() {
        Loja.PorId(1).Times.Add(2);
        Entrar();
        InterfaceMenuHamburguer menu = InterfaceMenuHamburguer.instance;
        // The marks are read only after the first notices poll.
        Esperar(() => Host.Logs.Any(l => l.StartsWith("avisos")), "a primeira consulta de avisos");
        Assert.True(menu.temMensagem.activeSelf);
        Assert.True(menu.temConvite.activeSelf);
        Assert.True(menu.temPromocao.activeSelf);
        Assert.True(menu.temNovidadeTime.activeSelf);

        // Invites seen: cleared on the server, then in the menu.
        menu.modificaAvisoConvitesNoBanco();
        Esperar(() => !menu.temConvite.activeSelf, "a marca de convites apagada");
        // The invites seen are recorded on the server for user 1.
        Assert.Contains(3, Loja.PorId(1).ConvitesVistos);

        // Messages read elsewhere: the next poll, 10 s later, turns their mark off.
        lock (Loja) Loja.PorId(1).MensagensLidas.AddRange(Loja.Mensagens.Select(m => m.Id));
        // Eight seconds: no poll yet, so the message mark stays on.
        Host.AdvanceTime(8);
        Host.RunFrame();
        Host.RunFrame();
        Assert.True(menu.temMensagem.activeSelf);
        // Two more make ten, and the next poll turns the mark off.
        Host.AdvanceTime(2);
        Esperar(() => !menu.temMensagem.activeSelf, "a marca de mensagens apagada", 5);
        Assert.False(menu.temConvite.activeSelf);
        Assert.True(menu.temPromocao.activeSelf);
        Assert.True(menu.temNovidadeTime.activeSelf);   // the clubs' mark comes from PegarDados
    }

    [Fact]
    public void BannersBaixadosGiramEAbremAUrl() {
        Entrar();
        ControladorBanners banners = ControladorBanners.instance;
        Esperar(() => banners.bannerChildren.All(b => b.activeSelf), "os dois banners");
        BannerClicavel[] slots = banners.bannerChildren.Select(b => b.GetComponent<BannerClicavel>()).ToArray();
        // Three banners are downloaded and saved as files, though only two slots show them.
        Assert.Equal(3, banners.maximo);
        Assert.Equal(new[] { "http://patrocinador.example/1", "http://patrocinador.example/2" }, slots.Select(s => s.url));
        // Slot 0 shows the first downloaded sprite.
        Assert.Same(banners.bannerSprite[0].sprite, banners.bannerChildren[0].GetComponent<Image>().sprite);
        Assert.All(new[] { "banner1.png", "banner2.png", "banner3.png" },
            f => Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, f)), f));

        // More than two: every tempoBanner seconds slot 1 takes the current one and slot 0 the next.
        Host.AdvanceTime(banners.tempoBanner);
        Host.RunFrame();
        Assert.Equal(new[] { "http://patrocinador.example/2", "http://patrocinador.example/1" }, slots.Select(s => s.url));
        Host.AdvanceTime(banners.tempoBanner);
        Host.RunFrame();
        Assert.Equal(new[] { "http://patrocinador.example/3", "http://patrocinador.example/2" }, slots.Select(s => s.url));

        // A click logs type "22" with the user, the URL and "3", then opens the URL.
        slots[0]._Clicar();
        Esperar(() => Loja.Logs.Any(l => l.Tipo == "22"), "o registro do clique");
        Servidor.Loja.Registro log = Loja.Logs.Single(l => l.Tipo == "22");
        Assert.Equal((1, "http://patrocinador.example/3", "3"), (log.IdUser, log.Dado1, log.Dado2));
        Assert.Contains("http://patrocinador.example/3", Host.OpenedUrls);
    }

    [Fact]
    public void PushSalvaOIdETagsSeguemAsOpcoes() {
        // With leagues switched off only the "ligas" tag is "false"; the other two stay "true".
        Loja.PorId(1).PushLiga = false;
        OneSignalStandIn.PlayerId = "onesignal-teste-42";
        Entrar();
        Esperar(() => OneSignalStandIn.Tags.Count == 3, "as três tags");
        // The push player id is saved on the user's record.
        Assert.Equal("onesignal-teste-42", Loja.PorId(1).IdOneSignal);
        Assert.Equal("true", OneSignalStandIn.Tags["partidas"]);
        Assert.Equal("false", OneSignalStandIn.Tags["ligas"]);
        Assert.Equal("true", OneSignalStandIn.Tags["promocoes"]);
        // Push stays enabled though one tag is off.
        Assert.True(StaticData.pushHabilitado);
    }

    [Fact]
    public void CompartilharScreenshotGravaPngEEntregaOTexto() {
        Entrar();
        int antes = NativeShare.ShareCount;
        UnityEngine.Object.FindObjectOfType<CompartilharScreenshot>()._Compartilhar("Meu palpite na Torcida");
        string png = Path.Combine(Application.persistentDataPath, "screenshots", "screenshot.png");
        Assert.True(File.Exists(png));
        // The file starts with the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
        Assert.Equal(antes + 1, NativeShare.ShareCount);
        Assert.Equal("Meu palpite na Torcida", NativeShare.LastBody);
        // Both paths are made full before being compared.
        Assert.Equal(png, Path.GetFullPath(NativeShare.LastFilePath));
    }

    [Fact]
    public void VoltarSaiEFocoDepoisDeCincoMinutosReiniciaNoLogin() {
        Entrar();
        // Losing focus stores the current time as the last active moment.
        Host.Focus(false);
        DateTime saiu = DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsKeys.TempoAtivo));
        // A little slack, as the stored text has no fractions of a second.
        Assert.InRange((DateTime.Now - saiu).TotalSeconds, -1, 2);

        // Back within 5 minutes: nothing happens.
        PlayerPrefs.SetString(PlayerPrefsKeys.TempoAtivo, DateTime.Now.AddSeconds(-290).ToString());
        Host.Focus(true);
        Host.RunFrame();
        Assert.Equal("Cena Principal", SceneManager.GetActiveScene().name);

        // Back after more than 5 minutes: "Login" again, and the saved login goes on.
        PlayerPrefs.SetString(PlayerPrefsKeys.TempoAtivo, DateTime.Now.AddSeconds(-301).ToString());
        Host.Focus(true);
        Host.RunFrame();
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
        Esperar(() => NaTelaDeNoticias(1), "a tela de notícias outra vez");

        // Escape on the news screen quits the app.
        Host.PressKey(KeyCode.Escape);
        Host.RunFrame();
        Assert.True(Host.Quit);
        Assert.True(SemErros());
    }

    [Fact]
    public void TutorialPassoAPassoEDepoisOResultadoDoVideo() {
        Entrar();
        // The flag is already set on the first entry, yet the tutorial still runs this time.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial Done"));
        TutorialController tutorial = TutorialController.instance;
        Assert.NotNull(tutorial);
        // Each step is tracked by the first object it turns on.
        GameObject[] passos = tutorial.steps.Select(s => s.activateObjects[0]).ToArray();
        GameObject fundo = tutorial.objectsToDestroyOnEnd[0];
        GameObject botaoMenu = tutorial.objectsToDeactivateGlobally[0];
        PalpiteEstaticoPalpites palpites = TelasController.instance.controladorPalpites;
        // The video is ready, but its result waits while the tutorial runs.
        Esperar(() => StaticData.temPropaganda == StaticData.StatusPropaganda.TemPropaganda, "o vídeo pronto");
        // One more frame, and the buy button stays hidden while the tutorial runs.
        Host.RunFrame();
        Assert.False(palpites.botaoComprarPalpite.activeSelf);

        passos[0].GetComponentInChildren<TutorialNextStep>(true)._NextStep();
        Assert.False(passos[0].activeSelf);
        Assert.True(passos[1].activeSelf);
        TutorialDelayActive atraso = passos[1].GetComponentInChildren<TutorialDelayActive>(true);
        Assert.False(atraso.target.activeSelf);          // Initialize was sent: shown again a second later
        Host.AdvanceTime(atraso.timeToActivate);
        Host.RunFrame();
        Assert.True(atraso.target.activeSelf);

        passos[1].GetComponentInChildren<TutorialNextStep>(true)._NextStep();
        Assert.True(passos[2].activeSelf);
        passos[2].GetComponentInChildren<TutorialNextStep>(true)._NextStep();
        // One frame for the destroys at the tutorial's end to take effect.
        Host.RunFrame();
        Assert.All(passos, p => Assert.False(p.activeSelf));
        Assert.True(TutorialController.instance == null);
        Assert.True(fundo == null);
        Assert.True(botaoMenu.activeSelf);
        // The video's result comes one second after the tutorial ends.
        Assert.False(palpites.botaoComprarPalpite.activeSelf);
        Host.AdvanceTime(1);
        Host.RunFrame();
        Assert.True(palpites.botaoComprarPalpite.activeSelf);

        // A later start drops the tutorial at once.
        Carregar("Cena Principal");
        Host.RunFrame();
        Assert.True(TutorialController.instance == null);
        Assert.True(SemErros());
    }

    [Fact]
    public void AutoVerificacaoDoWebServiceSemErros() {
        UnitTest_Servidor.TestarWebserviceTestes();
        Esperar(() => Host.Logs.Contains("TestePing concluído, próximo teste"), "os 13 pings");
        Assert.True(SemErros(), string.Join("\n", Host.Logs.Where(l => l.StartsWith("ERROR:"))));
        // The second line of each ping log holds the version and club that were sent.
        string[] passos = Host.Logs.Where(l => l.StartsWith("TestePing ok")).Select(l => l.Split('\n')[1]).ToArray();
        Assert.Equal(13, passos.Length);
        // The first ping sends neither version nor club.
        Assert.Equal("VersaoApp: , IdTime: ", passos[0]);
        Assert.Equal("VersaoApp: 2.1, IdTime: ", passos[1]);
        Assert.Equal("VersaoApp: 2.0.86, IdTime: 1", passos[8]);
        Assert.Equal("VersaoApp: 2.1, IdTime: 3", passos[12]);
    }
}
