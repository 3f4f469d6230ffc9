/*
 * Contact popup whose buttons open the app's Facebook page or a support e-mail, each also sending
 * a log entry with the user token, and whose close button hides every popup.
 */
using UnityEngine;

public class PopupContato : PopupBase
{
    public void _AbrirPaginaFacebook()
    {
        AppController.instance.AbrirPaginaFacebook();

		WebserviceController.instance.EnviarLogUser(GameData.token, "20", "0", "0");
    }

    public void _AbrirEmail()
    {
        AppController.instance.EnviarEmailParaSuporte();

		WebserviceController.instance.EnviarLogUser(GameData.token, "21", "0", "0");
    }

    public void _Fechar()
    {
        PopupController.instance.FecharPopups();
    }
}
