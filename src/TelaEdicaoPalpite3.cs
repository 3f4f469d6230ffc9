using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using AppData;
using AppData.DataTypes;

/// <summary>
/// Third step of the prediction: the squad, line-up marked, with goals up and down, no more goals
/// than the guess gives the club.
/// </summary>
public class TelaEdicaoPalpite3 : MonoBehaviour
{
    public PalpiteEstaticoGols golsController;
    public ListaGoleadoresController listaController;
    public BotoesController botoesController;
    public ObjetoGoleadorView prefabJogador;

    private List<ObjetoGoleadorData> _myListaJogadores;

    public GameObject rootCanvas
    {get{ return transform.root.gameObject;}}

    public void Initialize(){
        _myListaJogadores = new List<ObjetoGoleadorData>();
        foreach (Jogador jogador in StaticData.jogadores) {
            if (jogador != null) {
                bool naSelecao = AppController.palpiteAtual.jogadores.Exists(j => j != null && j.id == jogador.id);
                _myListaJogadores.Add(new ObjetoGoleadorData() { id = jogador.id, nome = jogador.nome, posicao = jogador.posicaoString, estaNaSelecao = naSelecao });
            }
        }
        AtualizarGoleador(0);
        listaController.Initialize(prefabJogador, _myListaJogadores, delegate (int id, int gols) {
            AppController.instance.AlterarGolsGoleador(id, gols > 0);
            AtualizarGoleador(id);
        });
    }

    /// <summary>
    /// Counts each player's goals again from the guess, as a scorer stands once per goal.
    /// </summary>
    public void AtualizarGoleador(int id){
        List<Jogador> goleadores = AppController.palpiteAtual.goleadores;
        foreach (ObjetoGoleadorData jogador in _myListaJogadores) {
            jogador.gols = goleadores.FindAll(j => j != null && j.id == jogador.id).Count;
            jogador.podeMaisGols = goleadores.Count < AppController.palpiteAtual.placarMeuTime;
            jogador.podeMenosGols = jogador.gols > 0;
        }
        golsController.Initialize(goleadores);
        if (id > 0) {
            listaController.targetScroller.ReloadData(listaController.targetScroller.NormalizedScrollPosition);
        }
    }
}
