/*
 * Drives the guess buttons for the next match. The second-guess slot has three states: the second
 * guess button, an active buy-guess button, or an inactive buy-guess button. Each Mostrar method
 * turns one of them on and the other two off, and OcultarBotoesExtras turns all three off. The
 * first guess button is never hidden here. The two underscore handlers pass button presses on to
 * PopupController.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotoesProximoJogo : MonoBehaviour {

    public Button botaoPalpite1;
    public Button botaoPalpite2;
    public Button botaoComprarPalpiteAtivado;
    public Button botaoComprarPalpiteDesativado;

    public void OcultarBotoesExtras()
    {
        botaoPalpite2.gameObject.SetActive(false);
        botaoComprarPalpiteAtivado.gameObject.SetActive(false);
        botaoComprarPalpiteDesativado.gameObject.SetActive(false);
    }

    public void MostrarPalpite2()
    {
        botaoPalpite2.gameObject.SetActive(true);
        botaoComprarPalpiteAtivado.gameObject.SetActive(false);
        botaoComprarPalpiteDesativado.gameObject.SetActive(false);
    }

    public void MostrarComprarPalpite()
    {
        botaoPalpite2.gameObject.SetActive(false);
        botaoComprarPalpiteAtivado.gameObject.SetActive(true);
        botaoComprarPalpiteDesativado.gameObject.SetActive(false);

        Debug.Log(" -p-p-p- Mostra comprar palpite -p-p-p- \n" + botaoComprarPalpiteAtivado.gameObject.activeSelf);
    }

    public void MostrarComprarPalpiteDesativado()
    {
        Debug.Log(" --- mostrar palpite desativado --- ");
        botaoPalpite2.gameObject.SetActive(false);
        botaoComprarPalpiteAtivado.gameObject.SetActive(false);
        botaoComprarPalpiteDesativado.gameObject.SetActive(true);
    }

    /// <summary>
    /// The selected guess button is made non-interactable and the other one interactable again, so
    /// exactly one of the pair can be pressed at a time.
    /// </summary>
    public void SelecionarBotaoPalpite1()
    {
        botaoPalpite1.interactable = false;
        botaoPalpite2.interactable = true;
    }

    public void SelecionarBotaoPalpite2()
    {
        botaoPalpite1.interactable = true;
        botaoPalpite2.interactable = false;
    }

    public void _ComprarPalpite()
    {
        Debug.Log(" _ComprarPalpite ");
        PopupController.instance.MostrarComprarPalpite();
    }

    /// <summary>
    /// The inactive buy button opens only a warning popup with a fixed message. It never opens the
    /// purchase flow.
    /// </summary>
    public void _ComprarPalpiteDesativado()
    {
        Debug.Log(" _ComprarPalpiteDesativado ");
        PopupController.instance.MostrarAviso("Não há vídeos no momento. Tente mais tarde.");
    }
}
