/*
 * Pairs a promotion record with the scroller cell that shows it: ObjetoBaresView.SetData copies
 * the record into the cell's text, image and status objects, builds a date line from the start and
 * end strings, and keeps the record so AbrirPromocao can hand it to the popup.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ObjetoBaresData
{
    public int id; //id da tabela promoções
    public int id_bar; //id da tabela bares
    public string nome;
    public string endereco;
    public string descricao;

    public string adversario;
    public bool isMandante;

    public Sprite foto;

    public string dataInicio;
    public string dataFim;
    public string codigo;
    public AppData.DataTypes.StatusPromocao status;
    public string resultado;
    public AppData.DataTypes.RequisitoPromocao[] requisitos;
    
    /// <summary>
    /// Reading requisitos.Length needs a non-null array.
    /// </summary>
    public override string ToString()
    {
        return "[ObjetoBaresData] - " +
                            "id: " + id +
                            " - id_bar: " + id_bar +
                            " - nome" + nome +
                            " - endereço: " + endereco +
                            " - descricao: " + descricao +
                            " - adversario: " + adversario +
                            " - mandante: " + isMandante +
                            " - foto: " + foto +
                            " - dataInicio: " + dataInicio +
                            " - dataFim: " + dataFim +
                            " - codigo: " + codigo +
                            " - resultado: " + resultado +
                            " - requisitos.length: " + requisitos.Length;
    }
}
public class ObjetoBaresView : EnhancedScrollerCellView
{
    public int id;
    public Image foto;
    public Text nome;
    public Text descricao;
    public Text dataHora;
    public GameObject[] status;
    public Text resultado;

    public ObjetoBaresData objBaresData;

    #region Métodos
    public void SetData(ObjetoBaresData data)
    {
        this.objBaresData = data;
        this.id = data.id;
        this.nome.text = data.nome;
        this.descricao.text = data.descricao;
        this.foto.sprite = data.foto;
        // Both date strings are parsed with DateTime.Parse under the current culture and compared
        // with local time. A promotion that has not started gets a one-day or a range wording; one
        // already started shows only its end. For example, a start and end 6 hours apart that both
        // lie ahead take the first branch, while 48 hours apart take the range branch.
        if (System.DateTime.Compare(System.DateTime.Now, System.DateTime.Parse(data.dataInicio)) < 0)
        {
            if (System.DateTime.Parse(data.dataFim).Subtract(System.DateTime.Parse(data.dataInicio)).TotalHours < 24)
            {
                // The capacity is only a starting size; the builder grows if the formatted text is
                // longer.
                StringBuilder sb = new StringBuilder(28);
                sb.Append("Dia ");
                sb.Append(Conversoes.DataSistemaParaData(data.dataInicio, false));
                sb.Append(", a partir de ");
                sb.Append(Conversoes.DataSistemaParaHora(data.dataInicio));

                dataHora.text = sb.ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder(28);
                sb.Append("De ");
                sb.Append(Conversoes.DataSistemaParaData(data.dataInicio, false));
                sb.Append(", ");
                sb.Append(Conversoes.DataSistemaParaHora(data.dataInicio));
                sb.Append(", até ");
                sb.Append(Conversoes.DataSistemaParaData(data.dataFim, false));
                sb.Append(", ");
                sb.Append(Conversoes.DataSistemaParaHora(data.dataFim));

                dataHora.text = sb.ToString();
            }
        }
        else
        {
            // Reached when the start is now or past, whatever the end, so the text names only the
            // end time and day.
            StringBuilder sb = new StringBuilder(22);
            sb.Append("Até ");
            sb.Append(Conversoes.DataSistemaParaHora(data.dataFim));
            sb.Append(" do dia ");
            sb.Append(Conversoes.DataSistemaParaData(data.dataFim, false));

            dataHora.text = sb.ToString();
        }
        // Needs at least three entries in status; each is shown only for its matching value, so
        // any other status leaves all three hidden.
        status[0].SetActive(data.status == AppData.DataTypes.StatusPromocao.Ganhou);
        status[1].SetActive(data.status == AppData.DataTypes.StatusPromocao.Ativo);
        status[2].SetActive(data.status == AppData.DataTypes.StatusPromocao.NaoDisponivel);
        this.resultado.text = data.resultado;
    }

    public void AbrirPromocao()
    {
        PopupController.instance.MostrarPromocao(objBaresData);
    }
    #endregion
}
