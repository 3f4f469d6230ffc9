/*
 * Shows the scorer panel: one prefab instance per distinct player, with that player's goal count
 * and, when a reference list is given, how many of those goals it matches. The list overload turns
 * a list with one entry per goal into parallel lists of players, goals and hits. It then hands
 * them to the count overload, which destroys the previous instances and creates new ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class PalpiteEstaticoGols : MonoBehaviour
{
    public GameObject rootObject;
    public GameObject prefabGoleador;
    public Transform rootGoleadores;

    /// <summary>
    /// Instances from the last call, by player index; null where the player was null.
    /// </summary>
    private GameObject[] _myListaObjetosGoleadores;

    public void _Teste()
    {
        Debug.Log("WORKS");
    }

    public void Initialize(List<AppData.DataTypes.Jogador> jogadores, List<AppData.DataTypes.Jogador> goleadores = null)
    {
        List<AppData.DataTypes.Jogador> my_jogadores = new List<AppData.DataTypes.Jogador>();
        List<int> my_gols = new List<int>();
        List<int> my_acertos = new List<int>();
        bool my_encontrou;
        int my_index;

        //Converter lista em gols:número
        if (jogadores != null)
        {
            // Collapses repeated players by id, so [A, B, A] gives players [A, B] and goals [2,
            // 1]. A null entry never matches, so each null gets its own slot, which is skipped
            // when drawing.
            foreach (AppData.DataTypes.Jogador jogador in jogadores)
            {
                my_encontrou = false;
                for (my_index = 0; my_index < my_jogadores.Count; my_index++)
                {
                    if (jogador != null && my_jogadores[my_index] != null && my_jogadores[my_index].id == jogador.id)
                    {
                        my_encontrou = true;
                        my_gols[my_index]++;
                    }
                }

                if (!my_encontrou)
                {
                    my_jogadores.Add(jogador);
                    my_gols.Add(1);
                    my_acertos.Add(0);
                }
            }
        }

        // Each matched entry is removed from the copy so it is counted only once, and a player has
        // no more hits than goals; e.g. A scoring 2 against goleadores [A] gives 1 hit, and A
        // scoring 1 against [A, A] gives 1 too.
        if (goleadores != null)
        {
            List<AppData.DataTypes.Jogador> my_goleadoresTemp = new List<AppData.DataTypes.Jogador>();
            // The copy lets matched entries be removed without changing the caller's list.
            my_goleadoresTemp.InsertRange(0, goleadores);

            for (int i = 0; i < my_jogadores.Count; i++)
            {
                if (my_jogadores[i] != null)
                {
                    int j = 0;
                    while (j < my_goleadoresTemp.Count && my_acertos[i] < my_gols[i])
                    {
                        if (my_goleadoresTemp[j] != null)
                        {
                            if (my_goleadoresTemp[j].id == my_jogadores[i].id)
                            {
                                my_acertos[i]++;
                                my_goleadoresTemp.RemoveAt(j);
                            }
                            else
                            {
                                j++;
                            }
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
            }

            // Hits are passed only when a reference list was given; otherwise every instance shows
            // 0 hits.
            Initialize(my_jogadores, my_gols, my_acertos);
        }
        else
        {
            Initialize(my_jogadores, my_gols, null);
        }
    }
    /// <summary>
    /// Reads gols and acertos by the same index as jogadores, which must not be null since its
    /// Count sizes the array.
    /// </summary>
    public void Initialize(List<AppData.DataTypes.Jogador> jogadores, List<int> gols, List<int> acertos)
    {
        // Old instances are destroyed first so repeated calls don't stack entries under
        // rootGoleadores.
        if (_myListaObjetosGoleadores != null)
        {
            for (int i = 0; i < _myListaObjetosGoleadores.Length; i++)
            {
                Destroy(_myListaObjetosGoleadores[i]);
            }
        }
        _myListaObjetosGoleadores = new GameObject[jogadores.Count];

        for (int i = 0; i < jogadores.Count; i++)
        {
            if (jogadores[i] != null)
            {
                _myListaObjetosGoleadores[i] = Instantiate(prefabGoleador);
                _myListaObjetosGoleadores[i].transform.SetParent(rootGoleadores);
                // Scale is reset after parenting, as in the lineup panel.
                _myListaObjetosGoleadores[i].transform.localScale = Vector3.one;
                if (acertos != null)
                {
                    _myListaObjetosGoleadores[i].GetComponent<ObjetoGoleadorEstatico>().Initialize(jogadores[i].nomeAbreviado, gols[i], acertos[i]);
                }
                else
                {
                    _myListaObjetosGoleadores[i].GetComponent<ObjetoGoleadorEstatico>().Initialize(jogadores[i].nomeAbreviado, gols[i], 0);
                }
            }
        }
    }
}
