/*
 * Rotates advertising banners across two on-screen image slots. carregaBanner stores each
 * downloaded ad in bannerSprite at its index. Once the last index arrives, iniciaBanner fills the
 * slots. With more than two ads, MudarBanner then cycles them on a timer, with atual as the shared
 * position. The fixed banners log their clicks through the webservice and open a link, and a
 * static helper looks up the version of an installed Android package.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ControladorBanners : MonoBehaviour
{

    private static ControladorBanners _myInstance;

    public static ControladorBanners instance
    {
        get
        {
            if (_myInstance == null)
            {
                _myInstance = GameObject.FindObjectOfType<ControladorBanners>();
            }
            return _myInstance;
        }
    }

    public GameObject[] bannerChildren;
    public Banner[] bannerSprite;
    /// <summary>
    /// During rotation, atual is the bannerSprite index that slot 0 shows. maximo is the number of
    /// ads and bounds both loading and cycling.
    /// </summary>
    public int atual = 0;
    public int maximo = 0;

    /// <summary>
    /// Seconds before the first rotation and between later rotations.
    /// </summary>
    public int tempoBanner = 2;

    public void AtivarSet()
    {
        WebserviceController.instance.BuscarPropagandas();
    }
    
    public void iniciaBanner()
    {
        // Zero ads shows nothing, one ad fills only slot 0, and two or more fill both slots.
        if (maximo < 1)
        {

        }
        else if (maximo < 2)
        {
            bannerChildren[0].SetActive(true);
            bannerChildren[0].GetComponent<Image>().sprite = bannerSprite[0].sprite;
            //escolher url correta do banner
            bannerChildren[0].GetComponent<BannerClicavel>().url = bannerSprite[0].url;
            bannerChildren[0].GetComponent<BannerClicavel>().setId(bannerSprite[0].id);

        }
        else
        {
            bannerChildren[0].SetActive(true);
            bannerChildren[1].SetActive(true);
            bannerChildren[0].GetComponent<Image>().sprite = bannerSprite[0].sprite;
            //escolher url correta do banner
            bannerChildren[0].GetComponent<BannerClicavel>().url = bannerSprite[0].url;
            bannerChildren[0].GetComponent<BannerClicavel>().setId(bannerSprite[0].id);

            bannerChildren[1].GetComponent<Image>().sprite = bannerSprite[1].sprite;
            //escolher url correta do banner
            bannerChildren[1].GetComponent<BannerClicavel>().url = bannerSprite[1].url;
            bannerChildren[1].GetComponent<BannerClicavel>().setId(bannerSprite[1].id);
            if (maximo > 2)
            {
                // Invoked by name, so renaming MudarBanner stops the rotation. With exactly two
                // ads, both are already visible and no timer starts.
                InvokeRepeating("MudarBanner", tempoBanner, tempoBanner);
            }
        }
    }

    /// <summary>
    /// i indexes bannerSprite and must be below its length. The sprite is built from textura, not from
    /// the texture the cache callback returns.
    /// </summary>
    public void carregaBanner(int i, string id,Texture2D textura, string url, string urlImg, string fileName)
    {
		// bannerSprite[i] is set inside the callback, so it is filled only when the cache calls
		// back.
		CustomHelpers.TextureCache.GetTexture(urlImg, Application.persistentDataPath + "/" + fileName, (Texture2D text2D) => {
			bannerSprite[i] = new Banner();
			bannerSprite[i].id = id;
			bannerSprite[i].sprite = Sprite.Create(textura, new Rect(0, 0, textura.width, textura.height), Vector2.one*0.5f);
			if (!string.IsNullOrEmpty(url))
			{
				bannerSprite[i].url = url;
			}

			// The display starts from the callback whose index is maximo - 1 or above. With maximo
			// 3, the callback for index 2 triggers iniciaBanner.
			if (i >= maximo - 1)
			{
				iniciaBanner();
			}
		});
    }

    public void MudarBanner()
    {
        // Slot 1 takes the ad that slot 0 was showing, then atual advances with wraparound and
        // slot 0 shows the next ad. With maximo 3 and atual 0, slot 1 gets ad 0 and slot 0 gets ad
        // 1. On the next tick slot 1 gets 1 and slot 0 gets 2. Then atual wraps and slot 0 gets 0.
        bannerChildren[1].GetComponent<Image>().sprite = bannerSprite[atual].sprite;
        //escolher url correta do banner
        bannerChildren[1].GetComponent<BannerClicavel>().url = bannerSprite[atual].url;
        bannerChildren[1].GetComponent<BannerClicavel>().setId(bannerSprite[atual].id);
        if (atual < maximo - 1)
        {
            atual++;
        }
        else
        {
            atual = 0;
        }
        bannerChildren[0].GetComponent<Image>().sprite = bannerSprite[atual].sprite;
        bannerChildren[0].GetComponent<BannerClicavel>().url = bannerSprite[atual].url;
        bannerChildren[0].GetComponent<BannerClicavel>().setId(bannerSprite[atual].id);
    }

	void ClicarBanner(string urlAndroid, string urlIphone) {
		// Logs the click with the session token and the target link before opening the link in the
		// device browser.
		WebserviceController.instance.EnviarLogUser(GameData.token, "22", urlAndroid, "0");

		// abre url externa no aparelho com o navegador.
		Application.OpenURL(urlAndroid);
	}

    public void ClicarBannerArturTalsanix()
    {
        ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Propagandas.ClicouArturTeldavia);
        ClicarBanner("https://play.google.com/store/apps/details?id=net.minhawebradio.arturmoraes",
                     "https://itunes.apple.com/br/app/radio-artur-talsanix-online/id1152557627");
    }

    public void ClicarBannerCurtirFacebook()
    {
        ControladorAnalytics.RegistrarEvento(ControladorAnalytics.Propagandas.ClicouPaginaFacebook);
        AppController.instance.AbrirPaginaFacebook();
    }

    /// <summary>
    /// Walks the Android PackageManager's list of installed packages through the Java bridge, so it
    /// works only in an Android player. It returns the versionCode of the first package whose name
    /// compares equal, or -1 if none does.
    /// </summary>
    public static int checkPackageAppIsPresent(string package)
    {

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject appList = pm.Call<AndroidJavaObject>("getInstalledPackages", new object[] { 0 });

        int size = appList.Call<int>("size");
        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", new object[] { i });
            string packageNew = appInfo.Get<string>("packageName");

            if (packageNew.CompareTo(package) == 0)
            {
                return appInfo.Get<int>("versionCode");
            }
        }
        return -1;
    }
}
