/*
 * Shows a message in a warning popup and, when it is dismissed, runs an optional callback before
 * asking the shared popup controller to hide this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Delegates;

public class PopupAviso : PopupBase
{
    public Text textoAviso;

    private EmptyDelegate _myOnOk;

    public void Initialize(string texto, EmptyDelegate onOk)
    {
        _myOnOk = onOk;

        if (textoAviso != null)
        {
            textoAviso.text = texto;
        }
    }

    public void _Fechar()
    {
        if(_myOnOk != null)
        {
            _myOnOk();
        }

        PopupController.instance.FecharPopup(this);
    }
}
