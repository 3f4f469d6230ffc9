/*
 * Feeds start-up JSON to ParserDadosIniciais.CriarDadosIniciais and checks what lands in
 * StaticData and in the side menu's notice objects. Menu has to run before each parse: it puts a
 * ConfiguracaoTime with idTime 1 in the scene, registers it as the instance and returns the menu
 * whose flags are checked.
 */
using System.Linq;
using AppData;
using AppData.DataTypes;
using UnityEngine;
using Xunit;

public class ParserDadosIniciaisTeste : TesteApp {

    const string Escalacao = "[1,2,3,1,2,3,1,2,3,1,2]";

    const string Jogadores = "[{\"Id\":1,\"Nome\":\"Zeca\",\"Posicao\":\"Atacante\",\"Ativo\":1}," +
        "{\"Id\":2,\"Nome\":\"Beto\",\"Posicao\":\"Goleiro\",\"Ativo\":1}," +
        "{\"Id\":3,\"Nome\":\"Abel\",\"Posicao\":\"Atacante\",\"Ativo\":0}]";

    /// <summary>
    /// The objects the parser reads: the club's settings and the side menu.
    /// </summary>
    static InterfaceMenuHamburguer Menu() {
        Host.Fill<ConfiguracaoTime>(new GameObject("Configuracao")).idTime = 1;
        ConfiguracaoTime.instance = Object.FindObjectOfType<ConfiguracaoTime>();
        return Host.Fill<InterfaceMenuHamburguer>(new GameObject("Menu"));
    }

    static void Ler(string json) {
        bool fim = false;
        ParserDadosIniciais.CriarDadosIniciais(json, () => fim = true);
        // The flag is set only by the callback, so this passes only when CriarDadosIniciais calls
        // it before returning.
        Assert.True(fim);
    }

    [Fact]
    public void PreencheStaticDataEOsAvisosDoMenu() {
        InterfaceMenuHamburguer menu = Menu();
        Ler("{\"IdUsuario\":7,\"NomeUsuario\":\"Ana\",\"IdFacebook\":\"null\",\"TemMensagem\":1,\"TemConvite\":0,\"TemPromocao\":1," +
            "\"timesAtivados\":[{\"id\":1,\"time\":\"A\",\"aviso\":false},{\"id\":2,\"time\":\"B\",\"aviso\":true}]," +
            "\"Jogadores\":" + Jogadores + "," +
            "\"PartidaAnterior\":{\"Id\":10,\"GolsFavor\":2,\"Escalacao\":" + Escalacao + ",\"Goleadores\":[1,1]," +
                "\"Apostas\":[{\"IdAposta\":5,\"PontosPlacar\":5,\"PontosEscalacao\":3,\"PontosGols\":2,\"Escalacao\":[1,2,99],\"Goleadores\":[1]},{\"GolsFavor\":1}]}," +
            "\"ProximaPartida\":{\"Id\":11,\"Status\":3,\"Apostas\":[{\"IdAposta\":9},{\"GolsFavor\":1},{\"IdAposta\":4}]}}");

        Assert.Equal(7, StaticData.idUsuario);
        Assert.True(string.IsNullOrEmpty(StaticData.idFacebook));
        // Abel has Ativo 0 yet is still listed; the goalkeeper comes first, then the forwards
        // alphabetically, all upper-cased.
        Assert.Equal(new[] { "BETO", "ABEL", "ZECA" }, StaticData.jogadores.Select(j => j.nome));
        Assert.True(StaticData.partidaAnterior.temResultado);
        Palpite melhor = StaticData.palpitesPartidaAnterior[0];
        // 10 is the first bet's PontosPlacar 5 + PontosEscalacao 3 + PontosGols 2.
        Assert.Equal(10, melhor.pontos);
        // Of the line-up [1,2,99] only known players remain, and Beto (id 2) leads.
        Assert.Equal(new[] { 2, 1 }, melhor.jogadores.Select(j => j.id));
        // The second bet has no IdAposta and stays as a null slot.
        Assert.Null(StaticData.palpitesPartidaAnterior[1]);
        // From 9, an id-less bet and 4, the id-less one is dropped and the rest come ordered by
        // id.
        Assert.Equal(new[] { 4, 9 }, StaticData.palpitesProximaPartida.Select(p => p.id));
        Assert.True(menu.temMensagem.activeSelf);
        Assert.False(menu.temConvite.activeSelf);
        Assert.True(menu.temNovidadeTime.activeSelf);
    }

    [Fact]
    public void PartidasAusentesOuNullEVersaoNovaDasRegras() {
        Menu();
        StaticData.regulamentoVersao = 2;
        Ler("{\"VersaoRegulamento\":3,\"Jogadores\":" + Jogadores + ",\"PartidaAnterior\":\"null\"," +
            "\"ProximaPartida\":{\"Id\":11,\"Escalacao\":[1,2],\"Apostas\":[]}}");
        Assert.Null(StaticData.partidaAnterior);
        Assert.False(StaticData.proximaPartida.temResultado);
        Assert.Empty(StaticData.palpitesProximaPartida);
        // A server version (3) unlike the stored one (2) leaves regulamentoVersao at 0.
        Assert.Equal(0, StaticData.regulamentoVersao);

        Ler("{\"VersaoRegulamento\":0,\"ProximaPartida\":\"null\"}");
        Assert.Null(StaticData.proximaPartida);
        // With ProximaPartida "null" the next-match bets still hold one entry, of id 0.
        Assert.Equal(0, Assert.Single(StaticData.palpitesProximaPartida).id);
    }
}
