using UnityEngine;

/// <summary>
/// The bar shown over the previous match's guesses.
/// </summary>
public class BotoesPalpitesJogoAnterior : MonoBehaviour {
}
