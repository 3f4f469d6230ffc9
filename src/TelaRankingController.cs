using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AppData;
using Delegates;
using AppData.DataTypes;
using GameDataConstants = AppData.GameDataConstants;
using Facebook.Unity;

// Using para EnhancedScroller
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Controlador da tela de ranking
/// </summary>
public class TelaRankingController : MonoBehaviour
{
	
	/// <summary>
	/// Instância deste objeto
	/// </summary>
	private static TelaRankingController _myInstance;

	/// <summary>
	/// Prefab da tela de ranking
	/// </summary>
	public EnhancedScrollerCellView prefabUsuarioRanking;

	/// <summary>
	/// Object que guarda a mensagem de erro ao pegar o ranking
	/// </summary>
	public GameObject mensagemErroPegarRanking;

	/// <summary>
	/// Foto do usuario que tá logado
	/// </summary>
	public Image fotoUsuario;

	/// <summary>
	/// Texto da posição do usuario que tá logado
	/// </summary>
	public Text posicaoUsuario;

	/// <summary>
	/// Texto dos pontos do usuario que tá logado
	/// </summary>
	public Text pontosUsuario;

	/// <summary>
	/// Texto do período atual do ranking
	/// </summary>
	public Text periodoAtual;

	/// <summary>
	/// Object da foto padrão do usuário
	/// </summary>
	public Sprite spriteUsuario;

	/// <summary>
	/// Botão de proximo período
	/// </summary>
	public Button botaoProximoPeriodo;

	/// <summary>
	/// Botão de periodo anterior
	/// </summary>
	public Button botaoPeriodoAnterior;

	/// <summary>
	/// Botão que troca o ranking para mostrar o ranking geral
	/// </summary>
	public Button botaoMostarRankingGeral;

	/// <summary>
	/// Botão que troca o ranking para mostrar o ranking dos amigos no facebook
	/// </summary>
	public Button botaoMostarRankingAmigos;

	/// <summary>
	/// Object que guarda a mensagem de aguarde que fica no fim da tela de ranking enquanto pega mais ranking
	/// </summary>
	public GameObject avisoAguardeMaisRankings;

	/// <summary>
	/// Controlador da lista de ranking
	/// </summary>
	public ListaRankingController listaRankingController;

	/// <summary>
	/// Id da liga deste ranking
	/// </summary>
	private int _myRankingId;

	/// <summary>
	/// Indice do ranking
	/// </summary>
	private int _myRankingIndex;

	/// <summary>
	/// Liga do ranking
	/// </summary>
	private LigaRanking _myLiga;

	/// <summary>
	/// Objeto com os dados do ranking
	/// </summary>
	private RankingType _myRanking;

	/// <summary>
	/// Objeto com os dados do ranking facebook
	/// </summary>
	private RankingType _myRankingFacebook;

	/// <summary>
	/// Indica se o ranking tá pegando página
	/// </summary>
	private bool _myIsPegandoRanking;

	/// <summary>
	/// Facebook
	/// </summary>
	private bool facebook;
	#region PROPRIEDADES PÚBLICAS
	/// <summary>
	/// Propriedade que devolve o root canvas
	/// </summary>
	public GameObject rootCanvas
	{
		// Walks up to the topmost transform, so this returns the root object of the hierarchy the
		// screen sits in.
		get { return transform.root.gameObject; }
	}

	/// <summary>
	/// Propriedade que devolve a instância
	/// </summary>
	public static TelaRankingController instance
	{
		get
		{
			// When no instance is set yet, a bare object is created; its public UI fields are
			// unassigned, so calls that use them would throw.
			if (_myInstance == null)
			{
				GameObject go = new GameObject("_Ranking Controller");
				_myInstance = go.AddComponent<TelaRankingController>();
			}

			return _myInstance;
		}
	}
	#endregion

