/*
 * Edits a match score. Both scores are kept as integers, stepped by the buttons within 0 to 99 and
 * shown in their labels. _OK passes both scores to the callback only if a change was made;
 * otherwise it closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData.DataTypes;
using Delegates;

public class PopupEditarPlacar : PopupBase 
{
	public Text nomeMandante;
	public Text nomeDesafiante;
	public Text placarMandante;
	public Text placarDesafiante;

	private int _myScoreMandante;
	private int _myScoreDesafiante;

	private bool _mySouMandante;

	private bool _myModificado;
	private TwoIntDelegate _myOnOk;

	public void Initialize(string mandante, string desafiante, int scoreMandante, int scoreDesafiante, bool souMandante, TwoIntDelegate onOk)
	{
		_myModificado = false;

		_mySouMandante = souMandante;
		_myOnOk = onOk;

		nomeMandante.text = mandante;
		nomeDesafiante.text = desafiante;

		_myScoreMandante = scoreMandante;
		_myScoreDesafiante = scoreDesafiante;

		// The clamp affects only the labels, and the stored scores keep the values they were
		// given.
		placarMandante.text = Mathf.Clamp(_myScoreMandante,0,99).ToString();
		placarDesafiante.text = Mathf.Clamp(_myScoreDesafiante,0,99).ToString();
	}

	public void _SomaMandante(int valor)
	{
		// Steps past 99 or below 0 are ignored. Example: at a score of 0, valor -1 is refused and
		// nothing is marked as modified.
		if ((valor > 0 && _myScoreMandante < 99) || (valor < 0 && _myScoreMandante > 0))
		{
			_myModificado = true; 
			_myScoreMandante += valor;
			placarMandante.text = _myScoreMandante.ToString();
		}
	}

	public void _SomaDesafiante(int valor)
	{
		if ((valor > 0 && _myScoreDesafiante < 99) || (valor < 0 && _myScoreDesafiante > 0))
		{
			_myModificado = true;
			_myScoreDesafiante += valor;
			placarDesafiante.text = _myScoreDesafiante.ToString();
		}
	}

	public void _OK()
	{
		if (_myModificado && _myOnOk != null)
		{
			_myOnOk(_myScoreMandante, _myScoreDesafiante);
		}
		else
		{
			Fechar();
		}
	}
}
