/*
 * Lets the user pick a team. Initialize empties AppData.StaticData.listaTimes, shows a wait
 * message and asks WebserviceController.pegarTimes to fill it, then builds the list with the
 * onTime callback. cancelar runs the optional cancel callback before closing all popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupTimesController : PopupBase {

    public ListaTimesController listaTimesController;
    public Text msgFeedback;
    private Delegates.EmptyDelegate _myOnCancelar;

	public void Initialize(Delegates.IntDelegate onTime = null, Delegates.EmptyDelegate onCancelar = null) {        
        _myOnCancelar = onCancelar;
        AppData.StaticData.listaTimes = new List<ObjetoTimeData>();
        msgFeedback.text = "Aguarde...";

        WebserviceController.instance.pegarTimes(() => {
            resetaMsgFeedback();
            listaTimesController.Initialize(AppData.StaticData.listaTimes, true, onTime);
        });
	}

    public void resetaMsgFeedback()
    {
        msgFeedback.text = string.Empty;
    }

    public void cancelar()
    {
        if(_myOnCancelar != null)
        {
            _myOnCancelar();
        }
        PopupController.instance.FecharPopups();
    }
}
