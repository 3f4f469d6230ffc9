/*
 * Shows one invite with its owner's picture and passes the accept and decline buttons on to
 * LigasConvitesController with the invite id.
 */
using AppData;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class LigasConvitesView : EnhancedScrollerCellView
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	public int id;
	public Text nomeLiga;
	public Text donoLiga;
	public Image donoLigaFoto;
	//#########################################################################
	// METHODS
	//#########################################################################
	public void SetData(LigasConvitesData data){
		id = data.id;
		nomeLiga.text = data.nome;
		donoLiga.text = data.donoNome;
		// The cached Facebook picture is used only when the owner has a Facebook id and the cache
		// exists and holds a non-null sprite for it; anything else falls back to the default user
		// avatar.
		if(!string.IsNullOrEmpty(data.donoIdFacebook) && StaticData.facebookPictures != null && StaticData.facebookPictures.ContainsKey(data.donoIdFacebook) && StaticData.facebookPictures[data.donoIdFacebook] != null){
			donoLigaFoto.sprite = StaticData.facebookPictures[data.donoIdFacebook];
		}else{
			donoLigaFoto.sprite = ConfiguracaoTime.instance.GetSprite(ConfiguracaoTime.SpriteList.AvatarUsuario);
		}
	}

	/// <summary>
	/// id is the value last set by SetData.
	/// </summary>
	public void _Aceitar(){
		LigasConvitesController.instance.AceitarConvite(id);
	}

	public void _Recusar(){
		LigasConvitesController.instance.RecusarConvite(id);
	}
	//#########################################################################
	// EVENTS
	//#########################################################################
}
