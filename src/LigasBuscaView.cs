/*
 * Shows one user row and handles its invite and remove buttons. SetData sets the buttons from the
 * row's estado. _Convidar and _Remover send the request through LigasBuscaController when
 * tipoBusca is true and through LigasGerenciadorController otherwise. SetConvidado then updates
 * the cell and pops a notice based on the reply.
 */
using AppData;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class LigasBuscaView : EnhancedScrollerCellView
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	public int id;
	public Text nome;
	public Image foto;
	public GameObject mensagemEstaNaLiga;
	public GameObject mensagemConvidado;
	public Button botaoConvidar;
	public Button botaoDesconvidar;

	private bool _myTipoBusca;
	//#########################################################################
	// METHODS
	//#########################################################################
	public void SetData(LigasBuscaData data){
		id = data.id;
		nome.text = data.nome;
		_myTipoBusca = data.tipoBusca;
		// A null foto leaves the Image with the sprite it already had.
		if(data.foto != null)foto.sprite = data.foto;
		switch (data.estado)
		{
			// Invited rows (1) and in-league rows (2) both show the remove button; any other
			// estado shows the invite button.
			case 1:
				botaoDesconvidar.gameObject.SetActive(true);
				botaoConvidar.gameObject.SetActive(false);
				break;
			case 2:
				botaoDesconvidar.gameObject.SetActive(true);
				botaoConvidar.gameObject.SetActive(false);
				break;
			default:
				botaoDesconvidar.gameObject.SetActive(false);
				botaoConvidar.gameObject.SetActive(true);
				break;
		}
		mensagemConvidado.SetActive(data.estado == 1);
		mensagemEstaNaLiga.SetActive(data.estado == 2);
	}

	public void _Convidar(){
		if(_myTipoBusca){
			LigasBuscaController.instance.ConvidarUsuario(id, (Mensagens.MensagemServidor mensagem)=>{
				SetConvidado(true, mensagem);
			});		
		}else{
			LigasGerenciadorController.instance.ConvidarUsuario(id, (Mensagens.MensagemServidor mensagem)=>{
				SetConvidado(true, mensagem);
			});
		}
	}

	public void _Remover(){
	    // Nothing is sent unless the user confirms.
	    PopupController.instance.MostrarConfirmarAcao("Tem certeza?", ()=>{
			if(_myTipoBusca){
				LigasBuscaController.instance.RemoverUsuario(id, (bool sucesso)=>{
					if(sucesso) SetConvidado(false);
				});
			}else{
				LigasGerenciadorController.instance.RemoverUsuario(id, (bool sucesso)=>{
					if(sucesso) SetConvidado(false);
				});
			}
		});
	}

	/// <summary>
	/// A null message, as passed by the removal path, counts as success. Only this cell's widgets
	/// change; the row's LigasBuscaData keeps its estado. On failure the buttons stay as they were
	/// and the server's text is shown.
	/// </summary>
	public void SetConvidado(bool convidar, Mensagens.MensagemServidor mensagemErro = null){
		Debug.Log("set convidado: convidar " + convidar + ", mensagem: " + mensagemErro);
		if(mensagemErro == null || mensagemErro.sucesso){
			mensagemEstaNaLiga.SetActive(false);
			mensagemConvidado.SetActive(convidar);
			botaoConvidar.gameObject.SetActive(!convidar);
			botaoDesconvidar.gameObject.SetActive(convidar);
			if(!convidar){
				PopupController.instance.MostrarAviso("Retirado o convite com sucesso", null);
			}else{
				PopupController.instance.MostrarAviso("Usuario convidado com sucesso", null);
			}
		}else{
			PopupController.instance.MostrarAviso(mensagemErro.mensagem, null);
		}
	}
	//#########################################################################
	// EVENTS
	//#########################################################################
}
