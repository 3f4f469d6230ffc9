/*
 * Creates its component on a new GameObject named Webservice on the first read of instance, and
 * returns it after that.
 */
using UnityEngine;

public class WebServiceMetodos : MonoBehaviour {

    private static WebServiceMetodos _myInstance;

    public static WebServiceMetodos instance {
		get {
			if(_myInstance == null) {
				GameObject _go = new GameObject("Webservice");
				_myInstance = _go.AddComponent<WebServiceMetodos>();
			}			
			return _myInstance;
		}
	}

}
