using UnityEngine;

/// <summary>
/// The previous match's bar; its view-guesses button can be hidden.
/// </summary>
public class BotoesJogoAnterior : MonoBehaviour {

    public GameObject botaoVerPalpites;

    public void MostrarBotaoVerPalpites(bool mostrar) {
        botaoVerPalpites.SetActive(mostrar);
    }
}
