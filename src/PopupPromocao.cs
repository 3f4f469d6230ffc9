/*
 * Shows one bar promotion from an ObjetoBaresData: the teams, the schedule, up to three
 * requirements with their status, a check-in button and the user's code. Initialize fills the
 * fields, draws the requirements through AtualizaPopup and starts a coroutine that refreshes them
 * from WebserviceController every few seconds. _Fechar stops that coroutine and reopens the bars
 * screen with a cleared list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using AppData;

public class PopupPromocao : PopupBase
{
    public int idPromocao;
    public int idBar;

    public Text titulo;
    public Text endereco;
    public Image imagem;
    public Text descricao;
    public Text data;

    public Text timeMandante;
    public Image escudoMandante;

    public Text timeDesafiante;
    public Image escudoDesafiante;

    public GameObject labelCodigo;
    public Text codigo;

    public GameObject botaoCheckIn;

    public PopupPromocaoInfo popupInfo;

    /// <summary>
    /// One on-screen requirement slot: ganhou marks status 1 and pegou marks status 2.
    /// </summary>
    [System.Serializable]
    public class Requisito
    {
        public int idRequisito;
        public GameObject objeto;
        public Text descricao;
        public GameObject ganhou;
        public GameObject pegou;
    }
    /// <summary>
    /// AtualizaPopup and atualizaDadosPopup index slots 0 to 2, so this array needs at least three
    /// entries.
    /// </summary>
    public Requisito[] requisito;

    private bool _myIsFechado = true;
    private bool _myIsAtualizando;

    private ObjetoBaresData _myObjBaresData;

    public void Initialize(ObjetoBaresData objBaresData)
    {
        _myIsFechado = false;

        idPromocao = objBaresData.id;
        _myObjBaresData = objBaresData;
        popupInfo.gameObject.SetActive(false);
        titulo.text = objBaresData.nome;
        endereco.text = objBaresData.endereco;
        descricao.text = objBaresData.descricao;
        endereco.fontSize = FontSizeCalculator.Calculate(endereco.text, 80, endereco.rectTransform.rect.width, endereco.rectTransform.rect.height);

        imagem.sprite = objBaresData.foto;
        if (objBaresData.isMandante)
        {
            timeMandante.text = ConfiguracaoTime.instance.nomeDoTime;
            timeDesafiante.text = objBaresData.adversario;
        }
        else
        {
            timeDesafiante.text = ConfiguracaoTime.instance.nomeDoTime;
            timeMandante.text = objBaresData.adversario;
        }
        
        AtualizaPopup(_myObjBaresData);
        StartCoroutine("AtualizaRequisitos");
        
    }

    public void _MostraInfoPopup()
    {
        popupInfo.gameObject.SetActive(true);
        // Parses with DateTime.Parse, which uses the current culture, the same dataInicio and
        // dataFim strings that getHoraAtual splits.
        popupInfo.Initialize(_myObjBaresData.nome, _myObjBaresData.endereco, DateTime.Parse(_myObjBaresData.dataInicio), DateTime.Parse(_myObjBaresData.dataFim));
    }

    private void AtualizaPopup(ObjetoBaresData objBaresData)
    {
        data.text = getHoraAtual(objBaresData);

        bool mostrarCodigo = false;
         
        // Only the first three requirements are shown; any further ones are ignored, and unused
        // slots are hidden.
        for (int i = 0; i < 3; i++)
        {                         
            if (i < objBaresData.requisitos.Length)
            {
                requisito[i].idRequisito = objBaresData.requisitos[i].idRequisito;
                requisito[i].objeto.SetActive(true);
                requisito[i].descricao.text = objBaresData.requisitos[i].descricao;

                requisito[i].pegou.SetActive(objBaresData.requisitos[i].status == 2);
                // Status 1 shows ganhou and, when the requirement is not a check-in, also makes
                // the user's code visible. Status 2 shows pegou, and any other value shows
                // neither.
                if (objBaresData.requisitos[i].status != 1)
                {
                    requisito[i].ganhou.SetActive(false);
                }
                else
                {
                    if (!objBaresData.requisitos[i].isCheckIn)
                    {
                        mostrarCodigo = true;
                    }
                    requisito[i].ganhou.SetActive(true);
                }
            }
            else
            {
                requisito[i].objeto.SetActive(false);
            }
        }

        // The check-in button appears only when the first requirement is a check-in still at
        // status 1.
        if (objBaresData.requisitos != null
            && objBaresData.requisitos.Length > 0
            && objBaresData.requisitos[0].isCheckIn
            && objBaresData.requisitos[0].status == 1)
        {
            botaoCheckIn.SetActive(true);
        }
        else
        {
            botaoCheckIn.SetActive(false);
        }

        SetCodigo(mostrarCodigo);
    }

    IEnumerator AtualizaRequisitos()
    {
        float _ultimaAtualizacao = Time.time;
        while (true)
        {
            // The loop wakes every half second of real time. It sends a request only when none is
            // pending and more than 3 seconds have passed since the last reply, or since the
            // coroutine started.
            if (!_myIsAtualizando && Time.time - 3 > _ultimaAtualizacao)
            {
                _myIsAtualizando = true;
                WebserviceController.instance.AtualizaRequisitos(_myObjBaresData, () => 
                {
                    _myIsAtualizando = false;
                    // The lambda captures this variable, so the interval restarts each time a
                    // reply arrives.
                    _ultimaAtualizacao = Time.time;
                    AtualizaPopup(_myObjBaresData);
                });
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }



    /// <summary>
    /// Expects "YYYY-MM-DD HH:MM:SS" strings and builds "Dia DD/MM, de HH:MM às HH:MM" from the
    /// start date and the hours and minutes of both times.
    /// </summary>
    public string getHoraAtual(ObjetoBaresData objBaresData)
    {
        string[] dataIni = objBaresData.dataInicio.Split(' ');
        string[] horaCompletaIni = dataIni[1].Split(':');
        string horaIni = horaCompletaIni[0] + ":" + horaCompletaIni[1];

        string[] dataFim = objBaresData.dataFim.Split(' ');
        string[] horaCompletaFim = dataFim[1].Split(':');
        string horaFim = horaCompletaFim[0] + ":" + horaCompletaFim[1];

        string[] diaMesIni = dataIni[0].Split('-');
        string dataInicio = diaMesIni[2] + "/" + diaMesIni[1];

        return "Dia " + dataInicio + ", de " + horaIni + " às " + horaFim;
    }

    /// <summary>
    /// Updates the three slots from raw status codes, status[0] to status[2], and any code above
    /// zero counts as a requirement. For example, {2, 1, 0} gives two requirements with one taken,
    /// so the code is shown, while {2, 2, 0} hides it. Unlike AtualizaPopup, it never hides slots
    /// or changes descriptions.
    /// </summary>
    public void atualizaDadosPopup(int[] status)
    {
        int quantidadeRequisitos = 0;
        int quantidadePegados = 0;

        //atualizo cada requisito
        for (int i=0; i<3; i++)
        {
            if (status[i] > 0)
            {
                quantidadeRequisitos++;

                if(status[i] != 2)
                {
                    requisito[i].pegou.SetActive(false);
                }
                else
                {
                    requisito[i].pegou.SetActive(true);
                    quantidadePegados++;
                }

                if (status[i] != 1)
                {
                    requisito[i].ganhou.SetActive(false);
                }
                else
                {
                    requisito[i].ganhou.SetActive(true); 
                }

               
            }
        }
        
        //avalio a quantidade de requisitos pegos e de requisitos na promocao
        if (quantidadePegados == quantidadeRequisitos)
        {
            SetCodigo(false);
        }
        else
        {
            SetCodigo(true);
        }
    }

    public void SetCodigo(bool mostrar)
    {
        if (mostrar)
        {
            labelCodigo.SetActive(true);
            codigo.text = StaticData.codigoUsuario;
        }
        else
        {
            labelCodigo.SetActive(false);
        }
    }

    public void fazerCheckIn()
    {
       // Only a success callback is passed. The slot and button change locally without waiting for
       // the next refresh, and the notice's own callback closes just the notice, so the promotion
       // stays open.
       WebserviceController.instance.ModificaRequisitoCheckIn(_myObjBaresData.id_bar, _myObjBaresData.id, () => {
            ativaCheckIn();
            //popup de sucesso
            PopupController.instance.MostrarAviso("Check in realizado com sucesso!", () => {
                PopupController.instance.FecharPopup(PopupController.instance.popupAviso);
            });
            
        });    
    }

    public void ativaCheckIn()
    {
        botaoCheckIn.SetActive(false);
        // Reflects a completed check-in on slot 0 by turning ganhou off and pegou on.
        requisito[0].ganhou.SetActive(false);
        requisito[0].pegou.SetActive(true);
    }

    public void _Fechar()
    {
        _myIsFechado = false;
        StopAllCoroutines();
        PopupController.instance.FecharPopups();

        // Empties the bars list and sets temMaisBares, so the bars screen opened next starts with
        // an empty list flagged as having more bars.
        StaticData.listaBares.Clear();
        StaticData.temMaisBares = true;
        TelasController.instance.AbrirBares();
    }
}
