/*
 * Holds one scorer row's values for ObjetoGoleadorView.SetData, plus an abbreviated name.
 */
using System;
/// <summary>
///Uma instância de jogador da liga
/// </summary>
public class ObjetoGoleadorData
{
    public int id;
    public string nome;
	public string posicao;
	public int gols;
	public bool estaNaSelecao;
	public bool podeMaisGols;
	public bool podeMenosGols;

    public string nomeAbreviado
    {
        get
        {
            if (!nome.Contains(" "))
                return nome;

            string[] nomeSepara = nome.Split(' ');

            // Joins the first token's first character to the last token: "Xa Yb Zc" gives "X. Zc".
            return nomeSepara[0][0] + ". " + nomeSepara[nomeSepara.Length - 1];
        }
    }
}
