using System;
using System.Linq;
using AppData;
using UnityEngine;
using UnityEngine.UI;
using Servidor;
using Xunit;

/// <summary>
/// Jobs 19–24: bar promotions and check-in, messages, the social feed, invite code, options.
/// </summary>
public class PromocoesOpcoesTeste : TesteApp {

    // The saved login of user 1 (club 1), tutorial done: the news screen of "Cena Principal".
    static TelasController Entrar() {
        SalvarLogin("torcedor@example.com", "senha123");
        PlayerPrefs.SetInt("Tutorial Done", 1);
        Carregar("Login");
        Esperar(() => {
            var n = UnityEngine.Object.FindObjectOfType<TelaNoticiasPrincipalController>();
            return n != null && !n.avisoAguarde.activeSelf;
        }, "a tela de notícias");
        return TelasController.instance;
    }

    static T[] Celulas<T>(Component lista) where T : Component =>
        lista.GetComponentsInChildren<T>().Where(c => c.gameObject.activeSelf).ToArray();

    static PopupController Popups => PopupController.instance;

    static void SemErros() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR:"));

    static string DiaMes(DateTime d) => d.ToString("dd/MM");

    static ObjetoBaresView[] Bares(TelasController telas) => Celulas<ObjetoBaresView>(telas.telaBares.listaBaresController.targetScroller);

    [Fact]
    public void Job19_PromocoesPaginasPopupCheckInENoticia() {
        TelasController telas = Entrar();
        telas.AbrirBares();
        TelaBaresController tela = telas.telaBares;
        Esperar(() => StaticData.listaBares.Count == 10 && Bares(telas).Length > 0, "a primeira página de promoções");
        Servidor.Loja.Promocao balde = Loja.PromocaoPorId(5);
        ObjetoBaresView primeira = Bares(telas)[0];
        Assert.Equal(("Balde de cerveja", "Balde com preço de torcedor.", "Até 23:00 do dia " + DiaMes(balde.DataFim)),
            (primeira.nome.text, primeira.descricao.text, primeira.dataHora.text));
        Assert.Equal(new[] { false, true, false }, primeira.status.Select(s => s.activeSelf));

        // The list's end brings page 2: the two promotions still to come.
        tela.listaBaresController.targetScroller.ScrollPosition = 1e6f;
        Esperar(() => StaticData.listaBares.Count == 12 && !StaticData.temMaisBares, "a segunda página");
        // The reload puts the list back at its top (as written): scroll down again to see them.
        tela.listaBaresController.targetScroller.ScrollPosition = 1e6f;
        Host.RunFrame();
        ObjetoBaresView camisa = Bares(telas).First(c => c.id == 3), chopp = Bares(telas).First(c => c.id == 12);
        Assert.Equal("Dia " + DiaMes(Loja.PromocaoPorId(3).DataInicio) + ", a partir de 19:00", camisa.dataHora.text);
        Assert.Equal("De " + DiaMes(Loja.PromocaoPorId(12).DataInicio) + ", 15:00, até " + DiaMes(Loja.PromocaoPorId(12).DataFim) + ", 18:00", chopp.dataHora.text);
        Assert.True(chopp.status[2].activeSelf);

        // The popup of "Porção grátis": the check-in reached but not done, one requirement done.
        tela.listaBaresController.targetScroller.ScrollPosition = 0;
        Esperar(() => Bares(telas).Any(c => c.id == 2), "a célula da promoção 2");
        Bares(telas).First(c => c.id == 2).AbrirPromocao();
        PopupPromocao popup = Popups.popupPromocao;
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(("Alvinegro FC", "União EC"), (popup.timeMandante.text, popup.timeDesafiante.text));
        Assert.Equal("Dia " + DiaMes(Loja.PromocaoPorId(2).DataInicio) + ", de 12:00 às 23:59", popup.data.text);
        Assert.Equal(new[] { "Fazer check-in no bar", "Torcer com a camisa do time", "Trazer um amigo" }, popup.requisito.Select(r => r.descricao.text));
        Assert.Equal(new[] { true, false, false }, popup.requisito.Select(r => r.ganhou.activeSelf));
        Assert.Equal(new[] { false, true, false }, popup.requisito.Select(r => r.pegou.activeSelf));
        Assert.True(popup.botaoCheckIn.activeSelf);
        Assert.False(popup.labelCodigo.activeSelf);

        // Requirements refreshed from the server every 3 s: one more won shows the user's code.
        lock (Loja) Loja.DefinirStatus(1, 5, 1);
        Host.AdvanceTime(4);
        Esperar(() => popup.requisito[2].ganhou.activeSelf, "o requisito ganho, atualizado");
        Assert.True(popup.labelCodigo.activeSelf);
        Assert.Equal("CARLOS1", popup.codigo.text);

        // Check-in from the popup.
        popup.fazerCheckIn();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "o aviso do check-in");
        Assert.Equal("Check in realizado com sucesso!", Popups.popupAviso.textoAviso.text);
        Assert.Equal(2, Loja.Status(1, 3));
        Assert.False(popup.botaoCheckIn.activeSelf);
        Assert.True(popup.requisito[0].pegou.activeSelf);
        Popups.popupAviso._Fechar();

