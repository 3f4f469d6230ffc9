/*
 * Holds one player row with a selection flag; nomeAbreviado turns "Xa Yb Zc" into "X. Zc" and
 * returns a nome with no space unchanged.
 */
using System;

/// <summary>
/// Uma instância de jogador da liga
/// </summary>
public class ObjetoJogadorData
{
	public int id;
	public string nome;
	public string posicao;
	public bool selecionado;

    public string nomeAbreviado
    {
        get
        {
            if (!nome.Contains(" "))
                return nome;

            string[] nomeSepara = nome.Split(' ');

            return nomeSepara[0][0] + ". " + nomeSepara[nomeSepara.Length - 1];
        }
    }
}
