/*
 * Runs the owner's member screen for one league. _Atualizar empties the shared
 * StaticData.usuariosBuscaLiga, reloads the LigasBuscaLista and fetches every user of the league.
 * When the reply arrives it reloads the list and the user count. Invites and removals go to the
 * webservice for the same league and refresh the count when their reply arrives.
 */
using System.Collections.Generic;
using AppData;
using UnityEngine;
using UnityEngine.UI;

public class LigasGerenciadorController : MonoBehaviour
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	private static LigasGerenciadorController _myInstance;

	public GameObject myRoot;
	public LigasBuscaLista lista;
	public GameObject mensagemNaoPegouLista;
	public GameObject mensagemAguarde;
	public Text contagemUsuarios;

	private int _myIdLiga;
	//#########################################################################
	// PROPERTIES
	//#########################################################################
	public static LigasGerenciadorController instance{
		get{
			if(_myInstance == null){
				_myInstance = FindObjectOfType<LigasGerenciadorController>();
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
        _Atualizar();
    }

    public void _Atualizar(){
        mensagemNaoPegouLista.SetActive(false);
        mensagemAguarde.SetActive(true);
        contagemUsuarios.text = string.Empty;
		// The list is emptied and shown before the request, so rows from another league or from
		// the search screen don't linger while waiting.
		if(StaticData.usuariosBuscaLiga == null){
			StaticData.usuariosBuscaLiga = new List<LigasBuscaData>();
		}else{
			StaticData.usuariosBuscaLiga.Clear();
		}
		lista.Initialize();
		WebserviceController.instance.PegarTodosUsuariosLigas(_myIdLiga, (sucesso)=>{
			mensagemAguarde.SetActive(false);
			lista.Initialize();
            // The count is updated even after a failed fetch, from whatever rows the list holds.
            _MyAtualizaContagem();
			if(!sucesso){
				mensagemNaoPegouLista.SetActive(true);
			}
		});
    }

    private void _MyAtualizaContagem(){
        // Counts every row whatever its estado; with 7 rows the text is "Usuários: 7/" followed by
        // GameDataConstants.MaxUsuariosLigas.
        contagemUsuarios.text = "Usuários: " + StaticData.usuariosBuscaLiga.Count + "/" + GameDataConstants.MaxUsuariosLigas;
    }

	public void ConvidarUsuario(int idUsuario, Delegates.MensagemDelegate onConvidar){
        PopupController.instance.MostrarAguarde();
		WebserviceController.instance.ConvidarUsuarioLigas(_myIdLiga, idUsuario, (Mensagens.MensagemServidor mensagemErro)=>{
			Debug.Log("Convidado ligas gerenciador controller (liga " + _myIdLiga + ", usuario " + idUsuario + ": " + mensagemErro.sucesso);
			onConvidar(mensagemErro);
            // Recounted after the caller's delegate has run, from the shared list as the request
            // left it.
            _MyAtualizaContagem();
		});
	}

	public void RemoverUsuario(int idUsuario, Delegates.BoolDelegate onRemover){
		WebserviceController.instance.RemoverUsuarioLigas(_myIdLiga, idUsuario, (sucesso)=>{
			Debug.Log("Removido (liga " + _myIdLiga + ", usuario " + idUsuario + ": " + sucesso);
			onRemover(sucesso);
            _MyAtualizaContagem();
		});
	}

	/// <summary>
	/// The declined invite is removed from StaticData.ligasConvites only when the server reports
	/// success.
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
