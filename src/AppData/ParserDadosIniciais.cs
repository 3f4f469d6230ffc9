/*
 * Turns the initial JSON payload from the server into app state. User fields, activated teams,
 * notification flags, league limits, the player roster and the previous and next matches with
 * their bets are written into StaticData or GameDataConstants, and the hamburger menu's notice
 * indicators are refreshed. CriarDadosIniciais does everything in one synchronous pass and calls
 * onParseCompleted last. The roster must be read before any match, because LerPartida and
 * LerPalpite resolve player ids against StaticData.jogadores. Per-team PlayerPrefs keys, suffixed
 * with ConfiguracaoTime.instance.idTime, are seeded only when missing.
 */
using System;
using System.Collections.Generic;
using AppData.DataTypes;
using SimpleJSON;
using UnityEngine;

namespace AppData
{
    public static class ParserDadosIniciais
    {
        /// <summary>
        /// Expects dadosOriginais to be a JSON object. InterfaceMenuHamburguer.instance and
        /// ConfiguracaoTime.instance must already be available, because the parse uses them midway.
        /// </summary>
        public static void CriarDadosIniciais(string dadosOriginais, Delegates.EmptyDelegate onParseCompleted)
        {
            int i;
            JSONNode N = JSON.Parse(dadosOriginais);
            
            StaticData.idUsuario = N["IdUsuario"].AsInt;
            StaticData.idTimePadrao = N["IdTimePadrao"].AsInt;
            StaticData.nomeUsuario = N["NomeUsuario"];
            StaticData.emailSecundario = N["EmailSecundario"];
            StaticData.quemConvidou = N["ConvidadoPor"];
            StaticData.codigoConvite = N["CodigoConvites"];

            // The mini team list is rebuilt from scratch on every call. One team with aviso set is
            // enough to show the menu's new-team marker, and nothing here hides it again.
            StaticData.listaTimesMiniAtivados = new List<ObjetoTimeData>();
            foreach (JSONNode N_time in N["timesAtivados"].AsArray)
            {

                var timeObj = new ObjetoTimeData()
                {
                    id = N_time["id"].AsInt,
                    nome = N_time["time"],
                    aviso = N_time["aviso"].AsBool,
                    image = null
                };

                if (N_time["aviso"].AsBool)
                {
                    InterfaceMenuHamburguer.instance.temNovidadeTime.SetActive(true);
                }

                StaticData.listaTimesMiniAtivados.Add(timeObj);
            }

            // Server flags arrive as integers and only exactly 1 counts as true, so 2 or -1 both
            // become false.
            StaticData.temMensagem = N["TemMensagem"].AsInt == 1;
            StaticData.temConvite = N["TemConvite"].AsInt == 1;
            StaticData.temPromocao = N["TemPromocao"].AsInt == 1;
            StaticData.pushPromocao = N["PushPromocao"].AsInt == 1;
            StaticData.pushPartida = N["PushPartida"].AsInt == 1;
            StaticData.pushLiga = N["PushLiga"].AsInt == 1;
            // These two calls come only after all six flags above are written.
            InterfaceMenuHamburguer.instance.verificaAvisoNovidade();
            InterfaceMenuHamburguer.instance.AtivaAvisos();


            // idFacebook is overwritten only when the field is present and is not the literal text
            // "null"; otherwise any value from an earlier load is kept.
            if (N["IdFacebook"] != null && String.Compare(N["IdFacebook"], "null") != 0)
            {
                StaticData.idFacebook = N["IdFacebook"];
            }


            GameDataConstants.MaxLigas = N["MaxLigas"].AsInt;
            GameDataConstants.MaxUsuariosLigas = N["MaxUsuariosLigas"].AsInt;

            int regulVersao = N["VersaoRegulamento"].AsInt;

            // A regulation version newer than the stored one resets the stored version to 0. For
            // example, stored 2 and server 3 gives 0, while an equal or older server version
            // leaves it as is.
            if(regulVersao > StaticData.regulamentoVersao)
            {
                StaticData.regulamentoVersao = 0;
            }





            // Must come before the match blocks below, since they look players up in
            // StaticData.jogadores. With no roster in the payload, the previous
            // StaticData.jogadores stays.
            if (N["Jogadores"] != null && String.Compare(N["Jogadores"], "null") != 0)
                LerJogadores(N["Jogadores"]);

            if (N["PartidaAnterior"] != null && String.Compare(N["PartidaAnterior"], "null") != 0)
            {
                LerPartida(N["PartidaAnterior"], out AppData.StaticData.partidaAnterior);
                // Capacity comes from the bet count. Unlike the next match, null results from
                // LerPalpite stay in this list, so its length equals the number of bets.
                AppData.StaticData.palpitesPartidaAnterior = new List<Palpite>(N["PartidaAnterior"]["Apostas"].AsArray.Count);

                i = 0;
                foreach (JSONNode N_apostasAnterior in N["PartidaAnterior"]["Apostas"].AsArray)
                {  
                    AppData.StaticData.palpitesPartidaAnterior.Add(LerPalpite(N_apostasAnterior));
                    i++;
                }
            }
            else
            {
                AppData.StaticData.partidaAnterior = null;
            }
            // Each per-team key is seeded only when absent, so an existing stored value is never
            // overwritten here.
            if(!PlayerPrefs.HasKey("IdPartidaAnterior" + ConfiguracaoTime.instance.idTime))
            { 
                PlayerPrefs.SetInt("IdPartidaAnterior" + ConfiguracaoTime.instance.idTime, 0);

            }

            // Only PosicaoAntes is tested, but all four position and points keys are seeded
            // together as the string "0".
            if (!PlayerPrefs.HasKey("PosicaoAntes" + ConfiguracaoTime.instance.idTime))
            {
                PlayerPrefs.SetString("PosicaoAntes" + ConfiguracaoTime.instance.idTime, "0");
                PlayerPrefs.SetString("PontosAntes" + ConfiguracaoTime.instance.idTime, "0");
                PlayerPrefs.SetString("PosicaoDepois" + ConfiguracaoTime.instance.idTime, "0");
                PlayerPrefs.SetString("PontosDepois" + ConfiguracaoTime.instance.idTime, "0");

            }




            // Next match bets are sorted by id so index order matches bet order; entries without an
            // id are dropped first, so x.id - y.id only meets positive ids.
            if (N["ProximaPartida"] != null && String.Compare(N["ProximaPartida"], "null") != 0)
            {
                JSONNode nodeProximaPartida = N["ProximaPartida"];
                LerPartida(nodeProximaPartida, out AppData.StaticData.proximaPartida);

                AppData.StaticData.palpitesProximaPartida = new List<Palpite>(nodeProximaPartida["Apostas"].AsArray.Count);

                i = 0;
                foreach (JSONNode N_apostasProximo in nodeProximaPartida["Apostas"].AsArray)
                {
                    // A placeholder is added first so slot i exists before the assignment.
                    // LerPalpite can put null there, and the RemoveAll below clears it.
                    AppData.StaticData.palpitesProximaPartida.Add(new Palpite());
                    AppData.StaticData.palpitesProximaPartida[i] = LerPalpite(N_apostasProximo);
                    i++;
                }
                AppData.StaticData.palpitesProximaPartida.RemoveAll(p => p == null);

                AppData.StaticData.palpitesProximaPartida.Sort(new System.Comparison<Palpite>((Palpite x, Palpite y) =>
                {
                    // The subtraction gives ascending ids; for example, bets 9 and 4 end up as 4,
                    // 9.
                    return x.id - y.id;
                }));
            }
            else
            {
                AppData.StaticData.proximaPartida = null;
                // With no next match the list still holds one default Palpite, so index 0 can be
                // read.
                AppData.StaticData.palpitesProximaPartida = new List<Palpite>(1);
                AppData.StaticData.palpitesProximaPartida.Add(new Palpite());
            }
            if (!UnityEngine.PlayerPrefs.HasKey("MesAtual" + ConfiguracaoTime.instance.idTime))
            {
                // Stores the local month (1 to 12) only the first time for this team.
                PlayerPrefs.SetInt("MesAtual" + ConfiguracaoTime.instance.idTime, DateTime.Now.Month);
            }

            // Runs synchronously as the last step, and only if nothing above threw.
            onParseCompleted();
        }

