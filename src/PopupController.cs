/*
 * Central show and hide hub for the app's popups, reached as a scene singleton. Most Mostrar
 * methods turn on the shared background, activate one popup and pass it its data and callbacks.
 * FecharPopup hides one popup and turns the background off only when no other listed popup is
 * still active, while FecharPopups hides them all. Popups call back into these methods to close,
 * so both closing lists must name every popup that uses the background. Otherwise closing one
 * popup could drop the background under another that is still open.
 */
using UnityEngine;
using System.Collections.Generic;
using AppData.DataTypes;
using Delegates;

public class PopupController : MonoBehaviour
{
    //INSTANCIA
    private static PopupController _myInstance;
    /// <summary>
    /// Hides every listed popup and the background at startup, whatever state they were left in
    /// within the scene.
    /// </summary>
    private void Start()
    {
        FecharPopups();
    }
    /// <summary>
    /// Searches the loaded scene for a PopupController on first access and caches it, so later
    /// calls skip the search; the result stays null until one is found.
    /// </summary>
    public static PopupController instance
    {
        get
        {
            if (_myInstance == null)
            {
                _myInstance = GameObject.FindObjectOfType<PopupController>();
            }
            return _myInstance;
        }
    }

    /// <summary>
    /// Shared backdrop behind popups, turned on by most Mostrar methods and turned off by the two
    /// closing methods.
    /// </summary>
    public GameObject background;

    //popups
    public PopupBase popupAguarde;
    public PopupAviso popupAviso;
    /// <summary>
    /// The notification popup is left out of both closing lists, so neither closing method hides
    /// it.
    /// </summary>
    public PopupNotificacao popupNotificacao;
    public PopupComprarPalpite popupComprarPalpite;
    public PopupRegras popupRegras;
    public PopupContato popupContato;
    public PopupSenhaNome popupSenhaNome;
    public PopupEula popupEula;
    /// <summary>
    /// A second PopupAviso, used for the push options.
    /// </summary>
    public PopupAviso popupPush;
    public PopupConfirmarAcao popupConfirmarAcao;
    public PopupMenuLiga popupMenuLiga;
    public PopupCriarLiga popupCriarLiga;
    public PopupPromocao popupPromocao;
    public PopupInfoPartida popupInfoPartida;
    public PopupAvisoCheckIn popupAvisoCheckIn;
    public PopupRankingDetalhes popupRankingDetalhes;
    public PopupTimesController popupTimesController;
    public PopupTimesMiniController popupTimesMiniController; 
    public PopupTrocarTimesController popupTrocarTimesController;
    public PopupEditarPlacar popupEditarPlacar;
    public PopupEditarEscalacao popupEditarEscalacao;
    public PopupEditarGols popupEditarGols;
    public PopupEsqueciSenha popupEsqueciSenha;
    public PopupDigiteCodigo popupDigiteCodigo;
    public PopupCriarNovaSenha popupCriarNovaSenha;

