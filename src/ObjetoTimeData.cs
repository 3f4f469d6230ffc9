/*
 * Holds one team: its name, crest sprite, aviso (news) flag, padrao value and ativo flag, as the
 * team row views read them.
 */
using UnityEngine;
using UnityEngine.UI;


public class ObjetoTimeData
{
	public int id;
	public string nome;
	public Sprite image;
	public bool aviso;
	public int padrao;
	public bool ativo;
}
