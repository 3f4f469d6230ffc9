/*
 * Drives the invite-code screen. It shows the user's own code, plus either the name of whoever
 * invited them or an input for entering a code. Entering a code hides the input, shows a wait
 * indicator, and sends the code to the webservice. The screen is then redrawn: on success the
 * server message is stored as the inviter's name, and on failure it is shown as an error. The
 * share action sends the user's own code through the native share sheet.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConvitesController : MonoBehaviour
{
    // Atributos:
    public GameObject rootInserirConvite;
    public InputField inputInserirCodigo;
    public Text textErroConvite;

    public Text textConvidadoPor;
    public GameObject avisoAguarde;

    public RectTransform rootSeuCodigo;
    public Text textSeuCodigo;
    /// <summary>
    /// Moves the own-code block up by this many anchored units when the input block is hidden.
    /// </summary>
    public float subirBlocos = 515;

    // Propriedades:
    public GameObject rootCanvas { get { return transform.root.gameObject; } }

    // Metodos:
    public void Initialize()
    {
        avisoAguarde.SetActive(false);
        ConfiguraInserirCodigo();

        textSeuCodigo.text = AppData.StaticData.codigoConvite;
    }

    /// <summary>
    /// The layout depends only on whether AppData.StaticData.quemConvidou is non-empty; erro is
    /// shown only in the input layout.
    /// </summary>
    void ConfiguraInserirCodigo(string erro = "")
    {
        avisoAguarde.SetActive(false);

        if (!string.IsNullOrEmpty(AppData.StaticData.quemConvidou))
        {
            textConvidadoPor.gameObject.SetActive(true);
            textConvidadoPor.text = "Convidado por: " + AppData.StaticData.quemConvidou;
            rootInserirConvite.SetActive(false);

            rootSeuCodigo.anchoredPosition = Vector2.up * subirBlocos;
        }
        else
        {
            textConvidadoPor.gameObject.SetActive(false);
            rootInserirConvite.SetActive(true);
            inputInserirCodigo.text = string.Empty;
            textErroConvite.text = erro;

            rootSeuCodigo.anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// The string from the InputField event is ignored; InserirCodigo reads inputInserirCodigo.text
    /// itself.
    /// </summary>
    public void _InserirCodigoInput(string naoUsar)
    {
        InserirCodigo();
    }

    public void _InserirCodigoBotao()
    {
        InserirCodigo();
    }

    public void _CompartilharCodigo()
    {
        NativeShare.Share("Já conhece My Team? Use meu código: " + AppData.StaticData.codigoConvite + ", venha torcer para o time do coração e concorrer a muitos prêmios! Baixe agora em http://download.example/app",
               null,
               null,
               "Vamos jogar My Team!",
               "text/html",
               true,
               "Escolha onde quer compartilhar");
    }

    void InserirCodigo()
    {
        if (ValidarCodigo())
        {
            rootInserirConvite.SetActive(false);
            avisoAguarde.SetActive(true);

            // On success the message becomes quemConvidou, which hides the input on redraw. On
            // failure quemConvidou is cleared and the message is shown as the error, with the
            // input emptied.
            WebserviceController.instance.InserirConvite(inputInserirCodigo.text, (sucesso, mensagem) => {
                avisoAguarde.SetActive(false);

                if (sucesso)
                {
                    AppData.StaticData.quemConvidou = mensagem;
                    ConfiguraInserirCodigo();
                }
                else
                {
                    AppData.StaticData.quemConvidou = string.Empty;
                    ConfiguraInserirCodigo(mensagem);
                }
            });
        }
    }

    bool ValidarCodigo()
    {		
        return true;
    }
}
