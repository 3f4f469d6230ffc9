/*
 * Second step of a password reset: sends the email from the previous popup and the typed code to
 * WebserviceController.VerificarCodigo, then either opens the new-password popup or shows the
 * server's message.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDigiteCodigo : PopupBase
{
    public InputField codigo;

    public Text feedbackMsg;

    public string email;

    public void Initialize(string strEmail)
    {
        apagaFeedbackMsg();
        codigo.text = string.Empty;

        email = strEmail;
    }

    public void apagaFeedbackMsg()
    {
        feedbackMsg.text = string.Empty;
    }

    public void AtivaMudarSenha()
    {
        // An empty code is rejected locally and no request is sent.
        if (codigo.text == string.Empty)
        {
            feedbackMsg.text = "Codigo vazio";
            return;
        }
        else
        {
            feedbackMsg.text = "Verificando...";
            WebserviceController.instance.VerificarCodigo(email, codigo.text, (bool sucesso, string mensagem) =>
            {
                Debug.Log(mensagem);
                if (sucesso)
                {
                    // The email is passed on so the next popup changes the password of the same
                    // account.
                    PopupController.instance.MostrarPopupCriarNovaSenha(email);
                }
                else
                {
                    feedbackMsg.text = mensagem;
                }
            });
        }
    }

    public void _Fechar()
    {
        PopupController.instance.FecharPopups();
    }
}
