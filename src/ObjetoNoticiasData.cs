/*
 * Holds one news item. The value of tipo picks both the prefab and the row height, and image
 * caches the sprite once it has been downloaded.
 */
using UnityEngine;
using UnityEngine.UI;


public class ObjetoNoticiasData
{
	public int id;
	public int tipo; //entre 0 e 4
	
	public string titulo;
	public string descricao;
	public string textBotao;
	public Sprite image;
	public string urlImage;

	public string tela;
	public string url;
}
