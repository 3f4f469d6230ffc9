/*
 * On Awake, sets this Image to the configured sprite and then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrocaSpriteImage : MonoBehaviour {

	public bool corrigirAspecto;
	public ConfiguracaoTime.SpriteList sprite;

	void Awake ()
	{
        if (ConfiguracaoTime.instance != null)
        {
            gameObject.GetComponent<Image>().sprite = ConfiguracaoTime.instance.GetSprite(sprite);

            if (corrigirAspecto)
            {
                // Resizes the RectTransform to the sprite's pixel size.
                gameObject.GetComponent<Image>().SetNativeSize();
            }
        }
        Destroy(this);
	}
}
