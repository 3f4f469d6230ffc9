/*
 * Generic yes/no confirmation. Initialize sets the text and stores two optional callbacks, and
 * either button runs its callback, if any, and then closes only this popup. Because only this
 * popup closes, one beneath it stays open along with the background.
 */
using UnityEngine;
using UnityEngine.UI;
using Delegates;

public class PopupConfirmarAcao : PopupBase
{
    private EmptyDelegate _myOnSim;
    private EmptyDelegate _myOnNao;

    public Text mensagemLabel;

    public void Initialize(string mensagem, EmptyDelegate onSim = null, EmptyDelegate onNao = null)
    {
        mensagemLabel.text = mensagem;

        _myOnSim = onSim;
        _myOnNao = onNao;
    }

    public void _Nao()
    {
        if (_myOnNao != null)
        {
            _myOnNao();
        }

        PopupController.instance.FecharPopup(this);
    }

    public void _Sim()
    {
        if (_myOnSim != null)
        {
            _myOnSim();
        }

        PopupController.instance.FecharPopup(this);
    }
}
