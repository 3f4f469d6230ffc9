using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Social feed screen; the feed is fetched once per user and club, and later openings reuse the
/// cached list.
/// </summary>
public class TelaSocialController : MonoBehaviour {
    #region Variaveis
    public GameObject labelCarregando;

    public ListaSocialController listaSocial;

    #region Singleton

    public GameObject rootCanvas {
        get{
            return transform.root.gameObject;
        }
    }
    #endregion

    #endregion
    #region Métodos
    public void Initialize()
    {
        labelCarregando.SetActive(true);
        // A null list means the feed was never requested. It is set to an empty list before the
        // request, so reopening the screen during the request skips a second fetch.
        if(AppData.StaticData.listaSocial == null)
        {
            AppData.StaticData.listaSocial = new List<ObjetoSocialData>();
            WebserviceController.instance.BuscarFeedFacebook(listaSocial, () =>
            {
                listaSocial.Initialize();
                labelCarregando.SetActive(false);
            }); 
            
          
        }
        else
        {
          listaSocial.Initialize();
          labelCarregando.SetActive(false);
        }
        #endregion
    }
}
