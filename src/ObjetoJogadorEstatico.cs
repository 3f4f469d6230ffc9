/*
 * Shows one player row with an id, a name and an optional correct-marker. Initialize always
 * reactivates the object, so a row hidden by Ocultar can be filled and reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjetoJogadorEstatico : MonoBehaviour {

	public int id;
	public Text nome;
	public GameObject marcadorCerto;

	public void Initialize(AppData.DataTypes.Jogador jogador, bool marcarCerto){
		// Uses the player's abbreviated name for display.
		Initialize (jogador.id, jogador.nomeAbreviado, marcarCerto);
	}
	public void Initialize(int idJogador, string nomeJogador, bool marcarCerto){
		gameObject.SetActive (true);
		id = idJogador;
		nome.text = nomeJogador;
		marcadorCerto.SetActive (marcarCerto);
	}
	public void Ocultar(){
		gameObject.SetActive (false);
	}
}
