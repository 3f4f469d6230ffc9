using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// Third step of the prediction; its methods have no body yet.
/// </summary>
public class TelaEdicaoPalpite3 : MonoBehaviour
{
    public PalpiteEstaticoGols golsController;
    public ListaGoleadoresController listaController;
    public BotoesController botoesController;

    public GameObject rootCanvas
    {get{ return transform.root.gameObject;}}

    public void Initialize(){

    }

    public void AtualizarGoleador(int id){
    }
}
