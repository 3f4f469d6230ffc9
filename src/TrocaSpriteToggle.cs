/*
 * On Awake, applies the configured style's sprites 0, 1 and 2 to the Toggle as its normal, pressed
 * and disabled images. It then removes itself, so the change happens only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrocaSpriteToggle : MonoBehaviour {

	public ConfiguracaoTime.ButtonTypeList sprite;

	void Awake ()
	{
		if (ConfiguracaoTime.instance != null)
		{
            Toggle toggle = gameObject.GetComponent<Toggle>();
            if (sprite != ConfiguracaoTime.ButtonTypeList.None)
            {
                Sprite[] newSprite = ConfiguracaoTime.instance.GetMultipleSprites(sprite);

                SpriteState mySpriteState = toggle.spriteState;
                toggle.image.sprite = newSprite[0];
                mySpriteState.pressedSprite = newSprite[1];
                mySpriteState.disabledSprite = newSprite[2];
                toggle.spriteState = mySpriteState;
            }
		}
        Destroy(this);
	}

}
