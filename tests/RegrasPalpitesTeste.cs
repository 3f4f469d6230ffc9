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

    static TelasController Telas => TelasController.instance;
    static PopupController Popups => PopupController.instance;

    static Jogador J(int id, string nome, PosicaoJogador posicao = PosicaoJogador.Atacante) {
        return new Jogador { id = id, nome = nome, posicao = posicao };
    }

    static void Entrar() {
        SalvarLogin("torcedor@example.com", "senha123");
        PlayerPrefs.SetInt("Tutorial Done", 1);
        Carregar("Login");
        Esperar(() => Telas != null && Telas.telaNoticiasPrincipalController.rootCanvas.activeSelf
            && !Telas.telaNoticiasPrincipalController.avisoAguarde.activeSelf, "a tela de notícias");
    }

    [Fact]
    public void PassosPulamAEscalacaoComStatus2() {
        Loja.PartidaPorId(11).Status = 2;
        Entrar();
        Telas._AbrirPalpiteProximaPartida(0);
        Assert.True(Telas.telaPalpiteEscalacao.avisoEscalacaoFechada.activeSelf);
        Telas.telaPalpiteEscalacao._EditarPalpiteEscalacao();
        Assert.False(Popups.popupEditarEscalacao.gameObject.activeSelf);

        Telas._EditarPalpite();
        Telas.telaEdicaoPalpite1._AumentarGolsOponente();
        Telas._EditarPalpiteProximaEtapa(1);
        Assert.True(Telas.telaEdicaoPalpite3.rootCanvas.activeSelf);
        Telas._EditarPalpiteProximaEtapa(-1);
        Assert.True(Telas.telaEdicaoPalpite1.rootCanvas.activeSelf);
        // Below step 1 the guess is saved too.
        Telas._EditarPalpiteProximaEtapa(-1);
        Esperar(() => Popups.popupNotificacao.textMensagem.text == "Seu palpite foi salvo com sucesso.", "o palpite salvo");
        Assert.Equal(1, Loja.ApostaPorId(1003).GolsContra);
    }
}
