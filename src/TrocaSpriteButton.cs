/*
 * On Awake, replaces the Button's normal, pressed and disabled sprites with the configured button
 * style at positions 0, 1 and 2. It then removes itself. None leaves the Button unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrocaSpriteButton : MonoBehaviour {

	public ConfiguracaoTime.ButtonTypeList sprite;

	void Awake ()
	{
		if (ConfiguracaoTime.instance != null)
		{
            Button button = gameObject.GetComponent<Button>();
            if (sprite != ConfiguracaoTime.ButtonTypeList.None)
            {
                Sprite[] newSprite = ConfiguracaoTime.instance.GetMultipleSprites(sprite);

                // SpriteState is a struct, so it is copied, changed, and assigned back for the
                // Button to use it.
                SpriteState mySpriteState = button.spriteState;
                button.image.sprite = newSprite[0];
                mySpriteState.pressedSprite = newSprite[1];
                mySpriteState.disabledSprite = newSprite[2];
                button.spriteState = mySpriteState;
            }
		}
        Destroy(this);
	}

}
