/*
 * On Awake, tints this object's Image with a configured team color and keeps the Image's own
 * alpha. It then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrocaCorImage : MonoBehaviour {

	public int novaCor;

	void Awake()
	{
		if (ConfiguracaoTime.instance != null)
		{
            Color cor = ConfiguracaoTime.instance.GetColor (novaCor);
            cor.a = gameObject.GetComponent<Image> ().color.a;
            gameObject.GetComponent<Image> ().color = cor;
		}
		Destroy (this);
	}
}
