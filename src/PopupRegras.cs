/*
 * Shows the scoring rule tables (score, score on a draw, line-up and goals) and the rules text,
 * one at a time. When a Palpite is given, the row for the points it earned is highlighted by
 * turning on one marker object in the visible table. Without a Palpite, all markers are off. Which
 * score table appears depends on whether the previous match ended level, and the rules text is
 * downloaded and cached in AppData.StaticData the first time it is needed.
 */
using UnityEngine;
using UnityEngine.UI;
using AppData;
using SimpleJSON;

public class PopupRegras : PopupBase
{
    private enum TipoTela
    {
        Placar,
        PlacarEmpate,
        Escalacao,
        Gols,
        Regulamento
    }

    public GameObject tabelaPlacar;
    public GameObject tabelaPlacarEmpate;
    public GameObject tabelaEscalacao;
    public GameObject tabelaGols;
    public GameObject telaRegulamento;

    public Button botaoPlacar;
    public Button botaoEscalacao;
    public Button botaoGols;
    public Button botaoRegulamento;

    public Text textRegulamento;

    public GameObject[] marcadoresPlacar;
    public GameObject[] marcadoresPlacarEmpate;
    public GameObject[] marcadoresEscalacao;
    public GameObject[] marcadoresGols;

    private AppData.DataTypes.Palpite _myPalpite;

    public void Initialize(AppData.DataTypes.Palpite palpite = null)
    {
        // The palpite is kept so the line-up and goals tabs can highlight their rows later.
        _myPalpite = palpite;
        int marcador = -1;
        GameObject[] marcadores = null;

        // A draw in AppData.StaticData.partidaAnterior selects the draw table, which has rows only
        // for 25 and 15 points.
        if (AppData.StaticData.partidaAnterior.placarMeuTime == AppData.StaticData.partidaAnterior.placarOponente)
        {
            FecharOutrasTelas(TipoTela.PlacarEmpate);
            marcadores = marcadoresPlacarEmpate;
            if (_myPalpite != null)
            {
                switch (_myPalpite.pontosPlacar)
                {
                    case 25:
                        marcador = 0;
                        break;
                    case 15:
                        marcador = 1;
                        break;
                }
            }
        }
        else
        {
            FecharOutrasTelas(TipoTela.Placar);
            marcadores = marcadoresPlacar;
            if (_myPalpite != null)
            {
                // When the match had a winner, 25 points maps to row 0, 20 to row 1, 15 to row 2,
                // 10 to row 3 and 5 to row 4. Any other value, such as 0 or 12, leaves marcador at
                // -1, which switches every marker off.
                switch (_myPalpite.pontosPlacar)
                {
                    case 25:
                        marcador = 0;
                        break;
                    case 20:
                        marcador = 1;
                        break;
                    case 15:
                        marcador = 2;
                        break;
                    case 10:
                        marcador = 3;
                        break;
                    case 05:
                        marcador = 4;
                        break;
                }
            }
        }

        // At most one marker stays on; a marcador of -1, or one past the array's end, switches
        // them all off.
        for (int i = 0; i < marcadores.Length; i++)
        {
            if (i == marcador)
            {
                marcadores[i].SetActive(true);
            }
            else
            {
                marcadores[i].SetActive(false);
            }
        }
    }

    public void _MostrarRegrasEscalacao()
    {
        FecharOutrasTelas(TipoTela.Escalacao);

        int marcador = -1;
        if (_myPalpite != null)
        {
            // Line-up points 15, 11, 9, 7 and 5 map to rows 0 to 4.
            switch (_myPalpite.pontosEscalacao)
            {
                case 15:
                    marcador = 0;
                    break;
                case 11:
                    marcador = 1;
                    break;
                case 9:
                    marcador = 2;
                    break;
                case 7:
                    marcador = 3;
                    break;
                case 5:
                    marcador = 4;
                    break;
            }
        }

        for (int i = 0; i < marcadoresEscalacao.Length; i++)
        {
            if (i == marcador)
            {
                marcadoresEscalacao[i].SetActive(true);
            }
            else
            {
                marcadoresEscalacao[i].SetActive(false);
            }
        }
    }

    public void _MostrarRegrasGols()
    {
        FecharOutrasTelas(TipoTela.Gols);

        int marcador = -1;
        if (_myPalpite != null)
        {
            // The goal rows are not in descending order: 10 is row 0, 22 is row 1 and 35 is row 2.
            switch (_myPalpite.pontosGols)
            {
                case 10:
                    marcador = 0;
                    break;
                case 22:
                    marcador = 1;
                    break;
                case 35:
                    marcador = 2;
                    break;
            }
        }

        for (int i = 0; i < marcadoresGols.Length; i++)
        {
            if (i == marcador)
            {
                marcadoresGols[i].SetActive(true);
            }
            else
            {
                marcadoresGols[i].SetActive(false);
            }
        }
    }

    public void _MostrarRegulamento()
    {
        FecharOutrasTelas(TipoTela.Regulamento);
        // A version above zero means StaticData already holds the rules text, so no request is
        // sent.
        if (AppData.StaticData.regulamentoVersao > 0)
        {
            textRegulamento.text = AppData.StaticData.regulamento;
        }
        else
        {
            WebserviceController.instance.AtualizarRegras((bool sucesso, string result) => {
                if (!sucesso)
                {
                    textRegulamento.text = "Erro ao baixar regulamento";
                }
                else
                {
                    // On success the reply is parsed as JSON, and its Versao and Regulamento
                    // fields are cached, so later openings skip the request.
                    JSONNode response = JSON.Parse(result);
                    AppData.StaticData.regulamentoVersao = response["Versao"].AsInt;
                    AppData.StaticData.regulamento = (string)response["Regulamento"];
                    textRegulamento.text = AppData.StaticData.regulamento;
                }
            });
        }
    }

    private void FecharOutrasTelas(TipoTela tipo)
    {
        tabelaPlacar.SetActive(tipo == TipoTela.Placar);
        tabelaPlacarEmpate.SetActive(tipo == TipoTela.PlacarEmpate);
        tabelaEscalacao.SetActive(tipo == TipoTela.Escalacao);
        tabelaGols.SetActive(tipo == TipoTela.Gols);
        telaRegulamento.SetActive(tipo == TipoTela.Regulamento);

        // The score button stays disabled for both score tables, since either one is the score
        // view.
        botaoPlacar.interactable = tipo != TipoTela.Placar && tipo != TipoTela.PlacarEmpate;
        botaoEscalacao.interactable = tipo != TipoTela.Escalacao;
        botaoGols.interactable = tipo != TipoTela.Gols;
        botaoRegulamento.interactable = tipo != TipoTela.Regulamento;
    }

    public void _Fechar()
    {
        PopupController.instance.FecharPopups();
    }
}