	#region PÚBLICOS
	/// <summary>
	/// Inicializa esta tela de ranking
	/// </summary>
	/// <param name="rankingId">É o id da liga. Se for 0, não mostra ranking como tipo de liga</param>
	/// <param name="rankingIndex">Indice do período do ranking</param>
	public void Initialize(int rankingId, bool facebook = false, int rankingIndex = 0)
	{

		// Only the button for the ranking type not currently shown stays clickable.
		botaoMostarRankingGeral.interactable = facebook;
		botaoMostarRankingAmigos.interactable = !facebook;

		// Envia LOG
		if (facebook) {
			// Log do ranking dos amigos
			WebserviceController.instance.EnviarLogUser(GameData.token, "24", "0", "0");
		} else {
			// The log code depends on the mode: friends, a league (id above zero), or the general
			// ranking.
			if (rankingId > 0)
				WebserviceController.instance.EnviarLogUser(GameData.token, "14", rankingId.ToString(), "0");
			else
				WebserviceController.instance.EnviarLogUser (GameData.token, "6", "0", "0");
		}


		this.facebook = facebook;

		_myRankingId = rankingId;
		_myRankingIndex = rankingIndex;



		mensagemErroPegarRanking.SetActive(false);
		avisoAguardeMaisRankings.SetActive(false);

		// Index 0 is the yearly ranking, so there is no newer period to move to from it.
		botaoPeriodoAnterior.interactable = true;
		if(rankingIndex < 1)
			botaoProximoPeriodo.interactable = false;
		else
			botaoProximoPeriodo.interactable = true;


		if (this.facebook) {
			_myLiga = StaticData.rankingFacebook;
		}else
			_myLiga = StaticData.rankings[_myRankingId];

		// Any list already present is reused, so pages loaded earlier for a period stay cached.
		if (_myLiga.rankings == null)
			_myLiga.rankings = new List<RankingType>(_myRankingIndex);
		else
			listaRankingController.LimparLista();


		// Certifica que existem pelo menos N itens na lista até o ranking atual.
		while (_myLiga.rankings.Count <= _myRankingIndex)
			_myLiga.rankings.Add(new RankingType());

		// The list was padded above, so this index is always present.
		_myRanking = _myLiga.rankings[_myRankingIndex];

		// Limpa o ranking e reseta quantidade de items na lista
		if (rankingId > 0)
		{
			// League rankings are always discarded and fetched again, while general and friends
			// rankings keep their cached pages.
			_myRanking.ranking = null;
			listaRankingController.LimparLista();

			listaRankingController.targetScroller.ClearAll ();
		}


		_MySetPeriodoText();

		// Seta a foto do usuário da lista
        if (!string.IsNullOrEmpty(ControladorFacebook.id))
        {
            if (AppData.StaticData.facebookPictures.ContainsKey(ControladorFacebook.id) && AppData.StaticData.facebookPictures[ControladorFacebook.id] != null)
            {
                fotoUsuario.sprite = AppData.StaticData.facebookPictures[ControladorFacebook.id];
                // Turning the object off and on again makes the image redraw with the new sprite.
                fotoUsuario.gameObject.SetActive(false);
                fotoUsuario.gameObject.SetActive(true);
            }
        }

		// Pega o ranking da liga selecionada
		if (_myRanking.ranking == null)
		{
			// Zere os dados do usuario
			_myRanking.pontos = -1;
			// A value of -1 makes _MySetPontosERanking show "-" until the server fills it in.
			_myRanking.posicao = -1;
			_myRanking.paginaAtual = 1;
			Debug.Log("Não tem ranking, seta tem mais true");
			// Set to true so the first page request is not skipped.
			_myRanking.temMais = true;

			// Inicia o array
			_myRanking.ranking = new List<ObjetoRankingData>(GameDataConstants.QuantUsuariosRankingPorPagina);
		}
		// The first page always resets the list, so rows from an earlier period or type do not
		// remain.
		listaRankingController.LimparLista();
		_MyPegarRanking(1, GameDataConstants.QuantUsuariosRankingPorPagina, true, _myRankingIndex,this.facebook);
	}

