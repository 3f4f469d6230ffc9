/*
 * Holds two static lists of ObjetoJogadorData, shared process-wide and null until assigned.
 */
using System.Collections.Generic;

public static class ListaJogadoresData {
    public static List<ObjetoJogadorData> jogadores;
    public static List<ObjetoJogadorData> escalados;
}
