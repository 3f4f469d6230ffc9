/*
 * Builds the shared ranking list in one static call: TempInitialize creates 23 ObjetoRankingData
 * entries in memory, with no request or file read, and publishes them through the static rankings
 * field. Every entry has 1000 points and no photo or Facebook id, so ObjetoRankingView.SetData
 * falls through to the default user avatar for each one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListaRankingData
{
    /// <summary>
    /// Null until TempInitialize first runs; each later call swaps in a newly built list rather
    /// than editing the old one, so code that kept the previous reference still sees the previous
    /// names.
    /// </summary>
    public static List<ObjetoRankingData> rankings;

    public static void TempInitialize()
    {
        // Entries are collected in a local list and published only at the end, so the static field
        // never holds a half-filled list.
        List<ObjetoRankingData> result = new List<ObjetoRankingData>();
        // The integer overload of Random.Range excludes its upper bound, so each name suffix is 0
        // to 998 and two entries can share a name. Positions run 1 to 23 in list order, and
        // fundo1Ativo is true on odd positions and false on even ones, e.g. position 1 true, 2
        // false, 3 true.
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 1, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 2, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 3, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 4, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 5, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 6, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 7, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 8, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 9, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 10, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 11, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 12, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 13, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 14, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 15, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 16, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 17, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 18, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 19, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 20, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 21, pontos = 1000, foto = null, fundo1Ativo = true});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 22, pontos = 1000, foto = null, fundo1Ativo = false});
        result.Add(new ObjetoRankingData { nome = "Joao " + Random.Range(0, 999), posicao = 23, pontos = 1000, foto = null, fundo1Ativo = true});
        
        rankings = result;
    }
}
