/*
 * Runs the screen that searches users by name to invite them into one league. Initialize empties
 * the shared StaticData.usuariosBuscaLiga and reloads the LigasBuscaLista from it. _Buscar clears
 * the list again, asks the webservice and reloads the list when the reply arrives. Invites and
 * removals go through the webservice for the league id kept by Initialize, and their results are
 * handed to the caller's delegate.
 */
using System.Collections.Generic;
using AppData;
using UnityEngine;
using UnityEngine.UI;

public class LigasBuscaController : MonoBehaviour
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	private static LigasBuscaController _myInstance;

	public GameObject myRoot;
	public LigasBuscaLista lista;
	public GameObject mensagemNaoPegouLista;
	public GameObject mensagemAguarde;
	public InputField campoDeBusca;
	public Button botaoBuscar;

	private int _myIdLiga;
	//#########################################################################
	// PROPERTIES
	//#########################################################################
	public static LigasBuscaController instance{
		get{
			if(_myInstance == null){
				_myInstance = FindObjectOfType<LigasBuscaController>();
			}
			return _myInstance;
		}
	}
	//#########################################################################
    // METHODS
    //#########################################################################
    public void Initialize(int idLiga){
        _myIdLiga = idLiga;
        myRoot.SetActive(true);
		// Clearing the list rather than replacing it keeps the same object, and the reload that
		// follows hides results from an earlier visit.
		if(StaticData.usuariosBuscaLiga == null){
			StaticData.usuariosBuscaLiga = new List<LigasBuscaData>();
		}else{
			StaticData.usuariosBuscaLiga.Clear();
		}
		lista.Initialize();
		mensagemNaoPegouLista.SetActive(false);
		mensagemAguarde.SetActive(false);
		campoDeBusca.text = string.Empty;
		// Stays disabled until the field holds three characters; see _AlteraTextoBusca.
		botaoBuscar.interactable = false;
    }

	public void _Buscar(){
		if(campoDeBusca.text.Length >= 3){
			// Disabling the button until the reply comes back keeps a second search from starting
			// in the meantime.
			botaoBuscar.interactable = false;
			mensagemAguarde.SetActive(true);
			mensagemNaoPegouLista.SetActive(false);
			StaticData.usuariosBuscaLiga.Clear();
			WebserviceController.instance.BuscarUsuariosLigas(_myIdLiga, campoDeBusca.text, (sucesso)=>{
				botaoBuscar.interactable = true;
				mensagemAguarde.SetActive(false);
				// Reloads whatever rows the request left in StaticData.usuariosBuscaLiga, also
				// after a failure.
				lista.Initialize();
				if(!sucesso){
					mensagemNaoPegouLista.SetActive(true);
				}
			});
		}
	}

	/// <summary>
	/// The argument is ignored and the field text is read instead; three characters is the least
	/// that enables the search.
	/// </summary>
	public void _AlteraTextoBusca(string naoUsar){
		if(campoDeBusca.text.Length < 3){
			botaoBuscar.interactable = false;
		}else{
			botaoBuscar.interactable = true;
		}
	}

	public void ConvidarUsuario(int idUsuario, Delegates.MensagemDelegate onConvidar){
        PopupController.instance.MostrarAguarde();
		// onConvidar receives the server message as it is, whether it reports success or an error.
		WebserviceController.instance.ConvidarUsuarioLigas(_myIdLiga, idUsuario, (Mensagens.MensagemServidor mensagemErro)=>{
			Debug.Log("Convidado liga busca controller (liga " + _myIdLiga + ", usuario " + idUsuario + ": " + mensagemErro.sucesso + ")");
			onConvidar(mensagemErro);
		});
	}

	public void RemoverUsuario(int idUsuario, Delegates.BoolDelegate onRemover){
		WebserviceController.instance.RemoverUsuarioLigas(_myIdLiga, idUsuario, (sucesso)=>{
			Debug.Log("Removido (liga " + _myIdLiga + ", usuario " + idUsuario + ": " + sucesso);
			onRemover(sucesso);
		});
	}

	/// <summary>
	/// Removes the invite locally once the server declined it; the break makes removing during
	/// foreach allowed.
	/// </summary>
	public void RecusarConvite(int id){
		WebserviceController.instance.AceitarConviteLigas(id, false, (sucesso)=>{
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
