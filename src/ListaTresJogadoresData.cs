/*
 * Holds one static list of ObjetoTresJogadoresData, null until some code assigns it.
 */
using System.Collections.Generic;

public static class ListaTresJogadoresData {
    public static List<ObjetoTresJogadoresData> jogadores;
}
