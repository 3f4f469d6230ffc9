/*
 * Holds one ranking row and the cell that shows it; SetData copies the row into the cell and
 * resolves its photo from the row, the shared Facebook picture cache or the default avatar.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class ObjetoRankingData
{
    public int id;
    public int posicao;
    public string nome;
    public string idFacebook;
    public int pontos;
    public Sprite foto;

    public bool fundo1Ativo;
}

public class ObjetoRankingView : EnhancedScrollerCellView
{
    public int id;
    public string idFacebook;

    public GameObject premiado;
    public GameObject normal;

    public Image foto;
    public Text posicao;
    public Text nome;
    public Text pontos;

    #region Métodos
    public void SetData(ObjetoRankingData data, bool mostrarBotaoExcluir = false)
    {
        this.id = data.id;
        this.idFacebook = data.idFacebook;
        this.posicao.text = data.posicao.ToString();
        this.nome.text = data.nome;
        this.pontos.text = data.pontos.ToString();

        // Recycled cells may come from another row, so the plain background is reset on every
        // bind.
        normal.SetActive(true);
        premiado.SetActive(false);

        if (!string.IsNullOrEmpty(data.idFacebook))
        {
            if (data.foto != null)
            {
                this.foto.sprite = data.foto;
            }
            else if (AppData.StaticData.facebookPictures.ContainsKey(data.idFacebook) && AppData.StaticData.facebookPictures[data.idFacebook] != null)
            {
                // Stores the cached sprite back into the row, so the next bind of the same row
                // takes the first branch without a lookup.
                data.foto = AppData.StaticData.facebookPictures[data.idFacebook];
                this.foto.sprite = data.foto;
            }
        }
        else
        {
            this.foto.sprite = ConfiguracaoTime.instance.GetSprite(ConfiguracaoTime.SpriteList.AvatarUsuario);
        }
    }

    public void _ExcluirUsuario()
    {

    }
    #endregion
}
