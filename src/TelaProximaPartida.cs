/*
 * Displays one of three views of a match through palpiteEstatico: index 0 shows the real result, 1
 * the first bet, and any other value the second bet. Initialize only stores the match and the two
 * bets, so it must run before MostrarPalpite. Each bet a view reads must be non-null. Hit flags
 * and points are filled only where they apply; otherwise null and -1 are passed on.
 */
using System.Collections.Generic;
using AppData.DataTypes;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class TelaProximaPartida : MonoBehaviour
{
    public PalpiteEstaticoController palpiteEstatico;
    public Button comprarPalpiteButton;
    public Button segundoPalpiteButton;
    private Partida _myPartida;
    private Palpite _myPrimeiroPalpite;
    private Palpite _mySegundoPalpite;
    private bool _myMostrarAcertosEscalacao;
    private int _myIndiceDoPalpite;
    private bool _myMostrarCabecalhoPadrao = true;

    /// <summary>
    /// Returns the top of this object's transform hierarchy, which is the object itself when it has
    /// no parent.
    /// </summary>
    public GameObject rootCanvas
    {
        get { return this.transform.root.gameObject; }
    }

    public void Initialize(Partida partida, Palpite primeiro, Palpite segundo, bool mostrarCabecalhoPadrao, bool mostrarAcertosEscalacao)
    {
        this._myPartida = partida;
        this._myPrimeiroPalpite = primeiro;
        this._mySegundoPalpite = segundo;
        this._myMostrarCabecalhoPadrao = mostrarCabecalhoPadrao;
        this._myMostrarAcertosEscalacao = mostrarAcertosEscalacao;
    }

    public void MostrarPalpite(int numeroPalpite)
    {
        this._myIndiceDoPalpite = numeroPalpite;

        int placarTime = -1;
        int placarAdversario = -1;
        List<Jogador> jogadoresEscalados = null;
        List<bool> listaAcertos = null;
        List<Jogador> goleadores = null;
        int pontos = -1;

        // For the real result, the flag chooses which bet is compared with the match: true uses
        // the first bet's lineup and points, false the second's. Points are always set in this
        // branch.
        if (this._myIndiceDoPalpite == 0)
        {
            placarTime = _myPartida.placarMeuTime;
            placarAdversario = _myPartida.placarOponente;
            jogadoresEscalados = _myPartida.jogadoresEscalados;
            goleadores = _myPartida.goleadores;
            if (this._myMostrarAcertosEscalacao)
            {
                listaAcertos = _myPartida.PegarListaDeAcertos(_myPrimeiroPalpite.jogadores);
                pontos = _myPrimeiroPalpite.pontos;
            }
            else
            {
                listaAcertos = _myPartida.PegarListaDeAcertos(_mySegundoPalpite.jogadores);
                pontos = _mySegundoPalpite.pontos;
            }
        }
        else if (this._myIndiceDoPalpite == 1)
        {
            placarTime = _myPrimeiroPalpite.placarMeuTime;
            placarAdversario = _myPrimeiroPalpite.placarOponente;
            jogadoresEscalados = _myPrimeiroPalpite.jogadores;
            goleadores = _myPrimeiroPalpite.goleadores;
            if (this._myMostrarAcertosEscalacao)
            {
                // Here the comparison flips, so the bet's lineup is checked against the real
                // lineup. With the flag off, hits stay null and points stay -1.
                listaAcertos = _myPrimeiroPalpite.PegarListaDeAcertos(_myPartida.jogadoresEscalados);
                pontos = _myPrimeiroPalpite.pontos;
            }
        }
        else
        {
            placarTime = _mySegundoPalpite.placarMeuTime;
            placarAdversario = _mySegundoPalpite.placarOponente;
            jogadoresEscalados = _mySegundoPalpite.jogadores;
            goleadores = _mySegundoPalpite.goleadores;
            if (this._myMostrarAcertosEscalacao)
            {
                listaAcertos = _mySegundoPalpite.PegarListaDeAcertos(_myPartida.jogadoresEscalados);
                pontos = _mySegundoPalpite.pontos;
            }
        }

        this.palpiteEstatico.SetPlacar(this._myPartida.oponente, this._myPartida.souMandante, placarTime, placarAdversario);
        this.palpiteEstatico.SetEscalacao(jogadoresEscalados, listaAcertos, pontos);
        this.palpiteEstatico.SetGoleadores(goleadores);
    }
}