        /// <summary>
        /// Builds the roster from a JSON array. Names are upper-cased, Ativo counts as true only
        /// when it equals 1, and Posicao goes through Conversoes.StringToPosicaoJogador. The list
        /// is ordered by position and replaces StaticData.jogadores, so later lookups see only this
        /// payload's players.
        /// </summary>
        static void LerJogadores(JSONNode dadosJogadores)
        {
            var lista = new List<Jogador>(dadosJogadores.Count);
            foreach (JSONNode jogadorInfo in dadosJogadores.AsArray)
            {
                Jogador jogador = new Jogador()
                {
                    id = jogadorInfo["Id"].AsInt,
                    nome = jogadorInfo["Nome"].Value.ToUpper(),
                    fotoUrl = jogadorInfo["Foto"],
                    posicao = Conversoes.StringToPosicaoJogador(jogadorInfo["Posicao"]),
                    ativo = jogadorInfo["Ativo"].AsInt == 1
                };

                lista.Add(jogador);
            }

            StaticData.jogadores = Methods.OrdenarListaDeJogadoresPorPosicao(lista);
        }

        static void AddJogadorToList(AppData.DataTypes.PosicaoJogador posicao, List<Jogador> lista)
        {
            foreach (Jogador jogador in lista)
            {
                if (jogador.posicao == posicao)
                    AppData.StaticData.jogadores.Add(jogador);
            }
        }