    /// <summary>
    /// Hides the given popup, then checks every other listed popup; if any is still active, the
    /// background stays. Example: with the rules popup open under a confirmation, closing the
    /// confirmation leaves rules active, so the background remains.
    /// </summary>
    public void FecharPopup(PopupBase popup)
    {
        // Deactivating first means the scan below does not count this popup as still open.
        popup.gameObject.SetActive(false);

        bool manterBackground = false;

        if (popupComprarPalpite != null && popupComprarPalpite.gameObject.activeSelf) { manterBackground = true; }
        if (popupRegras != null && popupRegras.gameObject.activeSelf) { manterBackground = true; }
        if (popupContato != null && popupContato.gameObject.activeSelf) { manterBackground = true; }
        if (popupSenhaNome != null && popupSenhaNome.gameObject.activeSelf) { manterBackground = true; }
        if (popupEula != null && popupEula.gameObject.activeSelf) { manterBackground = true; }
        if (popupPush != null && popupPush.gameObject.activeSelf) { manterBackground = true; }
        if (popupAguarde != null && popupAguarde.gameObject.activeSelf) { manterBackground = true; }
        if (popupAviso != null && popupAviso.gameObject.activeSelf) { manterBackground = true; }
        if (popupConfirmarAcao != null && popupConfirmarAcao.gameObject.activeSelf) { manterBackground = true; }
        if (popupMenuLiga != null && popupMenuLiga.gameObject.activeSelf) { manterBackground = true; }
        if (popupCriarLiga != null && popupCriarLiga.gameObject.activeSelf) { manterBackground = true; }
        if (popupPromocao != null && popupPromocao.gameObject.activeSelf) { manterBackground = true; }
        if (popupInfoPartida != null && popupInfoPartida.gameObject.activeSelf) { manterBackground = true; }
        if (popupEsqueciSenha != null && popupEsqueciSenha.gameObject.activeSelf) { manterBackground = true; }
        if (popupDigiteCodigo != null && popupDigiteCodigo.gameObject.activeSelf) { manterBackground = true; }
        if (popupCriarNovaSenha != null && popupCriarNovaSenha.gameObject.activeSelf) { manterBackground = true; }
        if (popupAvisoCheckIn != null && popupAvisoCheckIn.gameObject.activeSelf) { manterBackground = true; }
        if (popupRankingDetalhes != null && popupRankingDetalhes.gameObject.activeSelf) { manterBackground = true; }
        if (popupTimesController != null && popupTimesController.gameObject.activeSelf) { manterBackground = true; }
        if (popupTrocarTimesController != null && popupTrocarTimesController.gameObject.activeSelf) { manterBackground = true; }
        if (popupTimesMiniController != null && popupTimesMiniController.gameObject.activeSelf) { manterBackground = true; }
        if (popupEditarPlacar != null && popupEditarPlacar.gameObject.activeSelf) { manterBackground = true; }
        if (popupEditarEscalacao != null && popupEditarEscalacao.gameObject.activeSelf) { manterBackground = true; }
        if (popupEditarGols != null && popupEditarGols.gameObject.activeSelf) { manterBackground = true; }

        if (!manterBackground)
        {
            background.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all listed popups and the background unconditionally, whichever were open.
    /// </summary>
    public void FecharPopups()
    {
        // Stops any Invoke calls still pending on this component, so none of them runs after
        // everything is closed.
        CancelInvoke();

        if (popupComprarPalpite != null) { popupComprarPalpite.gameObject.SetActive(false); }
        if (popupRegras != null) { popupRegras.gameObject.SetActive(false); }
        if (popupContato != null) { popupContato.gameObject.SetActive(false); }
        if (popupSenhaNome != null) { popupSenhaNome.gameObject.SetActive(false); }
        if (popupEula != null) { popupEula.gameObject.SetActive(false); }
        if (popupPush != null) { popupPush.gameObject.SetActive(false); }
        if (popupAguarde != null) { popupAguarde.gameObject.SetActive(false); }
        if (popupAviso != null) { popupAviso.gameObject.SetActive(false); }
        if (popupConfirmarAcao != null) { popupConfirmarAcao.gameObject.SetActive(false); }
        if (popupMenuLiga != null) { popupMenuLiga.gameObject.SetActive(false); }
        if (popupCriarLiga != null) { popupCriarLiga.gameObject.SetActive(false); }
        if (popupPromocao != null) { popupPromocao.gameObject.SetActive(false); }
        if (popupInfoPartida != null) { popupInfoPartida.gameObject.SetActive(false); }
        if (popupEsqueciSenha != null) { popupEsqueciSenha.gameObject.SetActive(false); }
        if (popupDigiteCodigo != null) { popupDigiteCodigo.gameObject.SetActive(false); }
        if (popupCriarNovaSenha != null) { popupCriarNovaSenha.gameObject.SetActive(false); }
        if (popupAvisoCheckIn != null) { popupAvisoCheckIn.gameObject.SetActive(false); }
        if (popupRankingDetalhes != null) { popupRankingDetalhes.gameObject.SetActive(false); }
        if (popupTimesController != null) { popupTimesController.gameObject.SetActive(false); }
        if (popupTrocarTimesController != null) { popupTrocarTimesController.gameObject.SetActive(false); }
        if (popupTimesMiniController != null) { popupTimesMiniController.gameObject.SetActive(false); }
        if (popupEditarPlacar != null) { popupEditarPlacar.gameObject.SetActive(false); }
        if (popupEditarEscalacao != null) { popupEditarEscalacao.gameObject.SetActive(false); }
        if (popupEditarGols != null) { popupEditarGols.gameObject.SetActive(false); }

        background.SetActive(false);
    }


    /// <summary>
    /// The notification is activated without the background and receives its text through Abrir
    /// rather than Initialize.
    /// </summary>
    public void MostrarNotificacao(string mensagem)
    {
        popupNotificacao.gameObject.SetActive(true);
        popupNotificacao.Abrir(mensagem);
    }

    /// <summary>
    /// The usual pattern: background on first, then the popup activated; the methods below that
    /// also take data then call Initialize.
    /// </summary>
    public void MostrarComprarPalpite()
    {
        background.SetActive(true);
        popupComprarPalpite.gameObject.SetActive(true);
    }

    /// <summary>
    /// palpite may be null and is passed to the rules popup as given.
    /// </summary>
    public void MostrarRegras(Palpite palpite = null)
    {
        background.SetActive(true);
        popupRegras.gameObject.SetActive(true);
        popupRegras.Initialize(palpite);
    }

    public void MostrarSenhaNome()
    {
        background.SetActive(true);
        popupSenhaNome.gameObject.SetActive(true);
        popupSenhaNome.Initialize();
    }

    /// <summary>
    /// Showing the contact popup also sends a log entry with the user token.
    /// </summary>
    public void MostrarContato()
    {
        background.SetActive(true);
        popupContato.gameObject.SetActive(true);

        WebserviceController.instance.EnviarLogUser(GameData.token, "19", "0", "0");
    }

    /// <summary>
    /// Both callbacks go straight to the EULA popup, and showing it also sends a log entry.
    /// </summary>
    public void MostrarEula(EmptyDelegate onAceitar, EmptyDelegate onRecusar)
    {
        background.SetActive(true);
        popupEula.gameObject.SetActive(true);
        popupEula.Initialize(onAceitar, onRecusar);

        WebserviceController.instance.EnviarLogUser(GameData.token, "18", "0", "0");
    }

    /// <summary>
    /// Reuses a PopupAviso with an empty message and no callback, so dismissing it only closes it.
    /// </summary>
    public void MostrarOpcoesPush()
    {
        background.SetActive(true);
        popupPush.gameObject.SetActive(true);
        popupPush.Initialize(string.Empty, null);
    }

    public void onAceitar()
    {

    }

    /// <summary>
    /// Leaves the background as it is; after FecharPopups has run, the wait popup shows with the
    /// background off.
    /// </summary>
    public void MostrarAguarde()
    {
        popupAguarde.gameObject.SetActive(true);
    }
 
    /// <summary>
    /// Also leaves the background unchanged, so the warning simply appears over whatever is open.
    /// </summary>
    public void MostrarAviso(string mensagem, EmptyDelegate onOk = null)
    {
        popupAviso.gameObject.SetActive(true);
        popupAviso.Initialize(mensagem, onOk);
    }

    /// <summary>
    /// Unlike most methods here, this one initializes before activating and leaves the background
    /// unchanged.
    /// </summary>
    public void MostrarConfirmarAcao(string mensagem, EmptyDelegate onSim = null, EmptyDelegate onNao = null)
    {
        popupConfirmarAcao.Initialize(mensagem, onSim, onNao);
        popupConfirmarAcao.gameObject.SetActive(true);
    }

    public void MostrarMenuLiga()
    {
        background.SetActive(true);
        popupMenuLiga.gameObject.SetActive(true);
    }

    /// <summary>
    /// The name typed in the league popup comes back through onCriarLiga.
    /// </summary>
    public void MostrarCriarLiga(StringDelegate onCriarLiga)
    {
        background.SetActive(true);
        popupCriarLiga.gameObject.SetActive(true);
        popupCriarLiga.Initialize(onCriarLiga);
    }

    /*  Promocoes / Bares */

    public void MostrarPromocaoNoticiaPrincipal(int idPromocao, bool executaCheckIn = true)
    {
        // The wait popup shows while the bar for idPromocao is fetched, and executaCheckIn is
        // passed to PegarBar unchanged. When the reply arrives, the bars screen opens, only the
        // wait popup closes, and the promotion is shown with the background turned back on.
        MostrarAguarde();
        WebserviceController.instance.PegarBar(idPromocao, (ObjetoBaresData _novoBar) => {
            TelasController.instance.AbrirBares();
            instance.FecharPopup(popupAguarde);
            instance.MostrarPromocao(_novoBar);
        }, executaCheckIn);
    }

    /// <summary>
    /// objBaresData is dereferenced for the log entry, so passing null throws.
    /// </summary>
    public void MostrarPromocao(ObjetoBaresData objBaresData)
    {
        background.SetActive(true);
        popupPromocao.gameObject.SetActive(true);
        popupPromocao.Initialize(objBaresData);

        WebserviceController.instance.EnviarLogUser(GameData.token, "26", objBaresData.id.ToString(), "0");
    }

    /*  Partidas */
    public void MostrarInfoPartida(Partida dadosPartida)
    {
        background.SetActive(true);
        popupInfoPartida.gameObject.SetActive(true);
        popupInfoPartida.Initialize(dadosPartida);
    }

    public void MostrarPopupRankingDetalhes()
    {
        background.SetActive(true);
        popupRankingDetalhes.gameObject.SetActive(true);
        popupRankingDetalhes.Initialize();
    }

    /// <summary>
    /// The popup hands idRequisito back to onSim when the user confirms.
    /// </summary>
    public void MostrarPopupAvisoCheckIn(int idRequisito, string nomeBar, IntDelegate onSim = null, EmptyDelegate onNao = null)
    {
        background.SetActive(true);
        popupAvisoCheckIn.gameObject.SetActive(true);
        popupAvisoCheckIn.Initialize(idRequisito, nomeBar, onSim, onNao);
    }

    /// <summary>
    /// First password-reset step; the code step is hidden when going back here, so only one reset
    /// step is visible.
    /// </summary>
    public void MostrarPopupEsqueciSenha()
    {
        background.SetActive(true);
        popupDigiteCodigo.gameObject.SetActive(false);
        popupEsqueciSenha.gameObject.SetActive(true);

        popupEsqueciSenha.Initialize();
    }

    /// <summary>
    /// Replaces the e-mail step with the code step for the given address.
    /// </summary>
    public void MostrarPopupDigiteCodigo(string email)
    {
        background.SetActive(true);
        popupEsqueciSenha.gameObject.SetActive(false);
        popupDigiteCodigo.gameObject.SetActive(true);

        popupDigiteCodigo.Initialize(email);
    }

    /// <summary>
    /// Returns from the new-password step to the code step, reusing the e-mail the code popup kept
    /// from its last Initialize.
    /// </summary>
    public void MostrarPopupDigiteCodigoAtual()
    {
        background.SetActive(true);
        popupCriarNovaSenha.gameObject.SetActive(false);
        popupDigiteCodigo.gameObject.SetActive(true);

        popupDigiteCodigo.Initialize(popupDigiteCodigo.email);
    }

    /// <summary>
    /// Replaces the code step with the new-password step for the same address.
    /// </summary>
    public void MostrarPopupCriarNovaSenha(string email)
    {
        background.SetActive(true);
        popupDigiteCodigo.gameObject.SetActive(false);
        popupCriarNovaSenha.gameObject.SetActive(true);

        popupCriarNovaSenha.Initialize(email);
    }

    /// <summary>
    /// Both callbacks are optional and are passed to the team popup as given.
    /// </summary>
    public void MostrarTimes(IntDelegate onTime = null, EmptyDelegate onCancelar = null)
    {
        background.SetActive(true);
        popupTimesController.gameObject.SetActive(true);
        popupTimesController.Initialize(onTime, onCancelar);
    }

    public void MostrarTrocarTimes()
    {
        background.SetActive(true);
        popupTrocarTimesController.gameObject.SetActive(true);
        popupTrocarTimesController.Initialize();
    }

    public void MostrarMeusTimes()
    {
        background.SetActive(true);
        popupTimesMiniController.gameObject.SetActive(true);
        popupTimesMiniController.Initialize();
    }

    /// <summary>
    /// The current scores and the user's side are passed through, and onOk receives the two edited
    /// scores.
    /// </summary>
    public void MostrarEdicaoPlacar(string nomeMandante, string nomeDesafiante, int scoreMandante, int scoreDesafiante, bool souMandante, TwoIntDelegate onOk)
    {
        background.SetActive(true);
        popupEditarPlacar.gameObject.SetActive(true);
        popupEditarPlacar.Initialize(nomeMandante, nomeDesafiante, scoreMandante, scoreDesafiante, souMandante, onOk);
    }

    /// <summary>
    /// onOk receives the edited line-up as a list of players.
    /// </summary>
    public void MostrarEdicaoEscalacao(List<Jogador> listaJogadoresEscalados, ListDelegate<Jogador> onOk)
    {
        background.SetActive(true);
        popupEditarEscalacao.gameObject.SetActive(true);
        popupEditarEscalacao.Initialize(listaJogadoresEscalados, onOk);
    }

    /// <summary>
    /// onOk receives one entry per goal, so a player with two goals appears twice in the list.
    /// </summary>
    public void MostrarEdicaoGols(int maxGols, List<Jogador> listaEscalados, List<Jogador> listaGoleadores, ListDelegate<Jogador> onOk)
    {
        background.SetActive(true);
        popupEditarGols.gameObject.SetActive(true);
        popupEditarGols.Initialize(maxGols, listaEscalados, listaGoleadores, onOk);
    }
}
