/*
 * Final step of a password reset. It keeps the email passed to Initialize and checks that the two
 * typed passwords match and have at least six characters. It then asks WebserviceController to
 * change the password for that email. On success all popups close and the server's message appears
 * as a notice; on failure the message stays in the feedback text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCriarNovaSenha : PopupBase
{
    public InputField senhaNova;
    public InputField reSenhaNova;

    string email;

    public Text feedbackMsg;

    public void Initialize(string email)
    {
        apagaFeedbackMsg();
        senhaNova.text = string.Empty;
        reSenhaNova.text = string.Empty;

        this.email = email;
    }

	public void apagaFeedbackMsg()
    {
        feedbackMsg.text = string.Empty;
    }

    public void MudarSenha()
    {
        if (senhaNova.text != reSenhaNova.text)
        {
            feedbackMsg.text = "Senhas não conferem";
        }
        else if (senhaNova.text.Length < 6 && reSenhaNova.text.Length < 6)
        {
            feedbackMsg.text = "Senha com minimo de 6 caracteres";
        }
        else
        {
            Debug.Log("Executando web service mudar nome");
            feedbackMsg.text = "Trocando a senha...";
            WebserviceController.instance.TrocarSenha(email, senhaNova.text, (bool sucesso, string mensagem) => {
                if (sucesso)
                {
                    PopupController.instance.FecharPopups();
                    PopupController.instance.MostrarAviso(mensagem, null);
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
