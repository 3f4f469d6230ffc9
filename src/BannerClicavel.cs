using UnityEngine;

/// <summary>
/// On each banner slot: a tap logs the banner (code "22") and opens its URL.
/// </summary>
public class BannerClicavel : MonoBehaviour {

    public string url;
    private string _myId;

    public void setId(string id) {
        _myId = id;
    }

    public void _Clicar() {
        WebserviceController.instance.EnviarLogUser(GameData.token, "22", url, _myId);
        Application.OpenURL(url);
    }
}
