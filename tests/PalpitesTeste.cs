/*
 * Tests that drive the app's screens frame by frame through Host, editing and checking guesses
 * against the Loja store that plays the server. Each test changes Loja's records before Entrar so
 * the login loads them, works the screens through their public handlers, then waits with Esperar
 * or reads Loja back to see what was saved. Celula, Goleadores, Tocar and the other static helpers
 * share the singletons behind Telas and Popups, so each one reads whatever state the previous step
 * left. Most tests end with SemErros, which is checked only after all their steps have run.
 */
using System.Linq;
using AppData;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 10 to 15: news links, the next match's guesses (popups and step by step), the previous
/// match, the match info and the extra guess, from the saved login of user 1.
/// </summary>
public class PalpitesTeste : TesteApp {

    /// <summary>
    /// Expression-bodied, so each access reads the singleton again instead of holding the instance
    /// current when the class was loaded.
    /// </summary>
    static PopupController Popups => PopupController.instance;

    // Saved login of user 1, then the news screen with its list.
    // The list's cell that matches, the list scrolled until it shows it.
    // Moving on before a screen's pictures arrive logs coroutine errors, as in Unity: exceptions only.
    static new void SemErros() {
        // Declared with new, so calls inside this class bind to this version and not to the one in
        // TesteApp.
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR: ") && l.Contains("Exception"));
    }

    /// <summary>
    /// Used for EnhancedScroller lists, where only the cells near the scroll position exist as
    /// children. The first frame lets the list build its cells. Then the position moves from 0 in
    /// steps of 300 for 20 steps (0 to 5700), and each step looks for a match. The first match
    /// found is returned, so the predicate must pick out a single item.
    /// </summary>
    static T Celula<T>(EnhancedScroller lista, System.Func<T, bool> qual) where T : Component {
        Host.RunFrame();
        for (float y = 0; y < 6000; y += 300) {
            lista.ScrollPosition = y;
            T c = lista.GetComponentsInChildren<T>().FirstOrDefault(qual);
            if (c != null) return c;
        }
        // Assert.Fail throws, so the return below only satisfies the compiler.
        Assert.Fail("célula não encontrada");
        return null;
    }

    // Each scorer shown as "name goals hits", after a frame (the objects destroyed by the last change gone).
    static string[] Goleadores(PalpiteEstaticoGols gols) {
        Host.RunFrame();
        // Counts only the active hit markers. A row reading "… 1 0" is one goal guessed with no
        // hit, and "… 1 1" is one goal guessed and one hit.
        return gols.rootGoleadores.GetComponentsInChildren<ObjetoGoleadorEstatico>()
            .Select(g => g.nome.text + " " + g.gols.text + " " + g.certos.Count(c => c.activeSelf)).ToArray();
    }

    // Back to the news screen, the item with that tela scrolled into view and tapped.
    static void Tocar(string tela) {
        // Taps through the news list rather than calling the target screen directly, so the news
        // link's own routing is what gets tested.
        Telas.AbrirNoticiasPrincipais();
        Esperar(() => !Telas.telaNoticiasPrincipalController.avisoAguarde.activeSelf, "as notícias");
        // Only the first item with that tela is found. Its list index equals the cell's dataIndex,
        // which is how Celula picks it out.
        int i = StaticData.listaNoticias.FindIndex(n => n.tela == tela);
        Assert.True(i >= 0, "notícia " + tela);
        Celula<ObjetoNoticiasView>(Telas.telaNoticiasPrincipalController.listaNoticiasPrincipalController.targetScroller, v => v.dataIndex == i).irParaTela();
        // One frame lets the screen change settle before the caller checks which canvas is active.
        Host.RunFrame();
    }