	/// <summary>
	/// Pega rankings do período anterior
	/// </summary>
	public void _PeriodoAnterior()
	{
		// The date is worked out from the index before it is incremented. For example, index 0
		// gives the current month and index 3 gives three months back.
		DateTime data = DateTime.Now.AddMonths(_myRankingIndex*-1);
		Debug.Log("Proximo Mês = " + data.Month);
		// A higher index means an older period. The yearly ranking (0) is followed by the current
		// month (1), then the month before it (2), and so on.
		_myRankingIndex += 1;
		// Certifica que existem pelo menos N itens na lista até o ranking atual.
		while (_myLiga.rankings.Count <= _myRankingIndex)
			_myLiga.rankings.Add (new RankingType ());

		_myRanking = _myLiga.rankings[_myRankingIndex];

		listaRankingController.LimparLista();
		_MyPegarRanking(1, GameDataConstants.QuantUsuariosRankingPorPagina, true, _myRankingIndex, facebook);

		// The button turns off when the computed date reaches January or earlier in a year up to
		// 2018.
		if (data.Year <= 2018 && data.Month < 2)
			botaoPeriodoAnterior.interactable = false;
		else
			botaoPeriodoAnterior.interactable = true;
		botaoProximoPeriodo.interactable = true;


		_MySetPeriodoText();
	}

	/// <summary>
	/// Pega rankings do próximo período
	/// </summary>
	public void _PeriodoProximo()
	{
		// This is only reachable when the index is above zero, because the button is disabled at
		// index 0.
		_myRankingIndex -= 1;
		_myRanking = _myLiga.rankings[_myRankingIndex];
		
		listaRankingController.LimparLista();
		_MyPegarRanking(1, GameDataConstants.QuantUsuariosRankingPorPagina, true, _myRankingIndex,facebook);

		if (_myRankingIndex > 0)
			botaoProximoPeriodo.interactable = true;
		else
			botaoProximoPeriodo.interactable = false;
		botaoPeriodoAnterior.interactable = true;

		_MySetPeriodoText();
	}

	public void _TrocarTipoRanking(bool amigos){

		//Faz login com facebook caso precise.
		if (amigos && String.IsNullOrEmpty (ControladorFacebook.id)) {
			AppController.instance.EntrarComFacebook ((bool sucesso) => {
				// Inicializa a tela do ranking
				if (sucesso)
					Initialize(_myRankingId,amigos,_myRankingIndex);
			});

		} else {
			// Inicializa a tela do ranking
			Initialize(_myRankingId,amigos,_myRankingIndex);
		}	
	}
	#endregion

	#region PRIVADOS
	/// <summary>
	/// Pega o ranking na web
	/// </summary>
	/// <param name="pagina">Pagina do ranking</param>
	/// <param name="quant">Quantidade de usuários no ranking pra pegar</param>
	/// <param name="resetRanking">Indicador de que caso tenha um ranking anterior salvo, que ele resete e pegue os rankings da nova página</param>
	private void _MyPegarRanking(int pagina, int quant, bool resetRanking, int diminuiMes, bool facebook = false)
	{
		// Only one request at a time. A request made while another is in flight is dropped, not
		// queued; when the shown ranking changed meanwhile, that request's answer asks for it.
		if (_myIsPegandoRanking)
			return;
		
		// Seta quantidade de pontos e colocação do jogador
		_MySetPontosERanking();
		Debug.Log("_myRanking.temMais = " + _myRanking.temMais);
		Debug.Log("_myRanking.ranking.Count = " + _myRanking.ranking.Count);
		Debug.Log("pagina = " + pagina);
		Debug.Log("quant = " + quant);
		Debug.Log ( _myRanking.temMais && _myRanking.ranking.Count < (pagina * quant));

		// Caso ainda nao temos o ranking inteiro na lista pra pegar mais
		// _myRanking.temMais será false caso já tenha pego a última página
		if (_myRanking.temMais && _myRanking.ranking.Count < (pagina * quant))
		{
			// The flag is cleared when the answer arrives, on success or error.
			_myIsPegandoRanking = true;
			avisoAguardeMaisRankings.SetActive(true);
			RankingType pedido = _myRanking;

			// Pegando novos rankings
			WebserviceController.instance.PegarRanking(_myRankingId, _myRankingIndex, pagina, quant, facebook, diminuiMes,(bool temMais, bool erro) => {
				_myIsPegandoRanking = false;
				// Desativa aviso de aguarde
				avisoAguardeMaisRankings.SetActive(false);
				// The period or type shown changed meanwhile, and its request was dropped: ask for it now
				if (pedido != _myRanking) {
					_MyPegarRanking(1, quant, true, _myRankingIndex, this.facebook);
					return;
				}
				
				// Caso ocorra algum erro, mostre a mensagem de erro padrão
				if (erro)
				{
					mensagemErroPegarRanking.SetActive(true);
					botaoProximoPeriodo.interactable = false;
					botaoPeriodoAnterior.interactable = false;
				} 
				// Caso contrário atualize a lista
				else {

					// Atualiza a lista
					_myRanking.paginaAtual = pagina;
					// Pega as fotos do facebook dos usuários novos
					_MyPegarFotosFacebook(_myRanking.ranking);

					listaRankingController.Initialize(_MyPegarMaisRankings, prefabUsuarioRanking, _myRanking.ranking, resetRanking);
					// Seta quantidade de pontos e colocação do jogador
					_MySetPontosERanking();

					Debug.Log ("------> diminui mes - diminuiMes = " + diminuiMes);
					// Only the yearly ranking (0) and the current month (1) are candidates for
					// saving. The save itself happens only for 1.
					if (diminuiMes < 2) {
						setPontosPosicaoPrefs (_myRankingId, diminuiMes, _myRanking.posicao.ToString (), _myRanking.pontos.ToString ());
					}
				}

			});
		}

		// A lista atual já tem o ranking atual todo, basta atualiza-la
		else 
		{	
			listaRankingController.Initialize(_MyPegarMaisRankings, prefabUsuarioRanking, _myRanking.ranking, resetRanking);
		}
	}