        /// <summary>
        /// Fills a Partida from one match node. Score and status fields are read even when there is
        /// no result; temResultado tells callers whether the lineup and scorer lists came from the
        /// server.
        /// </summary>
        static void LerPartida(JSONNode dadosPartida, out AppData.DataTypes.Partida partida)
        {
            AppData.DataTypes.Partida partidaInfo = new AppData.DataTypes.Partida();
            partidaInfo.temResultado = false;
            partidaInfo.id = dadosPartida["Id"].AsInt;
            partidaInfo.competicao = dadosPartida["Competicao"];
            partidaInfo.estadio = dadosPartida["Estadio"];
            partidaInfo.data = dadosPartida["Data"];
            partidaInfo.oponente = dadosPartida["Adversario"];
            partidaInfo.souMandante = dadosPartida["Mandante"].AsInt == 1;
            partidaInfo.placarMeuTime = dadosPartida["GolsFavor"].AsInt;
            partidaInfo.placarOponente = dadosPartida["GolsContra"].AsInt;
            partidaInfo.status = dadosPartida["Status"].AsInt;

            partida = partidaInfo;
            // Only a lineup of exactly 11 ids counts as a played match. Ten, twelve or no entries
            // give empty lineup and scorer lists and temResultado false.
            if (dadosPartida["Escalacao"] != null && dadosPartida["Escalacao"].AsArray.Count == 11)
            {
                List<Jogador> listaJogadores = new List<Jogador>(11);
                foreach (JSONNode N_jogador in dadosPartida["Escalacao"].AsArray)
                {
                    // Null nodes are skipped, and each id is resolved against the roster read
                    // earlier.
                    if(N_jogador != null)
                        listaJogadores.Add(Methods.PegarJogadorPorId(N_jogador.AsInt, StaticData.jogadores));
                }
                partidaInfo.jogadoresEscalados = Methods.OrdenarListaDeJogadoresPorPosicao(listaJogadores);

                // The same list is cleared and resized to the scorer count before collecting
                // scorers.
                listaJogadores.Clear();
                listaJogadores.Capacity = dadosPartida["Goleadores"].AsArray.Count;
                foreach (JSONNode N_jogador in dadosPartida["Goleadores"].AsArray)
                {
                    if(N_jogador != null)
                        listaJogadores.Add(Methods.PegarJogadorPorId(N_jogador.AsInt, StaticData.jogadores));
                }
                partidaInfo.goleadores = Methods.OrdenarListaDeJogadoresPorPosicao(listaJogadores);

                partidaInfo.temResultado = true;
            }
            else
            {
                partidaInfo.jogadoresEscalados = new List<Jogador>();
                partidaInfo.goleadores = new List<Jogador>();
                partidaInfo.temResultado = false;
            }


        }