    [Fact]
    public void NoticiasLevamATelaDeCadaUma() {
        Entrar();
        // With only one guess for the next match, no link for a second guess is offered.
        Assert.DoesNotContain(StaticData.listaNoticias, n => n.tela.EndsWith("_aposta2"));
        Telas.telaNoticiasPrincipalController.bannerSuperior.irParaTela();
        Assert.True(Telas.telaPalpiteEscalacao.rootCanvas.activeSelf);
        Assert.Equal("1", Telas.telaPalpiteEscalacao.placarController.placarMandante.text);

        Tocar("mensagem");
        Assert.True(Telas.telaMensagens.rootCanvas.activeSelf);
        Tocar("ranking");
        Assert.True(Telas.telaRanking.rootCanvas.activeSelf);
        // The ranking screen records a log in the store, and the test waits for the one of type
        // "6".
        Esperar(() => Loja.Logs.Exists(r => r.Tipo == "6"), "o log do ranking geral");
        Tocar("editar_aposta1");
        Assert.True(Telas.telaEdicaoPalpite1.rootCanvas.activeSelf);
        // Same checks object identity, so the screen edits the stored guess itself and not a copy.
        Assert.Same(StaticData.palpitesProximaPartida[0], AppController.palpiteAtual);
        Tocar("promocao");
        Esperar(() => Popups.popupPromocao.gameObject.activeSelf, "a promoção");
        Assert.Equal(1, Popups.popupPromocao.idPromocao);
        Assert.True(Telas.telaBares.rootCanvas.activeSelf);
        // The promotion popup is closed before the next tap goes back to the news.
        Popups.FecharPopups();
        Tocar("partida_anterior");
        Assert.True(Telas.telaPalpiteEscalacao.rootCanvas.activeSelf);
        Assert.Equal("2", Telas.telaPalpiteEscalacao.placarController.placarDesafiante.text);
        Tocar("liga_pontos");
        Esperar(() => Telas.telaRanking.listaRankingController.GetComponentsInChildren<ObjetoRankingView>().Length > 0, "o ranking da liga 1");
        // The league link both fills the ranking list and logs type "14" with the league id 1 in
        // Dado1.
        Assert.True(Loja.Logs.Exists(r => r.Tipo == "14" && r.Dado1 == "1"));
        Tocar("convite_liga");
        Assert.True(Telas.telaLigas.rootCanvas.activeSelf);
        // Opening the invite marks invite 3 as seen for user 1 in the store, which happens
        // asynchronously, hence the wait.
        Esperar(() => Loja.PorId(1).ConvitesVistos.Contains(3), "o convite visto");
        Tocar("noticia");
        Tocar("banner");
        // These two items open external addresses instead of screens, and OpenedUrls keeps them in
        // tap order.
        Assert.Equal(new[] { "http://news.example/alvinegro/treino", "http://loja.example/alvinegro" }, Host.OpenedUrls);

        // With a second guess the server sends its link too, and it opens step 1 of guess 2.
        AppController.instance.CriarNovoPalpiteNoServidor();
        Esperar(() => StaticData.palpitesProximaPartida.Count == 2, "o segundo palpite");
        Tocar("fazer_aposta2");
        Assert.True(Telas.telaEdicaoPalpite1.rootCanvas.activeSelf);
        Assert.Same(StaticData.palpitesProximaPartida[1], AppController.palpiteAtual);
        // A new guess starts with the club's score at 0, unlike guess 1's saved 1.
        Assert.Equal("0", Telas.telaEdicaoPalpite1.placarMeuTime.text);
        SemErros();
    }

    [Fact]
    public void NoticiasBaixamAsImagensPelaUrlCompleta() {
        // A media base where a bare file name is not found: each picture comes from its full URL.
        Object.DontDestroyOnLoad(MidiaController.instance.gameObject);
        MidiaController.instance.urlBase = "http://server.example/public/fora?";
        Entrar();
        System.Func<string, bool> erro = l => l.Contains("Erro ao baixar arquivo") && l.Contains("imagens/");
        // && binds before ||. The wait ends at the first download error, or once the banner and
        // every item whose urlImage isn't "nada" have an image.
        Esperar(() => Host.Logs.Any(erro) || StaticData.bannerSuperior.image != null && StaticData.listaNoticias.All(n => n.urlImage == "nada" || n.image != null), "as imagens das notícias");
        // The error branch above only ends the wait early. Any such error still fails the test
        // here.
        Assert.DoesNotContain(Host.Logs, l => erro(l));
    }