	/// <summary>
	/// Função que pega mais rankings chamada pela lista de ranking
	/// </summary>
	private void _MyPegarMaisRankings()
	{
		// Caso tenha mais, pega a próxima página
		if (_myRanking.temMais)
			_MyPegarRanking(_myRanking.paginaAtual+1, GameDataConstants.QuantUsuariosRankingPorPagina, false, _myRankingIndex, facebook);
	}
	/// <summary>
	/// Seta o texto do periodo atual
	/// </summary>
	private void _MySetPeriodoText()
	{
		if (_myRankingIndex > 0)
		{
			DateTime data;

			DateTime hoje = DateTime.Now;
			// Index 1 is the current month, so the offset is one less than the index. For example,
			// index 2 gives the previous month.
			data = hoje.AddMonths((_myRankingIndex-1)*-1);
			periodoAtual.text = GetNomeMes(data.Month) + " " + data.Year.ToString();
		} else
		{
			periodoAtual.text = "Anual " + DateTime.Now.Year.ToString();
		}
	}

	/// <summary>
	/// Seta a quantidade de pontos e posicao do jogador
	/// </summary>
	private void _MySetPontosERanking()
	{
		Debug.Log ("Set pontos e posicao: " + _myRanking.pontos + " / " + _myRanking.posicao);
		// Seta quantidade de pontos e colocação do jogador
		if (_myRanking.pontos >= 0 && _myRanking.posicao >= 1)
		{
			posicaoUsuario.text = _myRanking.posicao.ToString() + "º";
			pontosUsuario.text = _myRanking.pontos.ToString();
		}
		else
		{
			posicaoUsuario.text = "-";
			pontosUsuario.text = "-";
		}
	}

