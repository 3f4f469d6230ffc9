/*
 * Holds one social feed post and the cell that shows it; SetData copies its id, text, date and
 * image, and a null image clears the cell's sprite.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
public class ObjetoSocialData
{
    public int id;
    public string data;
    public string mensagem;
    public Sprite image;
}

public class ObjetoSocialView : EnhancedScrollerCellView
{
    public int id;
    public Text mensagem;
    public Text data;
    public Image image;

    #region Métodos
    public void SetData(ObjetoSocialData data)
    {
        this.id = data.id;
        this.mensagem.text = data.mensagem;
        this.data.text = data.data;
        this.image.sprite = data.image;
    }
    #endregion
}
