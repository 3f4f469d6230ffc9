using System.Linq;
using AppData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1, 8 and 9: the app opens, the club's scene sets it up, the main scene loads the user's data.
/// </summary>
public class InicioTeste : TesteApp {

    /// <summary>
    /// Looked up again on every use, since a scene load replaces the instance.
    /// </summary>
    static InterfaceLoginController Interface => Object.FindObjectOfType<InterfaceLoginController>();

    static bool Cena(string nome) => SceneManager.GetActiveScene().name == nome;

    [Fact]
    public void AbreOAppNaTelaDeLogin() {
        Carregar("Login");
        Esperar(() => Interface != null && Interface.telaLogin.activeSelf, "a tela de login");
        Assert.Contains(Host.Logs, l => l.StartsWith("Facebook Init complete, success: True"));
        // "2.1" is the version the base class gives Host.
        Assert.Equal("2.1", Interface.textoVersao.text);
        Assert.False(Interface.avisoPing.activeSelf);
    }

    [Fact]
    public void FacebookQueNaoIniciaDaOAviso() {
        Facebook.Unity.FacebookStandIn.Error = "sem rede";
        Carregar("Login");
        Esperar(() => Interface != null && Interface.mensagemAviso.text == "ERRO AO INICIAR FACEBOOK", "o aviso do Facebook");
        Assert.True(Interface.mensagemAviso.gameObject.activeSelf);
    }

    [Fact]
    public void AvisoDeNovaVersaoAbreAUrlDoServidor() {
        // "9.0" is above the app's 2.1, so the ping answer asks for an update; the button must
        // open the server's update URL.
        Loja.VersaoMinima = "9.0";
        Carregar("Login");
        Esperar(() => Interface != null && Interface.avisoPing.activeSelf && Interface.avisoPingTextButton.text == "ATUALIZAR", "o aviso de nova versão");
        ControladorLogin.instance.BotaoPing();
        Assert.Equal(Loja.UrlAtualizacao, Host.OpenedUrls.Last());
    }

    [Fact]
    public void CenaDoClubeConfiguraOAppESegueParaACenaPrincipal() {
        SalvarLogin("torcedor@example.com", "senha123");
        Carregar("Login");
        Esperar(() => Cena("Cena Principal") && Camera.main != null, "a cena principal");
        ConfiguracaoTime config = ConfiguracaoTime.instance;
        // User 1's club is 1; the camera takes the club's colour 0.
        Assert.Equal(1, config.idTime);
        Assert.Equal(config.GetColor(0), Camera.main.backgroundColor);
        Transform noticias = TelasController.instance.telaNoticiasPrincipalController.transform;
        Esperar(() => noticias.gameObject.activeInHierarchy, "a tela de notícias");
        Assert.Equal(config.GetColor(0), noticias.Find("Fundo").GetComponent<Image>().color);
        // Waits until the server has stored the OneSignal player id against user 1's token.
        Esperar(() => Loja.PorToken("token-torcedor").IdOneSignal == OneSignalStandIn.PlayerId, "o id do OneSignal no servidor");
        Assert.Contains("OneSignal: initialised with app id " + config.oneSignalId + ", Google project " + config.oneSignalGoogleProj, Host.Logs);

        // The club's scene loaded again keeps the first settings and moves on.
        SceneManager.LoadScene("Inicial Time 2");
        Esperar(() => Cena("Cena Principal"), "a cena principal de novo");
        Assert.Same(config, ConfiguracaoTime.instance);
    }

    [Fact]
    public void LoginSalvoLevaAsNoticiasComOsDadosDoUsuario() {
        Entrar();
        TelaNoticiasPrincipalController noticias = Telas.telaNoticiasPrincipalController;
        Assert.Equal("token-torcedor", GameData.token);
        Assert.Equal(11, StaticData.proximaPartida.id);
        // The first guess stored for the next match.
        Assert.Equal(1003, StaticData.palpitesProximaPartida[0].id);
        Assert.Equal(new[] { 1001, 1002 }, StaticData.palpitesPartidaAnterior.Select(p => p.id));
        Assert.NotEmpty(StaticData.jogadores);
        // The club's items but the top banner and the links to a second guess, which user 1 has not.
        Assert.Equal(Loja.Noticias.Count(n => n.IdTime == 1 && n.Tipo != 6 && !n.Tela.EndsWith("_aposta2")), StaticData.listaNoticias.Count);
        Assert.True(noticias.bannerSuperior.gameObject.activeSelf);
        Assert.Equal("Alvinegro x União EC", noticias.bannerSuperior.titulo.text);
        SemErros();
    }
}
