/*
 * Shows the lineup of the current bet, AppController.palpiteAtual, as one row per player under
 * rootObject. Each row is an EscaladoPrefab that reports taps back to AppController by player id.
 * TabelaEscaladosPalpite keeps _myList in step with the rows it creates, so SelecionarJogador can
 * add or remove single rows without a rebuild. Initialize must run first, because it creates that
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using AppData;
using AppData.DataTypes;

public class EscaladoPrefab : MonoBehaviour
{
    public UnityEngine.UI.Text nome;
    public UnityEngine.UI.Text posicao;
    public Jogador jogador;

    public void Initialize(AppData.DataTypes.Jogador dadosJogador)
    {
        this.jogador = dadosJogador;
        this.nome.text = this.jogador.nome;
        this.posicao.text = this.jogador.posicaoShort;

    }
    public void _SelecionarJogador()
    {
        AppController.instance.SelecionarJogadorLista(this.jogador.id);
    }
}

public class TabelaEscaladosPalpite : MonoBehaviour
{
    public Transform rootObject;
    List<EscaladoPrefab> _myList;

    public void Initialize()
    {
        // Old rows are destroyed before rebuilding, so repeated calls don't stack duplicates.
        if(_myList != null && _myList.Count > 0)
        {
            while (_myList.Count > 0)
            {
                GameObject prefab = _myList[0].gameObject;
                _myList.Remove(_myList[0]);
                Destroy(prefab);
            }
        }

        this._myList = new List<EscaladoPrefab>();
        // With no current bet or no lineup the table stays empty, but _myList is still ready for
        // SelecionarJogador.
        if (AppController.palpiteAtual == null || AppController.palpiteAtual.jogadores == null )
            return;
        for (int i = 0; i < AppController.palpiteAtual.jogadores.Count; i++)
        {
            if (AppController.palpiteAtual.jogadores[i] == null)
                continue;
            CriarPrefab(AppController.palpiteAtual.jogadores[i]);
        }
    }

    public void SelecionarJogador(int id, bool selecionar)
    {
        if (!selecionar)
        {
            // Removes only the first row with that id.
            for (int i = 0; i < this._myList.Count; i++)
            {
                if (this._myList[i].jogador.id == id)
                {
                    GameObject prefab = this._myList[i].gameObject;
                    this._myList.Remove(this._myList[i]);
                    Destroy(prefab);
                    break;
                }
            }
        }
        else
        {
            this.CriarPrefab(AppData.Methods.PegarJogadorPorId(id, AppData.StaticData.jogadores));
        }
    }

    void CriarPrefab(Jogador jogador)
    {
        GameObject prefab = Instantiate(ConfiguracaoTime.instance.prefabJogadorEscaladoPalpite);
        prefab.transform.SetParent(this.rootObject);
        // SetParent keeps the world transform by default, so the scale is reset to avoid
        // inheriting the parent's scaling.
        prefab.transform.localScale = Vector3.one;
        prefab.GetComponent<EscaladoPrefab>().Initialize(jogador);
        this._myList.Add(prefab.GetComponent<EscaladoPrefab>());
    }
}
