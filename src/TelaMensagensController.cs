using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public class TelaMensagensController : MonoBehaviour
{	
	public GameObject labelNaoHaMensagens;
	public GameObject labelCarregando;

	public GameObject rootCanvas
	{
		get
		{
			return transform .root.gameObject;
		}
	}
	
	public ListaMensagensController listaMensagensController;

	/// <summary>
	/// The messages are downloaded once for each user and club; later calls reuse the cached list,
	/// and an empty result shows the no-messages label.
	/// </summary>
	public void Initialize ()
	{
		labelCarregando.SetActive (true);
		labelNaoHaMensagens.SetActive (false);


		if (AppData.StaticData.listaMensagens == null)
		{
			AppData.StaticData.listaMensagens = new List<ObjetoMensagensData>();
			WebserviceController.instance.BuscarMensagens (() =>
			                                               {
				listaMensagensController .Initialize ();
				labelCarregando.SetActive (false);
				labelNaoHaMensagens.SetActive (false);
				if (AppData.StaticData.listaMensagens.Count <= 0)
				{
					labelNaoHaMensagens.SetActive (true);
				}
			});
		}
		else
		{
			listaMensagensController .Initialize ();

			labelCarregando.SetActive (false);
			if (AppData.StaticData.listaMensagens.Count <= 0)
			{
				labelNaoHaMensagens.SetActive (true);
			}
		}
	}
}
