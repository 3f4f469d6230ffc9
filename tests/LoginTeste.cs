using System.Linq;
using AppData;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Scene "Login": jobs 2 to 7 of JOBS.md, and the rules they rest on.
public class LoginTeste : TesteApp {

    static ControladorLogin Login => ControladorLogin.instance;
    static PopupController Popups => PopupController.instance;
    /// <summary>
    /// Read on each access, since the active scene changes as a login goes on.
    /// </summary>
    static string Cena => SceneManager.GetActiveScene().name;

    // The app opened with nothing saved: the login screen.
    static InterfaceLoginController AbrirLogin() {
        Carregar("Login");
        var ui = Object.FindObjectOfType<InterfaceLoginController>();
        Esperar(() => ui.telaLogin.activeSelf, "a tela de login");
        return ui;
    }

    static void EsperarCena(string cena) {
        Esperar(() => Cena == cena, "a cena " + cena);
        // Besides reaching the scene, no logged error may mention an exception; other ERROR lines
        // are allowed.
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("ERROR: ") && l.Contains("Exception"));
    }

    static void EsperarAviso(InterfaceLoginController ui, string aviso) {
        // Matched by prefix, so a notice with text after it (as in the Facebook sign-up test)
        // still counts.
        Esperar(() => ui.mensagemAviso.gameObject.activeSelf && ui.mensagemAviso.text.StartsWith(aviso), "o aviso " + aviso);
    }

    static void Entrar(InterfaceLoginController ui, string email, string senha) {
        ui.textoLoginEmail.text = email;
        ui.textoLoginSenha.text = senha;
        // Only starts the login; the server's answer arrives over later frames, so callers wait.
        Login._FazerLoginBotao();
    }

    // The club list's cell of that club, as the list shows it.
    static ObjetoTimeView Time(string nome) {
        ObjetoTimeView cel = null;
        // The cell is assigned inside the condition so the one found is returned; FirstOrDefault
        // gives null until the list has been built.
        Esperar(() => (cel = Popups.popupTimesController.GetComponentsInChildren<ObjetoTimeView>()
            .FirstOrDefault(c => c.nomeTime.text == nome)) != null, "o time " + nome + " na lista");
        return cel;
    }

    static void AceitarEula() {
        // The popup must show the server's current terms before they are accepted.
        Esperar(() => Popups.popupEula.gameObject.activeSelf && Popups.popupEula.textEula1.text == Loja.Termos, "os termos de uso");
        Popups.popupEula._Concordar();
    }

    [Fact]
    public void Job2_LoginComEmailSenhaErradaETermos() {
        InterfaceLoginController ui = AbrirLogin();
        Entrar(ui, "torcedor@example.com", "errada");
        EsperarAviso(ui, "EMAIL OU SENHA INCORRETOS");
        // A wrong password keeps the login screen.
        Assert.True(ui.telaLogin.activeSelf);

        // Terms not accepted: the EULA; refusing goes back to the login screen.
        Entrar(ui, "novo@example.com", "senha123");
        Esperar(() => Popups.popupEula.gameObject.activeSelf, "os termos de uso");
        Assert.Equal(Loja.Termos, Popups.popupEula.textEula1.text);
        // Refusing the terms returns to login, and the server does not mark them as accepted.
        Popups.popupEula._Fechar();
        Assert.True(ui.telaLogin.activeSelf);
        Assert.False(Loja.PorId(2).AceitouTermos);

        Entrar(ui, "novo@example.com", "senha123");
        AceitarEula();
        // After accepting, user 2 reaches club 1's scene and the e-mail login is saved in
        // PlayerPrefs.
        EsperarCena("Inicial Time 1");
        Assert.True(Loja.PorId(2).AceitouTermos);
        Assert.Equal("token-novo", GameData.token);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.LoginNormal));
        Assert.Equal("novo@example.com", PlayerPrefs.GetString(PlayerPrefsKeys.Email));
        Assert.Equal("senha123", PlayerPrefs.GetString(PlayerPrefsKeys.Senha));
    }

    [Fact]
    public void Job2_LoginComEmailSalvaOLogin() {
        InterfaceLoginController ui = AbrirLogin();
        Entrar(ui, "rita@example.com", "senha123");
        EsperarCena("Inicial Time 2");
        Assert.Equal("token-rita", GameData.token);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.LoginNormal));
        // An e-mail login never sets the Facebook key.
        Assert.False(PlayerPrefs.HasKey(PlayerPrefsKeys.LoginFacebook));
        Assert.Equal("rita@example.com", PlayerPrefs.GetString(PlayerPrefsKeys.Email));
        Assert.Equal("senha123", PlayerPrefs.GetString(PlayerPrefsKeys.Senha));
    }

    [Fact]
    public void Job3_LoginSalvoComEmail() {
        // A saved e-mail login needs no input: the app opens straight into club 2's scene.
        SalvarLogin("rita@example.com", "senha123");
        Carregar("Login");
        EsperarCena("Inicial Time 2");
        Assert.Equal("token-rita", GameData.token);
    }

    [Fact]
    public void Job3_LoginSalvoComFacebook() {
        PlayerPrefs.SetInt(PlayerPrefsKeys.LoginFacebook, 1);
        Carregar("Login");
        EsperarCena("Inicial Time 1");
        Assert.Equal("token-facebook", GameData.token);
    }

    [Fact]
    public void Job4_FacebookConhecidoCanceladoENovo() {
        InterfaceLoginController ui = AbrirLogin();
        // A cancelled login returns to the login screen with no message shown.
        FacebookStandIn.Cancel = true;
        Login._FazerLoginFacebook();
        Esperar(() => ui.telaLogin.activeSelf && !ui.mensagemNormal.gameObject.activeSelf, "a tela de login de novo");

        // An SDK error: three tries, then the notice.
        FacebookStandIn.Cancel = false;
        FacebookStandIn.Error = "sem rede";
        Login._FazerLoginFacebook();
        EsperarAviso(ui, "ERRO COM FACEBOOK");
        // Three logged errors show the three tries made before the notice.
        Assert.Equal(3, Host.Logs.Count(l => l == "ERROR: Erro no login do Facebook: sem rede"));

        FacebookStandIn.Error = null;
        Login._FazerLoginFacebook();
        EsperarCena("Inicial Time 1");
        Assert.Equal("token-facebook", GameData.token);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.LoginFacebook));
        Assert.Equal("1000000001", PlayerPrefs.GetString(PlayerPrefsKeys.IdFacebook));
    }

    [Fact]
    public void Job4_CadastroComFacebook() {
        FacebookStandIn.UserId = "1000000099";
        FacebookStandIn.Email = "torcedor@example.com";
        FacebookStandIn.Validity = System.TimeSpan.Zero;     // each later login refreshes the session
        InterfaceLoginController ui = AbrirLogin();
        Login._FazerLoginFacebook();
        // The Facebook e-mail already belongs to an e-mail account, so the server refuses the
        // sign-up.
        EsperarAviso(ui, "EMAIL JA EXISTE, USE-O PARA ENTRAR NO ");
        FacebookStandIn.Error = "sem rede";                    // a refresh that fails: three tries, the notice
        Login._FazerLoginFacebook();
        EsperarAviso(ui, "ERRO COM FACEBOOK");
        FacebookStandIn.Error = null;

        // A new e-mail leads through the terms and the club choice to an account linked to the
        // Facebook id.
        FacebookStandIn.Email = "novo.fb@example.com";
        Login._FazerLoginFacebook();
        AceitarEula();
        Time("Tricolor EC")._AcaoTime();
        EsperarCena("Inicial Time 2");
        var u = Loja.PorFacebook("1000000099");
        Assert.Equal("novo.fb@example.com", u.Email);
        Assert.Equal(2, u.IdTime);
        Assert.Equal(u.Token, GameData.token);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.LoginFacebook));
        Assert.Equal("novo.fb@example.com", PlayerPrefs.GetString(PlayerPrefsKeys.Email));
    }

    [Fact]
    public void Job5_CriarConta() {
        InterfaceLoginController ui = AbrirLogin();
        Login._MostrarTelaCadastro();
        // An e-mail that is already registered is refused.
        ui.textoCadastroEmail.text = "torcedor@example.com";
        ui.textoCadastroNome.text = "Ana Nova";
        ui.textoCadastroSenha.text = ui.textoCadastroConfirmarSenha.text = "abc123";
        Login._CadastrarUsuario();
        EsperarAviso(ui, "USUÁRIO JÁ EXISTE");

        // Only the e-mail changes; the name and passwords typed before are kept.
        ui.textoCadastroEmail.text = "ana@example.com";
        Login._CadastrarUsuario();
        AceitarEula();
        Time("Tricolor EC")._AcaoTime();
        EsperarCena("Inicial Time 2");
        var u = Loja.PorEmail("ana@example.com");
        // The server stores the name, the password and the club chosen in the list.
        Assert.Equal(("Ana Nova", "abc123", 2), (u.Nome, u.Senha, u.IdTime));
        Assert.Equal(u.Token, GameData.token);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.LoginNormal));
        Assert.Equal("ana@example.com", PlayerPrefs.GetString(PlayerPrefsKeys.Email));
    }

    [Fact]
    public void Job6_RecuperarSenha() {
        InterfaceLoginController ui = AbrirLogin();
        Popups.MostrarPopupEsqueciSenha();
        PopupEsqueciSenha esqueci = Popups.popupEsqueciSenha;
        // An empty e-mail is caught before anything is asked of the server.
        esqueci.PedirCodigo();
        Assert.Equal("Email em branco", esqueci.feedbackMsg.text);
        esqueci.email.text = "ninguem@example.com";
        // An unknown e-mail is only known from the server's answer, so the test waits.
        esqueci.PedirCodigo();
        Esperar(() => esqueci.feedbackMsg.text == "Email não existe", "Email não existe");
        esqueci.email.text = "torcedor@example.com";
        esqueci.PedirCodigo();

        PopupDigiteCodigo codigo = Popups.popupDigiteCodigo;
        Esperar(() => codigo.gameObject.activeSelf && !esqueci.gameObject.activeSelf, "o popup do código");
        codigo.AtivaMudarSenha();
        Assert.Equal("Codigo vazio", codigo.feedbackMsg.text);
        codigo.codigo.text = "1";
        codigo.AtivaMudarSenha();
        Esperar(() => codigo.feedbackMsg.text == "Código inválido", "Código inválido");
        // The recovery code the server stored for user 1.
        codigo.codigo.text = Loja.PorId(1).CodigoRecuperacao;
        codigo.AtivaMudarSenha();

        PopupCriarNovaSenha nova = Popups.popupCriarNovaSenha;
        Esperar(() => nova.gameObject.activeSelf && !codigo.gameObject.activeSelf, "o popup da nova senha");
        Popups.MostrarPopupDigiteCodigoAtual();        // back to the code step, and on again
        Assert.Equal((true, false), (codigo.gameObject.activeSelf, nova.gameObject.activeSelf));
        codigo.codigo.text = Loja.PorId(1).CodigoRecuperacao;
        codigo.AtivaMudarSenha();
        Esperar(() => nova.gameObject.activeSelf && !codigo.gameObject.activeSelf, "o popup da nova senha de novo");
        // An empty new password fails the length check first.
        nova.MudarSenha();
        Assert.Equal("Senha com minimo de 6 caracteres", nova.feedbackMsg.text);
        nova.senhaNova.text = "nova123";
        // Passwords of the right length that differ are refused.
        nova.reSenhaNova.text = "nova124";
        nova.MudarSenha();
        Assert.Equal("Senhas não conferem", nova.feedbackMsg.text);
        nova.reSenhaNova.text = "nova123";
        nova.MudarSenha();
        Esperar(() => Popups.popupAviso.gameObject.activeSelf, "o aviso");
        Assert.Equal("Senha alterada com sucesso", Popups.popupAviso.textoAviso.text);
        Assert.False(nova.gameObject.activeSelf);
        Popups.popupAviso._Fechar();

        // The new password now logs in.
        Entrar(ui, "torcedor@example.com", "nova123");
        EsperarCena("Inicial Time 1");
    }

    [Fact]
    public void Job7_PrimeiroTime() {
        InterfaceLoginController ui = AbrirLogin();
        // A user with no club is shown the club list; choosing the default sets the club and adds
        // it to the user's clubs.
        Entrar(ui, "semtime@example.com", "senha123");
        Time("Tricolor EC").EscolheTimePadrao();
        EsperarCena("Inicial Time 2");
        Assert.Equal(2, Loja.PorId(4).IdTime);
        Assert.Contains(2, Loja.PorId(4).Times);
        Assert.Equal("token-semtime", GameData.token);
    }

    // ---------------------------------------------------------------- rules

    [Fact]
    public void CadastroVerificaOsCamposEmOrdem() {
        InterfaceLoginController ui = AbrirLogin();
        Login._MostrarTelaCadastro();
        // e-mail, password, name, confirmation: the first check that fails speaks.
        (string email, string senha, string nome, string confirmar, string aviso)[] casos = {
            ("ana@example", "123", "Al", "x", "EMAIL INVÁLIDO"),
            ("ana@example.com", "12345", "Al", "x", "SENHA DEVE TER PELO MENOS 6 CARACTERES"),
            ("ana@example.com", "123456", "Al", "x", "NOME MUITO CURTO"),
            ("ana@example.com", "123456", "Ana", "123457", "SENHAS DEVEM SER IGUAIS"),
            ("ana@example.com", "123456", "Ana", "123456", null),
        };
        foreach (var c in casos) {
            // Cleared before each case, so a notice from the previous case is not mistaken for
            // this one.
            ui.ApagarMensagem();
            ui.textoCadastroEmail.text = c.email;
            ui.textoCadastroSenha.text = c.senha;
            ui.textoCadastroNome.text = c.nome;
            ui.textoCadastroConfirmarSenha.text = c.confirmar;
            // Setting text does not raise onEndEdit, so the test raises it to run the checks.
            ui.textoCadastroConfirmarSenha.onEndEdit.Invoke(c.confirmar);
            Assert.Equal(c.aviso != null, ui.mensagemAviso.gameObject.activeSelf);
            if (c.aviso != null) Assert.Equal(c.aviso, ui.mensagemAviso.text);
        }
        // A failing check asks nothing of the server.
        ui.textoCadastroNome.text = "Al";
        // With the name too short again, pressing register shows the notice and, across five
        // frames, never asks the server whether the user exists.
        Login._CadastrarUsuario();
        for (int i = 0; i < 5; i++) Host.RunFrame();
        Assert.Equal("NOME MUITO CURTO", ui.mensagemAviso.text);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Verifica usuario existe"));
    }

    [Fact]
    public void RegrasDeEmailESenha() {
        // A dotted name and a domain with two dots pass; null, no dot after '@', a space, an empty
        // name or two '@' fail.
        Assert.True(ValidateUserData.Email("ana.b@example.com.br"));
        Assert.False(ValidateUserData.Email(null));
        Assert.False(ValidateUserData.Email("ana@example"));
        Assert.False(ValidateUserData.Email("ana maria@example.com"));
        Assert.False(ValidateUserData.Email("@example.com"));
        Assert.False(ValidateUserData.Email("ana@x@example.com"));
        // Six characters is the minimum; five and null fail.
        Assert.True(ValidateUserData.Senha("123456"));
        Assert.False(ValidateUserData.Senha("12345"));
        Assert.False(ValidateUserData.Senha(null));
    }

    [Fact]
    public void TesteDeConexaoTentaTresVezesAntesDoAviso() {
        // With the server in maintenance, every ping is refused.
        lock (Loja) Loja.Manutencao = true;
        Carregar("Login");
        var ui = Object.FindObjectOfType<InterfaceLoginController>();
        var aviso = ui.avisoPing.GetComponent<UnityEngine.UI.Text>();
        Esperar(() => ui.avisoPing.activeSelf && aviso.text != "", "o aviso do ping");
        // The maintenance answer is logged three times, once per try, before the notice.
        Assert.Equal(3, Host.Logs.Count(l => l.Contains("\"Mensagem\":\"Servidor em manutencao")));
        Assert.Equal("Servidor em manutencao, tente novamente mais tarde", aviso.text);
        // The login screen stays hidden while the notice shows.
        Assert.False(ui.telaLogin.activeSelf);

        // Retrying counts the tries afresh: three more before the notice again.
        Host.Logs.Clear();
        Login.BotaoPing();
        // A retry hides the notice at once.
        Assert.False(ui.avisoPing.activeSelf);
        Esperar(() => ui.avisoPing.activeSelf, "o aviso do ping de novo");
        // Only two warnings: tries 1 and 2 warn, and the third failure shows the notice instead.
        Assert.Equal(new[] { "WARNING: Conexao falhou, tentativa 1", "WARNING: Conexao falhou, tentativa 2" },
            Host.Logs.Where(l => l.Contains("Conexao falhou")));

        lock (Loja) Loja.Manutencao = false;
        // With maintenance off, a retry reaches the login screen and the notice stays hidden.
        Login.BotaoPing();
        Esperar(() => ui.telaLogin.activeSelf, "a tela de login");
        Assert.False(ui.avisoPing.activeSelf);
    }

    [Fact]
    public void TermosDeUsoComExclamacaoNaoFicam() {
        StaticData.termosDeUso = "Termos v1";
        // A normal text is stored and read back unchanged.
        Assert.Equal("Termos v1", StaticData.termosDeUso);
        // A failed download ("! url\nerror") is not kept over the terms already there.
        StaticData.termosDeUso = "! http://x/pegarTermoDeUsoAtual\n500 Internal Server Error";
        Assert.Equal("Termos v1", StaticData.termosDeUso);
        // A stored text marked with '!' is dropped when read.
        PlayerPrefs.SetString(PlayerPrefsKeys.Eula, "!estragado");
        Assert.Equal(string.Empty, StaticData.termosDeUso);
        Assert.False(PlayerPrefs.HasKey(PlayerPrefsKeys.Eula));
    }
}
