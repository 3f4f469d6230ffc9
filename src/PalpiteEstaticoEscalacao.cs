/*
 * Rebuilds the lineup panel from a player list, making one prefab instance per non-null player
 * under the container for its position. Each Initialize destroys the instances from the previous
 * call before creating new ones, so the panel shows only the latest list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PalpiteEstaticoEscalacao : MonoBehaviour
{
    public GameObject rootObject;
    public GameObject prefabJogador;
    public Transform rootGoleiros;
    public Transform rootZagueiros;
    public Transform rootMeioCampos;
    public Transform rootAtacantes;

    /// <summary>
    /// Instances made by the last Initialize, kept so the next call can destroy them.
    /// </summary>
    private List<GameObject> _myJogadoresCriados;

    public void Initialize(List<AppData.DataTypes.Jogador> listaJogadores, List<bool> marcadoresCertos = null)
    {
        // Marks are used only when a list is given, and are read by the same index as the player,
        // including the slots skipped as null.
        bool my_usarMarcadores = false;
        if (marcadoresCertos != null)
        {
            my_usarMarcadores = true;
        }

        if(_myJogadoresCriados != null)
        {
            while(_myJogadoresCriados.Count > 0)
            {
                Destroy(_myJogadoresCriados[0]);
                _myJogadoresCriados.RemoveAt(0);
            }
        }
        _myJogadoresCriados = new List<GameObject>(11);
        
        if (listaJogadores != null)
        {
            for (int i = 0; i < listaJogadores.Count; i++)
            {
                if (listaJogadores[i] != null)
                {
                    if (my_usarMarcadores)
                    {
                        _MyCriaJogador(listaJogadores[i], marcadoresCertos[i]);
                    }
                    else
                    {
                        _MyCriaJogador(listaJogadores[i], false);
                    }
                }
            }
        }
    }

    private void _MyCriaJogador(AppData.DataTypes.Jogador jogador, bool marcar)
    {
        // Atacante, Zagueiro and Goleiro have their own containers; every other position goes to
        // rootMeioCampos.
        Transform my_root = rootGoleiros;
        if (jogador.posicao == AppData.DataTypes.PosicaoJogador.Atacante)
        {
            my_root = rootAtacantes;
        }
        else if (jogador.posicao == AppData.DataTypes.PosicaoJogador.Zagueiro)
        {
            my_root = rootZagueiros;
        }
        else if (jogador.posicao != AppData.DataTypes.PosicaoJogador.Goleiro)
        {
            my_root = rootMeioCampos;
        }
        GameObject my_novoJogador = Instantiate(prefabJogador);
        // Scale is reset to one after parenting, since SetParent keeps the world transform by
        // default and can leave a scaled local value.
        my_novoJogador.transform.SetParent(my_root);
        my_novoJogador.transform.localScale = Vector3.one;
        _myJogadoresCriados.Add(my_novoJogador);

        my_novoJogador.GetComponent<ObjetoJogadorEstatico>().Initialize(jogador, marcar);
    }
}