        // Closing reloads the list; the 30 s refresh brings what changed on the server.
        popup._Fechar();
        Assert.False(popup.gameObject.activeSelf);
        Esperar(() => StaticData.listaBares.Count == 10 && Bares(telas).Length > 0, "a lista de novo");
        lock (Loja) balde.Titulo = "Balde em dobro";
        Host.AdvanceTime(31);
        Esperar(() => Bares(telas).Length > 0 && Bares(telas)[0].nome.text == "Balde em dobro", "a lista atualizada");

        // A news item of tela "promocao" opens its promotion.
        telas.AbrirNoticiasPrincipais();
        ObjetoNoticiasView noticia = null;
        Esperar(() => (noticia = Celulas<ObjetoNoticiasView>(telas.telaNoticiasPrincipalController).FirstOrDefault(n => n.titulo.text == "Chopp em dobro no Bar do Zé")) != null, "a notícia da promoção");
        noticia.irParaTela();
        Esperar(() => popup.gameObject.activeSelf && popup.idPromocao == 1, "o popup da promoção 1");
        Assert.True(tela.rootCanvas.activeSelf);
        Assert.Equal("Bar do Zé", popup.titulo.text);
        Assert.True(popup.labelCodigo.activeSelf);
        Assert.False(popup.botaoCheckIn.activeSelf);
        SemErros();
    }

    // Location on at the Bar do Zé (promotion 1): the check-in popup names the bar.
    static PopupAvisoCheckIn NoBarDoZe() {
        Host.SetLocation(true, -23.5505f, -46.6333f);
        Entrar();
        PopupAvisoCheckIn aviso = Popups.popupAvisoCheckIn;
        Esperar(() => aviso.gameObject.activeSelf, "o popup de check-in");
        Assert.Equal("Deseja fazer check in: Bar do Zé?", aviso.mensagemLabel.text);
        Loja.Usuario u = Loja.PorId(1);
        Assert.Equal((-23.5505, -46.6333), (Math.Round(u.Latitude.Value, 4), Math.Round(u.Longitude.Value, 4)));
        return aviso;
    }

    [Fact]
    public void Job20_CheckInPelaLocalizacao() {
        NoBarDoZe()._CheckIn();
        PopupPromocao popup = Popups.popupPromocao;
        Esperar(() => popup.gameObject.activeSelf, "a promoção depois do check-in");
        Assert.Equal(1, popup.idPromocao);
        Assert.Equal(2, Loja.Status(1, 1));
        Assert.True(TelasController.instance.telaBares.rootCanvas.activeSelf);
        Assert.True(popup.requisito[0].pegou.activeSelf);
        Assert.False(popup.botaoCheckIn.activeSelf);
        Assert.False(Popups.popupAvisoCheckIn.gameObject.activeSelf);
        SemErros();
    }

    [Fact]
    public void Job20_CheckInRecusadoNaoVoltaAAparecer() {
        NoBarDoZe()._Cancelar();
        Assert.False(Popups.popupAvisoCheckIn.gameObject.activeSelf);
        Assert.False(Popups.background.activeSelf);
        for (int i = 0; i < 3; i++) { Host.AdvanceTime(11); Host.RunUntil(() => false, 0.3f); }
        Assert.False(Popups.popupAvisoCheckIn.gameObject.activeSelf);
        Assert.Equal(1, Loja.Status(1, 1));
        SemErros();
    }

    [Fact]
    public void Explorar() {
        TelasController telas = Entrar();
        telas.AbrirBares();
        TelaBaresController bares = telas.telaBares;
        Esperar(() => !bares.avisoAguardeMaisBares.activeSelf && Celulas<ObjetoBaresView>(bares.listaBaresController.targetScroller).Length > 0, "promoções");
        foreach (var c in Celulas<ObjetoBaresView>(bares.listaBaresController.targetScroller))
            Console.WriteLine(c.nome.text + " | " + c.descricao.text + " | " + c.dataHora.text + " | " + string.Join(",", c.status.Select(s => s.activeSelf)));
        Console.WriteLine(StaticData.listaBares.Count + " " + StaticData.temMaisBares);
        foreach (var l in Host.Logs.Where(l => l.StartsWith("ERROR") || l.StartsWith("WARN"))) Console.WriteLine(l);
    }
}
