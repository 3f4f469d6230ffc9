/*
 * Drives the app end to end against the in-process server store Loja: each test logs in, opens a
 * screen, waits with Esperar for the server's answer and checks the widgets, the store and
 * StaticData. Host stands in for the engine, running frames, advancing time, setting the location
 * and pausing, so the periodic refreshes can be fired on demand. The last tests call single rules
 * directly: the date text and marks of a promotion cell, the promotion popup,
 * WebserviceController.FazerCheckIn and PegarBares, the font-size calculator and the checks of the
 * name and password popup.
 */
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
    static new TelasController Entrar() {
        PlayerPrefs.SetInt("Tutorial Done", 1);
        TesteApp.Entrar();
        return Telas;
    }

    static PopupController Popups => PopupController.instance;


    /// <summary>
    /// The quoted slash keeps the separator a literal '/', so the expected texts don't follow the
    /// current culture's date separator.
    /// </summary>
    static string DiaMes(DateTime d) => d.ToString("dd'/'MM");

    /// <summary>
    /// Reads the cells from the list's scroller; the tests scroll before looking for cells further
    /// down.
    /// </summary>
    static ObjetoBaresView[] Bares(TelasController telas) => Celulas<ObjetoBaresView>(telas.telaBares.listaBaresController.targetScroller);

    [Fact]
    public void Job19_PromocoesPaginasPopupCheckInENoticia() {
        TelasController telas = Entrar();
        telas.AbrirBares();
        TelaBaresController tela = telas.telaBares;
        // The first page holds 10 promotions; both the count and a built cell are needed before
        // any text is read.
        Esperar(() => StaticData.listaBares.Count == 10 && Bares(telas).Length > 0, "a primeira página de promoções");
        Servidor.Loja.Promocao balde = Loja.PromocaoPorId(5);
        ObjetoBaresView primeira = Bares(telas)[0];
        // Promotion 5 heads the list and has already started, so its date reads as the end time,
        // and of its three marks (won, active, not available) only the middle one is on.
        Assert.Equal(("Balde de cerveja", "Balde com preço de torcedor.", "Até 23:00 do dia " + DiaMes(balde.DataFim)),
            (primeira.nome.text, primeira.descricao.text, primeira.dataHora.text));
        Assert.Equal(new[] { false, true, false }, primeira.status.Select(s => s.activeSelf));

        // The list's end brings page 2: the two promotions still to come.
        tela.listaBaresController.targetScroller.ScrollPosition = 1e6f;
        // Reads back the position the scroller settled on after the oversized request, for the
        // check once page 2 has arrived.
        float fim = tela.listaBaresController.targetScroller.ScrollPosition;
        // 12 is the 10 of page 1 plus the 2 left, and temMaisBares turns false as the server has
        // no more.
        Esperar(() => StaticData.listaBares.Count == 12 && !StaticData.temMaisBares, "a segunda página");
        // The list keeps its place; scroll on to see them.
        Assert.Equal(fim, tela.listaBaresController.targetScroller.ScrollPosition);
        tela.listaBaresController.targetScroller.ScrollPosition = 1e6f;
        // One frame lets the scroller build the cells at the new position.
        Host.RunFrame();
        ObjetoBaresView camisa = Bares(telas).First(c => c.id == 3), chopp = Bares(telas).First(c => c.id == 12);
        // Promotion 3 is expected in the one-day form and 12 in the "De … até" form with both
        // days; the ObjetoBaresView test below covers these forms with times relative to now.
        Assert.Equal("Dia " + DiaMes(Loja.PromocaoPorId(3).DataInicio) + ", a partir de 19:00", camisa.dataHora.text);
        Assert.Equal("De " + DiaMes(Loja.PromocaoPorId(12).DataInicio) + ", 15:00, até " + DiaMes(Loja.PromocaoPorId(12).DataFim) + ", 18:00", chopp.dataHora.text);
        // The third mark (not available) is on for the promotion that hasn't started.
        Assert.True(chopp.status[2].activeSelf);

        // A promotion still to come: its info popup tells when; closing reloads the list from page 1.
        chopp.AbrirPromocao();
        PopupPromocao popup = Popups.popupPromocao;
        // For a promotion not started yet the info popup states both start and end, each time
        // followed by "h", unlike the cell.
        popup._MostraInfoPopup();
        Servidor.Loja.Promocao intervalo = Loja.PromocaoPorId(12);
        Assert.Equal(("Chopp no intervalo", "Rua da Defesa, 1"), (popup.popupInfo.nome.text, popup.popupInfo.endereco.text));
        Assert.Equal("Dia " + DiaMes(intervalo.DataInicio) + ", a partir de 15:00h\naté dia " + DiaMes(intervalo.DataFim) + ", 18:00h", popup.popupInfo.quando.text);
        popup.popupInfo._Fechar();
        popup._Fechar();
        Assert.False(popup.gameObject.activeSelf);
        // Back to 10 entries means the list was reloaded from page 1, dropping the second page.
        Esperar(() => StaticData.listaBares.Count == 10 && Bares(telas).Any(c => c.id == 2), "a lista recarregada");

        // The popup of "Porção grátis": the check-in reached but not done, one requirement done.
        Bares(telas).First(c => c.id == 2).AbrirPromocao();
        Assert.True(popup.gameObject.activeSelf);
        // For promotion 2 the club comes first and the opponent second; the away game in the popup
        // test below swaps them.
        Assert.Equal(("Alvinegro FC", "União EC"), (popup.timeMandante.text, popup.timeDesafiante.text));
        Assert.Equal("Dia " + DiaMes(Loja.PromocaoPorId(2).DataInicio) + ", de 12:00 às 23:59", popup.data.text);
        popup._MostraInfoPopup();   // already started: when it ends
        Assert.Equal("Até dia " + DiaMes(Loja.PromocaoPorId(2).DataFim) + ", 23:59h", popup.popupInfo.quando.text);
        popup.popupInfo._Fechar();
        Assert.Equal(new[] { "Fazer check-in no bar", "Torcer com a camisa do time", "Trazer um amigo" }, popup.requisito.Select(r => r.descricao.text));
        // A row lights "ganhou" for status 1 and "pegou" for status 2, so these read: check-in at
        // 1, shirt at 2, friend at 0.
        Assert.Equal(new[] { true, false, false }, popup.requisito.Select(r => r.ganhou.activeSelf));
        Assert.Equal(new[] { false, true, false }, popup.requisito.Select(r => r.pegou.activeSelf));
        // With the check-in requirement at status 1 the button shows; the code stays hidden while
        // a requirement is still at 0.
        Assert.True(popup.botaoCheckIn.activeSelf);
        Assert.False(popup.labelCodigo.activeSelf);

        // Requirements refreshed from the server every 3 s: one more won shows the user's code.
        lock (Loja) Loja.DefinirStatus(1, 5, 1);
        // Four seconds pass one 3 s refresh of the requirements.
        Host.AdvanceTime(4);
        Esperar(() => popup.requisito[2].ganhou.activeSelf, "o requisito ganho, atualizado");
        Assert.True(popup.labelCodigo.activeSelf);
        // CARLOS1 is user 1's code, the same one the invite screen shows.
        Assert.Equal("CARLOS1", popup.codigo.text);

        // Check-in from the popup.
        popup.fazerCheckIn();
        // The check-in answers with a notice; by then requirement 3 is at 2 on the server, the
        // button is gone and the first row shows "pegou".
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "o aviso do check-in");
        Assert.Equal("Check in realizado com sucesso!", Popups.popupAviso.textoAviso.text);
        Assert.Equal(2, Loja.Status(1, 3));
        Assert.False(popup.botaoCheckIn.activeSelf);
        Assert.True(popup.requisito[0].pegou.activeSelf);
        Popups.popupAviso._Fechar();

        // The 30 s refresh brings what changed on the server.
        popup._Fechar();
        Esperar(() => StaticData.listaBares.Count == 10 && Bares(telas).Length > 0, "a lista de novo");
        lock (Loja) balde.Titulo = "Balde em dobro";
        // 31 s pass the list's 30 s refresh, which has to bring the renamed promotion.
        Host.AdvanceTime(31);
        // A scroll before the answer finds the emptied list.
        Host.RunFrame();
        // The refresh empties StaticData.listaBares before its answer returns, which is the moment
        // the scroll below hits.
        Assert.Empty(StaticData.listaBares);
        tela.listaBaresController.targetScroller.ScrollPosition = 1e6f;
        // The scroll against the empty list must not spoil the reload: the first cell ends up with
        // the new title.
        Esperar(() => Bares(telas).Length > 0 && Bares(telas)[0].nome.text == "Balde em dobro", "a lista atualizada");

        // A news item of tela "promocao" opens its promotion.
        telas.AbrirNoticiasPrincipais();
        ObjetoNoticiasView noticia = null;
        // Polls until the news list has built the cell of the promotion's news item, keeping it in
        // noticia.
        Esperar(() => (noticia = Celulas<ObjetoNoticiasView>(telas.telaNoticiasPrincipalController).FirstOrDefault(n => n.titulo.text == "Chopp em dobro no Bar do Zé")) != null, "a notícia da promoção");
        noticia.irParaTela();
        // Opening from the news switches to the bars screen and opens promotion 1's popup.
        Esperar(() => popup.gameObject.activeSelf && popup.idPromocao == 1, "o popup da promoção 1");
        Assert.True(tela.rootCanvas.activeSelf);
        Assert.Equal("Bar do Zé", popup.titulo.text);
        Assert.True(popup.labelCodigo.activeSelf);
        Assert.False(popup.botaoCheckIn.activeSelf);
        SemErros();
    }

    // Location on at the Bar do Zé (promotion 1): the check-in popup names the bar.
    static PopupAvisoCheckIn NoBarDoZe() {
        // Coordinates at promotion 1's bar; the login sends them to the server.
        Host.SetLocation(true, -23.5505f, -46.6333f);
        Entrar();
        PopupAvisoCheckIn aviso = Popups.popupAvisoCheckIn;
        Esperar(() => aviso.gameObject.activeSelf, "o popup de check-in");
        Assert.Equal("Deseja fazer check in: Bar do Zé?", aviso.mensagemLabel.text);
        Loja.Usuario u = Loja.PorId(1);
        // The position is set as floats, so the server's values are compared rounded to 4
        // decimals.
        Assert.Equal((-23.5505, -46.6333), (Math.Round(u.Latitude.Value, 4), Math.Round(u.Longitude.Value, 4)));
        return aviso;
    }

    [Fact]
    public void Job20_CheckInPelaLocalizacao() {
        // Accepting checks in at promotion 1 and opens its popup on the bars screen, its check-in
        // row shown done, with the prompt closed.
        NoBarDoZe()._CheckIn();
        PopupPromocao popup = Popups.popupPromocao;
        Esperar(() => popup.gameObject.activeSelf, "a promoção depois do check-in");
        Assert.Equal(1, popup.idPromocao);
        // Status 2 is a check-in done; it was 1 before.
        Assert.Equal(2, Loja.Status(1, 1));
        Assert.True(TelasController.instance.telaBares.rootCanvas.activeSelf);
        Assert.True(popup.requisito[0].pegou.activeSelf);
        Assert.False(popup.botaoCheckIn.activeSelf);
        Assert.False(Popups.popupAvisoCheckIn.gameObject.activeSelf);
        SemErros();
    }

    [Fact]
    public void Job20_CheckInRecusadoNaoVoltaAAparecer() {
        // Cancel closes the prompt along with its background.
        NoBarDoZe()._Cancelar();
        Assert.False(Popups.popupAvisoCheckIn.gameObject.activeSelf);
        Assert.False(Popups.background.activeSelf);
        // Clearing the stored position shows when the app sends it again after the resume.
        lock (Loja) Loja.PorId(1).Latitude = null;
        Host.Pause(true);
        Host.Pause(false);   // back from the background: the position is sent again, the bar still near
        Esperar(() => Loja.PorId(1).Latitude != null, "a posição de novo");
        // Three 11 s steps, each followed by 0.3 s of frames, give any timed resend the chance to
        // bring the prompt back; it must stay closed and the status stay at 1.
        for (int i = 0; i < 3; i++) { Host.AdvanceTime(11); Host.RunUntil(() => false, 0.3f); }
        Assert.False(Popups.popupAvisoCheckIn.gameObject.activeSelf);
        Assert.Equal(1, Loja.Status(1, 1));
        SemErros();
    }

    [Fact]
    public void Job21_Mensagens() {
        TelasController telas = Entrar();
        telas.AbrirMensagens();
        TelaMensagensController tela = telas.telaMensagens;
        Esperar(() => !tela.labelCarregando.activeSelf, "as mensagens");
        Assert.False(tela.labelNaoHaMensagens.activeSelf);
        // The three messages come in the order the server keeps them, each field with its label
        // prefix.
        ObjetoMensagensView[] celulas = Celulas<ObjetoMensagensView>(tela.listaMensagensController.targetScroller);
        Assert.Equal(new[] { "Assunto: Bem-vindo", "Assunto: Regulamento atualizado", "Assunto: Promoções perto de você" }, celulas.Select(c => c.assunto.text));
        // The date uses dd/MM/yyyy with literal slashes, then the time.
        Assert.Equal("Data: " + Loja.Mensagens[0].Data.ToString("dd'/'MM'/'yyyy") + " 10:00", celulas[0].data.text);
        Assert.Equal("Remetente: Torcida", celulas[0].remetente.text);
        Assert.Equal("Mensagem: Olá Carlos, boa sorte nos palpites!", celulas[0].mensagem.text);
        SemErros();
    }

    [Fact]
    public void Job21_SemMensagens() {
        // With the store's messages cleared before login, the screen shows its empty notice once
        // loading ends.
        Loja.Mensagens.Clear();
        TelasController telas = Entrar();
        telas.AbrirMensagens();
        Esperar(() => !telas.telaMensagens.labelCarregando.activeSelf, "a caixa vazia");
        Assert.True(telas.telaMensagens.labelNaoHaMensagens.activeSelf);
    }

    [Fact]
    public void Job22_FeedSocialComFotosEmCache() {
        TelasController telas = Entrar();
        telas.AbrirSocial();
        TelaSocialController tela = telas.telaSocial;
        Esperar(() => !tela.labelCarregando.activeSelf, "o feed");
        // The posts appear before their pictures, which arrive later.
        Assert.All(StaticData.listaSocial, p => Assert.Null(p.image));   // the pictures still on their way
        Esperar(() => StaticData.listaSocial.All(p => p.image != null), "as fotos do feed");
        // Each post once (the cells are tall with their picture: two fill the view).
        Assert.Equal(new[] { "Treino aberto amanhã às 10h!", "Vitória fora de casa! 2 x 1.", "Campeões do estadual!" }, StaticData.listaSocial.Select(p => p.mensagem));
        // The cells are tall, so the dates are compared for the cells built against the same
        // number of first posts.
        ObjetoSocialView[] posts = Celulas<ObjetoSocialView>(tela.listaSocial.targetScroller);
        Assert.Equal(StaticData.listaSocial.Take(posts.Length).Select(p => p.data), posts.Select(c => c.data.text));
        Assert.All(posts, c => Assert.NotNull(c.image.sprite));
        string[] meses = { "janeiro", "fevereiro", "março", "abril", "maio", "junho", "julho", "agosto", "setembro", "outubro", "novembro", "dezembro" };
        for (int i = 0; i < 3; i++) {
            // The expected text is built from the server's date moved to UTC−3: day, Portuguese
            // month name, the year only when not the current one, then a 12-hour clock with AM or
            // PM; 15:05 gives "03:05 PM" and 00:30 gives "12:30 AM".
            DateTime d = Loja.Feed[i].Data.ToUniversalTime().AddHours(-3);
            string esperado = d.ToString("dd") + " de " + meses[d.Month - 1] + (d.Year != DateTime.Now.Year ? " de " + d.Year : "")
                + " - " + (d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString("00") + d.ToString(":mm") + (d.Hour < 12 ? " AM" : " PM");
            Assert.Equal(esperado, StaticData.listaSocial[i].data);
        }
        // Each downloaded picture is saved under fotoSocialLocalPath by its file name.
        foreach (string foto in new[] { "treino.jpg", "vitoria.jpg", "titulo.jpg" })
            Assert.True(System.IO.File.Exists(StaticData.fotoSocialLocalPath + foto), foto);

        // On the next start the pictures come from the cache, with the posts.
        StaticData.listaSocial = null;
        // With listaSocial cleared, opening the screen reloads the feed, and the images are
        // already set when loading ends.
        telas.AbrirSocial();
        Esperar(() => !tela.labelCarregando.activeSelf, "o feed de novo");
        Assert.Equal(3, StaticData.listaSocial.Count);
        Assert.All(StaticData.listaSocial, p => Assert.NotNull(p.image));
        SemErros();
    }

    [Fact]
    public void Job23_CodigoDeConvite() {
        TelasController telas = Entrar();
        telas.AbrirConvites();
        ConvitesController tela = telas.telaConvites;
        // The user's own code shows at once, with no request to wait on.
        Assert.Equal("CARLOS1", tela.textSeuCodigo.text);
        Assert.True(tela.rootInserirConvite.activeSelf);

        tela.inputInserirCodigo.text = "NAOEXISTE";
        tela._InserirCodigoBotao();
        // A wrong code leaves the entry open and shows the error once the wait notice goes.
        Esperar(() => !tela.avisoAguarde.activeSelf, "a resposta do código errado");
        Assert.Equal("Código inválido", tela.textErroConvite.text);
        Assert.True(tela.rootInserirConvite.activeSelf);
        Assert.False(tela.textConvidadoPor.gameObject.activeSelf);

        tela.inputInserirCodigo.text = "MT005";
        tela._InserirCodigoBotao();
        // A right code stores the inviter on the server, shows who invited and hides the entry.
        Esperar(() => tela.textConvidadoPor.gameObject.activeSelf, "quem convidou");
        Assert.Equal("Convidado por: Maria Liga", tela.textConvidadoPor.text);
        Assert.False(tela.rootInserirConvite.activeSelf);
        Assert.Equal("Maria Liga", Loja.PorId(1).ConvidadoPor);

        tela._CompartilharCodigo();
        // The shared text goes through NativeShare and carries the user's code.
        Assert.Contains("Use meu código: CARLOS1,", NativeShare.LastBody);
        SemErros();
    }

    [Fact]
    public void Job24_Opcoes() {
        // PushLiga is off on the server before login, so the options open with that switch off and
        // the master and the other categories on.
        Loja.PorId(1).PushLiga = false;
        TelasController telas = Entrar();
        telas.AbrirOpcoes();
        OpcoesController op = telas.telaOpcoes;
        Toggle[] categorias = { op.togglePartidas, op.togglePromocoes, op.toggleLiga };
        Assert.Equal(new[] { true, true, true, false }, new[] { op.togglePush.isOn, op.togglePartidas.isOn, op.togglePromocoes.isOn, op.toggleLiga.isOn });
        Assert.Equal("Versão: 2.1", op.versao.text);
        Loja.Usuario u = Loja.PorId(1);

        // The master switch: all off, the others follow and are locked, OneSignal told.
        op.togglePush.isOn = false;
        // Each switch change sets aguarde until the server answers, so each change is waited on.
        Esperar(() => !op.aguarde, "a resposta do servidor");
        Assert.Equal("Todos os pushs foram desativados", Popups.popupNotificacao.textMensagem.text);
        Assert.Equal((false, false, false), (u.PushPartida, u.PushPromocao, u.PushLiga));
        Assert.All(categorias, t => Assert.False(t.isOn || t.interactable));
        // The master switch also drives the OneSignal subscription.
        Assert.False(OneSignalStandIn.Subscription);
        op.togglePush.isOn = true;
        Esperar(() => !op.aguarde, "a resposta do servidor");
        Assert.Equal((true, true, true), (u.PushPartida, u.PushPromocao, u.PushLiga));
        Assert.All(categorias, t => Assert.True(t.isOn && t.interactable));

        // A category switch saves that one, tags OneSignal and tells the user.
        string[] tags = { "partidas", "promocoes", "ligas" }, avisos = { "partidas", "promo", "ligas" };
        // Reads each category's saved value live from the server store, indexed like categorias,
        // tags and avisos.
        Func<bool>[] salvo = { () => u.PushPartida, () => u.PushPromocao, () => u.PushLiga };
        for (int i = 0; i < 3; i++) {
            // Each category goes off and back on, so every round ends with all three on again.
            foreach (bool ligado in new[] { false, true }) {
                categorias[i].isOn = ligado;
                Esperar(() => !op.aguarde, "a resposta do servidor");
                Assert.Equal(ligado, salvo[i]());
                // OneSignal tags take the strings "true" and "false", and tag names differ from
                // the notice words (promocoes against promo).
                Assert.Equal(ligado ? "true" : "false", OneSignalStandIn.Tags[tags[i]]);
                Assert.Contains("receberá push de " + avisos[i], Popups.popupNotificacao.textMensagem.text);
                // Off is told by a "NÃO" in the notice; on has none.
                Assert.Equal(!ligado, Popups.popupNotificacao.textMensagem.text.Contains("NÃO"));
            }
            Assert.All(salvo, s => Assert.True(s()));
        }

        // Name, password and secondary e-mail.
        op._MostrarPopupSenhaNome();
        PopupSenhaNome senha = Popups.popupSenhaNome;
        // The popup opens with the user's current name filled in.
        Assert.Equal("Carlos Torcedor", senha.nome.text);
        senha.nome.text = "Carlos Novo";
        senha.senhaNova.text = senha.reSenhaNova.text = "novasenha";
        senha.email.text = "carlos@outro.example";
        // New password, name and secondary e-mail go in one request; the notice names both
        // password and data.
        senha.trocarSenhaNome();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "o aviso de dados alterados");
        Assert.Equal("Senha e dados alterados com sucesso", Popups.popupAviso.textoAviso.text);
        Popups.popupAviso._Fechar();
        Assert.False(senha.gameObject.activeSelf);
        // The change reaches the server, the side menu's name and the password kept in
        // PlayerPrefs.
        Assert.Equal(("Carlos Novo", "novasenha", "carlos@outro.example"), (u.Nome, u.Senha, u.EmailSecundario));
        Assert.Equal("Carlos Novo", InterfaceMenuHamburguer.instance.nomeUsuario.text);
        Assert.Equal("novasenha", PlayerPrefs.GetString(PlayerPrefsKeys.Senha));

        // Terms, contact (club page over https with no Facebook app, support e-mail).
        op._MostrarPopupEula();
        // The terms are loaded from the server into the EULA popup.
        Esperar(() => Popups.popupEula.textEula1.text == Loja.Termos, "os termos");
        Popups.FecharPopups();
        op._MostrarPopupContato();
        Assert.True(Popups.popupContato.gameObject.activeSelf);
        Popups.popupContato._AbrirPaginaFacebook();
        Popups.popupContato._AbrirEmail();
        // With no Facebook app the club page opens as an https link, and the contact e-mail as
        // mailto.
        Assert.Equal(new[] { "https://facebook.com/alvinegrofc", "mailto:suporte@support.example" }, Host.OpenedUrls.TakeLast(2));
        SemErros();
    }

    // ---------------------------------------------------------------- the rules these rest on

    static string Sistema(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss");

    /// <summary>
    /// A start already past gives the "Até … do dia" form whatever the status (cases 1 and 4);
    /// future starts give "Dia …, a partir de" or "De … até" with both days. Marks go won, active,
    /// not available, and Nada lights none.
    /// </summary>
    [Fact]
    public void ObjetoBaresView_TextoDaDataEMarcaDeStatus() {
        var cel = Host.Fill<ObjetoBaresView>(new GameObject("Bar"));
        cel.status = new[] { new GameObject("Ganhou"), new GameObject("Ativo"), new GameObject("Nao") };
        DateTime amanha = DateTime.Today.AddDays(1), agora = DateTime.Now;
        var casos = new (DateTime ini, DateTime fim, AppData.DataTypes.StatusPromocao st, string texto, bool[] marcas)[] {
            (agora.AddHours(-1), agora.AddHours(2), AppData.DataTypes.StatusPromocao.Ativo,
                "Até " + agora.AddHours(2).ToString("HH:mm") + " do dia " + DiaMes(agora.AddHours(2)), new[] { false, true, false }),
            (amanha.AddHours(20), amanha.AddHours(43).AddMinutes(59), AppData.DataTypes.StatusPromocao.NaoDisponivel,
                "Dia " + DiaMes(amanha) + ", a partir de 20:00", new[] { false, false, true }),
            (amanha.AddHours(10), amanha.AddHours(34), AppData.DataTypes.StatusPromocao.Ganhou,
                "De " + DiaMes(amanha) + ", 10:00, até " + DiaMes(amanha.AddDays(1)) + ", 10:00", new[] { true, false, false }),
            (agora.AddHours(-1), agora.AddDays(3), AppData.DataTypes.StatusPromocao.Nada,
                "Até " + agora.AddDays(3).ToString("HH:mm") + " do dia " + DiaMes(agora.AddDays(3)), new[] { false, false, false }),
        };
        foreach (var c in casos) {
            // Dates go in as server strings through Sistema, the same format getHoraAtual reads.
            cel.SetData(new ObjetoBaresData { nome = "n", descricao = "d", dataInicio = Sistema(c.ini), dataFim = Sistema(c.fim), status = c.st });
            Assert.Equal(c.texto, cel.dataHora.text);
            Assert.Equal(c.marcas, cel.status.Select(g => g.activeSelf));
        }
    }

    /// <summary>
    /// Builds a requirement with a status (1 lights "ganhou", 2 "pegou") and whether it is the
    /// check-in one.
    /// </summary>
    static AppData.DataTypes.RequisitoPromocao Req(int status, bool checkIn) =>
        new AppData.DataTypes.RequisitoPromocao { descricao = "r", status = status, isCheckIn = checkIn };

    [Fact]
    public void PopupPromocao_HoraECodigoEBotaoDeCheckIn() {
        Entrar();
        StaticData.codigoUsuario = "CARLOS1";
        PopupPromocao popup = Popups.popupPromocao;
        // Across midnight only the start day shows: 18:30 on 05/03 to 01:15 the next day reads
        // "Dia 05/03, de 18:30 às 01:15".
        Assert.Equal("Dia 05/03, de 18:30 às 01:15", popup.getHoraAtual(new ObjetoBaresData { dataInicio = "2026-03-05 18:30:00", dataFim = "2026-03-06 01:15:00" }));
        // requirements → check-in button, code label, requirement rows shown
        var casos = new (AppData.DataTypes.RequisitoPromocao[] reqs, bool botao, bool codigo)[] {
            (new[] { Req(1, true), Req(0, false) }, true, false),
            (new[] { Req(2, true), Req(1, false) }, false, true),
            (new[] { Req(0, false), Req(1, true) }, false, false),
            (new AppData.DataTypes.RequisitoPromocao[0], false, false),
        };
        // The button shows only where the check-in requirement is first, at status 1; the code
        // shows only when every requirement is at 1 or 2, and not for an empty list.
        foreach (var c in casos) {
            popup.Initialize(new ObjetoBaresData { nome = "Bar", endereco = "Rua", descricao = "d", adversario = "União EC",
                dataInicio = Sistema(DateTime.Now), dataFim = Sistema(DateTime.Now.AddHours(3)), requisitos = c.reqs });
            // Stops the popup's coroutines so no refresh changes the rows during the checks.
            popup.StopAllCoroutines();
            Assert.Equal((c.botao, c.codigo), (popup.botaoCheckIn.activeSelf, popup.labelCodigo.activeSelf));
            if (c.codigo) Assert.Equal("CARLOS1", popup.codigo.text);
            for (int i = 0; i < 3; i++) {
                // Three rows exist; those past the requirement count are hidden.
                Assert.Equal(i < c.reqs.Length, popup.requisito[i].objeto.activeSelf);
                if (i < c.reqs.Length) Assert.Equal((c.reqs[i].status == 1, c.reqs[i].status == 2), (popup.requisito[i].ganhou.activeSelf, popup.requisito[i].pegou.activeSelf));
            }
        }
        // The opponent comes first here, the reverse of the home game in Job19.
        Assert.Equal(("União EC", "Alvinegro FC"), (popup.timeMandante.text, popup.timeDesafiante.text));   // away
    }

    [Fact]
    public void FazerCheckIn_MarcaOPrimeiroRequisitoDeCheckIn() {
        Entrar();
        // Found in the loaded list: only its first check-in requirement is marked done.
        var carregada = new ObjetoBaresData { id = 4, requisitos = new[] { Req(0, false), Req(1, true), Req(1, true) } };
        StaticData.listaBares.Add(carregada);
        ObjetoBaresData r = null;
        bool fim = false;
        // Id 7 answers promotion 4, already in listaBares, so the callback gets that same object.
        WebserviceController.instance.FazerCheckIn(7, p => { r = p; fim = true; });
        Esperar(() => fim, "o check-in da promoção 4");
        Assert.Same(carregada, r);
        // Of the two check-in requirements at status 1 only the first is set to 2: [0,1,1] becomes
        // [0,2,1].
        Assert.Equal(new[] { 0, 2, 1 }, r.requisitos.Select(q => q.status));
        // Not loaded: a new promotion from the server's answer.
        fim = false;
        // Id 9 answers promotion 6, not in the list, so the callback gets a new object built from
        // the server's answer.
        WebserviceController.instance.FazerCheckIn(9, p => { r = p; fim = true; });
        Esperar(() => fim, "o check-in da promoção 6");
        Assert.Equal((6, "Chopperia Alvinegra", "Rua Alta, 900"), (r.id, r.nome, r.endereco));
        Assert.Equal(new[] { (9, 2, true), (10, 0, false) }, r.requisitos.Select(q => (q.idRequisito, q.status, q.isCheckIn)));
        Assert.Equal(2, Loja.Status(1, 9));
        // Refused (already done): null.
        fim = false;
        // A second check-in with the same id is refused, and the callback gets null.
        WebserviceController.instance.FazerCheckIn(9, p => { r = p; fim = true; });
        Esperar(() => fim, "a recusa");
        Assert.Null(r);
    }

    [Fact]
    public void PegarBares_SemPromocoesOuErro() {
        TelasController telas = Entrar();
        TelaBaresController tela = telas.telaBares;
        // A page past the end: the "no promotions" answer, the user's code kept.
        (bool, string) r = default;
        bool fim = false;
        // Page 3 of 10 lies past the 12 promotions, so the result is false with the server's
        // message.
        WebserviceController.instance.PegarBares(3, 10, (ok, msg) => { r = (ok, msg); fim = true; });
        Esperar(() => fim, "a página vazia");
        Assert.Equal((false, "Não existem promoções"), r);
        Assert.Equal("CARLOS1", StaticData.codigoUsuario);
        Assert.False(StaticData.temMaisBares);
        // An answer that is no JSON: the error notice.
        string caminho = StaticData.webServicePath;
        // Appending "fora?" sends the requests where the answer can't be read as JSON, so the
        // screen shows the error notice and not the empty one.
        StaticData.webServicePath = caminho + "fora?";
        telas.AbrirBares();
        Esperar(() => !tela.avisoAguardeMaisBares.activeSelf, "o erro");
        Assert.Equal((true, false), (tela.mensagemErroPegarBares.activeSelf, tela.mensagemNaoTemBares.activeSelf));
        // The 30 s refresh answered: the list, and the error gone.
        StaticData.webServicePath = caminho;
        // The 30 s refresh retries on the right path, loads page 1 and clears the error.
        Host.AdvanceTime(31);
        Esperar(() => StaticData.listaBares.Count == 10 && !tela.avisoAguardeMaisBares.activeSelf, "a lista na atualização");
        Assert.False(tela.mensagemErroPegarBares.activeSelf);
        // A club with no promotions: its notice.
        lock (Loja) Loja.Promocoes.RemoveAll(p => p.IdTime == 1);
        telas.AbrirBares();
        Esperar(() => !tela.avisoAguardeMaisBares.activeSelf, "a lista vazia");
        Assert.Equal((false, true), (tela.mensagemErroPegarBares.activeSelf, tela.mensagemNaoTemBares.activeSelf));
    }

    /// <summary>
    /// The size steps down by 10 until the text fits, so each result is the start less a multiple
    /// of 10; letters count by width, so ten i fit at 90 where ten m need 60 in the same 100×240
    /// box.
    /// </summary>
    [Theory]
    [InlineData("AAAAAAAAAA", 100, 400, 240, 100)]   // 780 wide fits two lines of 400
    [InlineData("AAAAAAAAAA", 100, 380, 240, 90)]
    [InlineData("iiiiiiiiii", 100, 100, 240, 90)]    // narrow ones count 0.22
    [InlineData("ffffffffff", 100, 100, 240, 70)]    // 0.326
    [InlineData("mmmmmmmmmm", 100, 100, 240, 60)]    // 0.488
    [InlineData("AAAAAAAAAAAAAAAAAAAA", 100, 100, 140, 50)]   // never below 50
    [InlineData("AAAAAAAAAAAAAAAAAAAA", 45, 100, 140, 45)]    // 50 or less: unchanged
    public void FontSizeCalculator_ReduzDeDezEmDez(string texto, int inicio, float largura, float altura, int esperado) {
        Assert.Equal(esperado, FontSizeCalculator.Calculate(texto, inicio, largura, altura));
    }

    [Fact]
    public void PopupSenhaNome_Verificacoes() {
        Entrar();
        PopupController.instance.MostrarSenhaNome();
        PopupSenhaNome p = Popups.popupSenhaNome;
        // Each of these fails a check inside the popup: the message shows and the wait popup never
        // opens.
        var locais = new (string senha, string re, string email, string msg)[] {
            ("abcdef", "abcdeg", "", "Senhas devem ser iguais"),
            ("abc", "abc", "", "Senha com mínimo de 6 caracteres"),
            ("", "", "semarroba", "Email secundário incorreto"),
        };
        foreach (var c in locais) {
            (p.senhaNova.text, p.reSenhaNova.text, p.email.text) = (c.senha, c.re, c.email);
            p.trocarSenhaNome();
            Assert.Equal(c.msg, p.msgFeedback.text);
            Assert.False(Popups.popupAguarde.gameObject.activeSelf);
        }
        // The server's refusal shows in the popup; no notice.
        (p.senhaNova.text, p.reSenhaNova.text, p.email.text, p.nome.text) = ("", "", "", "ab");
        // A two-letter name passes the local checks and is refused by the server, whose message
        // lands in the feedback text.
        p.trocarSenhaNome();
        Esperar(() => p.msgFeedback.text == "Nome muito curto", "a recusa do servidor");
        Assert.False(Popups.popupAviso.gameObject.activeSelf || Popups.popupAguarde.gameObject.activeSelf);
        // Name only: saved, the password kept.
        p.nome.text = "Carlos T";
        // Empty password fields keep the password: the notice omits it and senha123 stays on the
        // server and in PlayerPrefs.
        p.trocarSenhaNome();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "o aviso");
        Assert.Equal("Dados alterados com sucesso", Popups.popupAviso.textoAviso.text);
        Popups.popupAviso._Fechar();
        Assert.Equal(("Carlos T", "senha123"), (Loja.PorId(1).Nome, Loja.PorId(1).Senha));
        Assert.Equal("senha123", PlayerPrefs.GetString(PlayerPrefsKeys.Senha));
        // StaticData.nomeUsuario follows the new name.
        Assert.Equal("Carlos T", StaticData.nomeUsuario);
    }
}
