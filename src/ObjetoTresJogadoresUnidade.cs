/*
 * Shows one player slot in a three-player row: the name, the position in two labels and a
 * selection border. A click passes the slot's id to AppController.instance.SelecionarJogadorLista,
 * and Selecionar toggles only the border.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoTresJogadoresUnidade :MonoBehaviour
{
	public int id;

	public Text nome;
	public Text posicao;
	public Text posicao2;
	public Image foto;
	public GameObject bordaSelecao;
	
	public void SetData (int idInt, string nomeString, string posicaoString, Sprite fotoSprite, bool selecionadoBool)
	{
		id = idInt;
		nome.text = nomeString;
		posicao.text = posicaoString;
		posicao2.text = posicaoString;

		bordaSelecao.SetActive (selecionadoBool);
	}
	
	public void _ClickJogador ()
	{
		AppController.instance.SelecionarJogadorLista (id);
	}

	public void Selecionar (bool selecionado)
	{
		bordaSelecao.SetActive (selecionado);
	}
}
