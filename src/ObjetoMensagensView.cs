/*
 * Copies one message's fields into the row's four Text labels and keeps its id.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ObjetoMensagensView : EnhancedScrollerCellView
{
	public int id;
	
	public Text data;
	public Text assunto;
	public Text remetente;
	public Text mensagem;

	public void SetData (ObjetoMensagensData data)
	{
		id = data.id;
		// The prefix this is needed because the parameter named data hides the Text field with the
		// same name.
		this.data .text =  data.data;
		assunto .text = data.assunto;
		remetente .text = data.remetente;
		mensagem .text = data.mensagem;
	}
}
