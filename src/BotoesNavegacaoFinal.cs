using UnityEngine;

/// <summary>
/// The navigation bar of the last step.
/// </summary>
public class BotoesNavegacaoFinal : MonoBehaviour {
}
