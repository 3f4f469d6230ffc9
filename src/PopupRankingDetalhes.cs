/*
 * Lists the user's detailed ranking entries for the month offset taken from the ranking screen.
 * Initialize clears the list and shows a wait indicator. WebserviceController.PegarRankingDetalhes
 * then reports how many entries it stored in AppData.StaticData.listaRankingDetalhes, along with
 * the extra points. The list is built from that static data, or an empty-state panel appears when
 * the count is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRankingDetalhes : PopupBase
{
    public ListaRankingDetalhesController listaRankingDetalhesController;

    public GameObject naoPossuiPalpites;
    public GameObject aguarde;
    public GameObject cabecalho;
    public GameObject pontosExtras;

    private int diminuiMes;

    public void Initialize()
    {
        // The offset is read from the ranking screen each time the popup opens, so it follows that
        // screen's current value.
        diminuiMes = TelasController.instance.telaRanking.getDiminuiMes();

        listaRankingDetalhesController.LimparLista();
        naoPossuiPalpites.gameObject.SetActive(false);
        cabecalho.gameObject.SetActive(false);
        aguarde.gameObject.SetActive(true);

        WebserviceController.instance.PegarRankingDetalhes(diminuiMes, (int quantLista, int extra) => {
            aguarde.gameObject.SetActive(false);

            if (quantLista > 0)
            {
                cabecalho.gameObject.SetActive(true);
                listaRankingDetalhesController.Initialize(() =>
                {
                }, AppData.StaticData.listaRankingDetalhes, true);
            }
            else
            {
                listaRankingDetalhesController.LimparLista();
                naoPossuiPalpites.gameObject.SetActive(true);
            }

            // The extra points are written whether or not there are entries, so they still show
            // when the count is zero.
            pontosExtras.GetComponent<Text>().text = extra.ToString();
        });
    }

    public void _Fechar()
    {
        listaRankingDetalhesController.LimparLista();
        PopupController.instance.FecharPopup(this);
    }

    /// <summary>
    /// Maps 1 to 12 to Portuguese month names; any other value, such as 0, returns "Ano".
    /// </summary>
    private string GetNomeMes(int mes)
    {
        switch (mes)
        {
            case 1:
                return "Janeiro";
            case 2:
                return "Fevereiro";
            case 3:
                return "Março";
            case 4:
                return "Abril";
            case 5:
                return "Maio";
            case 6:
                return "Junho";
            case 7:
                return "Julho";
            case 8:
                return "Agosto";
            case 9:
                return "Setembro";
            case 10:
                return "Outubro";
            case 11:
                return "Novembro";
            case 12:
                return "Dezembro";
            default:
                return "Ano";
        }
    }
}