        /// <summary>
        /// Returns null unless IdAposta is present and positive, so "0", "" and "-3" all give null.
        /// Otherwise it builds a bet whose pontos is the sum of its three point parts.
        /// </summary>
        static Palpite LerPalpite(JSONNode dadosPalpite)
        {
            Palpite palpiteInfo;
            if (!string.IsNullOrEmpty(dadosPalpite["IdAposta"]) && dadosPalpite["IdAposta"].AsInt > 0)
            {
                palpiteInfo = new Palpite()
                {
                    id = dadosPalpite["IdAposta"].AsInt,
                    placarMeuTime = dadosPalpite["GolsFavor"].AsInt,
                    placarOponente = dadosPalpite["GolsContra"].AsInt,
                    pontosEscalacao = dadosPalpite["PontosEscalacao"].AsInt,
                    pontosPlacar = dadosPalpite["PontosPlacar"].AsInt,
                    pontosGols = dadosPalpite["PontosGols"].AsInt
                };
                // For example, 4 lineup points, 3 score points and 2 goal points give 9.
                palpiteInfo.pontos = palpiteInfo.pontosEscalacao + palpiteInfo.pontosGols + palpiteInfo.pontosPlacar;
                // Both lists start empty rather than null, so a bet without Escalacao or
                // Goleadores still has usable lists.
                palpiteInfo.jogadores = new List<Jogador>(11);
                palpiteInfo.goleadores = new List<Jogador>(5);


                if (dadosPalpite["Escalacao"].AsArray != null && dadosPalpite["Escalacao"].AsArray.Count > 0)
                {
                    JSONArray jogadoresDoPalpite = dadosPalpite["Escalacao"].AsArray;
                    var listaJogadores = new List<Jogador>(11);
                    for (int j_i = 0; j_i < jogadoresDoPalpite.Count; j_i++)
                    {
                        // Ids not found in StaticData.jogadores are dropped, so the lineup can
                        // hold fewer players than the ids sent.
                        Jogador jogador = Methods.PegarJogadorPorId(jogadoresDoPalpite[j_i].AsInt, StaticData.jogadores);
                        if(jogador != null)
                            listaJogadores.Add(jogador);
                    }
                    palpiteInfo.jogadores = Methods.OrdenarListaDeJogadoresPorPosicao( listaJogadores );
                }

                if (dadosPalpite["Goleadores"].AsArray != null && dadosPalpite["Goleadores"].AsArray.Count > 0)
                {

                    JSONArray goleadoresDoPalpite = dadosPalpite["Goleadores"].AsArray;

                    var listaGoleadores = new List<Jogador>(11);
                    // Scorers are resolved the same way; unknown ids are dropped before ordering
                    // by position.
                    for (int j_i = 0; j_i < goleadoresDoPalpite.Count; j_i++)
                    {
                        Jogador jogador = Methods.PegarJogadorPorId(goleadoresDoPalpite[j_i].AsInt, StaticData.jogadores);
                        if (jogador != null)
                            listaGoleadores.Add(jogador);
                    }
                    palpiteInfo.goleadores = Methods.OrdenarListaDeJogadoresPorPosicao(listaGoleadores);
                }
            }
            else
            {
                palpiteInfo = null;

            }

            return palpiteInfo;
        }
    }
}
