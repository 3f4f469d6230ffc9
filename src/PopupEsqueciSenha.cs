/*
 * First step of a password reset: sends the typed email to WebserviceController.PedirCodigo and,
 * on success, opens the code-entry popup for that email. Any failure, whatever its cause, is shown
 * as a nonexistent email.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;
using Facebook.Unity;

public class PopupEsqueciSenha : PopupBase
{
    public InputField email;

    public Text feedbackMsg;

    public void Initialize()
    {
        apagaFeedbackMsg();
        email.text = string.Empty;
    }

    public void apagaFeedbackMsg()
    {
        feedbackMsg.text = string.Empty;
    }

    public void PedirCodigo()
    {
        if (email.text == string.Empty)
        {
            feedbackMsg.text = "Email em branco";
            return;
        }
        else
        {
            feedbackMsg.text = "Verificando...";
            WebserviceController.instance.PedirCodigo(email.text, (bool sucesso, string codigo) =>
            {
                if (sucesso)
                {
                    feedbackMsg.text = string.Empty;
                    // The field is read when the reply arrives, so the email passed on is whatever
                    // the field holds at that moment.
                    PopupController.instance.MostrarPopupDigiteCodigo(email.text);
                }
                else
                {
                    feedbackMsg.text = "Email não existe";
                }
            });
        }  
    }

    public void _Fechar()
    {
        PopupController.instance.FecharPopups();
    }
}
