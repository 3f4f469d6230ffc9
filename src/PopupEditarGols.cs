/*
 * Lets the user assign goals to players. Initialize builds one row per known player, marks those
 * in the line-up, counts goals already recorded, sorts the rows and hands them to the list
 * controller, whose rows call AlteraGols. A second strip of views shows one entry per scorer with
 * its goal count. _OK rebuilds the scorer list from those counts and passes it to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AppData;
using AppData.DataTypes;
using Delegates;

public class PopupEditarGols : PopupBase 
{
	public Transform rootSelecionados;
	public ObjetoGoleadorView prefabJogador;
	public ObjetoGoleadorView prefabSelecionado;
	public ListaGoleadoresController listaController;

	/// <summary>
	/// _myModificado records whether any change was made since Initialize.
	/// </summary>
	private bool _myModificado;
	/// <summary>
	/// _myGols is the total number of goals over all players and is checked against _myMaxGols.
	/// </summary>
	private int _myGols;
	private int _myMaxGols;

	private List<ObjetoGoleadorData> _myListaJogadores;
	private List<ObjetoGoleadorView> _myListaSelecionados;

	private ListDelegate<Jogador> _myOnOk;

	public void Initialize(int maxGols, List<Jogador> listaEscalados, List<Jogador> listaGoleadores, ListDelegate<Jogador> onOk)
	{
		_myModificado = false;
		// Each entry in listaGoleadores is one goal, so a player listed twice has scored twice.
		// Example: [p5, p5, p9] gives _myGols 3, p5 two goals and p9 one.
		_myGols = listaGoleadores.Count;
		_myMaxGols = maxGols;
		_myOnOk = onOk;

		_myListaJogadores = new List<ObjetoGoleadorData>(StaticData.jogadores.Count);

		// Scorer views left from a previous opening are destroyed before new ones are made.
		if (_myListaSelecionados != null)
		{
			while (_myListaSelecionados.Count > 0)
			{
				Destroy(_myListaSelecionados[0].gameObject);
				_myListaSelecionados.RemoveAt(0);
			}
		}

		_myListaSelecionados = new List<ObjetoGoleadorView>();

		foreach (Jogador _jogador in StaticData.jogadores)
		{
			if (_jogador != null)
			{
				ObjetoGoleadorData novoJogador = new ObjetoGoleadorData();
				novoJogador.id = _jogador.id;
				novoJogador.nome = _jogador.nome;
				novoJogador.posicao = _jogador.posicaoString;

				novoJogador.estaNaSelecao = false;

				//verifica se esta na lista
				foreach (Jogador _j in listaEscalados)
				{
					if (_j.id == novoJogador.id)
					{
						novoJogador.estaNaSelecao = true;
						break;
					}
				}

				novoJogador.gols = 0;

				foreach (Jogador _g in listaGoleadores)
				{
					if (_g.id == novoJogador.id)
					{
						novoJogador.gols += 1;

						// A player's first goal creates a view showing 1, and each further goal
						// finds that view and rewrites its count.
						bool criarObjetoSelecionado = true;

						foreach (ObjetoGoleadorView _go in _myListaSelecionados)
						{
							if (_go.id == novoJogador.id)
							{
								//Ja existe o item do goleador selecionado, nao é preciso criar outro, apenas atualizar o numero de gols
								criarObjetoSelecionado = false;
								_go.gols.text = novoJogador.gols.ToString();
								break;
							}
						}

						if (criarObjetoSelecionado)
						{
							_MyCriaJogadorSelecionado(novoJogador);
						}
					}
				}

				// Uses the starting total, so every row gets the same plus state.
				novoJogador.podeMaisGols = _myGols < _myMaxGols;
				novoJogador.podeMenosGols = novoJogador.gols > 0;

				_myListaJogadores.Add(novoJogador);
			}
		}

		// Players in the line-up come first; then by position letter a, m, z, g; then by name.
		// Other letters, and the empty position of a full-back, sort after these.
		_myListaJogadores.Sort((ObjetoGoleadorData a, ObjetoGoleadorData b) =>
		{
			if (a.estaNaSelecao == b.estaNaSelecao)
			{
				if (a.posicao == b.posicao)
				{
					return System.String.Compare(a.nome, b.nome);
				}
				else
				{
					// PadRight(1) turns an empty position into a single space, so [0] does not
					// throw. Example: Meia against Atacante gives 'm' and 'a', no condition
					// matches, and the return of 1 places Meia after Atacante.
					char letraA = a.posicao.ToLower().PadRight(1)[0];
					char letraB = b.posicao.ToLower().PadRight(1)[0];

					if (
					(letraA == 'a') ||
					(letraA == 'm' && letraB != 'a') ||
					(letraA == 'z' && letraB != 'a' && letraB != 'm') ||
					(letraA == 'g' && letraB != 'a' && letraB != 'm' && letraB != 'z')
					)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
			}
			else
			{ 
				if (a.estaNaSelecao)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
		});

		listaController.Initialize(prefabJogador, _myListaJogadores, AlteraGols);
	}

	/// <summary>
	/// gols is the change to apply, such as +1 or -1, for the player with this id. After that row
	/// and the scorer strip are updated, every row's plus and minus flags are recomputed, since
	/// they depend on the new total.
	/// </summary>
	public void AlteraGols(int id, int gols)
	{
		if (_myGols + gols > 0 || _myGols + gols <= _myMaxGols)
		{
			_myModificado = true;

			_myGols += gols;

			foreach (ObjetoGoleadorData jogador in _myListaJogadores)
			{
				if (jogador != null)
				{
					if (jogador.id == id)
					{
						jogador.gols += gols;

						bool criarObjetoSelecionado = true;

						foreach (ObjetoGoleadorView _gs in _myListaSelecionados)
						{
							if (_gs.id == id)
							{
								criarObjetoSelecionado = false;

								if (jogador.gols <= 0)
								{
									// The break is needed because the list has just been changed
									// while it is being enumerated, and continuing would throw.
									_myListaSelecionados.Remove(_gs);
									Destroy(_gs.gameObject);
									break;
								}
								else
								{
									_gs.gols.text = jogador.gols.ToString();
								}
							}
						}

						if (criarObjetoSelecionado)
						{
							_MyCriaJogadorSelecionado(jogador);
						}
					}

					jogador.podeMenosGols = _myGols > 0 && jogador.gols > 0;
					jogador.podeMaisGols = _myGols < _myMaxGols;
				}
			}

			// Reloading at the current normalized position keeps the scroll where the user left
			// it.
			listaController.targetScroller.ReloadData(listaController.targetScroller.NormalizedScrollPosition);
		}
	}

	public void _OK()
	{
		if (_myModificado && _myOnOk != null)
		{
			List<Jogador> _lista = new List<Jogador>();
			foreach (ObjetoGoleadorView _gs in _myListaSelecionados)
			{
				// Adds one entry per goal, read back from each view's count text, which is only
				// ever written with numbers.
				for (int i = 0; i < int.Parse(_gs.gols.text); i++)
				{
					_lista.Add(AppData.Methods.PegarJogadorPorId(_gs.id, StaticData.jogadores));
				}
			}
			_myOnOk(_lista);
		}
		else
		{
			// This branch runs when nothing changed or no callback exists; the branch that calls
			// the callback does not close the popup here.
			Fechar();
		}
	}

	/// <summary>
	/// Creates a scorer view starting at 1 goal, places it under rootSelecionados and records it.
	/// </summary>
	private void _MyCriaJogadorSelecionado(ObjetoGoleadorData jogadorData)
	{
		ObjetoGoleadorView _go = Instantiate(prefabSelecionado);
		_go.id = jogadorData.id;
		_go.nome.text = jogadorData.nomeAbreviado;
		_go.gols.text = "1";

		_go.transform.SetParent(rootSelecionados);
		// Reparenting while keeping the world position can change the local scale, so it is set
		// back to one.
		_go.transform.localScale = Vector3.one;

		_myListaSelecionados.Add(_go);
	}
}
