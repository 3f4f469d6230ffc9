/*
 * Asks the user to confirm a check-in at a named bar. On yes, it requests the check-in from the
 * web service, then either reports an error or opens the bars screen and shows the returned
 * promotion. The id given to Initialize is kept for both the request and the optional yes
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAvisoCheckIn : PopupBase 
{
	private Delegates.IntDelegate _myOnCheckIn;
	private Delegates.EmptyDelegate _myOnCancelar;

	public Text mensagemLabel;

	private int _myIdRequisito;

	public void Initialize(int idRequisito, string nomeBar, Delegates.IntDelegate onSim = null, Delegates.EmptyDelegate onNao = null)
	{
		mensagemLabel.text = "Deseja fazer check in: "+ nomeBar+ "?";

		_myIdRequisito = idRequisito;
		_myOnCheckIn = onSim;
		_myOnCancelar = onNao;
	}

	public void _Cancelar()
	{
		if (_myOnCancelar != null)
		{
			_myOnCancelar();
		}

		PopupController.instance.FecharPopups();
	}

	public void _CheckIn()
	{
		// Every listed popup and the background are hidden before the wait popup opens, so the
		// wait popup is the only one left while the request runs.
		PopupController.instance.FecharPopups();

		PopupController.instance.MostrarAguarde();

		WebserviceController.instance.FazerCheckIn(_myIdRequisito, (_promocao) => {

			if(_promocao == null)
			{
				PopupController.instance.FecharPopups();
				PopupController.instance.MostrarAviso("Erro ao fazer check in");
			}
			else
			{
				TelasController.instance.AbrirBares();
				PopupController.instance.FecharPopups();

				PopupController.instance.MostrarPromocao(_promocao);
			}

		});

        // This callback uses nothing from the reply, so it runs with the stored id whether the
        // check-in succeeds or fails.
        if (_myOnCheckIn != null)
        {
            _myOnCheckIn(_myIdRequisito);
        }
    }
}
