/*
 * Drives one match card of the guessing screen. Initialize stores the match and its guesses and
 * sizes the guess buttons. SetData then fills the score, lineup, scorers, points and notice panels
 * for one selection. The edit handlers open popups, save through the web service and call SetData
 * again on success. The selection is an index into the guess list, with -1 meaning the match
 * itself, and the state Initialize sets is read by every later call, so Initialize must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PalpiteEstaticoController : MonoBehaviour
{
    [Header("Aviso de partida")]
    public GameObject cabecalhoPartidaRoot;
    public Text cabecalhoCompeticao;
    public Text cabecalhoData;
    [Header("Pontuação del palpite")]
    public GameObject rootPontos;
    public Text pontosPlacarPalpite;
    public Text pontosEscalacaoPalpite;
    public Text pontosGolsPalpite;
    [Header("Mensagens")]
    public GameObject avisoAguardeResultado;
    public GameObject avisoAguardeProximaTemporada;
    public GameObject avisoEscalacaoFechada;
    public GameObject avisoFacaSeuPalpite;
    public GameObject avisoPalpiteVazio;
    [Header("Elementos")]
    public PalpiteEstaticoPlacar placarController;
    public PalpiteEstaticoEscalacao escalacaoController;
    public PalpiteEstaticoGols golsController;
    public PalpiteEstaticoPalpites palpitesController;

    /// <summary>
    /// Set only by Initialize, and read without a null check by SetData, the edit handlers and
    /// _MySetData.
    /// </summary>
    private AppData.DataTypes.Partida _myPartida;
    private List<AppData.DataTypes.Palpite> _myPalpites;
    /// <summary>
    /// Index of the shown guess, or -1 for the match view; Initialize resets it to 0.
    /// </summary>
    private int _myPalpiteAtual;
    /// <summary>
    /// Index of the highest-scoring guess, or -1 while not yet searched or when every slot is null;
    /// _MySetData fills it lazily and only Initialize clears it.
    /// </summary>
    private int _myMelhorPalpite;
    /// <summary>
    /// True for an upcoming match: guesses are editable and no points are shown.
    /// </summary>
    private bool _myProximaPartida;

    public GameObject rootCanvas { get { return transform.root.gameObject; } }

    public void Initialize(AppData.DataTypes.Partida partida, List<AppData.DataTypes.Palpite> palpites, bool proximaPartida)
    {
        // A null match leaves only the next-season notice on and hides every section, returning
        // before any stored state is replaced.
        if (partida == null)
        {
            avisoAguardeProximaTemporada.SetActive(true);
            avisoAguardeResultado.SetActive(false);
            avisoEscalacaoFechada.SetActive(false);
            avisoFacaSeuPalpite.SetActive(false);
            avisoPalpiteVazio.SetActive(false);
            cabecalhoPartidaRoot.SetActive(false);
            placarController.rootObject.SetActive(false);
            escalacaoController.rootObject.SetActive(false);
            golsController.rootObject.SetActive(false);
            rootPontos.SetActive(false);
            palpitesController.rootObject.SetActive(false);

            return;
        }

        avisoAguardeProximaTemporada.SetActive(false);
        //Estado inicial
        _myPartida = partida;
        _myPalpites = palpites;
        _myPalpiteAtual = 0;
        // Resetting to -1 makes _MySetData search again for the best guess of this new list.
        _myMelhorPalpite = -1;
        _myProximaPartida = proximaPartida;
        _MySetCabecalho();

        avisoAguardeResultado.SetActive(false);
        avisoEscalacaoFechada.SetActive(false);
        avisoFacaSeuPalpite.SetActive(false);
        avisoPalpiteVazio.SetActive(false);

        cabecalhoPartidaRoot.SetActive(true);
        placarController.rootObject.SetActive(true);
        escalacaoController.rootObject.SetActive(true);
        golsController.rootObject.SetActive(true);
        palpitesController.rootObject.SetActive(true);

        // Guess buttons are shown by position up to the last non-null guess, so a null before it
        // keeps its slot and shows the empty-guess notice.
        int my_quantPalpites = 0;
        foreach (AppData.DataTypes.Palpite palpite in _myPalpites)
        {
            if (palpite != null)
            {
                // IndexOf returns the first slot holding this reference, so for [g0, null, g2] the
                // count ends at 3.
                my_quantPalpites = _myPalpites.IndexOf(palpite) + 1;
            }
        }
        // The match button exists only after kickoff, and the extra-guess button only before it;
        // either video source being ready counts as a video, and only below two guesses.
        palpitesController.Initialize(!proximaPartida, my_quantPalpites, my_quantPalpites < GameData.Constants.MaxApostasPorRodada && (VideoController.temVideo || ControladorPropaganda.temVideo));
    }

    /// <summary>
    /// Shows selection trocarPalpite, either -1 for the match view or a guess index that must be in
    /// range, since the guess list is indexed directly. The message code passed to _MySetMensagem
    /// also decides whether the lineup panel stays visible.
    /// </summary>
    public void SetData(int trocarPalpite)
    {
        _myPalpiteAtual = trocarPalpite;
        // Upcoming match: this branch indexes the list with the selection, so it expects a guess
        // index, not -1. Code 0 shows the lineup when the guess has one, and 2 shows the
        // make-your-guess notice otherwise.
        if (_myProximaPartida)
        {
            _MySetData(false, false);

            if (_myPalpites[_myPalpiteAtual] != null && _myPalpites[_myPalpiteAtual].temEscalacao)
            {
                _MySetMensagem(0);
            }
            else //Nao tem palpite (Faca o seu palpite)
            {
                _MySetMensagem(2);
            }
            // Status 2 turns on avisoEscalacaoFechada alongside the chosen message; any other
            // status turns it off.
            avisoEscalacaoFechada.SetActive(_myPartida.status == 2);
        }
        else
        {
            if (_myPalpiteAtual == -1) //Soh ativa quando tem mais de um palpite
            {
                // Past match, match view: the real result against the best guess, with code 1
                // (await result) until the match has a result.
                _MySetData(true, true);
                if (!_myPartida.temResultado)
                {
                    _MySetMensagem(1);
                }
                else
                {
                    _MySetMensagem(0);
                }
            }
            else
            {
                // Past match, one guess: its data and points, with code 3 for a null or
                // lineup-less slot, such as one left empty before the last filled guess.
                _MySetData(false, true);
                if (_myPalpites[_myPalpiteAtual] != null && _myPalpites[_myPalpiteAtual].temEscalacao)
                {
                    _MySetMensagem(0);
                }
                else
                {
                    _MySetMensagem(3);
                }
            }
        }

    }
    /// <summary>
    /// The popup lists the mandante side on top, so the guess's scores are swapped into that order
    /// when souMandante is false and swapped back in the callback. For example, as desafiante with
    /// a 2-1 guess the popup shows the opponent's 1 over the team's 2, returns (1, 2), and this
    /// saves placarMeuTime 2, placarOponente 1.
    /// </summary>
    public void _EditarPalpitePlacar()
    {
        if (_myProximaPartida)
        {
            string nomeTimeSuperior = ConfiguracaoTime.instance.nomeDoTime;
            string nomeTimeInferior = _myPartida.oponente;
            int placarTimeSuperior = _myPalpites[_myPalpiteAtual].placarMeuTime;
            int placarTimeInferior = _myPalpites[_myPalpiteAtual].placarOponente;
            if (!_myPartida.souMandante)
            {
                nomeTimeSuperior = _myPartida.oponente;
                nomeTimeInferior = ConfiguracaoTime.instance.nomeDoTime;
                placarTimeSuperior = _myPalpites[_myPalpiteAtual].placarOponente;
                placarTimeInferior = _myPalpites[_myPalpiteAtual].placarMeuTime;
            }
            PopupController.instance.MostrarEdicaoPlacar(nomeTimeSuperior, nomeTimeInferior, placarTimeSuperior, placarTimeInferior,
                _myPartida.souMandante, (int placarMandante, int placarDesafiante) =>
                {
                    //Enviar ao servidor
                    int placarMeuTime = placarMandante;
                    int placarOponente = placarDesafiante;
                    if (!_myPartida.souMandante)
                    {
                        placarMeuTime = placarDesafiante;
                        placarOponente = placarMandante;
                    }

                    PopupController.instance.MostrarAguarde();
                    // The lambdas read _myPalpiteAtual when they run, not when the popup was
                    // opened.
                    WebserviceController.instance.SalvarPalpitePlacar(_myPalpites[_myPalpiteAtual].id,
                        placarMeuTime, placarOponente, (bool sucesso) =>
                        {
                            // On failure only the wait popup closes: the edit popup stays open and
                            // the local guess keeps its old score.
                            PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                            if (sucesso)
                            {
                                Debug.Log("Placar do palpite salvo!");
                                // Local data changes only after the server confirms, then SetData
                                // redraws the card before the edit popup closes.
                                _myPalpites[_myPalpiteAtual].placarMeuTime = placarMeuTime;
                                _myPalpites[_myPalpiteAtual].placarOponente = placarOponente;
                                SetData(_myPalpiteAtual);
                                PopupController.instance.FecharPopup(PopupController.instance.popupEditarPlacar);
                            }
                        });
                });
        }
    }
    public void _EditarPalpiteEscalacao()
    {
        // Lineup edits need an upcoming match whose status is exactly 3; any other status,
        // including the 2 that shows avisoEscalacaoFechada, makes the tap do nothing.
        if (_myProximaPartida && _myPartida.status == 3)
        {
            PopupController.instance.MostrarEdicaoEscalacao(_myPalpites[_myPalpiteAtual].jogadores, (List<AppData.DataTypes.Jogador> listaAtualizada) =>
            {
                Debug.Log("atualizar lista no servidor");
                PopupController.instance.MostrarAguarde();
                WebserviceController.instance.SalvarPalpiteEscalacao(_myPalpites[_myPalpiteAtual].id, listaAtualizada, (bool sucesso) =>
                {
                    PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                    if (sucesso)
                    {
                        _myPalpites[_myPalpiteAtual].jogadores = listaAtualizada;
                        SetData(_myPalpiteAtual);
                        PopupController.instance.FecharPopup(PopupController.instance.popupEditarEscalacao);
                    }
                });
            });
        }
    }
    public void _EditarPalpiteGols()
    {
        if (_myProximaPartida)
        {
            // The popup gets the guess's own goals for the configured team, its lineup and its
            // current scorers; a saved scorer list replaces goleadores only after the server
            // confirms.
            PopupController.instance.MostrarEdicaoGols(_myPalpites[_myPalpiteAtual].placarMeuTime, _myPalpites[_myPalpiteAtual].jogadores, _myPalpites[_myPalpiteAtual].goleadores,
                (List<AppData.DataTypes.Jogador> listaGoleadores) =>
                {
                    Debug.Log("atualizar lista no servidor");
                    PopupController.instance.MostrarAguarde();
                    WebserviceController.instance.SalvarPalpiteGols(_myPalpites[_myPalpiteAtual].id, listaGoleadores, (bool sucesso) =>
                    {
                        PopupController.instance.FecharPopup(PopupController.instance.popupAguarde);
                        if (sucesso)
                        {
                            _myPalpites[_myPalpiteAtual].goleadores = listaGoleadores;
                            SetData(_myPalpiteAtual);
                            PopupController.instance.FecharPopup(PopupController.instance.popupEditarGols);
                        }
                    });
                });
        }
    }
    public void _MostrarInfoPartida()
    {
        PopupController.instance.MostrarInfoPartida(_myPartida);
    }
    /// <summary>
    /// In the match view the rules popup gets the best guess, or null if none was found; otherwise
    /// it gets the shown guess, which may itself be a null slot.
    /// </summary>
    public void _MostrarPontos()
    {
        if (_myPalpiteAtual < 0)
        {
            if (_myMelhorPalpite >= 0)
            {
                PopupController.instance.MostrarRegras(_myPalpites[_myMelhorPalpite]);
            }
            else
            {
                PopupController.instance.MostrarRegras(null);
            }
        }
        else
        {
            PopupController.instance.MostrarRegras(_myPalpites[_myPalpiteAtual]);
        }
    }

    public void SetPlacar(string oponente, bool souMandante, int placarMeuTime, int placarOponente)
    {
        placarController.Initialize(oponente, placarMeuTime, placarOponente, souMandante);
    }
    /// <summary>
    /// Unlike _MySetData, this shows the lineup and scorers sections unconditionally and hides the
    /// await notice; marcarJogadores, when given, is matched to jogadores by index.
    /// </summary>
    public void SetEscalacao(List<AppData.DataTypes.Jogador> jogadores, List<bool> marcarJogadores = null, int pontos = -1)
    {
        avisoAguardeResultado.SetActive(false);
        escalacaoController.rootObject.SetActive(true);
        golsController.rootObject.SetActive(true);
        escalacaoController.Initialize(jogadores, marcarJogadores);
    }
    public void SetGoleadores(List<AppData.DataTypes.Jogador> jogadores, List<AppData.DataTypes.Jogador> goleadores = null)
    {
        golsController.Initialize(jogadores, goleadores);
    }
    public void SetGoleadores(List<AppData.DataTypes.Jogador> jogadores, List<int> gols, List<int> acertos = null)
    {
        golsController.Initialize(jogadores, gols, acertos);
    }

    //======================================================================
    private void _MySetCabecalho()
    {
        cabecalhoCompeticao.text = _myPartida.competicao;
        cabecalhoData.text = _myPartida.data;
    }
    /// <summary>
    /// Code 0 shows no notice and keeps the lineup visible; codes 1 to 3 each show their notice and
    /// hide the lineup, so a notice and the lineup never appear together.
    /// </summary>
    private void _MySetMensagem(int aguarde1Faca2Vazio3)
    {
        avisoAguardeResultado.SetActive(aguarde1Faca2Vazio3 == 1);
        avisoFacaSeuPalpite.SetActive(aguarde1Faca2Vazio3 == 2);
        avisoPalpiteVazio.SetActive(aguarde1Faca2Vazio3 == 3);
        escalacaoController.rootObject.SetActive(aguarde1Faca2Vazio3 <= 0);
    }
    /// <summary>
    /// mostrarPartida picks the real match data over the guess's, and mostrarPontos adds hit marks
    /// and the points panel. SetData uses (false, false) for an upcoming guess, (false, true) for a
    /// past guess and (true, true) for the match view.
    /// </summary>
    private void _MySetData(bool mostrarPartida, bool mostrarPontos)
    {
        // A null guess is shown as an empty one (only the previous match keeps nulls).
        AppData.DataTypes.Palpite my_palpite = (_myPalpiteAtual >= 0 ? _myPalpites[_myPalpiteAtual] : null) ?? new AppData.DataTypes.Palpite();
        //Cabecalho e placar
        if (mostrarPartida)
        {
            placarController.Initialize(_myPartida.oponente, _myPartida.placarMeuTime, _myPartida.placarOponente, _myPartida.souMandante);
        }
        else
        {
            placarController.Initialize(_myPartida.oponente, my_palpite.placarMeuTime,
                my_palpite.placarOponente, _myPartida.souMandante);
        }
        // Searched once per Initialize: the highest pontos wins, the strict > keeps the first of a
        // tie, and starting from -1 lets a 0-point guess count. For example, pontos [3, null, 5,
        // 5] gives index 2.
        if (mostrarPartida && _myMelhorPalpite < 0)
        {
            int my_melhorPontuacao = -1;
            for (int i = 0; i < _myPalpites.Count; i++)
            {
                if (_myPalpites[i] != null && _myPalpites[i].pontos > my_melhorPontuacao)
                {
                    my_melhorPontuacao = _myPalpites[i].pontos;
                    _myMelhorPalpite = i;
                }
            }
        }

        //Escalacao e pontuacao
        if (mostrarPartida)
        {
            // Match view: the real lineup, each player marked by whether the best guess also
            // picked it.
            if (_myPalpites != null
                && _myMelhorPalpite >= 0 && _myPalpites[_myMelhorPalpite] != null)
            {
                escalacaoController.Initialize(_myPartida.jogadoresEscalados, _myPartida.PegarListaDeAcertos(_myPalpites[_myMelhorPalpite].jogadores));
            }
            else
            {
                escalacaoController.Initialize(_myPartida.jogadoresEscalados);
            }
        }
        else if (mostrarPontos)
        {
            // Past guess: the guess's lineup, each pick marked by whether it made the real lineup.
            escalacaoController.Initialize(my_palpite.jogadores, my_palpite.PegarListaDeAcertos(_myPartida.jogadoresEscalados));
        }
        else
        {
            escalacaoController.Initialize(_myPalpites[_myPalpiteAtual].jogadores);
        }

        //Goleadores
        if (mostrarPartida)
        {
            if (_myPalpites != null
                && _myMelhorPalpite >= 0 && _myPalpites[_myMelhorPalpite] != null)
            {
                // Match view: real scorers with hits counted from the best guess's scorers; a past
                // guess swaps the roles, checking its scorers against the real ones.
                golsController.Initialize(_myPartida.goleadores, _myPalpites[_myMelhorPalpite].goleadores);
            }
            else
            {
                golsController.Initialize(_myPartida.goleadores);
            }
        }
        else if (mostrarPontos)
        {
            golsController.Initialize(my_palpite.goleadores, _myPartida.goleadores);
        }
        else
        {
            golsController.Initialize(_myPalpites[_myPalpiteAtual].goleadores);
        }

        //Pontos Detalhados
        if (mostrarPontos)
        {
            // Points come from the shown guess, or from the best one in the match view; a null
            // slot or no best guess hides the panel.
            if (_myMelhorPalpite >= 0 || _myPalpiteAtual >= 0)
            {
                int index = _myMelhorPalpite;
                if (_myPalpiteAtual >= 0)
                {
                    index = _myPalpiteAtual;
                }
                if (_myPalpites[index] != null)
                {
                    rootPontos.SetActive(true);
                    pontosPlacarPalpite.text = _myPalpites[index].pontosPlacar.ToString();
                    pontosEscalacaoPalpite.text = _myPalpites[index].pontosEscalacao.ToString();
                    pontosGolsPalpite.text = _myPalpites[index].pontosGols.ToString();
                }
                else
                {
                    rootPontos.SetActive(false);
                }
            }
            else
            {
                rootPontos.SetActive(false);
            }
        }
        else
        {
            rootPontos.SetActive(false);
        }

        //Palpites
        palpitesController.SetPalpiteAtivo(_myPalpiteAtual);
    }
}
