/*
 * A compact team button. The club that ConfiguracaoTime.instance holds now is marked as active and
 * its button is disabled. Choosing another team shows a wait popup and sends the choice through
 * WebserviceController. On success it destroys ConfiguracaoTime.instance and loads the scene named
 * after the team id.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoTimeMiniView : EnhancedScrollerCellView
{
	public int id;

	public Text nome;
	public GameObject ativo;
	public Button botao;
	public int padrao;
	public GameObject temNovidade;
	
	public void SetData (ObjetoTimeData data)
	{
		id = data.id;
		nome .text = data.nome;
		padrao = data.padrao;

		if (temNovidade != null)
		{
			temNovidade .SetActive (data .aviso);
		}

		// The active mark and the disabled button always go together, so the current team cannot
		// be picked again.
		if (ConfiguracaoTime.instance.idTime == id)
		{
			ativo .SetActive (true);
			botao .interactable = false;
		}
		else
		{
			ativo .SetActive (false);
			botao .interactable = true;
		}
	}

	public void AtivarTime ()
	{
		if (ConfiguracaoTime.instance.idTime != id)
		{
			PopupController.instance .MostrarAguarde ();

			WebserviceController.instance.idTimePadraoEscolhido (id, onLogin, onError);
		}
	}
	
	private void onLogin (string mensagem)
	{
		Debug.Log ("Vai logar com o id time "+ id.ToString ());

		Destroy (ConfiguracaoTime.instance);

		// The scene name is built from the id, so id 7 loads "Inicial Time 7", and a scene with
		// that name has to be in the build.
		UnityEngine.SceneManagement.SceneManager.LoadScene ("Inicial Time "+ id.ToString ());
	}
	
	private void onError (string message)
	{
		// After the warning is confirmed, the confirm, warning and wait popups are all closed.
		PopupController.instance .MostrarAviso (message, () => 
		                                        {
			PopupController.instance .FecharPopup (PopupController.instance .popupConfirmarAcao);
			PopupController.instance .FecharPopup (PopupController.instance .popupAviso);
			PopupController.instance .FecharPopup (PopupController.instance .popupAguarde);
		});
		
	}
}
