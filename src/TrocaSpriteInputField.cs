/*
 * On Awake, sets the InputField's caret color and, unless the style is None, its normal, pressed
 * and disabled sprites from configured positions 0, 1 and 2. It then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrocaSpriteInputField : MonoBehaviour {

    public ConfiguracaoTime.ButtonTypeList sprite;
	public int corCaret;

	void Awake ()
	{
		if (ConfiguracaoTime.instance != null)
		{
			InputField myField = gameObject.GetComponent<InputField> ();
			if (myField != null)
			{
				// The caret color is applied even when the sprite style is None.
				myField.caretColor = ConfiguracaoTime.instance.GetColor (corCaret);

                if (sprite != ConfiguracaoTime.ButtonTypeList.None)
                {
                    Sprite[] newSprite = ConfiguracaoTime.instance.GetMultipleSprites(sprite);

                    SpriteState mySpriteState = myField.spriteState;
                    myField.image.sprite = newSprite[0];
                    mySpriteState.pressedSprite = newSprite[1];
                    mySpriteState.disabledSprite = newSprite[2];
                    myField.spriteState = mySpriteState;
                }
			}
		}
		Destroy (this);
	}
}
