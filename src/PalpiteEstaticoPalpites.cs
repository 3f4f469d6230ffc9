/*
 * Runs the row of selection buttons under a match card: an optional match button, one button per
 * guess, and either a buy-extra-guess button or a no-video button. Initialize sets which buttons
 * exist and SetPalpiteAtivo disables the selected one. The static SetComprarPalpite can be called
 * from elsewhere to redo the buy and no-video buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class PalpiteEstaticoPalpites : MonoBehaviour
{
    public GameObject rootObject;
    public ContentSizeFitter controladorLayoutBotoes;
    public Button botaoMostrarJogo;
    public Button[] botoesPalpites;
    public GameObject botaoComprarPalpite;
    public GameObject botaoNaoTemVideo;

    private static PalpiteEstaticoPalpites _myInstance;
    /// <summary>
    /// True when the match button is shown; while set, neither the buy nor the no-video button
    /// appears.
    /// </summary>
    private bool _myMostrarJogo;

    /// <summary>
    /// Resolves the instance through TelasController on first use, so the static setter works
    /// without a reference to this object.
    /// </summary>
    private static PalpiteEstaticoPalpites _myGetInstance
    {
        get
        {
            if (_myInstance == null)
            {
                _myInstance = TelasController.instance.controladorPalpites;
            }
            return _myInstance;
        }
    }

    public void Initialize(bool mostrarJogo, int quantPalpites, bool mostrarComprarPalpite, bool podeComprarPalpite = true)
    {
        _myMostrarJogo = mostrarJogo;
        botaoMostrarJogo.gameObject.SetActive(_myMostrarJogo);

        for (int i = 0; i < botoesPalpites.Length; i++)
        {
            // Buttons are revealed by position, so a quantPalpites of 2 shows the first two.
            botoesPalpites[i].gameObject.SetActive(i < quantPalpites);
        }

        SetComprarPalpite(_myMostrarJogo ? false : mostrarComprarPalpite, podeComprarPalpite);
    }
    public void SetPalpiteAtivo(int index)
    {
        // Index -1 is the match view, whose button is disabled while selected; hidden guess
        // buttons keep their state.
        botaoMostrarJogo.interactable = index != -1;
        for (int i = 0; i < botoesPalpites.Length; i++)
        {
            if (botoesPalpites[i].gameObject.activeSelf)
            {
                botoesPalpites[i].interactable = index != i;
            }
        }
    }

    public void _ComprarPalpite()
    {
        PopupController.instance.MostrarConfirmarAcao("Quer assistir a um curto vídeo para ganhar um palpite extra?", () =>
        {
            Debug.Log("quer video!");
            AppController.instance.ComprarPalpiteComPropaganda();
        }, null);
    }

    public void _MostrarNaoTemVideo()
    {
        PopupController.instance.MostrarAviso("Não há vídeos disponíveis no momento", null);
    }

    public static void SetComprarPalpite(bool mostrarBotao, bool podeComprar = false)
    {
        // At most one of the two buttons shows: buy when podeComprar, no-video otherwise, and
        // neither when the match button is shown or mostrarBotao is false.
        _myGetInstance.botaoComprarPalpite.SetActive(_myGetInstance._myMostrarJogo || !mostrarBotao ? false : podeComprar);
        _myGetInstance.botaoNaoTemVideo.SetActive(!_myGetInstance._myMostrarJogo && mostrarBotao && !podeComprar);
        // Redoes the horizontal layout, since a button may just have changed visibility.
        _myGetInstance.controladorLayoutBotoes.SetLayoutHorizontal();
    }
}
