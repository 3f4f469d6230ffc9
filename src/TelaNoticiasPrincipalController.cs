/*
 * Runs the main news screen. Initialize shows the wait notice, hides the banner, clears the list
 * and the cached news, and requests fresh news. When the web service answers, it binds the list,
 * lays out the banner area and hides the wait notice. The layout uses the inspector's with-banner
 * or without-banner values, depending on whether StaticData.bannerSuperior is set.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class TelaNoticiasPrincipalController : MonoBehaviour
{
	/// <summary>
	/// The static accessor returns a TelasController, not this class. It finds it once with
	/// FindObjectOfType and caches it.
	/// </summary>
	private static TelasController _myInstance;
	public static TelasController instance
	{
		get
		{
			if (_myInstance == null)
			{
				_myInstance = (TelasController) FindObjectOfType (typeof (TelasController));
			}
			
			return _myInstance;
		}
	}
	
	public GameObject rootCanvas
	{
		get
		{
			return transform .root.gameObject;
		}
	}
	
	public GameObject avisoAguarde;
	
	public ObjetoNoticiasView bannerSuperior;
	public RectTransform botoesSuperiores;
	
	public ListaNoticiasPrincipalController listaNoticiasPrincipalController;

	public float alturaBotoesComBanner;
	public float alturaBotoesSemBanner;

	public float alturaListaComBanner;
	public float alturaListaSemBanner;

	public float tamanhoListaComBanner;
	public float tamanhoListaSemBanner;
	
	public void Initialize ()
	{
		avisoAguarde.SetActive (true);
		
		bannerSuperior .gameObject.SetActive (false);
		
		// This resets the paging flag so loading starts over from the first news page.
		AppData.StaticData.temMaisNoticias = true;

		ApagaLista ();
		// The list is created on the first run and emptied on later runs.
		// ListaNoticiasPrincipalController reads StaticData.listaNoticias when it is initialized.
		if (AppData.StaticData.listaNoticias == null)
		{

			AppData.StaticData.listaNoticias = new List<ObjetoNoticiasData>();
		}
		else
		{
			AppData.StaticData.listaNoticias.Clear ();
		}


		WebserviceController.instance.pegarNoticiasPrincipais (() =>
	                                                       {
			listaNoticiasPrincipalController .Initialize ();
			_MyConfiguraBannerSuperior ();
			avisoAguarde.SetActive (false);
		});
	}

	public void ApagaLista ()
	{
		listaNoticiasPrincipalController .LimparLista ();
	}

	public void _MostrarPalpite ()
	{
		TelasController.instance._AbrirPalpiteProximaPartida (0);
	}
	
	public void _MostrarRanking ()
	{
		TelasController.instance.AbrirRankings (0);
	}

	public void _MostrarPromocoes ()
	{
		TelasController.instance.AbrirBares ();
	}

	private void _MyConfiguraBannerSuperior ()
	{
		// These start with the no-banner values and are replaced only when a banner exists.
		float botoesHeight = this.alturaBotoesSemBanner;
		float listaHeight = this.alturaListaSemBanner;
		float listaSize = this.tamanhoListaSemBanner;

		bannerSuperior .gameObject .SetActive (false);
		if (AppData.StaticData.bannerSuperior != null)
		{
			botoesHeight = this.alturaBotoesComBanner;
			listaHeight = this.alturaListaComBanner;
			listaSize = this.tamanhoListaComBanner;

			bannerSuperior .gameObject .SetActive (true);
			bannerSuperior .SetData (AppData.StaticData .bannerSuperior);
		}
		
		botoesSuperiores .anchoredPosition = new Vector2 (botoesSuperiores.anchoredPosition.x, botoesHeight);

		RectTransform listaRt = listaNoticiasPrincipalController .GetComponent <RectTransform> ();
		listaRt .anchoredPosition = new Vector2 (listaRt.anchoredPosition.x, listaHeight);
		// This sets the list's height while keeping its current anchors.
		listaRt .SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, listaSize);
	}
}
