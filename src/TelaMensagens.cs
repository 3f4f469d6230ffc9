/*
 * Opens the social feed screen: shows a loading label, fetches the Facebook feed the first time
 * only, and fills the list when data is available.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AppData.DataTypes;

public class TelaMensagens : MonoBehaviour
{

    public GameObject rootCanvas
    {
        get
        {
            return transform.root.gameObject;
        }
    }

    public GameObject labelCarregando;

    public ListaSocialController listaSocial;

    public void Initialize()
    {
        labelCarregando.SetActive(true);
        // The list is created before the request is sent, so a later call takes the else branch
        // and shows the list at once, even if the feed is still loading.
        if (AppData.StaticData.listaSocial == null)
        {
			//Carregar dados caso ainda nao disponiveis
			AppData.StaticData.listaSocial = new List<ObjetoSocialData>();
			WebserviceController.instance.BuscarFeedFacebook (listaSocial, delegate() { 
				//Mostrar componentes
				listaSocial.Initialize();
				labelCarregando.SetActive(false);
			});
        }
        else
        {
			//Mostrar componentes
			listaSocial.Initialize();
			labelCarregando.SetActive(false);
        }
				
    }
}
