/*
 * Drives the login interface's screens, popups and message texts. Initialize must run first: it
 * shows the version label and then hides everything. Each Mostrar method for a screen or popup
 * calls ApagarTodasAsTelas before activating only the requested object. Messages and warnings are
 * handled separately and never shown together. The logos are toggled on their own, so the Mostrar
 * methods leave them unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
[ExecuteInEditMode]
public class InterfaceLoginController : MonoBehaviour
{
    public GameObject telaLogin;
    public GameObject telaCadastro;
    public GameObject popupEsqueciSenha;
    public GameObject popupTenhoCodigo;
    public GameObject popupCriarNovaSenha;
    public GameObject logoGrande;
    public GameObject logoPequeno;
    public InputField textoLoginEmail;
    public InputField textoLoginSenha;
    public InputField textoCadastroEmail;
    public InputField textoCadastroNome;
    public InputField textoCadastroSenha;
    public InputField textoCadastroConfirmarSenha;
    public Text mensagemNormal;
    public Text mensagemAviso;
    public Text textoVersao;
    public GameObject avisoConectando;
    public GameObject avisoPing;
    public Text avisoPingTextButton;
    public string avisoPingUrl;

    public void Initialize()
    {
        textoVersao.gameObject.SetActive(true);
        // Versions of one character or fewer get ".0" appended, so "1" is shown as "1.0"; an empty
        // version would show ".0".
        if (Application.version.Length <= 1) {
            textoVersao.text = Application.version + ".0";
        } else {
            textoVersao.text = Application.version;
        }

        if( ControladorLogin.instance.usarServidor == ControladorLogin.ServidorType.Testes ){
            textoVersao.color = Color.yellow;
        }

        mensagemNormal.gameObject.SetActive(false);
        mensagemAviso.gameObject.SetActive(false);
        ApagarTodasAsTelas();
    }
    /// <summary>
    /// Hides every screen, popup and message, but leaves the logos and the version label as they
    /// are.
    /// </summary>
    public void ApagarTodasAsTelas()
    {
        mensagemNormal.gameObject.SetActive(false);
        mensagemAviso.gameObject.SetActive(false);
        avisoConectando.SetActive(false);
        avisoPing.SetActive(false);
        telaLogin.SetActive(false);
        telaCadastro.SetActive(false);
        popupEsqueciSenha.gameObject.SetActive(false);
        popupTenhoCodigo.gameObject.SetActive(false);
        popupCriarNovaSenha.gameObject.SetActive(false);
    }
    public void MostrarLogoGrande(bool grande)
    {
        // The two logos are always set opposite to each other, so exactly one of them is active.
        logoGrande.SetActive (grande);
        logoPequeno.SetActive (!grande);
    }
    ////////////////////////////////////////// POP-UPS
    public void MostrarAvisoConectando()
    {
        ApagarTodasAsTelas();
        avisoConectando.SetActive(true);
    }
    public void MostrarAvisoPing(string aviso, string textButton, string url)
    {
        ApagarTodasAsTelas();
        avisoPing.SetActive(true);
        // Expects avisoPing itself to carry a Text component, which receives the warning text.
        avisoPing.GetComponent<Text>().text = aviso;
        avisoPingTextButton.text = textButton;
        // The URL is only stored here for other code to read; this method does not open it.
        avisoPingUrl = url;
    }
    public void MostrarTelaLogin()
    {
        ApagarTodasAsTelas();
        // Only the password is cleared, so the typed email stays when the screen is shown again.
        textoLoginSenha.text = string.Empty;
        telaLogin.SetActive(true);
    }
    public void MostrarTelaCadastro()
    {
        ApagarTodasAsTelas();
        // Both password fields are cleared while email and name are kept.
        textoCadastroSenha.text = string.Empty;
        textoCadastroConfirmarSenha.text = string.Empty;
        telaCadastro.SetActive(true);
    }
    public void MostrarMensagem(string mensagem)
    {
        Debug.Log("mensagem: " + mensagem);
        // Hiding the warning first keeps normal and warning messages mutually exclusive;
        // MostrarAviso does the reverse.
        mensagemAviso.gameObject.SetActive(false);
        mensagemNormal.gameObject.SetActive(true);
        mensagemNormal.text = mensagem.ToUpper();
    }
    public void MostrarAviso(string mensagem)
    {
        Debug.Log("Warning: " + mensagem);
        mensagemNormal.gameObject.SetActive(false);
        mensagemAviso.gameObject.SetActive(true);
        mensagemAviso.text = mensagem.ToUpper();
    }
    public void ApagarMensagem()
    {
        mensagemNormal.gameObject.SetActive(false);
        mensagemAviso.gameObject.SetActive(false);
    }
}
