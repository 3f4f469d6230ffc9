/*
 * Edits the account's name, secondary email and, optionally, password, with the fields prefilled
 * from AppData.StaticData. After local checks, it sends everything with GameData.token to
 * WebserviceController.MudarSenhaNome behind a wait popup. The new values are copied into
 * StaticData, the side menu and PlayerPrefs only after the user dismisses the success notice.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class PopupSenhaNome : PopupBase
{
    public Text msgFeedback;

    public InputField senhaNova;
    public InputField reSenhaNova;
    public InputField nome;
    public InputField email;

    public Button buttonTrocar;

    public Button buttonCancelar;

    public void Initialize()
    {
        senhaNova.text = string.Empty;
        msgFeedback.text = string.Empty;
        reSenhaNova.text = string.Empty;
        email.text = AppData.StaticData.emailSecundario;
        nome.text = AppData.StaticData.nomeUsuario;

    }

    public void trocarSenhaNome()
    {
        if (string.Compare(senhaNova.text,reSenhaNova.text) !=0)
        {
            Debug.Log("Senhas devem ser iguais");
            msgFeedback.text = "Senhas devem ser iguais";
        }
        else if (senhaNova.text.Length < 6 && reSenhaNova.text.Length < 6 && senhaNova.text.Length > 0 && reSenhaNova.text.Length > 0)
        {
            Debug.Log("Senha com mínimo de 6 caracteres");
            msgFeedback.text = "Senha com mínimo de 6 caracteres";
        }
        else if (!email.text.ToLower().Contains("@") && email.text.Length > 0)
        {
            msgFeedback.text = "Email secundário incorreto";
        }
        else
        {
            Debug.Log("Executando web service mudar nome");
            msgFeedback.text = "Modificando dados...";
            PopupController.instance.MostrarAguarde();

            WebserviceController.instance.MudarSenhaNome(GameData.token, senhaNova.text, nome.text, email.text, (bool sucesso, string mensagem) =>
            {
                PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                // The server's message is shown either way. On failure nothing else happens and
                // the popup stays open.
                msgFeedback.text = mensagem;
                if (sucesso)
                {
                    PopupController.instance.MostrarAviso(mensagem, () =>
                    {
                        PopupController.instance.FecharPopups();
                        msgFeedback.text = string.Empty;
                        AppData.StaticData.emailSecundario = email.text;
                        AppData.StaticData.nomeUsuario = nome.text;
                        InterfaceMenuHamburguer.instance.nomeUsuario.text = nome.text;
                        // The stored password is overwritten only when the server's message
                        // contains "Senha".
                        if (mensagem.Contains("Senha"))
                        {
                            PlayerPrefs.SetString(PlayerPrefsKeys.Senha, senhaNova.text);
                        }
                    });
                }
            });
        }
    }

    public void resetaMsgFeedback()
    {
        msgFeedback.text = string.Empty;
    }

    public void cancelar()
    {
        PopupController.instance.FecharPopups();
    }


}
