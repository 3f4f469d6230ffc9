/*
 * Fills one scorer row with a name, a goal count and a set of markers, lighting the first acertos
 * of them. A click calls _EditarPalpiteGols on TelasController.instance.telaPalpiteEscalacao.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjetoGoleadorEstatico : MonoBehaviour {

	public Text nome;
	public Text gols;
	public GameObject[] certos;

	public void Initialize(string nomeJogador, int quantGols, int acertos = 0){
		nome.text = nomeJogador;
		gols.text = quantGols.ToString();
		// With 3 markers and acertos 2, markers 0 and 1 are shown and 2 is hidden; acertos 0 or
		// below hides all of them.
		for (int a = 0; a < certos.Length; a++) {
			certos[a].SetActive(a < acertos);
		}
	}
	public void _Click(){
		TelasController.instance.telaPalpiteEscalacao._EditarPalpiteGols ();
	}
}
