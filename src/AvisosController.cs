using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton-style access; the instance getter finds the first AvisosController in the scene the
/// first time it is read and caches it until that object is destroyed.
/// </summary>
public class AvisosController : MonoBehaviour {

	public static AvisosController _myInstance;

	public static AvisosController instance {
		get {
			if (_myInstance == null) {
				_myInstance = GameObject.FindObjectOfType<AvisosController>();
			}
			return _myInstance;
		}
	}

	public AvisoData avisoPequeno;
	public AvisoData avisoGrande;

	Delegates.EmptyDelegate _myOnBotaoEsquerdo;
	Delegates.EmptyDelegate _myOnBotaoDireito;

	public enum TipoAviso {
		Pequeno,
		Grande
	}

	[System.Serializable]
	public class AvisoData {
		public GameObject aviso;

		public Text texto;

		public GameObject botaoUnico;
		public Text botaoUnicoTexto;

		public GameObject botaoEsquerdo;
		public Text botaoEsquerdoTexto;

		public GameObject botaoDireito;
		public Text botaoDireitoTexto;
	}
	
	public GameObject rootCanvas {
		get {
			return transform.root.gameObject;
		}
	}

	/// <summary>
	/// The large popup is used for any type other than Pequeno. With doisBotoes, textoBotao labels
	/// the left button and textoBotaoDireito labels the right one. Otherwise only textoBotao is
	/// used, on the single button, which runs onBotaoEsquerdo as the left one does.
	/// </summary>
	public void MostrarAviso(TipoAviso tipo, string texto, string textoBotao = "OK", string textoBotaoDireito = "Cancelar", bool doisBotoes = false, Delegates.EmptyDelegate onBotaoEsquerdo = null, Delegates.EmptyDelegate onBotaoDireito = null) {
		AvisoData avisoAtivo = null;
		switch (tipo) {
			case TipoAviso.Pequeno:
				avisoAtivo = avisoPequeno;
				break;
			default:
				avisoAtivo = avisoGrande;
				break;
		}

		avisoAtivo.aviso.SetActive(true);
		avisoAtivo.texto.text = texto;
		_myOnBotaoEsquerdo = onBotaoEsquerdo;
		_myOnBotaoDireito = onBotaoDireito;

		if (doisBotoes) {
			avisoAtivo.botaoEsquerdoTexto.text = textoBotao;
			avisoAtivo.botaoDireitoTexto.text = textoBotaoDireito;

			// Exactly one button layout is left active, so a popup reused after a two-button call
			// doesn't keep stale buttons.
			avisoAtivo.botaoUnico.SetActive(false);
			avisoAtivo.botaoEsquerdo.SetActive(true);
			avisoAtivo.botaoDireito.SetActive(true);
		} else {
			avisoAtivo.botaoUnicoTexto.text = textoBotao;

			avisoAtivo.botaoUnico.SetActive(true);
			avisoAtivo.botaoEsquerdo.SetActive(false);
			avisoAtivo.botaoDireito.SetActive(false);
		}
	}

	public void OcultarAvisos() {
		avisoPequeno.aviso.SetActive(false);
		avisoGrande.aviso.SetActive(false);
	}

	/// <summary>
	/// The buttons hide the notice before their callback runs, so a callback can show another one.
	/// </summary>
	public void _BotaoEsquerdo() {
		OcultarAvisos();
		if (_myOnBotaoEsquerdo != null) {
			_myOnBotaoEsquerdo();
		}
	}

	public void _BotaoDireito() {
		OcultarAvisos();
		if (_myOnBotaoDireito != null) {
			_myOnBotaoDireito();
		}
	}

}
