/*
 * Checks the helpers and components the guess screens rely on: Methods for players and guesses,
 * Conversoes and FormatString for positions, dates and the time to a match, the scorers' panel,
 * the video picker, the scorer and line-up popups, step navigation and save requests. Pure helpers
 * are called directly. Components are built on bare GameObjects through Host.Fill or taken from
 * the logged-in app. A few tests set the store or StaticData first so the app starts from a known
 * case, and failures come from a service address that answers 404.
 */
using System.Collections.Generic;
using System.Linq;
using AppData;
using AppData.DataTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the guesses rest on: players and guesses, positions and dates, the time to a match,
/// the scorers' counts, the popups' limits, the steps' skipping, the next video, the saves' failures.
/// </summary>
public class RegrasPalpitesTeste : TesteApp {

    /// <summary>
    /// Shortcuts to the screen and popup singletons.
    /// </summary>
    static TelasController Telas => TelasController.instance;
    static PopupController Popups => PopupController.instance;

    /// <summary>
    /// Builds a bare player with only id, name and position set, which is all these rules read; the
    /// position defaults to Atacante.
    /// </summary>
    static Jogador J(int id, string nome, PosicaoJogador posicao = PosicaoJogador.Atacante) {
        return new Jogador { id = id, nome = nome, posicao = posicao };
    }

    [Fact]
    public void PassosPulamAEscalacaoComStatus2() {
        // Set before login so the app loads match 11 with status 2. The line-up step then shows
        // its closed notice, and editing it opens nothing.
        Loja.PartidaPorId(11).Status = 2;
        Entrar();
        Telas._AbrirPalpiteProximaPartida(0);
        Assert.True(Telas.telaPalpiteEscalacao.avisoEscalacaoFechada.activeSelf);
        Telas.telaPalpiteEscalacao._EditarPalpiteEscalacao();
        Assert.False(Popups.popupEditarEscalacao.gameObject.activeSelf);

        Telas._EditarPalpite();
        Telas.telaEdicaoPalpite1._AumentarGolsOponente();
        // Forward from step 1 skips the line-up step and lands on step 3, and back from step 3
        // returns to step 1.
        Telas._EditarPalpiteProximaEtapa(1);
        Assert.True(Telas.telaEdicaoPalpite3.rootCanvas.activeSelf);
        Telas._EditarPalpiteProximaEtapa(-1);
        Assert.True(Telas.telaEdicaoPalpite1.rootCanvas.activeSelf);
        // Below step 1 the guess is saved too.
        Telas._EditarPalpiteProximaEtapa(-1);
        Esperar(() => Popups.popupNotificacao.textMensagem.text == "Seu palpite foi salvo com sucesso.", "o palpite salvo");
        // One opponent goal, raised on step 1, is what the store saved for guess 1003.
        Assert.Equal(1, Loja.ApostaPorId(1003).GolsContra);
    }

