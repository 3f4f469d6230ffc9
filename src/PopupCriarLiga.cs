using UnityEngine;
using UnityEngine.UI;
using Delegates;

public class PopupCriarLiga : PopupBase 
{
	public InputField nomeLiga;
	public Button buttonOk;

	private StringDelegate _myOnNomeDeLiga;

	public void Initialize(StringDelegate onNomeDeLiga)
	{
		//zera o text
		nomeLiga.text = string.Empty;

		//desabilita o botao
		buttonOk.interactable = false;

		//guarda o listener do nome da liga
		_myOnNomeDeLiga = onNomeDeLiga;
	}

	/// <summary>
	/// Wired to the field's change event; the argument is ignored and the field itself is read.
	/// </summary>
	public void _UpdateText(string naoUse) 
	{
		//validacao do botao Ok
		if (nomeLiga.text.Length < 3)
		{
			//bloqueia botao
			buttonOk.interactable = false;
		}
		else 
		{
			//destrava botao
			buttonOk.interactable = true;
		}
	}

	public void _Ok()
	{
		if (_myOnNomeDeLiga != null)
		{
			_myOnNomeDeLiga(nomeLiga.text);
		}

		// Closes every popup, not just this one, after passing the name on.
		PopupController.instance.FecharPopups();
	}

	public void _Cancelar()
	{
		PopupController.instance.FecharPopups();
	}
}
