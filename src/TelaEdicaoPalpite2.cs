/*
 * Second step of the prediction: the squad is shown in rows of three players, each marked when it
 * is already in the prediction. Initialize builds the rows into the static
 * ListaTresJogadoresData.jogadores and starts the player list and the line-up table.
 * SelecionarJogador keeps the row data, the row views that currently exist and the table in step
 * when a player is picked or dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using AppData;
using AppData.DataTypes;
using EnhancedUI.EnhancedScroller;

public class TelaEdicaoPalpite2 : MonoBehaviour
{
    public ListaTresJogadoresController listaJogadores;
    public TabelaEscaladosPalpite tabelaEscalados;

    public GameObject rootCanvas
    {get{ return transform.root.gameObject;}}

    public void Initialize(){
        ListaTresJogadoresData.jogadores = new List<ObjetoTresJogadoresData>();

        ObjetoTresJogadoresData tresJogadores = new ObjetoTresJogadoresData();
        int indice = 0;
        for (int i = 0; i < StaticData.jogadores.Count; i++)
        {
            Jogador jogador = StaticData.jogadores[i];
            // Null and inactive players are skipped without taking a slot.
            if(jogador != null && jogador.ativo){
                tresJogadores.id[indice] = jogador.id;
                tresJogadores.nome[indice] = jogador.nome;
                tresJogadores.posicao[indice] = jogador.posicaoShort;
                tresJogadores.foto[indice] = jogador.foto;
                Jogador jogadorPalpite = Methods.PegarJogadorPorId(jogador.id, AppController.palpiteAtual.jogadores);
                if(jogadorPalpite != null){
                    tresJogadores.selecionado[indice] = true;
                }else{
                    tresJogadores.selecionado[indice] = false;
                }

                // A row is closed once its third slot is filled or at the last list entry; for
                // example, 4 active players give rows of 3 and 1.
                if(indice >= 2 || i >= StaticData.jogadores.Count-1){
                    ListaTresJogadoresData.jogadores.Add(tresJogadores);
                    tresJogadores = new ObjetoTresJogadoresData();
                    indice = 0;
                }else{
                    indice++;
                }
            }
        }
        // Adds a partial row left open when the last list entries were null or inactive, for
        // example an inactive 5th player after 4 active ones.
        if(indice > 0){
            ListaTresJogadoresData.jogadores.Add(tresJogadores);
        }

        listaJogadores.Initialize();
        tabelaEscalados.Initialize();
    }

    public void SelecionarJogador(int id, bool selecionado){
        bool found = false;

        foreach(ObjetoTresJogadoresData data in ListaTresJogadoresData.jogadores){
            for (int i = 0; i < data.id.Length; i++)
            {
                if(data.id[i] == id){
                    data.selecionado[i] = selecionado;
                    found = true;
                    break;
                }
            }

            if(found) break;
        }

        // FindObjectsOfType returns only active objects, so rows not on screen are updated only
        // through the data changed above.
        ObjetoTresJogadoresView[] views = FindObjectsOfType<ObjetoTresJogadoresView>();
        if(views != null){
            found = false;
            foreach(ObjetoTresJogadoresView obj in views){
                for (int i = 0; i < obj.jogadores.Length; i++)
                {
                    if(obj.jogadores[i].id == id){
                        obj.jogadores[i].Selecionar(selecionado);
                        found = true;
                        break;
                    }
                }

                if(found) break;
            }
        }
        tabelaEscalados.SelecionarJogador(id, selecionado);
    }
}
