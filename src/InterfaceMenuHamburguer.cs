using UnityEngine;
using UnityEngine.UI;
using AppData;

/// <summary>
/// Side menu: the user's name and the notice marks for messages, invites, promotions and club news.
/// </summary>
public class InterfaceMenuHamburguer : MonoBehaviour {

    private static InterfaceMenuHamburguer _myInstance;
    public static InterfaceMenuHamburguer instance {
        get {
            if (_myInstance == null) _myInstance = FindObjectOfType<InterfaceMenuHamburguer>();
            return _myInstance;
        }
    }

    public Text nomeUsuario;
    public GameObject temMensagem;
    public GameObject temConvite;
    public GameObject temPromocao;
    public GameObject temNovidadeTime;

    public void AtivaAvisos() {
        temMensagem.SetActive(StaticData.temMensagem);
        temConvite.SetActive(StaticData.temConvite);
        temPromocao.SetActive(StaticData.temPromocao);
    }

    public void verificaAvisoNovidade() {
        bool novidade = false;
        if (StaticData.listaTimesMiniAtivados != null) {
            foreach (ObjetoTimeData time in StaticData.listaTimesMiniAtivados) {
                novidade |= time.aviso;
            }
        }
        temNovidadeTime.SetActive(novidade);
    }

    /// <summary>
    /// The invites were seen: clears the notice on the server, then here.
    /// </summary>
    public void modificaAvisoConvitesNoBanco() {
        WebserviceController.instance.ModificaAvisos("tem_convite", delegate {
            StaticData.temConvite = false;
            AtivaAvisos();
        });
    }
}
