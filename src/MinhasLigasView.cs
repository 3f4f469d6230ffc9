/*
 * Fills one recycled league cell from a MinhasLigasData item and opens that league when asked,
 * keeping only its id between the two calls.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class MinhasLigasView : EnhancedScrollerCellView
{
    #region Variaveis

    public int id;
    public Text nomeLiga;
    public Text donoLiga;
    public Image donoLigaFoto;
    #endregion

    #region Métodos
    //*Seta os dados do objeto
    public void SetData(MinhasLigasData data)
    {
        id = data.id;       
        nomeLiga.text = data.nome;
        donoLiga.text = data.donoNome;
        // Uses the cached Facebook picture only when the owner id is set, the cache exists, and it
        // holds that key with a non-null sprite; otherwise the cell shows the default avatar.
        if (!string.IsNullOrEmpty(data.donoIdFacebook) && AppData.StaticData.facebookPictures != null && 
            AppData.StaticData.facebookPictures.ContainsKey(data.donoIdFacebook) && 
            AppData.StaticData.facebookPictures[data.donoIdFacebook] != null)
        {
            donoLigaFoto.sprite = AppData.StaticData.facebookPictures[data.donoIdFacebook];
        }
        else
        {
            donoLigaFoto.sprite = ConfiguracaoTime.instance.GetSprite(ConfiguracaoTime.SpriteList.AvatarUsuario);
        }
    }

    public void _AbrirLiga()
    {
        LigasController.instance._MostrarLiga(id);
    }
    #endregion
}
