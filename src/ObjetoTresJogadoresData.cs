/*
 * Holds one row of up to three players as parallel arrays of length 3, where index i in every
 * array describes the same player. An id left at 0 marks an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;


public class ObjetoTresJogadoresData
{
	public int[] id;
	public string[] nome;
	public string[] posicao;
	public Sprite[] foto;
	public bool[] selecionado;

	public ObjetoTresJogadoresData()
	{
		id = new int[3];
		nome = new string[3];
		posicao = new string[3];
		foto = new Sprite[3];
		selecionado = new bool[3];
	}
}
