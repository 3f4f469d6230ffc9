/*
 * Popup for editing a guess's lineup, showing a list of every player from StaticData.jogadores and
 * a list of the chosen ones, both backed by ObjetoJogadorData entries matched by id.
 * SelecionarJogador keeps the two lists and their flags in step, capping the lineup at 11 and
 * keeping it sorted by position. _OK turns the chosen entries back into Jogador objects and passes
 * them to the callback without closing the popup, or just closes it when nothing changed.
 */
using AppData;
using AppData.DataTypes;
using System.Collections.Generic;
using UnityEngine;

public class PopupEditarEscalacao : PopupBase
{
    public ObjetoJogadorView prefabJogador;
    public ObjetoJogadorView prefabEscalado;
    public ListaJogadoresController listaJogadores;
    public ListaJogadoresController listaEscalados;

    /// <summary>
    /// Set by any selection, even one undone later; _OK skips the callback while it is false.
    /// </summary>
    private bool _myModificado;
    /// <summary>
    /// Team id the static list was last built for.
    /// </summary>
    private int _myIdTime;

    /// <summary>
    /// The squad list is static, so it outlives the popup; it is rebuilt only when the team
    /// changes, and its selection flags are cleared on each opening.
    /// </summary>
    private static List<ObjetoJogadorData> _myListaJogadores;
    /// <summary>
    /// Lineup entries for this opening, rebuilt from the caller's list each time.
    /// </summary>
    private List<ObjetoJogadorData> _myListaJogadoresEscalados;

    private Delegates.ListDelegate<Jogador> _myOnOk;

    public void Initialize(List<Jogador> jogadoresEscalados, Delegates.ListDelegate<Jogador> onOk)
    {
        _myModificado = false;
        _myOnOk = onOk;

        if (_myListaJogadores == null || _myIdTime != ConfiguracaoTime.instance.idTime) //Se a lista de jogadores estiver mto desatualizada, recrie-a
        {
            _myIdTime = ConfiguracaoTime.instance.idTime;
            _MyCriarListaDeJogadores();
        }
        // Flags are cleared before the lineup is built, because building it marks its players
        // again; reversing the order would leave them unmarked.
        _myListaJogadores.ForEach(j => j.selecionado = false);

        _MyCriarListaDeEscalados(jogadoresEscalados);

        listaJogadores.Initialize(prefabJogador, _myListaJogadores, SelecionarJogador);
        listaEscalados.Initialize(prefabEscalado, _myListaJogadoresEscalados, SelecionarJogador);
    }

    public void SelecionarJogador(int id, bool selecionar)
    {
        _myModificado = true;
        //Atualizar data source dos jogadores
        ObjetoJogadorData my_jogador = null;
        // Players selected here join the lineup as the full list's own entry objects.
        foreach (ObjetoJogadorData jogadorTemp in _myListaJogadores)
        {
            if (jogadorTemp.id == id)
            {
                my_jogador = jogadorTemp;
                break;
            }
        }

        //Atualizar listao de jogadores
        float my_posicao = listaJogadores.targetScroller.NormalizedScrollPosition;
        listaJogadores.targetScroller.ReloadData(my_posicao);

        //Desmarcar jogador (na lista de jogadores)
        ObjetoJogadorView[] my_jogadoresInstanciados = listaJogadores.gameObject.GetComponentsInChildren<ObjetoJogadorView>();
        if (my_jogadoresInstanciados != null)
        {
            foreach (ObjetoJogadorView jogadorInstanciado in my_jogadoresInstanciados)
            {
                if (jogadorInstanciado.id == id)
                {
                    jogadorInstanciado.Selecionar(selecionar);
                    break;
                }
            }
        }

        //Atualizar data source da escalacao
        my_jogador.selecionado = selecionar;

        //Remover/adicionar jogador da escalacao
        if (selecionar)
        {
            // At 11 players the selection is undone: the flag goes back to false and the full list
            // reloads, leaving the lineup unchanged while _myModificado stays true.
            if (_myListaJogadoresEscalados.Count < 11)
            {
                _myListaJogadoresEscalados.Add(my_jogador);
                _MySortEscalados();
            }
            else
            {
                PopupController.instance.MostrarNotificacao("Você já escalou 11 jogadores");
                my_jogador.selecionado = false;
                listaJogadores.targetScroller.ReloadData(my_posicao);
                return;
            }
        }
        else
        {
            // The break is required, because removing inside the foreach would make the next
            // iteration throw.
            foreach (ObjetoJogadorData jogadorTemp in _myListaJogadoresEscalados)
            {
                if (jogadorTemp != null && jogadorTemp.id == id)
                {
                    _myListaJogadoresEscalados.Remove(jogadorTemp);
                    break;
                }
            }
        }

        //Atualizar listao da escalacao
        my_posicao = listaEscalados.targetScroller.NormalizedScrollPosition;
        listaEscalados.targetScroller.ReloadData(my_posicao);
    }
    public void _OK()
    {
        if (_myModificado && _myOnOk != null)
        {
            //Criar a lista para enviar ao ok
            List<Jogador> listaAtualizada = new List<Jogador>(_myListaJogadoresEscalados.Count);
            string debugEscalacao = "Escalacao:";
            foreach (ObjetoJogadorData jogadorEscalado in _myListaJogadoresEscalados)
            {
                foreach (Jogador jogador in StaticData.jogadores)
                {
                    if (jogador.id == jogadorEscalado.id)
                    {
                        listaAtualizada.Add(jogador);
                        debugEscalacao += "\n" + jogadorEscalado.nome;
                        break;
                    }
                }
            }
            Debug.Log(debugEscalacao);

            _myOnOk(listaAtualizada);
        }
        else
        {
            // Unchanged, or no callback: close without calling back.
            Fechar();
        }
    }