    [Fact]
    public void JogadoresEPalpites() {
        var lista = new List<Jogador> { J(1, "ZECA"), J(2, "BETO", PosicaoJogador.Goleiro), J(3, "ABEL", PosicaoJogador.MeioDeCampo), J(4, "ALDO") };
        // Sorting puts the goalkeeper, then the midfielder, then the attackers by name (ALDO
        // before ZECA). It returns a new list, and the input keeps its order.
        Assert.Equal(new[] { 2, 3, 4, 1 }, Methods.OrdenarListaDeJogadoresPorPosicao(lista).Select(j => j.id));
        Assert.Equal(new[] { 1, 2, 3, 4 }, lista.Select(j => j.id));

        // One flag per given player, true when that player is in the second list, padded with
        // false to 11 entries. X is absent and ABEL present.
        List<bool> acertos = Methods.PegarListaDeAcertos(new List<Jogador> { J(9, "X"), J(3, "ABEL") }, lista);
        Assert.Equal(new[] { false, true }.Concat(Enumerable.Repeat(false, 9)), acertos);
        // A 12-player list is not cut to 11.
        Assert.Equal(12, Methods.PegarListaDeAcertos(Enumerable.Range(1, 12).Select(i => J(i, "X")).ToList(), lista).Count);

        // Ids are written as quoted strings in brackets with ", " between them. The optional count
        // takes the first n, and an empty list gives [].
        Assert.Equal("[\"1\", \"2\"]", Methods.IdsJogadoresParaString(lista, 2));
        Assert.Equal("[\"1\", \"2\", \"3\", \"4\"]", Methods.IdsJogadoresParaString(lista));
        Assert.Equal("[]", Methods.IdsJogadoresParaString(new List<Jogador>()));

        // The best previous guess: most points, the first on a tie, nulls skipped.
        StaticData.palpitesPartidaAnterior = new List<Palpite> { new Palpite(1) { pontos = 5 }, null, new Palpite(2) { pontos = 9 }, new Palpite(3) { pontos = 9 } };
        // Ids 2 and 3 tie on 9 points and the first of them, 2, wins. The null entry is passed
        // over, and an empty list gives null.
        Assert.Equal(2, Methods.PegarMelhorPalpitePartidaAnterior().id);
        StaticData.palpitesPartidaAnterior = new List<Palpite>();
        Assert.Null(Methods.PegarMelhorPalpitePartidaAnterior());

        // A name of several words keeps the first initial and the last word, so JOAO DA SILVA
        // becomes J. SILVA. A single word stays as it is.
        Assert.Equal(new[] { "J. SILVA", "PELE" }, new[] { J(1, "JOAO DA SILVA").nomeAbreviado, J(2, "PELE").nomeAbreviado });
        // One short code per enum value in declaration order, with an empty one last.
        Assert.Equal(new[] { "G", "Z", "LD", "LE", "L", "MC", "A", "" },
            System.Enum.GetValues<PosicaoJogador>().Select(p => J(1, "X", p).posicaoShort));
    }

    [Fact]
    public void PosicoesDatasETempoParaAPartida() {
        // Parsing ignores case and accepts synonyms and either gender of lateral. An unknown name
        // such as Técnico maps to None and logs the error checked next.
        Assert.Equal(new[] { PosicaoJogador.Goleiro, PosicaoJogador.Zagueiro, PosicaoJogador.Zagueiro, PosicaoJogador.LateralEsquerdo,
                PosicaoJogador.LateralDireito, PosicaoJogador.Lateral, PosicaoJogador.MeioDeCampo, PosicaoJogador.Atacante, PosicaoJogador.None },
            new[] { "Goleiro", "ZAGUEIRO", "Defensor", "Lateral Esquerdo", "Lateral direita", "Lateral", "Meio-campo", "Atacante", "Técnico" }
                .Select(Conversoes.StringToPosicaoJogador));
        Assert.Contains("ERROR: Posicao de jogador nao encontrada: Técnico", Host.Logs);

        // Server dates come as yyyy-MM-dd HH:mm:ss and each helper reformats a part. The flag on
        // DataSistemaParaData adds the year for a date-only input.
        Assert.Equal("31/05/2020 18:30", Conversoes.DataSistemaParaDataPromocao("2020-05-31 18:30:00"));
        Assert.Equal("31/05", Conversoes.DataSistemaParaData("2020-05-31 18:30:00"));
        Assert.Equal("31/05/2020", Conversoes.DataSistemaParaData("2020-05-31", true));
        Assert.Equal("18:30", Conversoes.DataSistemaParaHora("2020-05-31 18:30:00"));

        // 13/12/2026 is a Sunday.
        Assert.Equal(new[] { "Domingo", "Segunda-feira", "Terça-feira", "Quarta-feira", "Quinta-feira", "Sexta-feira", "Sábado" },
            Enumerable.Range(13, 7).Select(d => FormatString.PegaDiaDaSemana(d + "/12/2026 20:00")));

        // Times from the current minute on: over, in play, days, one day, hours, minutes.
        System.DateTime agora = System.DateTime.Now;
        // Dropping the seconds matches the minute precision of the formatted string, so each
        // offset below is exact to the minute.
        agora = agora.AddSeconds(-agora.Second);
        string Falta(System.TimeSpan t) => FormatString.TempoParaPartida(agora.Add(t).ToString("dd/MM/yyyy HH:mm"));
        // 100 minutes past counts as over and 30 minutes past as still in play.
        Assert.Equal("finalizada", Falta(System.TimeSpan.FromMinutes(-100)));
        Assert.Equal("iniciada", Falta(System.TimeSpan.FromMinutes(-30)));
        // Whole days show while at least a day is left, with the singular for one day.
        Assert.Equal("3 dias", Falta(new System.TimeSpan(3, 2, 0, 0)));
        Assert.Equal("1 dia", Falta(new System.TimeSpan(1, 2, 0, 0)));
        // The patterns also accept one minute less, in case the minute turns between taking agora
        // and the call.
        Assert.Matches("^3:0[56] horas$", Falta(new System.TimeSpan(3, 6, 0)));
        Assert.Matches("^0[78] minutos$", Falta(System.TimeSpan.FromMinutes(8)));
    }

