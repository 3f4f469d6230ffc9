/*
 * Shows and changes the user's push-notification options. Initialize copies the stored flags from
 * AppData.StaticData into four toggles, and the toggle handlers send each change to the webservice
 * and to OneSignal, then write it back to the same static flags. A shared aguarde flag lets only
 * one change run at a time: each handler returns at once while it is true and sets it before
 * sending a request, and only onModificado clears it once the webservice calls back. The remaining
 * methods just open popups through PopupController.
 */
using UnityEngine;
using UnityEngine.UI;


public class OpcoesController : MonoBehaviour
{

    /// <summary>
    /// The screen's top-level GameObject, which TelasController shows and hides as a whole.
    /// </summary>
    public GameObject rootCanvas
    {
        get
        {
            return transform.root.gameObject;
        }
    }
	
	public Toggle togglePush;
	public Toggle togglePartidas;
	public Toggle togglePromocoes;
	public Toggle toggleLiga;
	public Text versao;
	public bool aguarde = true;
	
	public void Initialize ()
	{
		// Held true while the toggles are filled from stored data, because assigning isOn raises
		// the Toggle's value-changed event; a handler reacting to it sees aguarde and returns
		// without sending a request.
		aguarde = true;
		togglePush.isOn = AppData.StaticData.pushHabilitado;
		togglePartidas.isOn = AppData.StaticData.pushPartida;
		togglePromocoes.isOn = AppData.StaticData.pushPromocao;
		toggleLiga.isOn = AppData.StaticData.pushLiga;
		aguarde = false;
		versao.text = "Versão: " + Application.version;
	}
	
    /// <summary>
    /// Master switch: one request turns all pushes on or off. The three category toggles are then
    /// forced to the same value and stay clickable only while the master is on.
    /// </summary>
    public void _LigarPush()
    {
        if (!aguarde)
        {
			aguarde = true;
			Debug.Log("push on: " + togglePush.isOn);
			if (togglePush.isOn)
			{
		        WebserviceController.instance.ModificaTodosOsPushs ("1", "Todos os pushs foram ativados", onModificado);
				WebserviceController.instance.EnviarLogUser(GameData.token, "16", "0", "0");
			}
			else
			{
		        WebserviceController.instance.ModificaTodosOsPushs ("0", "Todos os pushs foram desativados", onModificado);
				WebserviceController.instance.EnviarLogUser(GameData.token, "17", "0", "0");
			}
			
 			// The OneSignal subscription follows the master switch at once, without waiting for
 			// the webservice reply.
 			OneSignal.SetSubscription(togglePush.isOn);

			AppData.StaticData.pushHabilitado = togglePush.isOn;
			AppData.StaticData.pushPartida = AppData.StaticData.pushPromocao = AppData.StaticData.pushLiga = togglePush.isOn;
			// These isOn changes happen while aguarde is still true, so category handlers raised
			// by them return early and send no extra requests.
			togglePartidas.isOn = togglePush.isOn;
			toggleLiga.isOn = togglePush.isOn;
			togglePromocoes.isOn = togglePush.isOn;
			togglePartidas.interactable = togglePush.isOn;
			toggleLiga.interactable = togglePush.isOn;
			togglePromocoes.interactable = togglePush.isOn;
        }
    }
	
    /// <summary>
    /// The category handlers share one pattern: tag the OneSignal user with "true" or "false",
    /// update the matching static flag, then call ModificaPushTrue to enable or ModificaPush to
    /// disable the matching server field.
    /// </summary>
    public void _LigarPushPartidas()
    {
        if (!aguarde)
        {
			aguarde = true;
			Debug.Log("push on: " + togglePartidas.isOn);
			if (togglePartidas.isOn)
			{
				OneSignal.SendTag("partidas", "true");
				AppData.StaticData.pushPartida = true;
		        WebserviceController.instance.ModificaPushTrue ("push_partida", "Você receberá push de partidas", onModificado);
			}
			else
			{
				OneSignal.SendTag("partidas", "false");
				AppData.StaticData.pushPartida = false;
		        WebserviceController.instance.ModificaPush ("push_partida", "Você NÃO receberá push de partidas", onModificado);
			}
        }
    }
	
    public void _LigarPushPromocoes()
    {
        if (!aguarde)
        {
			aguarde = true;
			Debug.Log("push on: " + togglePromocoes.isOn);
			if (togglePromocoes.isOn)
			{
				OneSignal.SendTag("promocoes", "true");
				AppData.StaticData.pushPromocao = true;
		        WebserviceController.instance.ModificaPushTrue ("push_promocao", "Você receberá push de promoções", onModificado);
			}
			else
			{
				OneSignal.SendTag("promocoes", "false");
				AppData.StaticData.pushPromocao = false;
		        WebserviceController.instance.ModificaPush ("push_promocao", "Você NÃO receberá push de promocoes", onModificado);
				
			}
		}        
    }
	
    public void _LigarPushLiga()
    {
        if (!aguarde)
        {
			aguarde = true;
			Debug.Log("push on: " + toggleLiga.isOn);
			if (toggleLiga.isOn)
			{
				OneSignal.SendTag("ligas", "true");
				AppData.StaticData.pushLiga = true;
		        WebserviceController.instance.ModificaPushTrue ("push_liga", "Você receberá push de ligas", onModificado);
			}
			else
			{
				OneSignal.SendTag("ligas", "false");
				AppData.StaticData.pushLiga = false;
		        WebserviceController.instance.ModificaPush ("push_liga", "Você NÃO receberá push de ligas", onModificado);
				
			}
		}        
    }
	
	/// <summary>
	/// Callback for every request sent from this screen: it shows the message it receives and
	/// clears aguarde, so the next toggle change is accepted again.
	/// </summary>
	private void onModificado(string mensagem)
	{
		PopupController.instance.MostrarNotificacao (mensagem);
		aguarde = false;
	}
    public void _MostrarTimes()
    {
    }
	
    public void _MostrarPopupNotificacoes()
    {
        PopupController.instance.MostrarOpcoesPush();
    }
	
    public void _MostrarPopupSenhaNome()
    {
        PopupController.instance.MostrarSenhaNome();
    }
	
    public void _MostrarPopupEula()
    {
        PopupController.instance.MostrarEula(null, null);
    }
	public void _MostrarPopupContato()
	{
		PopupController.instance.MostrarContato ();	
	}
}
