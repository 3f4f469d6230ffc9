/*
 * Popup for managing the user's teams. It lists every team or only the activated ones, and a tap
 * on a team switches to it, activates it, or removes it after confirmation. Which of these happens
 * depends on the visible button: while buttonAtivarNovoTime is shown, the list holds activated
 * teams and a tap switches team; otherwise a tap activates or removes. Initialize reloads
 * StaticData.listaTodosTimes and listaTimesAtivados through WebserviceController and is rerun
 * after a removal. Fechar will not leave the current team unactivated and falls back to the first
 * activated team.
 */
using System;
using System.Collections.Generic;
using AppData;
using UnityEngine;
using UnityEngine.UI;

public class PopupTrocarTimesController : PopupBase
{
    public ListaTimesController listaTimesController;
    public Button buttonAtivarNovoTime;
    public Button buttonTrocarDeTime;
    public Button buttonFechar;
    public Text msgFeedback;


    /// <summary>
    /// Both team lists are replaced with empty lists and closing is blocked until the webservice
    /// callback runs. Only then is the all-teams list shown.
    /// </summary>
    public void Initialize()
    {
        listaTimesController.LimparLista();
        StaticData.listaTimesAtivados = new List<ObjetoTimeData>();
        StaticData.listaTodosTimes = new List<ObjetoTimeData>();
        this.buttonTrocarDeTime.gameObject.SetActive(false);
        this.buttonAtivarNovoTime.gameObject.SetActive(false);
        this.buttonFechar.interactable = false;

        this.msgFeedback.text = "Aguarde...";

        WebserviceController.instance.pegarTodosOsTimes(delegate
        {
            //pega todos os times
            resetaMsgFeedback();
            this.listaTimesController.Initialize(StaticData.listaTodosTimes, true, OnSelecionaTime);
            Debug.Log("count times: " + StaticData.listaTimesAtivados.Count);
            // Closing is allowed only when at least one team is activated, which Fechar relies on
            // when it reads index 0.
            this.buttonFechar.interactable = StaticData.listaTimesAtivados.Count > 0;
        });

        
    }

    
    void resetaMsgFeedback()
    {
        this.msgFeedback.text = string.Empty;
    }

    /// <summary>
    /// Closes normally when the current team id is among the activated teams. Otherwise it
    /// activates the first activated team on the server and, on success, switches the app to it. On
    /// error it closes the waiting popup and shows the server message.
    /// </summary>
    public override void Fechar()
    {
        foreach (var time in StaticData.listaTimesAtivados)
        {
            if (time.id == ConfiguracaoTime.instance.idTime)
            {
                base.Fechar();
                return;
            }
        }

        WebserviceController.instance.idTimeAtivado(StaticData.listaTimesAtivados[0].id, delegate {
            Debug.Log("Ativar time");
            PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
            AppController.instance.TrocarTime(StaticData.listaTimesAtivados[0].id);
        }, delegate (string respostaErro) {
            PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
            PopupController.instance.MostrarAviso(respostaErro);
        });

    }

    /// <summary>
    /// Shows every team so inactive ones can be activated, and swaps which mode button is visible.
    /// </summary>
    public void ativaNovoTime()
    {
        this.buttonTrocarDeTime.gameObject.SetActive(true);
        this.buttonAtivarNovoTime.gameObject.SetActive(false);
        this.listaTimesController.Initialize(StaticData.listaTodosTimes, true, OnSelecionaTime);
        resetaMsgFeedback();
        

        //se ja ativou todos, mostrar mensagem
        if (StaticData.listaTodosTimes.Count == StaticData.listaTimesAtivados.Count)
        {
            this.msgFeedback.text = "Você já ativou todos os times";
        }

    }

    /// <summary>
    /// Lists only activated teams. Showing buttonAtivarNovoTime makes a tap in OnSelecionaTime
    /// switch team.
    /// </summary>
    public void trocaDeTime()
    {
        this.buttonTrocarDeTime.gameObject.SetActive(false);
        this.buttonAtivarNovoTime.gameObject.SetActive(true);
        resetaMsgFeedback();
        this.listaTimesController.Initialize(StaticData.listaTimesAtivados, false, OnSelecionaTime);

    }


    void OnSelecionaTime(int idTime)
    {
        
        // A visible buttonAtivarNovoTime means the activated-teams list is on screen, so a tap
        // only switches team.
        if(this.buttonAtivarNovoTime.gameObject.activeSelf)
        {
            
            AppController.instance.TrocarTime(idTime);
            return;
        }

        foreach (var time in StaticData.listaTodosTimes)
        {
            if(time.id == idTime)
            {
                if (time.ativo)
                {
                    //if time ativo, mostrar popup de questionar remocao
                    if (StaticData.listaTimesAtivados.Count <= 1)
                    {
                        PopupController.instance.MostrarAviso("Pelo menos um time deve estar ativo");
                        return;
                    }

                    PopupController.instance.MostrarConfirmarAcao("Quer remover o time? Não há como desfazer esta ação", delegate {

                        WebserviceController.instance.idTimeRemover(idTime, delegate (string respostaRemovido) {
                            Debug.Log("Remover time: " + respostaRemovido);
                            PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                            // Reruns the whole load so both lists reflect the removal.
                            Initialize();

                        }, delegate (string respostaErro) {
                            PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                            PopupController.instance.MostrarAviso(respostaErro);
                        });

                });

                    

                    
                }
                else
                {
                    //if time inativo ativar o time
                    
                    WebserviceController.instance.idTimeAtivado(idTime, delegate {
                        Debug.Log("Ativar time");
                        PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                        AppController.instance.TrocarTime(idTime);
                    }, delegate (string respostaErro) {
                        PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                        PopupController.instance.MostrarAviso(respostaErro);
                    });
                
                    
                }
                // Stops after the first matching id; an id not in listaTodosTimes does nothing.
                return;
            }
                
        }
    }

}
