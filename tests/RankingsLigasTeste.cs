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

    static TelasController Telas => TelasController.instance;
    static PopupController Popups => PopupController.instance;

    // User 1 logged in by e-mail, on the news screen of "Cena Principal".
    static void Entrar() {
        PlayerPrefs.SetInt("Tutorial Done", 1);
        SalvarLogin("torcedor@example.com", "senha123");
        Carregar("Login");
        Esperar(() => StaticData.idUsuario == 1 && Telas.telaNoticiasPrincipalController.rootCanvas.activeSelf, "tela de notícias");
    }

    // The rows a list shows, in order (after a frame, so cells cleared this frame are gone).
    static T[] Linhas<T>(EnhancedScroller lista) where T : EnhancedScrollerCellView {
        Host.RunFrame();
        return lista.GetComponentsInChildren<T>();
    }

    // The store's ranking of club 1 for a period, as (name, points).
    static List<(string nome, int pontos, int id)> RankingLoja(int tipo, Func<Loja.Usuario, bool> filtro = null) {
        lock (Loja) return Loja.Ranking(1, tipo, filtro).Select(x => (x.u.Nome, x.pontos, x.u.Id)).ToList();
    }

    static void ConferirRanking(TelaRankingController r, List<(string nome, int pontos, int id)> esperado) {
        int pos = esperado.FindIndex(x => x.id == 1);
        Esperar(() => r.posicaoUsuario.text == (pos + 1) + "º", "posição do usuário");
        Assert.Equal(esperado[pos].pontos.ToString(), r.pontosUsuario.text);
        ObjetoRankingView[] linhas = Linhas<ObjetoRankingView>(r.listaRankingController.targetScroller);
        Assert.NotEmpty(linhas);
        foreach (var l in linhas) Console.WriteLine("ROW " + l.posicao.text + " " + l.nome.text + " " + l.gameObject.activeInHierarchy);
        for (int i = 0; i < linhas.Length; i++) {
            Assert.Equal((i + 1).ToString(), linhas[i].posicao.text);
            Assert.Equal(esperado[i].nome, linhas[i].nome.text);
            Assert.Equal(esperado[i].pontos.ToString(), linhas[i].pontos.text);
        }
    }

    [Fact]
    public void Job16_RankingAnualMesesPaginasEDetalhes() {
        lock (Loja) Loja.Partidas.Find(m => m.Id == 10).Data = DateTime.Now;   // the last match in this month
        Entrar();
        TelaRankingController r = Telas.telaRanking;
        EnhancedScroller lista = r.listaRankingController.targetScroller;
        Telas.AbrirRankings();
        Assert.Equal("-", r.posicaoUsuario.text);
        Assert.Equal("Anual " + DateTime.Now.Year, r.periodoAtual.text);
        Assert.False(r.botaoProximoPeriodo.interactable);
        var ano = RankingLoja(0);
        ConferirRanking(r, ano);
        Assert.Equal(30, StaticData.rankings[0].rankings[0].ranking.Count);

        // Facebook users' photos: the picture's URL from the Facebook stand-in, the image from the server.
        string idFacebook = ano.Select(x => Loja.PorId(x.id).IdFacebook).First(f => !string.IsNullOrEmpty(f));
        Esperar(() => StaticData.facebookPictures.TryGetValue(idFacebook, out Sprite s) && s != null, "foto do Facebook");
        Assert.Same(StaticData.facebookPictures[idFacebook], Linhas<ObjetoRankingView>(lista).First(v => v.idFacebook == idFacebook).foto.sprite);

        // The list's end fetches the next page, once.
        lista.ScrollPosition = 1e6f;
        Esperar(() => StaticData.rankings[0].rankings[0].ranking.Count == ano.Count, "segunda página");
        for (int i = 0; i < 10; i++) Host.RunFrame();
        Assert.Equal(ano.Count, StaticData.rankings[0].rankings[0].ranking.Count);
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
        Esperar(() => StaticData.rankings[0].rankings[1].ranking.Count == mes.Count, "segunda página do mês");
        lista.ScrollPosition = 1e6f;
        Assert.Equal(mes.Count.ToString(), Linhas<ObjetoRankingView>(lista).Last().posicao.text);

        // Details of this month: the user's guesses on the last match, and the extra points.
        Popups.MostrarPopupRankingDetalhes();
        PopupRankingDetalhes detalhes = Popups.popupRankingDetalhes;
        Esperar(() => !detalhes.aguarde.activeSelf, "detalhes");
        Assert.True(detalhes.cabecalho.activeSelf);
        ObjetoRankingDetalhesView[] jogos = Linhas<ObjetoRankingDetalhesView>(detalhes.listaRankingDetalhesController.targetScroller);
        Assert.Equal(new[] { "24", "13" }, jogos.Select(j => j.pontos.text));
        Assert.Equal(new[] { "10/10/4", "6/5/2" }, jogos.Select(j => j.epg.text));
        Assert.Equal(hoje.ToString("dd/MM/yyyy"), jogos[0].data.text);
        Assert.Equal(Loja.Partidas.Find(m => m.Id == 10).Adversario, jogos[0].adversario.text.Trim());
        Assert.Equal("5", detalhes.pontosExtras.GetComponent<UnityEngine.UI.Text>().text);
        detalhes._Fechar();

        r._PeriodoAnterior();
        r._PeriodoAnterior();
        r._PeriodoAnterior();
        Assert.Equal(Mes(hoje.AddMonths(-3)), r.periodoAtual.text);
        Popups.MostrarPopupRankingDetalhes();
        Esperar(() => !detalhes.aguarde.activeSelf, "detalhes sem palpites");
        Assert.True(detalhes.naoPossuiPalpites.activeSelf);
        Assert.Empty(Linhas<ObjetoRankingDetalhesView>(detalhes.listaRankingDetalhesController.targetScroller));
        detalhes._Fechar();

        for (int i = 0; i < 4; i++) r._PeriodoProximo();
        Assert.Equal("Anual " + hoje.Year, r.periodoAtual.text);
        Assert.False(r.botaoProximoPeriodo.interactable);
        ConferirRanking(r, ano);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }

    static string Mes(DateTime d) {
        return new[] { "Janeiro", "Fevereiro", "Março", "Abril", "Maio", "Junho", "Julho", "Agosto", "Setembro", "Outubro", "Novembro", "Dezembro" }[d.Month - 1] + " " + d.Year;
    }

    [Fact]
    public void Job17_RankingDosAmigos() {
        Entrar();
        TelaRankingController r = Telas.telaRanking;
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
        lock (Loja) Assert.Equal("1000000077", Loja.PorId(1).IdFacebook);
        var amigos = RankingLoja(0, u => !string.IsNullOrEmpty(u.IdFacebook));
        ConferirRanking(r, amigos);
        Assert.Equal(amigos.Count, StaticData.rankingFacebook.rankings[0].ranking.Count);
        Assert.True(r.botaoMostarRankingGeral.interactable);
        Assert.False(r.botaoMostarRankingAmigos.interactable);

        // Back to the general ranking, then the friends' ranking straight from the menu.
        r._TrocarTipoRanking(false);
        ConferirRanking(r, RankingLoja(0));
        Telas.AbrirRankingsFacebook();
        Assert.False(aviso.gameObject.activeSelf);
        ConferirRanking(r, amigos);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));
    }
}
