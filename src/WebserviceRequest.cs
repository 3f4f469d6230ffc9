/*
 * Runs one web request per component. Initialize stores the URL, the optional form and the
 * callback, then starts RequestLoop. RequestLoop sends a GET when there is no form and a POST when
 * there is one, then passes the reply text or an error string to the callback.
 */
using UnityEngine;
using System.Collections;

public class WebserviceRequest : MonoBehaviour {

	private string _myRequestUrl;
    private WWWForm _myForm;

    private Delegates.StringDelegate _myOnReturnString;
    private Delegates.Texture2DDelegate _myOnReturnTexture;

    public void Initialize(string requestUrl, Delegates.StringDelegate onReturn) {
        Initialize(requestUrl, null, onReturn);
    }

    public void Initialize(string requestUrl, WWWForm form, Delegates.StringDelegate onReturn) {        
        _myRequestUrl = requestUrl;

        _myOnReturnString = onReturn;

        _myForm = form;

        if (Application.isEditor && form != null) {
            string _url = "==> " + requestUrl + "?";
            // Each form byte becomes one char, so the editor log shows the encoded body after the
            // URL, for example url?a=1&b=2.
            for (int i = 0; i < form.data.Length; i++) {
                _url += (char)form.data[i];
            }
            Debug.Log(_url);
        }

        this.StartCoroutine(RequestLoop());
    }

	private IEnumerator RequestLoop() {        
        WWW _www;
        if(_myForm == null) {
            _www = new WWW(_myRequestUrl);
        } else {
            _www = new WWW(_myRequestUrl, _myForm);
        }
        yield return _www;
		if(!string.IsNullOrEmpty(_www.error)) {
			if(Application.isEditor) {
				Debug.Log("====>> " + _www.error);
			}
            if(_myOnReturnString != null) {                
                // Errors reach the same callback as replies: a leading '! ', then the URL, a
                // newline and the error text.
                _myOnReturnString("! " + _myRequestUrl +"\n"+ _www.error);
            } else if(_myOnReturnTexture != null) {
                _myOnReturnTexture(null);
            }
			yield return false;
		} else {			
			if(_myOnReturnString != null) {
				if(Application.isEditor) {
					Debug.Log("====>> " + _www.text);
				}
				_myOnReturnString(_www.text);			
			} else if(_myOnReturnTexture != null) {
				_myOnReturnTexture(_www.texture);
			}
			// Removes only this component, not its GameObject, and only after a successful reply.
			Destroy(this);
		}
	}

}
