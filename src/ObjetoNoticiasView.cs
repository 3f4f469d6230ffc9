/*
 * Fills a news cell or the top banner from ObjetoNoticiasData and loads its image only when
 * needed. On a tap, irParaTela uses the tela string to open a screen, a popup or an external URL.
 * The data object is kept so that a download that finishes late can be cached on that item and
 * checked against the item the cell is showing now.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoNoticiasView : EnhancedScrollerCellView
{
	public Image imagem;
	public Text titulo;
	public Text descricao;
	public Text textoBotao;

	private string tela;
	private string url;
	private int id;

	private ObjetoNoticiasData _myData;
	
	public void SetData (ObjetoNoticiasData data)
	{
		_myData = data;

		if (titulo != null)
		{
			titulo .text = data.titulo;
		}
		
		if (descricao != null)
		{
			descricao .text = data.descricao;
		}
		
		// The value "nada" marks an item with no image. A sprite that is already cached is reused,
		// so a recycled cell does not download the image again.
		if (imagem != null && data.urlImage != "nada")
		{
			if (data .image != null)
			{
				imagem .sprite = data.image;
			}
			else
			{
				_MyBaixarImagem ();
			}
		}
		
		tela = data.tela;
		url = data.url;
		id = data.id;
	}

	/// <summary>
	/// The fazer and editar variants open the same screen with the same arguments, and any tela
	/// value not listed here is only logged.
	/// </summary>
	public void irParaTela ()
	{
		if (tela == "mensagem")
		{
			TelasController.instance.AbrirMensagens ();
		}
		else if (tela == "ranking")
		{
			TelasController.instance.AbrirRankingMes ();
		}
		else if (tela == "fazer_aposta1")
		{
			TelasController.instance .AbrirEdicaoPalpite (1, 0);
		}
		else if (tela == "fazer_aposta2")
		{
			TelasController.instance .AbrirEdicaoPalpite (1, 1);
		}
		else if (tela == "editar_aposta1")
		{
			TelasController.instance .AbrirEdicaoPalpite (1, 0);
		}
		else if (tela == "editar_aposta2")
		{
			TelasController.instance .AbrirEdicaoPalpite (1, 1);
		}
		else if (tela == "promocao")
		{
			PopupController.instance .MostrarPromocaoNoticiaPrincipal (id, false);
		}
		else if (tela == "prox_partida")
		{
			TelasController.instance._AbrirPalpiteProximaPartida (0);
		}
		else if (tela == "partida_anterior")
		{
			TelasController.instance ._AbrirPartidaAnterior ();
		}
		else if (tela == "convite_liga")
		{
			TelasController.instance.AbrirLigas ();
			LigasController.instance ._MostrarConvites ();
		}
		else if (tela == "liga_pontos")
		{
			// The leagues are loaded first, so StaticData.rankings holds this one.
			WebserviceController.instance.PegarLigas (delegate { TelasController.instance.AbrirRankingMesLiga (id); });
		}
		else if (tela == "banner" || tela == "noticia")
		{
			// Both banner and noticia open the item's url outside the app.
			Application.OpenURL(url);
		}
		else
		{
			Debug.Log (" <-> minha tela = "+ tela);
		}
	}

	private void _MyBaixarImagem ()
	{
		// The item is captured in a local so the download's callback caches the sprite on the item
		// that asked for it. The id check keeps a recycled cell from showing another item's
		// picture.
		ObjetoNoticiasData _data = _myData;
		MidiaController.instance .PegarTextura (_data .urlImage,
		                                       (Texture imagemBaixada) => 
		{
			// The sprite covers the whole texture and has its pivot at the centre.
			_data.image = Sprite.Create((Texture2D) imagemBaixada, new Rect(0.0f, 0.0f, imagemBaixada.width, imagemBaixada.height), Vector2.one * 0.5f);
			
			if (_myData.id == _data.id)
			{
				imagem.sprite = _data.image;
			}
		});
	}
}
