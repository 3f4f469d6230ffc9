/*
 * Binds one team row for either of two modes chosen by ativarTime. In list mode it marks the
 * current club against the others. In activation mode it offers Ativar or Remover according to
 * ativo. Choosing a team either hands the id to the caller's callback, registers it as the default
 * team and restarts login, or activates it and reloads the team scene. Removal goes through a
 * confirmation popup first.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoTimeView : EnhancedScrollerCellView
{
	public Text nomeTime;
	public Image escudoTime;
	public GameObject statusTimeAtual;
	public GameObject statusTimeAtivo;
	public GameObject statusAtivar;
	public GameObject statusRemover;

	private ObjetoTimeData _myData;
	private Delegates.IntDelegate _myOnTime;
	
	public void SetData (ObjetoTimeData data, bool ativarTime, Delegates.IntDelegate onTime = null)
	{
		_myData = data;
		_myOnTime = onTime;

		nomeTime.text = _myData.nome;
		escudoTime.sprite = _myData.image;

		// When ConfiguracaoTime.instance is absent, only the Ativar state is shown.
		if (ConfiguracaoTime.instance != null)
		{
			statusTimeAtual.SetActive (!ativarTime && ConfiguracaoTime.instance.idTime == _myData.id);
			statusTimeAtivo.SetActive (!ativarTime && !(ConfiguracaoTime.instance.idTime == _myData.id));
			statusAtivar.SetActive (ativarTime && !_myData.ativo);
			statusRemover.SetActive (ativarTime && _myData.ativo);
		}
		else
		{
			statusTimeAtual.SetActive (false);
			statusTimeAtivo.SetActive (false);
			statusAtivar.SetActive (true);
			statusRemover.SetActive (false);
		}
	}

	/// <summary>
	/// This is meant for rows bound with an onTime callback.
	/// </summary>
	public void _AcaoTime ()
	{
		_myOnTime .Invoke (_myData.id);
	}

	public void EscolheTimePadrao ()
	{
		Debug.Log ("Clicou escolhe time padrão objeto time view");
		onSim ();
	}

	public void RemoverTime ()
	{
		Debug.Log ("Clicou REMOVER TIME objeto time view");
		// Only the confirmation's yes answer starts removal.
		PopupController.instance.MostrarConfirmarAcao ("Deseja remover o time "+ _myData.nome +"?", onSimRemover, null);
	}
	
	private void onSim ()
	{
		Debug.Log ("Clicou on sim objeto time view");
		// With no default team yet (idTimePadrao below 1), the id goes to the callback, or if
		// there is none it is registered as the default. Otherwise the team is activated and its
		// scene is loaded.
		if (AppData.StaticData.idTimePadrao < 1)
		{
			if (_myOnTime != null)
			{
				_myOnTime .Invoke (_myData .id);
			}
			else
			{
				WebserviceController.instance.idTimePadraoEscolhido (_myData.id, onOk, onError);
			}
		}
		else
		{
			WebserviceController.instance.idTimeAtivado (_myData.id, onLogar, onError);
		}
	}
		
	private void onSimRemover ()
	{
		Debug.Log ("Clicou on sim remover objeto time view");
		WebserviceController.instance.idTimeRemover (_myData .id, onOkRemovido, onError);
	}

	private void onLogar ()
	{
		Debug.Log ("Vai logar com o id time "+ _myData.id.ToString ());
		
		Destroy (ConfiguracaoTime.instance);
		
		// For example, id 7 loads the scene "Inicial Time 7".
		UnityEngine.SceneManagement.SceneManager.LoadScene ("Inicial Time "+ _myData.id.ToString ());
	}

	private void onOkRemovido (string message)
	{
		// On success only the server's message is shown; this row does not refresh the list.
		PopupController.instance .MostrarAviso (message);
	}
	
	private void onOk (string message)
	{
		Debug.Log ("Clicou on ok objeto time view");

		// The static team id is set before Iniciar runs with the stored token.
		ControladorLogin.idTime = _myData.id;
		ControladorLogin.instance.Iniciar (GameData.token, false);

	}
	
	private void onError (string message)
	{
		// This closes the confirm and warning popups but leaves the wait popup as it is.
		PopupController.instance .MostrarAviso (message, () => 
		                                        {
			PopupController.instance .FecharPopup (PopupController.instance.popupConfirmarAcao);
			PopupController.instance .FecharPopup (PopupController.instance .popupAviso);
		});
	}
}