    //===========================================================
    private void _MyCriarListaDeJogadores()
    {
        // One unselected entry per non-null player.
        _myListaJogadores = new List<ObjetoJogadorData>(StaticData.jogadores.Count);
        foreach (Jogador jogador in StaticData.jogadores)
        {
            if (jogador != null)
            {
                ObjetoJogadorData novoJogador = new ObjetoJogadorData();
                novoJogador.id = jogador.id;
                novoJogador.nome = jogador.nome;
                novoJogador.posicao = jogador.posicaoString;
                novoJogador.selecionado = false;

                _myListaJogadores.Add(novoJogador);
            }
        }
    }
    private void _MyCriarListaDeEscalados(List<Jogador> listaEscalados)
    {
        _myListaJogadoresEscalados = new List<ObjetoJogadorData>(11);
        // Needs a non-null list; each entry starts selected and its twin in the full list is
        // marked too.
        foreach (Jogador jogador in listaEscalados)
        {
            if (jogador != null)
            {
                ObjetoJogadorData novoJogador = new ObjetoJogadorData();
                novoJogador.id = jogador.id;
                novoJogador.nome = jogador.nome;
                novoJogador.posicao = jogador.posicaoString;
                novoJogador.selecionado = true;

                _myListaJogadoresEscalados.Add(novoJogador);

                //Marcar jogador na lista
                foreach (ObjetoJogadorData jogadorTotal in _myListaJogadores)
                {
                    if (jogadorTotal != null && jogador.id == jogadorTotal.id)
                    {
                        jogadorTotal.selecionado = true;
                        break;
                    }
                }
            }
        }

        _MySortEscalados();
    }

    /// <summary>
    /// Orders goalkeeper, defender, midfield, then attack by the first letter of the position (a
    /// full-back's empty position last), and by name within the same position.
    /// </summary>
    private void _MySortEscalados()
    {
        _myListaJogadoresEscalados.Sort(delegate (ObjetoJogadorData a, ObjetoJogadorData b)
        {
            if (a.posicao == b.posicao)
            {
                return string.Compare(a.nome, b.nome);
            }
            else
            {
                // PadRight(1) gives an empty position a space as its letter, which matches none of
                // g, z, m or a. For example, 'z' against 'm' returns -1 and 'm' against 'z'
                // returns 1.
                char charA = a.posicao.ToLower().PadRight(1)[0];
                char charB = b.posicao.ToLower().PadRight(1)[0];
                if (charA == 'g' || (charA == 'z' && charB != 'g') || (charA == 'm' && charB != 'g' && charB != 'z')
                    || (charA == 'a' && charB != 'g' && charB != 'z' && charB != 'm'))
                {
                    return -1;
                }
                return 1;
            }
        });
    }
}
