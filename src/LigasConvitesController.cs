/*
 * Shows the league invites held in StaticData.ligasConvites and answers them. Accepting or
 * declining calls the webservice and, only on success, drops the invite from the cached list.
 * Accepting also adds a minimal LigaRanking for the league to StaticData.rankings and opens the
 * league through LigasController.
 */
using System.Collections.Generic;
using AppData;
using AppData.DataTypes;
using UnityEngine;

public class LigasConvitesController : MonoBehaviour
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	private static LigasConvitesController _myInstance;

	public GameObject myRoot;
	public LigasConvitesLista lista;
	public GameObject mensagemNaoPegouLista;
	//#########################################################################
	// PROPERTIES
	//#########################################################################
	public static LigasConvitesController instance{
		get{
			if(_myInstance == null){
				_myInstance = FindObjectOfType<LigasConvitesController>();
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
		// The invite list is fetched while it holds no invite (first visit, a failed fetch, or none);
		// later visits show the cached list until _AtualizarLista is called.
		if(StaticData.ligasConvites == null || StaticData.ligasConvites.Count == 0){
			_AtualizarLista();
		}else{
			lista.Initialize();
		}
    }

	public void _AtualizarLista(){
        mensagemNaoPegouLista.SetActive(false);
		// A fresh empty list replaces the cache before the request, so a failed fetch leaves no
		// invites and the next Initialize fetches again.
		StaticData.ligasConvites = new List<LigasConvitesData>();
		WebserviceController.instance.PegarConvitesLigas((bool erro)=>{
			// Here the flag means failure, so false is the success path.
			if(!erro){
				lista.Initialize();
			}else{
				mensagemNaoPegouLista.SetActive(true);
			}
		});
	}

	public void AceitarConvite(int id){
		WebserviceController.instance.AceitarConviteLigas(id, true, (bool sucesso)=>{
			if(!sucesso) return;
			foreach (LigasConvitesData data in StaticData.ligasConvites)
			{
				if(data.id == id){
					// Built from the invite alone: the owner id and current period are 0 and the
					// ranking list is empty.
					LigaRanking ranking = new LigaRanking();
					ranking.id = id;
					ranking.nomeLiga = data.nome;
					ranking.idDono = 0;
					ranking.nomeDono = data.donoNome;
					ranking.idFacebookDono = data.donoIdFacebook;
					ranking.periodoAtual = 0;
					ranking.rankings = new List<RankingType>(2);

					// Added before the league is opened, so its name is already in
					// StaticData.rankings when BotoesLigaController.Initialize reads it.
					StaticData.rankings.Add(ranking.id, ranking);

					StaticData.ligasConvites.Remove(data);
					break;
				}
			}
			// Called after the loop, so the league opens even when the id was not in the cached
			// list.
			LigasController.instance._MostrarLiga(id);
		});
	}

	public void RecusarConvite(int id){
		WebserviceController.instance.AceitarConviteLigas(id, false, (bool sucesso)=>{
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