    [Fact]
    public void ProximaPartidaEditadaPelosPopups() {
        // The club is made the away side of match 11, so its goals show on the right, as the next
        // assertion shows.
        Loja.PartidaPorId(11).Mandante = false;
        Loja.NovaAposta(1, 11);
        // A player with no position letter, used at the end of the test to check sorting.
        Loja.Jogadores.Add(new Servidor.Loja.Jogador { Id = 90, IdTime = 1, Nome = "Lucas Prado", Posicao = "Lateral Direito" });
        Entrar();
        Telas._AbrirPalpiteProximaPartida(0);
        PalpiteEstaticoController tela = Telas.telaPalpiteEscalacao;
        PalpiteEstaticoPlacar tp = tela.placarController;
        // Home side first. The club's goal is the right-hand "1".
        Assert.Equal(new[] { "União EC", "0", "Alvinegro FC", "1" }, new[] { tp.timeMandante.text, tp.placarMandante.text, tp.timeDesafiante.text, tp.placarDesafiante.text });
        Assert.Equal(11, tela.escalacaoController.GetComponentsInChildren<ObjetoJogadorEstatico>().Length);
        Assert.Equal(new[] { "R. GOMES 1 0" }, Goleadores(tela.golsController));
        Assert.True(tela.palpitesController.botoesPalpites[1].gameObject.activeSelf);

        // Score: the popup shows home on top; -1 at 0 is ignored.
        tela._EditarPalpitePlacar();
        PopupEditarPlacar placar = Popups.popupEditarPlacar;
        Assert.Equal("União EC", placar.nomeMandante.text);
        placar._SomaMandante(-1);
        placar._SomaMandante(1);
        placar._SomaDesafiante(1);
        Assert.Equal("1", placar.placarMandante.text);
        placar._OK();
        Esperar(() => !placar.gameObject.activeSelf, "o placar salvo");
        // The popup's 0-1 becomes 1-2 after one home and one away goal. With the club away, it is
        // saved as 2 for and 1 against.
        Assert.Equal((2, 1), (Loja.ApostaPorId(1003).GolsFavor, Loja.ApostaPorId(1003).GolsContra));
        Assert.Equal(("1", "2"), (tp.placarMandante.text, tp.placarDesafiante.text));

        // Line-up: full at 11, so one out before another comes in.
        tela._EditarPalpiteEscalacao();
        PopupEditarEscalacao escalacao = Popups.popupEditarEscalacao;
        EnhancedScroller todos = escalacao.listaJogadores.targetScroller;
        Assert.True(escalacao.gameObject.activeSelf);
        // Eleven are already chosen, so this tap only shows the notice and leaves the player
        // unselected.
        Celula<ObjetoJogadorView>(todos, v => v.id == 19)._ClickJogador();
        Assert.Equal("Você já escalou 11 jogadores", Popups.popupNotificacao.textMensagem.text);
        Assert.False(Celula<ObjetoJogadorView>(todos, v => v.id == 19).botaoSelecionado.gameObject.activeSelf);
        // Removing a player through the chosen list frees the slot that player 19 then takes.
        Celula<ObjetoJogadorView>(escalacao.listaEscalados.targetScroller, v => v.id == 18)._ClickJogador();
        Celula<ObjetoJogadorView>(todos, v => v.id == 19)._ClickJogador();
        escalacao._OK();
        Esperar(() => !escalacao.gameObject.activeSelf, "a escalação salva");
        // Sorted because the stored order is not what is being checked.
        Assert.Equal(new[] { 1, 4, 5, 8, 10, 12, 13, 14, 15, 17, 19 }, Loja.ApostaPorId(1003).Escalacao.OrderBy(i => i));

        // Scorers: up to the club's 2 goals of the guess.
        tela._EditarPalpiteGols();
        PopupEditarGols gols = Popups.popupEditarGols;
        EnhancedScroller lista = gols.listaController.targetScroller;
        // The guess gives the club 2 goals. One scorer is already saved, and this one makes two,
        // so no other + button stays enabled.
        Celula<ObjetoGoleadorView>(lista, v => v.id == 19)._MaisGols();
        Assert.False(Celula<ObjetoGoleadorView>(lista, v => v.id == 13).botaoMais.interactable);
        gols._OK();
        Esperar(() => !gols.gameObject.activeSelf, "os gols salvos");
        // The store keeps one entry per goal, with the older scorer first.
        Assert.Equal(new[] { 17, 19 }, Loja.ApostaPorId(1003).Goleadores);
        Assert.Equal(new[] { "R. GOMES 1 0", "J. FARIAS 1 0" }, Goleadores(tela.golsController));

        // A refused save shows the server's message and keeps the popup open.
        Loja.PartidaPorId(11).Data = System.DateTime.Now.AddMinutes(-1);
        tela._EditarPalpiteGols();
        Celula<ObjetoGoleadorView>(lista, v => v.id == 19)._MenosGols();
        gols._OK();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "o aviso do servidor");
        Assert.Equal("Os palpites desta partida estão encerrados", Popups.popupAviso.textoAviso.text);
        Assert.True(gols.gameObject.activeSelf);
        // The wait popup shown during the request is hidden again after the refusal.
        Assert.False(Popups.popupAguarde.gameObject.activeSelf);

