/*
 * Lazily creates the component on a new GameObject the first time instance is read, then returns
 * that same component.
 */
using UnityEngine;

public class WebServiceMethods : MonoBehaviour {

    private static WebServiceMethods _myInstance;	

    private string _myBaseUrl;

    public static WebServiceMethods instance {
		get {
			if(_myInstance == null) {
				GameObject _go = new GameObject("Webservice");
				_myInstance = _go.AddComponent<WebServiceMethods>();
			}			
			return _myInstance;
		}
	}

}
