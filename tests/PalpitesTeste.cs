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

    static TelasController Telas => TelasController.instance;
    static PopupController Popups => PopupController.instance;

    // Saved login of user 1, then the news screen with its list.
    static void Entrar() {
        SalvarLogin("torcedor@example.com", "senha123");
        Carregar("Login");
        Esperar(() => Telas != null && Telas.telaNoticiasPrincipalController.rootCanvas.activeSelf
            && !Telas.telaNoticiasPrincipalController.avisoAguarde.activeSelf, "a tela de notícias");
    }

    static void SemErros() {
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR: ") && l.Contains("Exception"));
    }

    // Back to the news screen, the item with that tela scrolled into view and tapped.
    static void Tocar(string tela) {
        Telas.AbrirNoticiasPrincipais();
        Esperar(() => !Telas.telaNoticiasPrincipalController.avisoAguarde.activeSelf, "as notícias");
        Host.RunFrame();
        int i = StaticData.listaNoticias.FindIndex(n => n.tela == tela);
        Assert.True(i >= 0, "notícia " + tela);
        EnhancedScroller lista = Telas.telaNoticiasPrincipalController.listaNoticiasPrincipalController.targetScroller;
        ObjetoNoticiasView celula = null;
        for (float y = 0; celula == null && y < 5000; y += 300) {
            lista.ScrollPosition = y;
            celula = lista.GetComponentsInChildren<ObjetoNoticiasView>().FirstOrDefault(v => v.dataIndex == i);
        }
        celula.irParaTela();
        Host.RunFrame();
    }

    [Fact]
    public void NoticiasLevamATelaDeCadaUma() {
        Entrar();
        Assert.DoesNotContain(StaticData.listaNoticias, n => n.tela.EndsWith("_aposta2"));
        Telas.telaNoticiasPrincipalController.bannerSuperior.irParaTela();
        Assert.True(Telas.telaPalpiteEscalacao.rootCanvas.activeSelf);
        Assert.Equal("1", Telas.telaPalpiteEscalacao.placarController.placarMandante.text);

        Tocar("mensagem");
        Assert.True(Telas.telaMensagens.rootCanvas.activeSelf);
        Tocar("ranking");
        Assert.True(Telas.telaRanking.rootCanvas.activeSelf);
        Esperar(() => Loja.Logs.Exists(r => r.Tipo == "6"), "o log do ranking geral");
        Tocar("editar_aposta1");
        Assert.True(Telas.telaEdicaoPalpite1.rootCanvas.activeSelf);
        Assert.Same(StaticData.palpitesProximaPartida[0], AppController.palpiteAtual);
        Tocar("promocao");
        Esperar(() => Popups.popupPromocao.gameObject.activeSelf, "a promoção");
        Assert.Equal(1, Popups.popupPromocao.idPromocao);
        Assert.True(Telas.telaBares.rootCanvas.activeSelf);
        Popups.FecharPopups();
        Tocar("partida_anterior");
        Assert.True(Telas.telaPalpiteEscalacao.rootCanvas.activeSelf);
        Assert.Equal("2", Telas.telaPalpiteEscalacao.placarController.placarDesafiante.text);
        Tocar("convite_liga");
        Assert.True(Telas.telaLigas.rootCanvas.activeSelf);
        Esperar(() => Loja.PorId(1).ConvitesVistos.Contains(3), "o convite visto");
        Tocar("liga_pontos");
        Assert.True(Telas.telaRanking.rootCanvas.activeSelf);
        Esperar(() => Loja.Logs.Exists(r => r.Tipo == "14" && r.Dado1 == "1"), "o ranking da liga 1");
        Tocar("noticia");
        Tocar("banner");
        Assert.Equal(new[] { "http://news.example/alvinegro/treino", "http://loja.example/alvinegro" }, Host.OpenedUrls);

        // With a second guess the server sends its link too, and it opens step 1 of guess 2.
        AppController.instance.CriarNovoPalpiteNoServidor();
        Esperar(() => StaticData.palpitesProximaPartida.Count == 2, "o segundo palpite");
        Tocar("fazer_aposta2");
        Assert.True(Telas.telaEdicaoPalpite1.rootCanvas.activeSelf);
        Assert.Same(StaticData.palpitesProximaPartida[1], AppController.palpiteAtual);
        Assert.Equal("0", Telas.telaEdicaoPalpite1.placarMeuTime.text);
        SemErros();
    }
}