        // Guess 2 has nothing saved: away score 0 and the prompt to make a guess.
        Telas._AbrirPalpiteProximaPartida(1);
        Assert.Equal("0", tela.placarController.placarDesafiante.text);
        Assert.True(tela.avisoFacaSeuPalpite.activeSelf);
        // Guess 2's empty line-up shows none of guess 1's players chosen.
        tela._EditarPalpiteEscalacao();
        // The popup and its scroller are reused, so guess 1's selection has to be cleared for
        // guess 2.
        Assert.False(Celula<ObjetoJogadorView>(todos, v => v.id == 19).botaoSelecionado.gameObject.activeSelf);
        // A full-back (no position letter) sorts after the forward.
        Celula<ObjetoJogadorView>(todos, v => v.id == 90)._ClickJogador();
        Celula<ObjetoJogadorView>(todos, v => v.id == 19)._ClickJogador();
        // Tapped in the order 90 then 19, but listed with 19 first.
        Assert.Equal(new[] { 19, 90 }, escalacao.listaEscalados.targetScroller.GetComponentsInChildren<ObjetoJogadorView>().Select(v => v.id));
        SemErros();
    }

    static ObjetoTresJogadoresUnidade NaGrade(int id) {
        // Only active units count, so an inactive unit that holds the same id is skipped.
        return Celula<ObjetoTresJogadoresUnidade>(Telas.telaEdicaoPalpite2.listaJogadores.targetScroller, u => u.id == id && u.gameObject.activeSelf);
    }

    static int[] NaTabela() {
        Host.RunFrame();
        // The frame lets the table rebuild after the last click before its rows are read.
        return Telas.telaEdicaoPalpite2.tabelaEscalados.rootObject.GetComponentsInChildren<EscaladoPrefab>().Select(e => e.jogador.id).ToArray();
    }

    [Fact]
    public void PalpitePassoAPasso() {
        Entrar();
        Telas._AbrirPalpiteProximaPartida(0);
        Telas._EditarPalpite();
        TelaEdicaoPalpite1 passo1 = Telas.telaEdicaoPalpite1;
        Assert.True(passo1.rootCanvas.activeSelf);
        Assert.Equal(new[] { "Alvinegro FC", "União EC", "1", "0" },
            new[] { passo1.nomeMeuTime.text, passo1.nomeOponente.text, passo1.placarMeuTime.text, passo1.placarOponente.text });
        // At 0 the opponent's minus button is disabled.
        Assert.False(passo1.menosGolsOponente.interactable);
        // Typed input is clamped: 12 becomes 9, the maximum, which also disables plus.
        passo1.placarMeuTime.text = "12";
        Assert.Equal("9", passo1.placarMeuTime.text);
        Assert.False(passo1.maisGolsMeuTime.interactable);
        // Seven decrements take 9 down to 2. The opponent's minus at 0 does nothing, and plus
        // makes it 1.
        for (int i = 0; i < 7; i++) passo1._DiminuirGolsMeuTime();
        passo1._DiminuirGolsOponente();
        passo1._AumentarGolsOponente();
        Assert.Equal((2, 1), (AppController.palpiteAtual.placarMeuTime, AppController.palpiteAtual.placarOponente));

        // Step 2: the active players three a row, the guess's ones marked and in the table.
        Telas._EditarPalpiteProximaEtapa(1);
        Assert.False(passo1.rootCanvas.activeSelf);
        Assert.True(Telas.telaEdicaoPalpite2.rootCanvas.activeSelf);
        // Six rows of three in the grid. Players 3, 7 and 16 are not among them.
        Assert.Equal(6, ListaTresJogadoresData.jogadores.Count);
        Assert.DoesNotContain(ListaTresJogadoresData.jogadores.SelectMany(r => r.id), id => id == 3 || id == 7 || id == 16);
        Assert.True(NaGrade(18).bordaSelecao.activeSelf);
        Assert.Equal(11, NaTabela().Length);
        // 18 is deselected, leaving 10. 19 makes 11, so the tap on 20 is refused and 20 stays
        // unmarked.
        NaGrade(18)._ClickJogador();
        NaGrade(19)._ClickJogador();
        NaGrade(20)._ClickJogador();
        Assert.False(NaGrade(20).bordaSelecao.activeSelf);
        // Picking a player in the table removes him and unmarks his grid cell, which makes room
        // for 20.
        Telas.telaEdicaoPalpite2.tabelaEscalados.rootObject.GetComponentsInChildren<EscaladoPrefab>().First(e => e.jogador.id == 17)._SelecionarJogador();
        Assert.False(NaGrade(17).bordaSelecao.activeSelf);
        NaGrade(20)._ClickJogador();
        Assert.True(NaGrade(20).bordaSelecao.activeSelf);
        int[] escalados = { 1, 4, 5, 8, 10, 12, 13, 14, 15, 19, 20 };
        Assert.Equal(escalados, NaTabela().OrderBy(i => i));
        // The grid and the table change AppController.palpiteAtual directly, before anything is
        // saved.
        Assert.Equal(escalados, AppController.palpiteAtual.jogadores.Select(j => j.id).OrderBy(i => i));

        // Step 3: the squad, the line-up marked; the scorer left out of it can still lose his goal.
        Telas._EditarPalpiteProximaEtapa(1);
        TelaEdicaoPalpite3 passo3 = Telas.telaEdicaoPalpite3;
        Assert.True(passo3.rootCanvas.activeSelf);
        // Step 3 starts from the saved guess's scorers.
        Assert.Equal(new[] { "R. GOMES 1 0" }, Goleadores(passo3.golsController));
        EnhancedScroller lista = passo3.listaController.targetScroller;
        // With 20 added, the two guessed goals are assigned, so the + button is disabled for
        // others.
        Celula<ObjetoGoleadorView>(lista, v => v.id == 20)._MaisGols();
        Assert.False(Celula<ObjetoGoleadorView>(lista, v => v.id == 13).botaoMais.interactable);
        // Player 17 has left the line-up but keeps his goal, drawn with the normal border.
        Assert.True(Celula<ObjetoGoleadorView>(lista, v => v.id == 17).bordaNormal.activeSelf);
        // Removing 17's goal frees one, which goes to 20, leaving a single row with 2 goals.
        Celula<ObjetoGoleadorView>(lista, v => v.id == 17)._MenosGols();
        Celula<ObjetoGoleadorView>(lista, v => v.id == 20)._MaisGols();
        Assert.Equal(new[] { "E. RAMOS 2 0" }, Goleadores(passo3.golsController));

        // The step after step 3 saves the guess and shows a notification.
        Telas._EditarPalpiteProximaEtapa(1);
        Esperar(() => Popups.popupNotificacao.textMensagem.text == "Seu palpite foi salvo com sucesso.", "a notificação");
        Servidor.Loja.Aposta salvo = Loja.ApostaPorId(1003);
        Assert.Equal((2, 1), (salvo.GolsFavor, salvo.GolsContra));
        Assert.Equal(escalados, salvo.Escalacao.OrderBy(i => i));
        // Two goals by the same scorer are stored as two entries.
        Assert.Equal(new[] { 20, 20 }, salvo.Goleadores);

        // The news link opens step 1 again, and its next step is step 2.
        Tocar("editar_aposta1");
        Telas._EditarPalpiteProximaEtapa(1);
        Assert.True(Telas.telaEdicaoPalpite2.rootCanvas.activeSelf);
        SemErros();
    }

    // Ids of the line-up's players marked as hits.
    static int[] Certos(PalpiteEstaticoController tela) {
        Host.RunFrame();
        // Only players whose hit marker is active, sorted by id.
        return tela.escalacaoController.GetComponentsInChildren<ObjetoJogadorEstatico>().Where(j => j.marcadorCerto.activeSelf).Select(j => j.id).OrderBy(i => i).ToArray();
    }

    static int Marcado(GameObject[] marcadores) {
        // Index of the first active marker, or -1 when none is active.
        return System.Array.FindIndex(marcadores, m => m.activeSelf);
    }

    [Fact]
    public void PartidaAnteriorComAcertosEPontos() {
        // Set before login so the screen shows these stored points. The score points come from the
        // store's data as they are.
        Loja.ApostaPorId(1001).PontosEscalacao = 11;
        Loja.ApostaPorId(1001).PontosGols = 22;
        Entrar();
        Telas._AbrirPartidaAnterior();
        PalpiteEstaticoController tela = Telas.telaPalpiteEscalacao;
        PalpiteEstaticoPlacar placar = tela.placarController;
        Assert.Equal(new[] { "Rival FC", "1", "Alvinegro FC", "2" },
            new[] { placar.timeMandante.text, placar.placarMandante.text, placar.timeDesafiante.text, placar.placarDesafiante.text });
        Assert.Equal(new[] { 1, 4, 5, 8, 10, 12, 13, 14, 15, 17 }, Certos(tela));
        Assert.Equal(new[] { "F. SANTOS 1 1", "R. GOMES 1 1" }, Goleadores(tela.golsController));
        Assert.Equal(new[] { "10", "11", "22" }, new[] { tela.pontosPlacarPalpite.text, tela.pontosEscalacaoPalpite.text, tela.pontosGolsPalpite.text });
        // The show-game button is disabled on the previous-match view.
        Assert.False(tela.palpitesController.botaoMostrarJogo.interactable);
        Assert.True(tela.palpitesController.botoesPalpites[1].gameObject.activeSelf);

        // Guess 2: its own hits and points; its points popup marks 5 for the score.
        Telas._AbrirPalpitePartidaAnterior(1);
        Assert.Equal(new[] { "0", "1" }, new[] { placar.placarMandante.text, placar.placarDesafiante.text });
        Assert.Equal(new[] { 4, 12, 13, 15, 17 }, Certos(tela));
        Assert.Equal(new[] { "R. GOMES 1 1" }, Goleadores(tela.golsController));
        Assert.Equal(new[] { "5", "6", "2" }, new[] { tela.pontosPlacarPalpite.text, tela.pontosEscalacaoPalpite.text, tela.pontosGolsPalpite.text });
        PopupRegras regras = Popups.popupRegras;
        tela._MostrarPontos();
        Assert.True(regras.gameObject.activeSelf);
        // Opened from guess 2, the popup marks the score row at index 4.
        Assert.Equal(4, Marcado(regras.marcadoresPlacar));

        // The match view's popup: the best guess's rows in each tab.
        Telas._AbrirPartidaAnterior();
        tela._MostrarPontos();
        Assert.True(regras.tabelaPlacar.activeSelf);
        // Opened from the match view, it marks the row of the best guess instead, here index 3.
        Assert.Equal(3, Marcado(regras.marcadoresPlacar));
        regras._MostrarRegrasEscalacao();
        Assert.True(regras.tabelaEscalacao.activeSelf && !regras.tabelaPlacar.activeSelf);
        Assert.Equal(1, Marcado(regras.marcadoresEscalacao));
        regras._MostrarRegrasGols();
        Assert.Equal(1, Marcado(regras.marcadoresGols));

        // The regulations: downloaded the first time, then read from PlayerPrefs.
        regras._MostrarRegulamento();
        Esperar(() => regras.textRegulamento.text.StartsWith("REGULAMENTO"), "o regulamento");
        // The regulations version is saved under RegrasVersao once the text has been downloaded.
        Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefsKeys.RegrasVersao));
        // The store's text is changed and the label cleared. Getting "REGULAMENTO" back proves the
        // saved copy was read, not a new download.
        Loja.Regras = "outro";
        regras.textRegulamento.text = "";
        regras._MostrarRegulamento();
        Assert.StartsWith("REGULAMENTO", regras.textRegulamento.text);
        // Closing hides the popup.
        regras._Fechar();
        Assert.False(regras.gameObject.activeSelf);
        SemErros();
    }

    [Fact]
    public void PartidaAnteriorComPrimeiroPalpiteSemId() {
        // Guess 1 comes without an id: its slot shows the empty-guess notice, guess 2 stays reachable.
        Loja.ApostaPorId(1001).Id = 0;
        Entrar();
        Telas._AbrirPartidaAnterior();
        PalpiteEstaticoController tela = Telas.telaPalpiteEscalacao;
        Assert.True(tela.palpitesController.botoesPalpites[1].gameObject.activeSelf);
        Telas._AbrirPalpitePartidaAnterior(0);
        // The slot without an id shows the empty-guess notice and hides the points.
        Assert.True(tela.avisoPalpiteVazio.activeSelf);
        Assert.False(tela.rootPontos.activeSelf);
        Telas._AbrirPalpitePartidaAnterior(1);
        Assert.Equal(new[] { "0", "1" }, new[] { tela.placarController.placarMandante.text, tela.placarController.placarDesafiante.text });
        SemErros();
    }

    [Fact]
    public void InformacoesDaPartida() {
        Entrar();
        AppController.instance._MostrarInfoPartida();
        PopupInfoPartida info = Popups.popupInfoPartida;
        Assert.True(info.gameObject.activeSelf);
        System.DateTime quando = Loja.PartidaPorId(11).Data;
        // Indexed by DayOfWeek, which numbers Sunday as 0.
        string[] dias = { "Domingo", "Segunda-feira", "Terça-feira", "Quarta-feira", "Quinta-feira", "Sexta-feira", "Sábado" };
        // TimeSpan.Days truncates. A match 3 days and 5 hours away reads "3 dias".
        Assert.Equal(new[] { "Alvinegro FC", "União EC", "Campeonato Estadual", "Estádio Municipal", quando.ToString("dd/MM/yyyy HH:mm"),
                dias[(int)quando.DayOfWeek], (quando - System.DateTime.Now).Days + " dias" },
            new[] { info.mandante.text, info.desafiante.text, info.competicao.text, info.estadio.text, info.data.text, info.diaDaSemana.text, info.iniciaEm.text });
        info._Fechar();
        Assert.False(info.gameObject.activeSelf);

        // The previous match, away: its home side first, and over.
        Telas._AbrirPartidaAnterior();
        // A finished match shows "finalizada" in the field that otherwise counts the days.
        Telas.telaPalpiteEscalacao._MostrarInfoPartida();
        Assert.Equal(new[] { "Rival FC", "Alvinegro FC", "Copa Regional", "finalizada" },
            new[] { info.mandante.text, info.desafiante.text, info.competicao.text, info.iniciaEm.text });
        SemErros();
    }

    [Fact]
    public void PalpiteExtraComVideo() {
        Entrar();
        VideoController video = Telas.telaVideo;
        Esperar(() => video.video.isPrepared, "o vídeo pronto");
        // The prepared video points to a file that exists on disk.
        Assert.EndsWith("video2.mp4", video.video.url);
        Assert.True(System.IO.File.Exists(video.video.url));
        PalpiteEstaticoPalpites botoes = Telas.controladorPalpites;
        // The extra-guess button stays hidden while the tutorial is running.
        Assert.False(botoes.botaoComprarPalpite.activeSelf);
        // The button shows once the tutorial is over.
        TutorialController.instance._EndTutorial();
        Host.RunFrame();
        // Simulated time moves on, so anything the app has delayed can run.
        Host.AdvanceTime(1.5f);
        Esperar(() => botoes.botaoComprarPalpite.activeSelf, "o botão do palpite extra");

        Telas._AbrirPalpiteProximaPartida(0);
        botoes._ComprarPalpite();
        Popups.popupConfirmarAcao._Sim();
        // The video's background shows while it plays and hides once the second guess has arrived.
        Assert.True(video.background.activeSelf);
        Esperar(() => StaticData.palpitesProximaPartida.Count == 2, "o segundo palpite");
        Assert.False(video.background.activeSelf);
        Assert.Equal(2, Loja.ApostasDe(1, 11).Count);
        Assert.Equal(StaticData.palpitesProximaPartida[1].id, Loja.ApostasDe(1, 11)[1].Id);
        // The store records video 2 as the one user 1 has seen.
        Esperar(() => Loja.PorId(1).IdVideo == 2, "o vídeo visto");
        Assert.True(Telas.telaPalpiteEscalacao.rootCanvas.activeSelf);
        Assert.False(botoes.botoesPalpites[1].interactable);
        // Two guesses: no third one offered.
        Telas._AbrirPalpiteProximaPartida(0);
        // With two guesses, the buy button is not offered again.
        Assert.False(botoes.botaoComprarPalpite.activeSelf);
        // A second play ends once: one more guess asked for (refused at two), not two.
        System.Func<int> pedidos = () => Host.Logs.Count(l => l.StartsWith("comprar palpite"));
        Telas.AbrirVideo();
        Esperar(() => !video.background.activeSelf && pedidos() >= 2, "o fim do segundo vídeo");
        // Gives a duplicate request up to a second to appear before asserting exactly two.
        Host.RunUntil(() => pedidos() > 2, 1f);
        Assert.Equal(2, pedidos());
        SemErros();
    }

    [Fact]
    public void PalpiteExtraComPropaganda() {
        // With no videos in the store, the extra guess comes from an ad.
        Loja.Videos.Clear();
        // Marks the tutorial as done, so the buy button can show without ending it.
        PlayerPrefs.SetInt("Tutorial Done", 1);
        Entrar();
        PalpiteEstaticoPalpites botoes = Telas.controladorPalpites;
        Esperar(() => botoes.botaoComprarPalpite.activeSelf, "o botão do palpite extra");
        // An ad is available, so the no-video button stays hidden.
        Assert.False(botoes.botaoNaoTemVideo.activeSelf);
        Telas._AbrirPalpiteProximaPartida(0);
        botoes._ComprarPalpite();
        Popups.popupConfirmarAcao._Sim();
        Esperar(() => StaticData.palpitesProximaPartida.Count == 2, "o segundo palpite");
        Assert.Equal(2, Loja.ApostasDe(1, 11).Count);
        Assert.False(botoes.botoesPalpites[1].interactable);
        SemErros();
    }

    [Fact]
    public void SemVideoNemPropagandaOBotaoAvisa() {
        Loja.Videos.Clear();
        // Makes every ad load fail.
        GoogleMobileAds.Api.GoogleMobileAdsStandIn.Fail = true;
        PlayerPrefs.SetInt("Tutorial Done", 1);
        Entrar();
        PalpiteEstaticoPalpites botoes = Telas.controladorPalpites;
        // Waits for three failed ad loads, then lets time and a frame pass before the buttons are
        // checked.
        Esperar(() => Host.Logs.Count(l => l.Contains("failed to load")) == 3, "três tentativas de propaganda");
        Host.AdvanceTime(1.5f);
        Host.RunFrame();
        Assert.True(botoes.botaoNaoTemVideo.activeSelf);
        Assert.False(botoes.botaoComprarPalpite.activeSelf);
        botoes._MostrarNaoTemVideo();
        Assert.Equal("Não há vídeos disponíveis no momento", Popups.popupAviso.textoAviso.text);
        // Called directly, the ad purchase shows its own notice and adds no guess.
        AppController.instance.ComprarPalpiteComPropaganda();
        Assert.True(Popups.popupAviso.gameObject.activeSelf);
        Assert.Equal("Não há vídeos no momento. Tente mais tarde.", Popups.popupAviso.textoAviso.text);
        Assert.Single(Loja.ApostasDe(1, 11));
        SemErros();
    }
}