	private void setPontosPosicaoPrefs(int idLiga,int diminuiMes, string posicao, string pontos){
		Debug.Log ("------> setPontosPosicaoPrefs - posicao = " + posicao + " - idLiga = " + idLiga + " - pontos = " + pontos);
		if (diminuiMes == 1)
		{
			if (idLiga > 0) {
				// Per team, the value holds a list of all leagues, and only this league's entry is
				// replaced.
				PlayerPrefs.SetString ("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime, setPrefsPosicoesLiga (idLiga, posicao, pontos));
			} else {
				// Atualiza as posições anteriores caso a partida anterior seja outra
				if (StaticData.partidaAnterior != null && PlayerPrefs.GetInt ("IdPartidaAnterior" + ConfiguracaoTime.instance.idTime) != StaticData.partidaAnterior.id)
				{
					PlayerPrefs.SetString ("PosicaoAntes" + ConfiguracaoTime.instance.idTime, posicao);
					PlayerPrefs.SetString ("PontosAntes" + ConfiguracaoTime.instance.idTime, pontos);
				}
			}

		}
	}

	/// <summary>
	/// Monta a lista de posições das ligas, atualizando a liga informada
	/// </summary>
	/// <returns>The pref string.</returns>
	public string setPrefsPosicoesLiga(int idLiga,string posicao, string pontos)
	{
		string listaPosicoes = string.Empty;
		string prefString = "";
		string[] itensLista;
		int j = 0;
		int k = 0;
		bool isLiga = false;
		bool achou = false;
		if (PlayerPrefs.HasKey("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime))
		{
			prefString = PlayerPrefs.GetString("PosicoesLigaAnterior" + ConfiguracaoTime.instance.idTime);

			itensLista = prefString.Split(';');
			foreach (string item in itensLista) {
				if (j == 0) {
					
					isLiga = idLiga.ToString () == item;
					achou = achou || isLiga;
					
					if (k > 0)
						listaPosicoes += ";";

					// An unknown league is appended after the loop, or written alone when
					// nothing is stored at all.
					if (isLiga)
						listaPosicoes += idLiga.ToString ();
					else
						listaPosicoes += item;
					
					j++;
				}
				else if (j == 1) {
					if (isLiga) {
						listaPosicoes += ";" + posicao + ";";
					} else {
						listaPosicoes += ";" + item + ";";
					}
					j++;
				}
				else {
					
					if (isLiga)
						listaPosicoes += pontos;
					else
						listaPosicoes += item;
					
					j = 0;
					isLiga = false;
					k++;
				}
			}
		}
		// This runs when there is no key, or when the stored text is empty.
		if (string.IsNullOrEmpty (listaPosicoes)) {
			listaPosicoes = idLiga.ToString ()+ ";" + posicao + ";" + pontos;
		} else if (!achou) {
			listaPosicoes += ";" + idLiga.ToString () + ";" + posicao + ";" + pontos;
		}
		return listaPosicoes;
	}


	/// <summary>
	/// Pega as fotos dos usuários da lista do facebook
	/// </summary>
	/// <param name="lista"></param>
	private void _MyPegarFotosFacebook(List<ObjetoRankingData> lista)
	{
		Debug.Log(lista);
		if (StaticData.facebookPictures == null)
			StaticData.facebookPictures = new Dictionary<string, Sprite>(GameDataConstants.QuantUsuariosRankingPorPagina);
		foreach (ObjetoRankingData _usuario in lista)
		{
			if (_usuario != null && !string.IsNullOrEmpty(_usuario.idFacebook))
			{
				if (!StaticData.facebookPictures.ContainsKey(_usuario.idFacebook))
				{
					// A null placeholder is added first, so the same id is not requested twice
					// while the download is still running.
					StaticData.facebookPictures.Add(_usuario.idFacebook, null);

					ControladorFacebook.instance.GetProfilePicture(_usuario.idFacebook, false, delegate(string foto)
					{
						if (foto != null)
						{
							
							StartCoroutine(WebserviceController.pegarFotoRanking(_usuario.idFacebook, foto, delegate(Texture tex)
							{
								TelasController.instance.AtualizarFotosDoUsuarioRanking(_usuario.idFacebook, (Texture2D)tex);
								// The list is reloaded at the current scroll position, so the new
								// photo shows without jumping.
								listaRankingController.targetScroller.ReloadData(listaRankingController.targetScroller.NormalizedScrollPosition);
							}));
						}
					});
				}
			}
		}
	}
	private string GetNomeMes(int mes)
	{
		switch (mes)
		{
			case 1: return "Janeiro";
			case 2: return "Fevereiro";
			case 3: return "Março";
			case 4: return "Abril";
			case 5: return "Maio";
			case 6: return "Junho";
			case 7: return "Julho";
			case 8: return "Agosto";
			case 9: return "Setembro";
			case 10: return "Outubro";
			case 11: return "Novembro";
			case 12: return "Dezembro";
			// Values outside 1 to 12 fall back to "Ano".
			default: return "Ano";
		}
	}
	#endregion

	public int getDiminuiMes(){
		return _myRankingIndex;
	}
}
