/*
 * Shows the user's leagues from StaticData.minhasLigas. Each _AtualizarLista call replaces the
 * list with an empty one and asks the webservice for it again. On success it reloads the list
 * view; on failure it shows the failure message.
 */
using System.Collections.Generic;
using AppData;
using UnityEngine;

public class MinhasLigasController : MonoBehaviour
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	private static MinhasLigasController _myInstance;

	public GameObject myRoot;
	public MinhasLigasLista lista;
	public GameObject mensagemNaoPegouLista;
	//#########################################################################
	// PROPERTIES
	//#########################################################################
	public static MinhasLigasController instance{
		get{
			if(_myInstance == null){
				_myInstance = FindObjectOfType<MinhasLigasController>();
			}
			return _myInstance;
		}
	}
	//#########################################################################
    // METHODS
    //#########################################################################
    public void Initialize(){
        mensagemNaoPegouLista.SetActive(false);
        myRoot.SetActive(true);
		_AtualizarLista();
		// Runs right after the request is sent, so the view shows whatever the list holds at that
		// moment; the callback reloads it again on success.
		lista.Initialize();
    }

	public void _AtualizarLista(){
		// Replaced before the request, so the list stays empty if the fetch fails.
		StaticData.minhasLigas = new List<MinhasLigasData>();
		mensagemNaoPegouLista.SetActive(false);
		WebserviceController.instance.PegarLigas((sucesso)=>{
			if(sucesso){
				lista.Initialize();
			}else{
				mensagemNaoPegouLista.SetActive(true);
			}
		});
	}

	/// <summary>
	/// Only logs the id; nothing is sent or changed.
	/// </summary>
	public void AceitarConvite(int id){
		Debug.Log("Aceitou convite: " + id);
	}

	public void RecusarConvite(int id){
		WebserviceController.instance.AceitarConviteLigas(id, false, (sucesso)=>{
			// On failure the invite stays in StaticData.ligasConvites.
			if(!sucesso) return;
			foreach (LigasConvitesData data in StaticData.ligasConvites)
			{
				if(data.id == id){
					StaticData.ligasConvites.Remove(data);
					lista.Initialize();
					break;
				}
			}
		});
	}
	//#########################################################################
	// EVENTS
	//#########################################################################
}
