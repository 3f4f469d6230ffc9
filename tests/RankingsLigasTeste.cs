/*
 * Drives the ranking and league screens through their controllers and checks what they show
 * against the store Loja, which the tests read or change under a lock before or while the app
 * talks to it. Entrar logs user 1 in, RankingLoja computes the expected ranking straight from the
 * store, and ConferirRanking compares it with the header and the visible rows. The ranking tests
 * walk periods, pages, detail popups and the friends' ranking, and the league tests create,
 * rename, invite, manage, close, accept and leave. Failures are produced by ServidorFalhando,
 * which breaks the request path until a test puts back the saved value, and the longer scenarios
 * end by checking that nothing was logged as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppData;
using EnhancedUI.EnhancedScroller;
using Facebook.Unity;
using Servidor;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 6: rankings (year, months, pages, details), the friends' ranking and leagues.
/// </summary>
public class RankingsLigasTeste : TesteApp {

    /// <summary>
    /// Shortcut to the popup singleton, through which every popup in these tests is reached.
    /// </summary>
    static PopupController Popups => PopupController.instance;

    // User 1 logged in by e-mail, on the news screen of "Cena Principal".
    static new void Entrar() {
        // The tutorial flag is set before the inherited login runs; new hides TesteApp.Entrar,
        // which is still called to do the login itself.
        PlayerPrefs.SetInt("Tutorial Done", 1);
        TesteApp.Entrar();
    }

    // The rows a list shows, in order (after a frame, so cells cleared this frame are gone).
    static T[] Linhas<T>(EnhancedScroller lista) where T : EnhancedScrollerCellView {
        // The cells come back in hierarchy order, which the callers index as display positions 1,
        // 2, 3 and so on.
        Host.RunFrame();
        return lista.GetComponentsInChildren<T>();
    }

    // The store's ranking of club 1 for a period (TipoRanking), best first.
    static List<(string nome, int pontos, int id)> RankingLoja(int tipo, Func<Loja.Usuario, bool> filtro = null) {
        // Club 1 is fixed. tipo 0 is the year and 1 the current month, and the tests use 4 for
        // three months back. The optional filter narrows the users, as for Facebook friends or
        // league members, and ToList copies the result while the lock is still held.
        lock (Loja) return Loja.Ranking(1, tipo, filtro).Select(x => (x.u.Nome, x.pontos, x.u.Id)).ToList();
    }

    static void ConferirRanking(TelaRankingController r, List<(string nome, int pontos, int id)> esperado) {
        // The user's index is taken from the expected list, so index 0 must show as 1º in the
        // header.
        int pos = esperado.FindIndex(x => x.id == 1);
        // Waiting on the header covers the asynchronous load, and the checks below run once it
        // matches.
        Esperar(() => r.posicaoUsuario.text == (pos + 1) + "º", "posição do usuário");
        Assert.Equal(esperado[pos].pontos.ToString(), r.pontosUsuario.text);
        // Only the rows on screen are compared, so the expected list may be longer than the
        // visible page.
        ObjetoRankingView[] linhas = Linhas<ObjetoRankingView>(r.listaRankingController.targetScroller);
        // An empty row list would let the loop pass without checking anything, hence this check
        // first.
        Assert.NotEmpty(linhas);
        for (int i = 0; i < linhas.Length; i++) {
            Assert.Equal((i + 1).ToString(), linhas[i].posicao.text);
            Assert.Equal(esperado[i].nome, linhas[i].nome.text);
            Assert.Equal(esperado[i].pontos.ToString(), linhas[i].pontos.text);
        }
    }

    [Fact]
    public void Job16_RankingAnualMesesPaginasEDetalhes() {
        // Match 10 is moved to today so that the details popup below has guesses to show and row 0
        // carries today's date.
        lock (Loja) Loja.Partidas.Find(m => m.Id == 10).Data = DateTime.Now;   // the last match in this month
        Entrar();
        TelaRankingController r = Telas.telaRanking;
        EnhancedScroller lista = r.listaRankingController.targetScroller;
        Telas.AbrirRankings();
        // The assert runs right after opening, before the first page arrives, when the position
        // still shows a dash.
        Assert.Equal("-", r.posicaoUsuario.text);
        Assert.Equal("Anual " + DateTime.Now.Year, r.periodoAtual.text);
        // The current year is the newest period, so there is nothing to go forward to.
        Assert.False(r.botaoProximoPeriodo.interactable);
        // This list is reused at the end, when the walk returns to the year.
        var ano = RankingLoja(0);
        ConferirRanking(r, ano);
        // Key 0 of StaticData.rankings is the general ranking and inner index 0 the year. Its
        // first page holds 30 rows, and the scroll below must grow it to the full store list.
        Assert.Equal(30, StaticData.rankings[0].rankings[0].ranking.Count);

        // Facebook users' photos: the picture's URL from the Facebook stand-in, the image from the server.
        string idFacebook = ano.Select(x => Loja.PorId(x.id).IdFacebook).First(f => !string.IsNullOrEmpty(f));
        // Downloaded pictures are cached by Facebook id, and the visible row must show that same
        // Sprite instance.
        Esperar(() => StaticData.facebookPictures.TryGetValue(idFacebook, out Sprite s) && s != null, "foto do Facebook");
        Assert.Same(StaticData.facebookPictures[idFacebook], Linhas<ObjetoRankingView>(lista).First(v => v.idFacebook == idFacebook).foto.sprite);

        // The list's end fetches the next page, once.
        lista.ScrollPosition = 1e6f;
        Esperar(() => StaticData.rankings[0].rankings[0].ranking.Count == ano.Count, "segunda página");
        // Ten more frames with the view still at the end must not fetch again: the count must stay
        // at the full list.
        for (int i = 0; i < 10; i++) Host.RunFrame();
        Assert.Equal(ano.Count, StaticData.rankings[0].rankings[0].ranking.Count);
        // Scrolling to the new end brings the last row on screen. Its position equals the list
        // length because positions are one-based.
        lista.ScrollPosition = 1e6f;
        ObjetoRankingView ultima = Linhas<ObjetoRankingView>(lista).Last();
        Assert.Equal(ano.Count.ToString(), ultima.posicao.text);
        Assert.Equal(ano.Last().nome, ultima.nome.text);

        // This month, then the months before, and back.
        r._PeriodoAnterior();
        DateTime hoje = DateTime.Now;
        Assert.Equal(Mes(hoje), r.periodoAtual.text);
        Assert.True(r.botaoProximoPeriodo.interactable);
        var mes = RankingLoja(1);
        ConferirRanking(r, mes);
        lista.ScrollPosition = 1e6f;
        // The month keeps its own page list at inner index 1, separate from the year's at index 0.
        Esperar(() => StaticData.rankings[0].rankings[1].ranking.Count == mes.Count, "segunda página do mês");
        lista.ScrollPosition = 1e6f;
        Assert.Equal(mes.Count.ToString(), Linhas<ObjetoRankingView>(lista).Last().posicao.text);

        // Details of this month: the user's guesses on the last match, and the extra points.
        Popups.MostrarPopupRankingDetalhes();
        PopupRankingDetalhes detalhes = Popups.popupRankingDetalhes;
        Esperar(() => !detalhes.aguarde.activeSelf, "detalhes");
        Assert.True(detalhes.cabecalho.activeSelf);
        ObjetoRankingDetalhesView[] jogos = Linhas<ObjetoRankingDetalhesView>(detalhes.listaRankingDetalhesController.targetScroller);
        // The row values are compared as the store's data gives them, in the order the popup lists
        // them.
        Assert.Equal(new[] { "24", "13" }, jogos.Select(j => j.pontos.text));
        Assert.Equal(new[] { "10/10/4", "6/5/2" }, jogos.Select(j => j.epg.text));
        Assert.Equal(hoje.ToString("dd/MM/yyyy"), jogos[0].data.text);
        // Trim lets the label carry surrounding spaces.
        Assert.Equal(Loja.Partidas.Find(m => m.Id == 10).Adversario, jogos[0].adversario.text.Trim());
        Assert.Equal("5", detalhes.pontosExtras.GetComponent<UnityEngine.UI.Text>().text);
        detalhes._Fechar();

        // Three more steps back from the current month reach the month three before it, which the
        // store ranks as tipo 4.
        r._PeriodoAnterior();
        r._PeriodoAnterior();
        r._PeriodoAnterior();
        Assert.Equal(Mes(hoje.AddMonths(-3)), r.periodoAtual.text);
        ConferirRanking(r, RankingLoja(4));
        Popups.MostrarPopupRankingDetalhes();
        Esperar(() => !detalhes.aguarde.activeSelf, "detalhes sem palpites");
        // A month with no guesses shows the empty notice and no rows, rather than an error.
        Assert.True(detalhes.naoPossuiPalpites.activeSelf);
        Assert.Empty(Linhas<ObjetoRankingDetalhesView>(detalhes.listaRankingDetalhesController.targetScroller));
        detalhes._Fechar();

        // Four steps forward retrace the three months and the current one and end on the year
        // again.
        for (int i = 0; i < 4; i++) r._PeriodoProximo();
        Assert.Equal("Anual " + hoje.Year, r.periodoAtual.text);
        Assert.False(r.botaoProximoPeriodo.interactable);
        ConferirRanking(r, ano);

        // The earliest period is January 2018.
        for (int i = 0; i < 1000 && r.botaoPeriodoAnterior.interactable; i++) r._PeriodoAnterior();
        // The loop above stops as soon as the back button turns off, with 1000 steps as a bound.
        // The label then names the first month the screen offers, and the forward button stays on.
        Assert.Equal("Janeiro 2018", r.periodoAtual.text);
        Assert.True(r.botaoProximoPeriodo.interactable);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    /// <summary>
    /// Builds the label the screen shows for a month: the Portuguese month name taken from a table
    /// at index Month - 1, then a space and the year. A date in March gives "Março" followed by its
    /// year.
    /// </summary>
    static string Mes(DateTime d) {
        return new[] { "Janeiro", "Fevereiro", "Março", "Abril", "Maio", "Junho", "Julho", "Agosto", "Setembro", "Outubro", "Novembro", "Dezembro" }[d.Month - 1] + " " + d.Year;
    }

    [Fact]
    public void Job17_RankingDosAmigos() {
        // The fixed prefix plus the user id keeps each new Facebook id distinct.
        lock (Loja) foreach (Loja.Usuario u in Loja.Usuarios.Where(u => u.Id > 100)) u.IdFacebook = "30000000" + u.Id;   // friends past one page
        Entrar();
        TelaRankingController r = Telas.telaRanking;
        // User 1 has no Facebook id yet, so this warns. After the notice closes, the general
        // ranking stays on screen.
        Telas.AbrirRankingsFacebook();
        PopupAviso aviso = Popups.popupAviso;
        Assert.True(aviso.gameObject.activeSelf);
        Assert.Equal("Você não esta logado pelo facebook", aviso.textoAviso.text);
        aviso._Fechar();
        Assert.True(r.rootCanvas.activeSelf);
        ConferirRanking(r, RankingLoja(0));

        // The friends' button logs into Facebook first (an id linked to no other user), then shows the friends.
        FacebookStandIn.UserId = "1000000077";
        r._TrocarTipoRanking(true);
        Esperar(() => StaticData.idFacebook == "1000000077", "login do Facebook");
        // The login must link the id to user 1 in the store as well as in StaticData.
        lock (Loja) Assert.Equal("1000000077", Loja.PorId(1).IdFacebook);
        // The friends are every store user with a Facebook id, user 1 now included, ranked for the
        // year.
        var amigos = RankingLoja(0, u => !string.IsNullOrEmpty(u.IdFacebook));
        ConferirRanking(r, amigos);
        r.listaRankingController.targetScroller.ScrollPosition = 1e6f;
        // The friends' pages live in StaticData.rankingFacebook, apart from the general ones.
        Esperar(() => StaticData.rankingFacebook.rankings[0].ranking.Count == amigos.Count, "segunda página dos amigos");
        // The general year list keeps its single page of 30 rows untouched by the friends' paging.
        Assert.Equal(30, StaticData.rankings[0].rankings[0].ranking.Count);
        // The button of the ranking on screen is off and the other is on, so each one switches to
        // the other view.
        Assert.True(r.botaoMostarRankingGeral.interactable);
        Assert.False(r.botaoMostarRankingAmigos.interactable);

        // Back to the general ranking, then the friends' ranking straight from the menu.
        r._TrocarTipoRanking(false);
        ConferirRanking(r, RankingLoja(0));
        // Now that user 1 is linked, the menu entry opens the friends' ranking directly with no
        // notice.
        Telas.AbrirRankingsFacebook();
        Assert.False(aviso.gameObject.activeSelf);
        ConferirRanking(r, amigos);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    /// <summary>
    /// Looks a league up by name under the lock and returns null when none matches, which the close
    /// and refusal checks rely on. The object returned is the store's own, so later asserts on it
    /// see the changes the app's requests make.
    /// </summary>
    static Loja.Liga LigaLoja(string nome) {
        lock (Loja) return Loja.Ligas.Find(g => g.Nome == nome);
    }

    [Fact]
    public void Job18_LigasDoDono() {
        Entrar();
        LigasController ligas = Telas.telaLigas;
        TelaRankingController r = Telas.telaRanking;
        BotoesLigaController botoes = ligas.botoesLiga;
        Telas.AbrirLigas();
        // Waits for the two leagues user 1 already belongs to, in the order the screen lists them.
        Esperar(() => Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller).Length == 2, "minhas ligas");
        MinhasLigasView[] minhas = Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller);
        Assert.Equal(new[] { "Liga dos Amigos", "Liga da Maria" }, minhas.Select(v => v.nomeLiga.text));
        Assert.Equal(new[] { "Carlos Torcedor", "Maria Liga" }, minhas.Select(v => v.donoLiga.text));
        // The first row's owner photo is the default user avatar sprite.
        Assert.Same(ConfiguracaoTime.instance.GetSprite(ConfiguracaoTime.SpriteList.AvatarUsuario), minhas[0].donoLigaFoto.sprite);

        // Create: the name button stays off under 3 characters; the new league opens with its ranking.
        ligas._CriarLiga(true);
        PopupCriarLiga criar = Popups.popupCriarLiga;
        Assert.True(criar.gameObject.activeSelf);
        // Two characters keep OK off and three turn it on, so the check flips on the name length
        // alone.
        criar.nomeLiga.text = "Os";
        Assert.False(criar.buttonOk.interactable);
        criar.nomeLiga.text = "Os Bons";
        Assert.True(criar.buttonOk.interactable);
        criar._Ok();
        // Creating opens the league screen straight away, with the new name in its title.
        Esperar(() => botoes.myRoot.activeSelf && botoes.tituloNomeLiga.text == "Os Bons", "liga criada aberta");
        Loja.Liga nova = LigaLoja("Os Bons");
        // The store records user 1 as the owner. An owner gets the menu button and not the leave
        // button.
        Assert.Equal(1, nova.IdDono);
        Assert.True(botoes.botaoMenuLiga.activeSelf);
        Assert.False(botoes.botaoSairLiga.activeSelf);
        Assert.True(r.rootCanvas.activeSelf);
        // A new league has only its owner, so user 1 is first and the only row.
        Esperar(() => r.posicaoUsuario.text == "1º", "ranking da liga");
        Assert.Equal(new[] { "Carlos Torcedor" }, Linhas<ObjetoRankingView>(r.listaRankingController.targetScroller).Select(v => v.nome.text));

        // Rename from the owner's menu.
        botoes._AbrirMenuLiga();
        Assert.True(Popups.popupMenuLiga.gameObject.activeSelf);
        // Renaming reuses the create popup, so the same criar fields are filled and confirmed.
        Popups.popupMenuLiga._RenomearLiga();
        criar.nomeLiga.text = "Os Melhores";
        criar._Ok();
        Esperar(() => botoes.tituloNomeLiga.text == "Os Melhores", "liga renomeada");
        // nova is the store's object, so the new name shows on it without another lookup.
        Assert.Equal("Os Melhores", nova.Nome);

        // Search (3 characters or more) and invite; the server's message when it refuses.
        botoes._AbrirMenuLiga();
        Popups.popupMenuLiga._BuscarUsuarios();
        LigasBuscaController busca = ligas.buscaUsuario;
        Assert.True(busca.myRoot.activeSelf);
        // The same three-character rule as the league name, here for the search button.
        busca.campoDeBusca.text = "Ma";
        Assert.False(busca.botaoBuscar.interactable);
        busca.campoDeBusca.text = "Maria";
        Assert.True(busca.botaoBuscar.interactable);
        busca._Buscar();
        Esperar(() => Linhas<LigasBuscaView>(busca.lista.targetScroller).Length == 1, "usuário achado");
        LigasBuscaView maria = Linhas<LigasBuscaView>(busca.lista.targetScroller)[0];
        Assert.Equal("Maria Liga", maria.nome.text);
        Assert.True(maria.botaoConvidar.gameObject.activeSelf);
        // Inviting marks the row as invited, shows the server's success text and adds user 5 to
        // the league's invites in the store.
        maria._Convidar();
        Esperar(() => maria.mensagemConvidado.activeSelf, "convidado");
        Assert.Equal("Usuario convidado com sucesso", Popups.popupAviso.textoAviso.text);
        Assert.Contains(5, nova.Convidados);
        Popups.popupAviso._Fechar();
        // Lowering the store's limit makes the next invite fail with the server's message, as
        // checked below.
        lock (Loja) Loja.MaxUsuariosLigas = 2;
        busca.campoDeBusca.text = "Hugo";
        busca._Buscar();
        // More than one row and the wait notice gone mean the search has finished; the first row
        // is then invited.
        Esperar(() => Linhas<LigasBuscaView>(busca.lista.targetScroller).Length > 1 && !busca.mensagemAguarde.activeSelf, "usuários achados");
        LigasBuscaView hugo = Linhas<LigasBuscaView>(busca.lista.targetScroller)[0];
        hugo._Convidar();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "recusa do servidor");
        Assert.Equal("A liga atingiu o máximo de usuários", Popups.popupAviso.textoAviso.text);
        // After a refusal the row stays uninvited and the store's list still holds only user 5.
        Assert.False(hugo.mensagemConvidado.activeSelf);
        Assert.Equal(new[] { 5 }, nova.Convidados);
        Popups.popupAviso._Fechar();

        // Manage: the list, the count, remove after confirming (a failed removal keeps the invite).
        botoes._Voltar();
        Assert.True(r.rootCanvas.activeSelf);
        // Going back reloads the league ranking. Its data lists the invitees with a state, and
        // state 1 is the one a search row shows as invited.
        Esperar(() => StaticData.rankings[nova.Id].rankings[0].convidados.Any(c => c.id == 5 && c.estado == 1), "convidados no ranking da liga");
        botoes._AbrirMenuLiga();
        Popups.popupMenuLiga._GerenciarLiga();
        LigasGerenciadorController gerenciar = ligas.gerenciarUsuarios;
        Esperar(() => gerenciar.contagemUsuarios.text != "", "membros");
        Assert.Equal("Usuários: 1/50", gerenciar.contagemUsuarios.text);
        LigasBuscaView membro = Linhas<LigasBuscaView>(gerenciar.lista.targetScroller).Single();
        Assert.Equal("Maria Liga", membro.nome.text);
        Assert.True(membro.mensagemConvidado.activeSelf);
        // Saved so the path can be put back after ServidorFalhando breaks it.
        string caminho = StaticData.webServicePath;
        ServidorFalhando();
        membro._Remover();
        Popups.popupConfirmarAcao._Sim();
        // A failed removal is only logged: the row stays invited and no notice opens.
        Esperar(() => Host.Logs.Any(l => l.Contains("Erro ao remover usuario")), "remoção falha");
        Assert.True(membro.mensagemConvidado.activeSelf);
        Assert.False(Popups.popupAviso.gameObject.activeSelf);
        StaticData.webServicePath = caminho;
        membro._Remover();
        // The confirm popup asks before each removal, and its text is checked on the second try.
        Assert.Equal("Tem certeza?", Popups.popupConfirmarAcao.mensagemLabel.text);
        Popups.popupConfirmarAcao._Sim();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "removido");
        Assert.Equal("Retirado o convite com sucesso", Popups.popupAviso.textoAviso.text);
        Assert.Empty(nova.Convidados);
        Popups.popupAviso._Fechar();

        // Close it: it leaves the list, the store and the stored positions.
        botoes._Voltar();
        // The stored positions hold triples of league id, position and points. The new league's
        // triple comes second here, so closing it must drop just that triple.
        PlayerPrefs.SetString("PosicoesLigaAnterior1", "1;2;30;" + nova.Id + ";1;10");
        botoes._AbrirMenuLiga();
        Popups.popupMenuLiga._FecharLiga();
        Popups.popupConfirmarAcao._Sim();
        Esperar(() => ligas.minhasLigas.myRoot.activeSelf, "minhas ligas");
        Assert.False(r.rootCanvas.activeSelf);
        Assert.Null(LigaLoja("Os Melhores"));
        Assert.Equal("1;2;30", PlayerPrefs.GetString("PosicoesLigaAnterior1"));
        // Closing also drops the league's cached ranking from StaticData.
        Assert.False(StaticData.rankings.ContainsKey(nova.Id));
        Esperar(() => Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller).Length == 2, "minhas ligas sem a fechada");
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    [Fact]
    public void Job18_ConvitesRecebidosESairDaLiga() {
        // Adds a second invite for user 1, to a league owned by user 5, next to the one the store
        // already holds. The list then shows two invites, and one of them can be declined.
        lock (Loja) Loja.Ligas.Add(new Loja.Liga { Id = 9, IdTime = 1, IdDono = 5, Nome = "Liga Nova da Maria", Membros = { 5 }, Convidados = { 1 } });
        Entrar();
        LigasController ligas = Telas.telaLigas;
        BotoesLigaController botoes = ligas.botoesLiga;
        // Pending invites are already flagged at login, before the leagues screen opens.
        Assert.True(StaticData.temConvite);
        Telas.AbrirLigas();
        Assert.True(ligas.temConviteBt.activeSelf);
        ligas._MostrarConvites();
        EnhancedScroller lista = ligas.ligasConvites.lista.targetScroller;
        Esperar(() => Linhas<LigasConvitesView>(lista).Length == 2, "convites");
        LigasConvitesView[] convites = Linhas<LigasConvitesView>(lista);
        Assert.Equal(new[] { "Liga do João", "Liga Nova da Maria" }, convites.Select(v => v.nomeLiga.text));
        Assert.Equal(new[] { "João Convite", "Maria Liga" }, convites.Select(v => v.donoLiga.text));
        // Showing the invites marks them as seen: the flag clears, the store records league 3 as
        // seen for user 1, and the menu's badge turns off.
        Esperar(() => !StaticData.temConvite, "aviso de convites apagado");
        lock (Loja) Assert.Contains(3, Loja.PorId(1).ConvitesVistos);
        Assert.False(InterfaceMenuHamburguer.instance.temConvite.activeSelf);

        // Decline drops it; accept opens that league.
        convites[1]._Recusar();
        // Declining removes user 1 from the invites without adding a membership.
        Esperar(() => Linhas<LigasConvitesView>(lista).Length == 1, "convite recusado");
        Assert.DoesNotContain(1, LigaLoja("Liga Nova da Maria").Convidados);
        Assert.DoesNotContain(1, LigaLoja("Liga Nova da Maria").Membros);
        // Accepting the other invite opens that league as a member: the leave button shows and the
        // owner's menu is hidden.
        Linhas<LigasConvitesView>(lista)[0]._Aceitar();
        Esperar(() => botoes.myRoot.activeSelf && botoes.tituloNomeLiga.text == "Liga do João", "liga aceita aberta");
        Assert.True(botoes.botaoSairLiga.activeSelf);
        Assert.False(botoes.botaoMenuLiga.activeSelf);
        Loja.Liga joao = LigaLoja("Liga do João");
        Assert.Contains(1, joao.Membros);
        // The league's ranking is the year ranking limited to its members, now including user 1.
        ConferirRanking(Telas.telaRanking, RankingLoja(0, u => joao.Membros.Contains(u.Id)));

        // Back to my leagues, open it from there and leave it after confirming.
        botoes._Voltar();
        // My leagues now lists three, the accepted one included.
        Esperar(() => Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller).Length == 3, "minhas ligas com a aceita");
        Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller).Single(v => v.id == joao.Id)._AbrirLiga();
        Assert.Equal("Liga do João", botoes.tituloNomeLiga.text);
        // League 3's triple comes first, so leaving must drop that leading triple and keep the
        // rest.
        PlayerPrefs.SetString("PosicoesLigaAnterior1", "3;2;40;2;1;10");
        botoes._FecharOuSairLiga(false);
        Popups.popupConfirmarAcao._Sim();
        Esperar(() => ligas.minhasLigas.myRoot.activeSelf, "minhas ligas");
        Assert.DoesNotContain(1, joao.Membros);
        Assert.Equal("2;1;10", PlayerPrefs.GetString("PosicoesLigaAnterior1"));
        Esperar(() => Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller).Length == 2, "minhas ligas");
        Assert.DoesNotContain("Liga do João", Linhas<MinhasLigasView>(ligas.minhasLigas.lista.targetScroller).Select(v => v.nomeLiga.text));
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    // ---------------------------------------------------------------- rules these jobs rest on

    // A request path the server does not know: its answers fail (404), as a download that fails.
    static void ServidorFalhando() {
        // Appending a character changes the path for every later request until a test restores the
        // value it saved beforehand.
        StaticData.webServicePath += "?";
    }

    [Fact]
    public void PegarRanking_PosicoesPorPaginaERespostaIlegivel() {
        Entrar();
        // Resets the general ranking to one empty period, so the page fetched below is the only
        // data in it.
        StaticData.rankings[0].rankings = new List<AppData.DataTypes.RankingType> { new AppData.DataTypes.RankingType() };
        bool? temMais = null, erro = null;
        // Page 3 with 4 rows per page covers positions 9 to 12, that is (3 - 1) * 4 + 1 to 3 * 4,
        // which is why the store list is skipped by 8. The callback receives whether more pages
        // exist and whether an error happened.
        WebserviceController.instance.PegarRanking(0, 0, 3, 4, false, 0, (m, e) => { temMais = m; erro = e; });
        Esperar(() => erro != null, "página 3");
        var ano = RankingLoja(0);
        List<ObjetoRankingData> pagina = StaticData.rankings[0].rankings[0].ranking;
        Assert.Equal(new[] { 9, 10, 11, 12 }, pagina.Select(x => x.posicao));
        Assert.Equal(ano.Skip(8).Take(4).Select(x => x.nome), pagina.Select(x => x.nome));
        Assert.True(temMais);
        Assert.False(erro);
        // The answer also carries user 1's own one-based position, whatever page was asked for.
        Assert.Equal(ano.FindIndex(x => x.id == 1) + 1, StaticData.rankings[0].rankings[0].posicao);

        // An answer that is not JSON: an error, nothing added; the screen shows its error and stops the period buttons.
        string caminho = StaticData.webServicePath;
        ServidorFalhando();
        erro = null;
        WebserviceController.instance.PegarRanking(0, 0, 4, 4, false, 0, (m, e) => { temMais = m; erro = e; });
        Esperar(() => erro != null, "resposta ilegível");
        Assert.True(erro);
        Assert.False(temMais);
        // The failed page adds nothing, and the four rows from before remain.
        Assert.Equal(4, pagina.Count);
        TelaRankingController r = Telas.telaRanking;
        // With the path still broken, the month screen shows its error, turns both period buttons
        // off, keeps the dash and hides the more-rows notice.
        Telas.AbrirRankingMes();
        Esperar(() => r.mensagemErroPegarRanking.activeSelf, "mensagem de erro do ranking");
        Assert.False(r.botaoPeriodoAnterior.interactable);
        Assert.False(r.botaoProximoPeriodo.interactable);
        Assert.Equal("-", r.posicaoUsuario.text);
        Assert.False(r.avisoAguardeMaisRankings.activeSelf);
        StaticData.webServicePath = caminho;
        // With the path restored, reopening the month loads it normally.
        Telas.AbrirRankingMes();
        ConferirRanking(r, RankingLoja(1));
    }

    [Fact]
    public void PosicoesDasLigasGuardadas() {
        Entrar();
        // The server's list of the leagues' month positions becomes the stored one at the next match;
        // a league's month ranking then updates its own entry.
        Esperar(() => PlayerPrefs.GetString("PosicoesLigaDepois1") != "", "posições das ligas do servidor");
        // Copies the server's list into the stored one, as the next match would.
        PlayerPrefs.SetString("PosicoesLigaAnterior1", PlayerPrefs.GetString("PosicoesLigaDepois1"));
        Telas.AbrirLigas();
        // Waits until league 2 has its entry in StaticData.rankings before its month ranking is
        // opened.
        Esperar(() => StaticData.rankings.ContainsKey(2), "minhas ligas");
        Telas.AbrirRankingMesLiga(2);
        var mes = RankingLoja(1, u => LigaLoja("Liga da Maria").Membros.Contains(u.Id));
        ConferirRanking(Telas.telaRanking, mes);
        var amigos = RankingLoja(1, u => LigaLoja("Liga dos Amigos").Membros.Contains(u.Id));
        int p1 = amigos.FindIndex(x => x.id == 1), p2 = mes.FindIndex(x => x.id == 1);
        // League 1's triple comes first, from the other league's month ranking. League 2's
        // follows, with the position and points just shown.
        Assert.Equal("1;" + (p1 + 1) + ";" + amigos[p1].pontos + ";2;" + (p2 + 1) + ";" + mes[p2].pontos, PlayerPrefs.GetString("PosicoesLigaAnterior1"));

        TelaRankingController r = Telas.telaRanking;
        PlayerPrefs.DeleteKey("PosicoesLigaAnterior1");
        // setPrefsPosicoesLiga returns the updated string. With the key missing or empty it is
        // just the one triple, an existing triple for the league is replaced in place, and
        // otherwise the triple is appended.
        Assert.Equal("5;3;20", r.setPrefsPosicoesLiga(5, "3", "20"));
        PlayerPrefs.SetString("PosicoesLigaAnterior1", "");
        Assert.Equal("5;3;20", r.setPrefsPosicoesLiga(5, "3", "20"));
        PlayerPrefs.SetString("PosicoesLigaAnterior1", "1;2;30;5;1;10;15;4;8");
        Assert.Equal("1;2;30;5;3;20;15;4;8", r.setPrefsPosicoesLiga(5, "3", "20"));
        PlayerPrefs.SetString("PosicoesLigaAnterior1", "1;2;30");
        Assert.Equal("1;2;30;5;3;20", r.setPrefsPosicoesLiga(5, "3", "20"));

        // Closing or leaving a league drops its entry, wherever it is.
        var remover = typeof(BotoesLigaController).GetMethod("removeLigaPlayerPrefs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // removeLigaPlayerPrefs is private, so it is called through reflection. League 5's triple
        // goes wherever it sits, an empty string remains when it was the only one, and a string
        // without it is left as it was.
        foreach ((string antes, string depois) in new[] { ("5;1;10;15;4;8", "15;4;8"), ("1;2;30;5;1;10;15;4;8", "1;2;30;15;4;8"),
                ("1;2;30;5;1;10", "1;2;30"), ("5;1;10", ""), ("15;4;8", "15;4;8") }) {
            PlayerPrefs.SetString("PosicoesLigaAnterior1", antes);
            remover.Invoke(Telas.telaLigas.botoesLiga, new object[] { 5 });
            Assert.Equal(depois, PlayerPrefs.GetString("PosicoesLigaAnterior1"));
        }
    }

    [Fact]
    public void LinhasDaBuscaPorEstado() {
        // Host.Fill gives a bare object a LigasBuscaView, so SetData can be checked alone.
        var linha = Host.Fill<LigasBuscaView>(new GameObject("Usuario Busca"));
        // State 2 shows the in-league notice, 0 the invite button and 1 the invited notice. The
        // uninvite button shows whenever the invite button does not.
        foreach ((int estado, bool convidar, bool convidado, bool naLiga) in new[] { (2, false, false, true), (0, true, false, false), (1, false, true, false) }) {
            linha.SetData(new LigasBuscaData { id = 7, nome = "Rita", estado = estado });
            Assert.Equal(convidar, linha.botaoConvidar.gameObject.activeSelf);
            Assert.Equal(!convidar, linha.botaoDesconvidar.gameObject.activeSelf);
            Assert.Equal(convidado, linha.mensagemConvidado.activeSelf);
            Assert.Equal(naLiga, linha.mensagemEstaNaLiga.activeSelf);
        }
    }

    [Fact]
    public void ConvitesRecebidos_FalhaEAceitarCriaORankingDaLiga() {
        Entrar();
        LigasController ligas = Telas.telaLigas;
        Telas.AbrirLigas();
        string caminho = StaticData.webServicePath;
        ServidorFalhando();
        ligas._MostrarConvites();
        // With the path broken, the invites screen shows its could-not-load notice instead of a
        // list.
        Esperar(() => ligas.ligasConvites.mensagemNaoPegouLista.activeSelf, "aviso de lista não baixada");

        StaticData.webServicePath = caminho;
        // The refresh handler retries once the path is restored, and one invite is expected.
        ligas.ligasConvites._AtualizarLista();
        Esperar(() => !ligas.ligasConvites.mensagemNaoPegouLista.activeSelf && StaticData.ligasConvites.Count == 1, "convites");
        ServidorFalhando();
        // A failed accept is only logged: no league ranking is created, the league screen stays
        // closed and the invite remains.
        ligas.ligasConvites.AceitarConvite(3);
        Esperar(() => Host.Logs.Any(l => l.Contains("Erro ao aceitar convites")), "aceite falho");
        Assert.False(StaticData.rankings.ContainsKey(3) || ligas.botoesLiga.myRoot.activeSelf);
        Assert.Single(StaticData.ligasConvites);
        StaticData.webServicePath = caminho;
        ligas.ligasConvites.AceitarConvite(3);
        Esperar(() => StaticData.rankings.ContainsKey(3), "ranking da liga aceita");
        AppData.DataTypes.LigaRanking liga = StaticData.rankings[3];
        // Accepting builds the league's ranking entry from the invite's data and empties the
        // invite list.
        Assert.Equal(("Liga do João", 0, "João Convite", "1000000002"), (liga.nomeLiga, liga.idDono, liga.nomeDono, liga.idFacebookDono));
        Assert.Empty(StaticData.ligasConvites);
    }

    [Fact]
    public void CriarLiga_MensagemDoServidorQuandoRecusa() {
        // With the store's league limit at 1, creation is refused. The app shows the server's
        // message, creates nothing and keeps the league screen closed.
        lock (Loja) Loja.MaxLigas = 1;
        Entrar();
        LigasController ligas = Telas.telaLigas;
        Telas.AbrirLigas();
        ligas._CriarLiga(true);
        Popups.popupCriarLiga.nomeLiga.text = "Mais Uma";
        Popups.popupCriarLiga._Ok();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "recusa");
        Assert.Equal("Você atingiu o máximo de ligas", Popups.popupAviso.textoAviso.text);
        Assert.Null(LigaLoja("Mais Uma"));
        Assert.False(ligas.botoesLiga.myRoot.activeSelf);

        // Created, but the list of leagues does not come: a notice.
        Popups.popupAviso._Fechar();
        // Raised again so creation succeeds. The path breaks after OK, so the league reaches the
        // store but the request that follows fails with the connection notice.
        lock (Loja) Loja.MaxLigas = 5;
        ligas._CriarLiga(true);
        Popups.popupCriarLiga.nomeLiga.text = "Mais Uma";
        Popups.popupCriarLiga._Ok();
        ServidorFalhando();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "aviso de erro");
        Assert.Equal("Erro de conexão, verifique sua internet ou tente mais tarde", Popups.popupAviso.textoAviso.text);
        Assert.NotNull(LigaLoja("Mais Uma"));
    }
}