    [Fact]
    public void GolsRepetidosContadosEAcertosNoMaximoOsGols() {
        // The Goleador prefab gets three hit markers as children, so each row can light up to
        // three.
        GameObject modelo = Host.Prefab("Goleador");
        ObjetoGoleadorEstatico goleador = Host.Fill<ObjetoGoleadorEstatico>(modelo);
        goleador.certos = Enumerable.Range(0, 3).Select(i => new GameObject("Certo " + i)).ToArray();
        foreach (GameObject c in goleador.certos) c.transform.SetParent(modelo.transform);
        PalpiteEstaticoGols gols = Host.Fill<PalpiteEstaticoGols>(new GameObject("Gols"));
        gols.prefabGoleador = modelo;

        Jogador ana = J(1, "ANA"), bia = J(2, "BIA"), cris = J(3, "CRIS");
        // A row's goals are a player's count in the first list, and its hits are the smaller of
        // that count and the count in the second. ANA gives min(2, 1) = 1, BIA min(1, 3) = 1 and
        // CRIS min(1, 0) = 0, with rows in order of first appearance.
        gols.Initialize(new List<Jogador> { ana, bia, ana, cris }, new List<Jogador> { bia, ana, bia, bia });
        Host.RunFrame();
        Assert.Equal(new[] { "ANA 2 1", "BIA 1 1", "CRIS 1 0" }, gols.rootGoleadores.GetComponentsInChildren<ObjetoGoleadorEstatico>()
            .Select(g => g.nome.text + " " + g.gols.text + " " + g.certos.Count(c => c.activeSelf)));
    }

    [Fact]
    public void ProximoVideoDepoisDoUltimoVisto() {
        VideoController video = new GameObject("Video").AddComponent<VideoController>();
        // The ids are not consecutive, so the next video is the next array entry, not id + 1.
        StaticData.videoUrls = new[] { new Video { id = 4, url = "a.mp4" }, new Video { id = 7, url = "b.mp4" }, new Video { id = 9, url = "c.mp4" } };
        StaticData.videoMaximo = 3;
        // seIdVideoExisteUrl gives 1 for an id in the list and 0 otherwise.
        Assert.Equal(new[] { 1, 0, 0 }, new[] { 4, 9, 5 }.Select(video.seIdVideoExisteUrl));
        // After id 4 comes 7, which is stored as the last id seen. After the last entry, or for an
        // id not in the list such as 0, it wraps to the first.
        Assert.Equal("b.mp4", video.retornaUrl(4));
        Assert.Equal(7, PlayerPrefs.GetInt(PlayerPrefsKeys.IdVideo));
        Assert.Equal("a.mp4", video.retornaUrl(9));
        Assert.Equal("a.mp4", video.retornaUrl(0));
        // With videoMaximo at 1 only the first entry is used, so it returns a.mp4 and stores id 4.
        StaticData.videoMaximo = 1;
        Assert.Equal("a.mp4", video.retornaUrl(4));
        Assert.Equal(4, PlayerPrefs.GetInt(PlayerPrefsKeys.IdVideo));
    }

