/*
 * Coordinates the league screens. Each _Mostrar method first hides every subscreen through
 * FecharTelas and then initializes just one. _myLigaAtiva holds the selected league, or -1 when
 * none is selected, and it feeds user search, user management and league renaming. The singleton
 * is located in the scene, not created.
 */
using UnityEngine;
using SimpleJSON;

public class LigasController : MonoBehaviour
{
    // Atributos e Propriedades:
    private static LigasController _myInstance;
    public LigasConvitesController ligasConvites;
    public MinhasLigasController minhasLigas;
    public BotoesLigaController botoesLiga;
    public LigasBuscaController buscaUsuario;
    public LigasGerenciadorController gerenciarUsuarios;
    /// <summary>
    /// Reset to -1 by Initialize, _MostrarConvites and _MostrarMinhasLigas; set only by
    /// _MostrarLiga.
    /// </summary>
    private int _myLigaAtiva = -1;
    public GameObject temConviteBt;
    public GameObject rootCanvas { get { return transform.root.gameObject; } }
    public static LigasController instance
    {
        get {
            // Cached after the first lookup; it stays null while no LigasController exists in the
            // scene.
            if (_myInstance == null) _myInstance = FindObjectOfType<LigasController>();

            return _myInstance;
        }
    }

    // Metodos:
    public void Initialize()
    {
        _myLigaAtiva = -1;
        temConviteBt.SetActive(AppData.StaticData.temConvite);
        _MostrarMinhasLigas();
    }

    public void _MostrarConvites()
    {
        FecharTelas();
        _myLigaAtiva = -1;
        
		InterfaceMenuHamburguer.instance.modificaAvisoConvitesNoBanco();
		
        ligasConvites.Initialize();
    }

    public void _MostrarMinhasLigas()
    {
        FecharTelas();
        _myLigaAtiva = -1;

        minhasLigas.Initialize();
    }

    public void _MostrarLiga(int idLiga)
    {
        FecharTelas();
        _myLigaAtiva = idLiga;

        botoesLiga.Initialize(idLiga);

        TelasController.instance.AbrirRankings(idLiga);
    }

    /// <summary>
    /// Uses the current _myLigaAtiva, which can be -1 if the screen is opened without a selected
    /// league.
    /// </summary>
    public void _MostrarBuscarUsuarios()
    {
        FecharTelas();

        botoesLiga.Initialize(_myLigaAtiva);
        buscaUsuario.Initialize(_myLigaAtiva);
    }

    public void _MostrarGerenciarUsuarios()
    {
        FecharTelas();

        botoesLiga.Initialize(_myLigaAtiva);
        gerenciarUsuarios.Initialize(_myLigaAtiva);
    }

    /// <summary>
    /// Cria uma liga ou edita o nome da liga ativa
    /// </summary>
    /// <param name="criar">true para criar uma liga nova, false para renomear a liga ativa</param>
    public void _CriarLiga(bool criar = true)
    {
        // The flow is: ask for a name, show the wait popup, then call CriarLiga with -1 to create
        // or the active id to rename. On success, reload the leagues with PegarLigas and open
        // league mensagem.valor. Any failure is shown as a notice.
        PopupController.instance.MostrarCriarLiga((nomeLiga) => {
            PopupController.instance.MostrarAguarde();

            int id = _myLigaAtiva;

            if (criar)
            {
                id = -1;
            }

            WebserviceController.instance.CriarLiga(nomeLiga, id, (mensagem) => {
                if (mensagem.sucesso)
                {
                    WebserviceController.instance.PegarLigas(
                        (sucesso) => {
                            if (sucesso)
                            {
                                if (!criar)
                                {
                                    // On a rename, the rankings entry at mensagem.valor is given
                                    // the new name before the league is opened.
                                    AppData.StaticData.rankings[mensagem.valor].nomeLiga = nomeLiga;
                                }

                                _MostrarLiga(mensagem.valor);
                            }
                            else
                            {
                                PopupController.instance.MostrarAviso("Erro de conexão, verifique sua internet ou tente mais tarde");
                            }
                        }
                    );
                }
                else
                {
                    PopupController.instance.MostrarAviso(mensagem.mensagem);
                }
            });
        });
    }

    /// <summary>
    /// Hides all five subscreen roots and asks TelasController to close its screens with the
    /// argument true.
    /// </summary>
    public void FecharTelas()
    {
        ligasConvites.myRoot.SetActive(false);
        minhasLigas.myRoot.SetActive(false);
        botoesLiga.myRoot.SetActive(false);
        TelasController.instance.FecharTelas(true);
        buscaUsuario.myRoot.SetActive(false);
        gerenciarUsuarios.myRoot.SetActive(false);
    }
}
