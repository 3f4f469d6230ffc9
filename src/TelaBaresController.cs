/*
 * Drives the promotions screen: Initialize resets the shared list and paging state, points the
 * list controller at _MyPegarBares as its end-of-list callback, fetches the first page and
 * schedules a full refresh every 30 seconds. _MyPegarBares is the single path to the webservice,
 * guarded by a flag so only one request runs at a time, and it toggles the wait, empty and error
 * panels from the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TelaBaresController : MonoBehaviour
{
    #region Variaveis
    public GameObject mensagemErroPegarBares;
    public GameObject mensagemNaoTemBares;
    public GameObject avisoAguardeMaisBares;
    
    public ListaBaresController listaBaresController;

    /// <summary>
    /// True while a request is in flight; set before the call and cleared in its callback on both
    /// success and failure.
    /// </summary>
    public bool _myIsPegandoBares = false;

    #region Singleton

    public GameObject rootCanvas {
        get{
            return transform.root.gameObject;
        }
    }
#endregion

    #endregion

    #region Métodos
    public void Initialize()
    {
        mensagemErroPegarBares.SetActive(false);
        mensagemNaoTemBares.SetActive(false);
        avisoAguardeMaisBares.SetActive(false);

        AppData.StaticData.temMaisBares = true;
        AppData.StaticData.paginaBares = 1;
        // Clearing in place keeps the same list object that ListaBaresController.Initialize picks
        // up a few lines below.
        if(AppData.StaticData.listaBares == null){
            AppData.StaticData.listaBares = new List<ObjetoBaresData>();
        }else{
            AppData.StaticData.listaBares.Clear();
        }

        listaBaresController.Initialize(_MyPegarBares, ConfiguracaoTime.instance.prefabBares);
        _MyPegarBares();

        // Called by name, so renaming AtualizaPromocoes breaks it without a compile error; first
        // run is 30 seconds after Initialize, then every 30.
        InvokeRepeating("AtualizaPromocoes", 30, 30);
    }

    /// <summary>
    /// Clears all loaded pages (and the scroller's cells) and fetches page 1 again; if a request is
    /// still running, the clear happens but no new fetch starts.
    /// </summary>
    public void AtualizaPromocoes(){
        AppData.StaticData.listaBares.Clear();
        listaBaresController.targetScroller.ReloadData();
        AppData.StaticData.temMaisBares = true;
        _MyPegarBares();
    }


    private void _MyPegarBares()
    {
        if (_myIsPegandoBares)
            return;

        // Integer division gives the next page: with 10 per page, 0 items gives page 1, 20 gives
        // page 3 and 25 also gives page 3.
        int paginaAtual = (AppData.StaticData.listaBares.Count / AppData.GameDataConstants.QuantBaresPorPagina) + 1;

        Debug.Log("pagina: " + paginaAtual + ", count: " + AppData.StaticData.listaBares.Count +", quant: " + AppData.GameDataConstants.QuantBaresPorPagina);

        if (AppData.StaticData.temMaisBares)
        {
            if (AppData.StaticData.listaBares.Count < (paginaAtual * AppData.GameDataConstants.QuantBaresPorPagina)
                || AppData.StaticData.listaBares.Count < 1)
            {
                _myIsPegandoBares = true;
                avisoAguardeMaisBares.SetActive(true);
                WebserviceController.instance.PegarBares(paginaAtual, AppData.GameDataConstants.QuantBaresPorPagina, (bool sucesso, string mensagem) =>
                {
                    Debug.Log("sucesso pegar promocoes = " + sucesso + ", mensagem = " + mensagem);
                    if (!sucesso)
                    {
                        mensagemNaoTemBares.SetActive(false);
                        mensagemErroPegarBares.SetActive(false);
                        // Only this exact server message means an empty result; any other failure
                        // text shows the error panel.
                        if (mensagem == "Não existem promoções")
                        {
                            mensagemNaoTemBares.SetActive(true);
                        }
                        else
                        {
                            mensagemErroPegarBares.SetActive(true);
                        }
                    }
                    else
                    {
                        listaBaresController.AtualizarLista();
                        mensagemNaoTemBares.SetActive(false);
                        mensagemErroPegarBares.SetActive(false);
                    }
                    avisoAguardeMaisBares.SetActive(false);
                    _myIsPegandoBares = false;
                });
            }
        }
    }
    #endregion
}
