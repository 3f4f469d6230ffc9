/*
 * Base for the popups: showing activates the popup's object, and closing hands it to the
 * controller, which also decides whether the background stays.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour 
{
	public virtual void Mostrar()
	{
		gameObject.SetActive(true);
	}

	public virtual void Fechar()
	{
		PopupController.instance.FecharPopup(this);
	}
}