    /// <summary>
    /// Finds the scorer row for a player id among the rows on screen; First throws if it is not
    /// shown.
    /// </summary>
    static ObjetoGoleadorView Linha(PopupEditarGols popup, int id) {
        return popup.listaController.targetScroller.GetComponentsInChildren<ObjetoGoleadorView>().First(v => v.id == id);
    }

    [Fact]
    public void PopupsDeEscalacaoEGolsNosLimites() {
        Entrar();
        // Scorers are picked from the first next-match guess's line-up, and player 17 comes from
        // the full player list.
        List<Jogador> escalados = StaticData.palpitesProximaPartida[0].jogadores;
        Jogador gomes = Methods.PegarJogadorPorId(17, StaticData.jogadores);
        List<Jogador> recebidos = null;
        PopupEditarGols gols = Popups.popupEditarGols;
        // Two goals are allowed and player 17 already holds both. Minus is off for 18, who has
        // none, and plus opens for 18 once 17 gives one back.
        Popups.MostrarEdicaoGols(2, escalados, new List<Jogador> { gomes, gomes }, l => recebidos = l);
        Host.RunFrame();
        Assert.Equal("2", gols.rootSelecionados.GetComponentInChildren<ObjetoGoleadorView>().gols.text);
        Assert.False(Linha(gols, 18).botaoMenos.interactable);
        Linha(gols, 17)._MenosGols();
        Assert.True(Linha(gols, 18).botaoMais.interactable);
        Linha(gols, 17)._MenosGols();
        // At zero goals, 17's minus button turns off.
        Assert.False(Linha(gols, 17).botaoMenos.interactable);
        Linha(gols, 18)._MaisGols();
        Linha(gols, 18)._MaisGols();
        Host.RunFrame();
        // 18's two goals leave one selected row with the abbreviated name, and 17, back at zero,
        // is gone.
        Assert.Equal(new[] { "M. PEREIRA 2" }, gols.rootSelecionados.GetComponentsInChildren<ObjetoGoleadorView>().Select(g => g.nome.text + " " + g.gols.text));
        gols._OK();
        // The callback receives one player entry per goal.
        Assert.Equal(new[] { 18, 18 }, recebidos.Select(j => j.id));

        // Unchanged, OK only closes.
        recebidos = null;
        // With nothing changed, OK closes both popups without calling back, so recebidos stays
        // null.
        Popups.MostrarEdicaoGols(2, escalados, new List<Jogador>(), l => recebidos = l);
        gols._OK();
        Assert.False(gols.gameObject.activeSelf);
        Popups.MostrarEdicaoEscalacao(escalados, l => recebidos = l);
        Popups.popupEditarEscalacao._OK();
        Assert.False(Popups.popupEditarEscalacao.gameObject.activeSelf);
        Assert.Null(recebidos);
    }

    [Fact]
    public void SalvamentosSemConexaoAvisam() {
        Entrar();
        // The service's address answers 404: the request fails before any JSON.
        StaticData.webServicePath = "http://server.example/fora-do-ar?";
        // The three saves run at once, each callback appending its result. All of them report
        // false, and one connection notice is shown.
        var resultados = new List<bool>();
        WebserviceController ws = WebserviceController.instance;
        Palpite palpite = StaticData.palpitesProximaPartida[0];
        ws.SalvarPalpitePlacar(palpite.id, 5, 5, resultados.Add);
        ws.SalvarPalpiteEscalacao(palpite.id, palpite.jogadores.Take(2).ToList(), resultados.Add);
        ws.SalvarPalpiteGols(palpite.id, new List<Jogador>(), resultados.Add);
        Esperar(() => resultados.Count == 3, "as três respostas");
        Assert.Equal(new[] { false, false, false }, resultados);
        Assert.True(Popups.popupAviso.gameObject.activeSelf);
        Assert.Equal("Erro de conexão, verifique sua internet ou tente mais tarde", Popups.popupAviso.textoAviso.text);
        Servidor.Loja.Aposta salvo = Loja.ApostaPorId(palpite.id);
        // The store keeps the guess as it was: one goal for, 11 players and one scorer.
        Assert.Equal((1, 11, 1), (salvo.GolsFavor, salvo.Escalacao.Count, salvo.Goleadores.Count));
    }
}
