/*
 * Holds the app's shared client state and the data shapes built on it: page sizes and limits, a
 * static store of user, list, ranking, match and media data, helpers that compare and format
 * player lists, and plain classes for matches, guesses, players and rankings. The helpers in
 * Methods read the static fields of StaticData, so that state must be filled before calls such as
 * PegarMelhorPalpitePartidaAnterior or PegarFotoDoFacebook. Partida and Palpite both compute their
 * hit lists through Methods.PegarListaDeAcertos. The terms and rules texts persist through
 * PlayerPrefs under keys from PlayerPrefsKeys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

namespace AppData
{
	/// <summary>
	/// These are static fields rather than const, so each is a shared value that can be changed at
	/// run time. RankingType uses the ranking page size as a list capacity.
	/// </summary>
	public static class GameDataConstants{
		public static int MaiorPlacarPermitido = 9;
		public static int QuantUsuariosRankingPorPagina = 30;
		public static int QuantBaresPorPagina = 10;
		public static int QuantSocialPorPagina = 30;
		public static int QuantNoticiasPorPagina = 10;
		public static int QuantTimesPorPagina = 10;
		public static int QuantMensagensPorPagina = 10;
		public static int MaxLigas = 999;
		public static int MaxUsuariosLigas = 99999;
	}

	public static class Methods{

		/// <summary>
		/// Linear search that returns the first player with a matching id. A null list, null
		/// entries and a missing id all lead to null.
		/// </summary>
		public static DataTypes.Jogador PegarJogadorPorId(int id, List<DataTypes.Jogador> listaJogadores){
			if( listaJogadores != null ){
				foreach (DataTypes.Jogador j in listaJogadores) {
					if( j != null && j.id == id ){
						return j;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Copies the list before sorting, so the caller's order is untouched. Sorts by the numeric
		/// value of posicao, ascending, and within one position by nome using string.CompareTo. The
		/// input list itself must not be null.
		/// </summary>
		public static List<DataTypes.Jogador> OrdenarListaDeJogadoresPorPosicao(List<DataTypes.Jogador> lista){
			List<DataTypes.Jogador> resultado = new List<DataTypes.Jogador> (lista.Count);
			foreach (DataTypes.Jogador jogador in lista) {
				resultado.Add(jogador);
			}

			// Nulls sort last.
			resultado.Sort ( delegate(DataTypes.Jogador x, DataTypes.Jogador y) {
				// When x is null and y is set, this gives 1 - 0 = 1, so x goes after y. When both
				// are null it gives 0, so all nulls collect at the end.
				if (x == null || y == null)
					return (x == null ? 1 : 0) - (y == null ? 1 : 0);
				else
				{
					if( x.posicao > y.posicao )
					{
						return 1;
					}
					else if( x.posicao < y.posicao )
					{
						return -1;
					}
					else
					{
						return x.nome.CompareTo(y.nome);
					}
				}
			});

			return resultado;
		}

		/// <summary>
		/// Builds one flag per player of listaBase, in listaBase's order, each true when that id
		/// appears anywhere in listaComparativa. Fewer than 11 flags are padded with false up to
		/// 11; more than 11 are all kept. Example: base ids 4, 7, 9 with 4 and 9 in the other list
		/// give true, false, true followed by eight false.
		/// </summary>
		public static List<bool> PegarListaDeAcertos(List<DataTypes.Jogador> listaBase, List<DataTypes.Jogador> listaComparativa){
			List<bool> retorno = new List<bool>(11);

			for (int i = 0; i < listaBase.Count; i++) {
				if( PegarJogadorPorId(listaBase[i].id, listaComparativa) != null ){
					retorno.Add(true);
				}else{
					retorno.Add(false);
				}
			}

			while( retorno.Count < 11 ){
				retorno.Add(false);
			}

			return retorno;
		}

		/// <summary>
		/// Writes the ids as a bracketed list of quoted strings, stopping after max entries, with a
		/// comma only between written items. Example with ids 4, 7, 9 and max 2: i = 0 writes "4"
		/// plus a comma because 0 &lt; 1; i = 1 writes "7" with no comma because 1 &lt; 1 fails.
		/// The result is ["4", "7"].
		/// </summary>
		public static string IdsJogadoresParaString(List<DataTypes.Jogador> listaJogadores, int max = int.MaxValue){
			string texto = "[";
			for (int i = 0; i < listaJogadores.Count && i < max; i++) {
				texto += "\"" + listaJogadores[i].id.ToString() + "\"";
				if( i < listaJogadores.Count - 1 && i < max - 1 ){
					texto += ", ";
				}
			}
			texto += "]";
			return texto;
		}

		/// <summary>
		/// Returns the highest-scoring guess, or null when there are none. Ties keep the earliest.
		/// Element 0 is the starting value; a null one gives way to the first non-null guess.
		/// </summary>
		public static DataTypes.Palpite PegarMelhorPalpitePartidaAnterior(){
			if (StaticData.palpitesPartidaAnterior == null || StaticData.palpitesPartidaAnterior.Count == 0)
				return null;

			DataTypes.Palpite melhorPalpite = StaticData.palpitesPartidaAnterior[0];
			// Element 0 is visited again here, but the strict greater-than test means it never
			// replaces itself.
			foreach (DataTypes.Palpite p in StaticData.palpitesPartidaAnterior) {
				if (p != null && (melhorPalpite == null || p.pontos > melhorPalpite.pontos))
					melhorPalpite = p;
			}

			return melhorPalpite;
		}

		/// <summary>
		/// Calls the callback synchronously, and only when a picture is available: a cached
		/// non-null sprite for a non-empty id, or the default avatar for an empty or null id. A
		/// non-empty id with no entry, or with a null entry, never calls the callback.
		/// facebookPictures must be assigned before this is called with a non-empty id.
		/// </summary>
		public static void PegarFotoDoFacebook(string idFacebook, Delegates.SpriteDelegate onPegarFoto){
			Sprite fotoPerfil = null;
			bool achou = true;

			if (! string.IsNullOrEmpty (idFacebook)) {
				if (StaticData.facebookPictures.ContainsKey (idFacebook) && StaticData.facebookPictures [idFacebook] != null) {
					fotoPerfil = StaticData.facebookPictures [idFacebook];
				} else {
					achou = false;
				}
			} else {
				fotoPerfil = ConfiguracaoTime.instance.GetSprite(ConfiguracaoTime.SpriteList.AvatarUsuario);
			}

			if( achou )
				onPegarFoto(fotoPerfil);
		}
	}

	/// <summary>
	/// Every member is static, so values stay in place across screens until they are overwritten.
	/// </summary>
	public static class StaticData{

		public enum StatusPropaganda{
			Carregando = 0,
			TemPropaganda = 1,
			NaoTemPropaganda = 2
		}

		//Usuario
		public static int idUsuario;

		public static string nomeUsuario;

		//identifica se tem mensagem na caixa de entrada
		public static bool temMensagem;

		//identifica se tem notificacao de convite
		public static bool temConvite;

		//identifica se tem notificacao de alguma noticia ou promocao
		public static bool temPromocao;

		public static bool pushPromocao;
		public static bool pushPartida;
		public static bool pushLiga;

		//Endereco do webservice
		public static string webServicePath;

		public static string idFacebook;
		public static string nomeDoTime;
		public static string codigoUsuario;

		public static string quemConvidou;
		public static string codigoConvite;

		public static string emailSecundario;

		//ids dos times das listas gerais
		public static int idTimePadrao = 0;

		//existencia de itens nas listas
		public static bool temMaisBares = true;
		public static bool temMaisSocial = true;
		public static bool temMaisNoticias = true;
		public static bool temMaisTimes = true;
		public static bool temMaisTimesAtivados = true;
		public static bool temMaisTimesMiniAtivados = true;
		public static bool temTodosTimes = true;
		public static bool temMaisMensagens = true;
		public static bool temMaisRankingDetalhes = true;

		//status da propaganda
		public static StatusPropaganda temPropaganda = StatusPropaganda.Carregando;

		//status das notificacoes
		public static bool pushHabilitado = true;

		//paginacao de listas
		public static int paginaBares = 1;

		public static int totalJogadoresFavoritados;

		//jogadores
		public static List<DataTypes.Jogador> jogadores;

		//rankings
		public static Dictionary<int, DataTypes.LigaRanking> rankings;
		public static DataTypes.LigaRanking rankingFacebook;

		//Ligas
		public static List<LigasConvitesData> ligasConvites;

		public static List<MinhasLigasData> minhasLigas;

		public static List<LigasBuscaData> usuariosBuscaLiga;

		//Bares
		public static List<ObjetoBaresData> listaBares = new List<ObjetoBaresData>();

		//Social
		public static List<ObjetoSocialData> listaSocial;

		//Noticias
		public static List<ObjetoNoticiasData> listaNoticias;

		//Times
		public static List<ObjetoTimeData> listaTimes;
		//ele guarda apenas os ativados
		public static List<ObjetoTimeData> listaTimesAtivados;
		//esse guarda apenas os que não estão no mini ativados
		public static List<ObjetoTimeData> listaTimesMiniAtivados;
		//esse guarda todos os times
		public static List<ObjetoTimeData> listaTodosTimes;

		//Mensagens
		public static List<ObjetoMensagensData> listaMensagens;

		//RankingDetalhes
		public static List<ObjetoRankingDetalhesData> listaRankingDetalhes;

		//partida anterior
		public static DataTypes.Partida partidaAnterior;

		//proxima partida 
		public static DataTypes.Partida proximaPartida;

		//stats da partida anterior
		public static List<DataTypes.Palpite> palpitesPartidaAnterior;
		public static List<DataTypes.Palpite> palpitesProximaPartida;

		//banner topo
		public static ObjetoNoticiasData bannerSuperior;

		//URLs de videos
		public static Video[] videoUrls;

		//quantidade maxima de video
		public static int videoMaximo;

		/// <summary>
		/// Sprite cache keyed by Facebook id, read by Methods.PegarFotoDoFacebook. It has no
		/// initializer, so it is null until assigned.
		/// </summary>
		public static Dictionary<string, Sprite> facebookPictures;

		private static string _myPathFotoSocial = string.Empty;
		/// <summary>
		/// Built on first read from Application.persistentDataPath and then cached. The trailing
		/// slash lets callers append a file name directly.
		/// </summary>
		public static string fotoSocialLocalPath {
			get {
				if (string.IsNullOrEmpty (_myPathFotoSocial)) {
					_myPathFotoSocial = Application.persistentDataPath + "/Social/";
				}
				return _myPathFotoSocial;
			}
		}

		private static string _myPathFotoJogador = string.Empty;
		/// <summary>
		/// Same lazy caching as fotoSocialLocalPath, for the player-photo folder.
		/// </summary>
		public static string fotoJogadorLocalPath {
			get {
				if (string.IsNullOrEmpty (_myPathFotoJogador)) {
					_myPathFotoJogador = Application.persistentDataPath + "/Jogadores/";
				}
				return _myPathFotoJogador;
			}
		}

		/// <summary>
		/// The getter returns the stored text unless it starts with '!'. In that case it deletes
		/// the key and returns an empty string, which is also the result when nothing is stored.
		/// The setter ignores any value starting with '!'. Both paths read the first character, so
		/// the text is expected to be non-empty.
		/// </summary>
		public static string termosDeUso{
			get{
				if (PlayerPrefs.HasKey (PlayerPrefsKeys.Eula)) {
					string texto = PlayerPrefs.GetString (PlayerPrefsKeys.Eula);
					if (texto [0] == '!') {
						PlayerPrefs.DeleteKey (PlayerPrefsKeys.Eula);
					} else {
						return PlayerPrefs.GetString (PlayerPrefsKeys.Eula);
					}
				}

				return string.Empty;
			}
			set{
				if (value[0] != '!') {
					PlayerPrefs.SetString (PlayerPrefsKeys.Eula, value);
				}
			}
		}

		/// <summary>
		/// Returns 0 when no version was ever saved. Each assignment writes straight to
		/// PlayerPrefs.
		/// </summary>
		public static int regulamentoVersao{
			get{
				if( PlayerPrefs.HasKey( PlayerPrefsKeys.RegrasVersao ) ){
					return PlayerPrefs.GetInt( PlayerPrefsKeys.RegrasVersao );
				}else{
					return 0;
				}
			}
			set{
				PlayerPrefs.SetInt( PlayerPrefsKeys.RegrasVersao, value );
			}
		}

		/// <summary>
		/// Follows the same rules as termosDeUso, applied to the Regras key.
		/// </summary>
		public static string regulamento{
			get{
				if (PlayerPrefs.HasKey (PlayerPrefsKeys.Regras)) {
					string texto = PlayerPrefs.GetString (PlayerPrefsKeys.Regras);
					if (texto [0] == '!') {
						PlayerPrefs.DeleteKey (PlayerPrefsKeys.Regras);
					} else {
						return PlayerPrefs.GetString (PlayerPrefsKeys.Regras);
					}
				}

				return string.Empty;
			}
			set{
				if (value[0] != '!') {
					PlayerPrefs.SetString (PlayerPrefsKeys.Regras, value);
				}
			}
		}
	}

	/// <summary>
	/// Key names for PlayerPrefs entries. StaticData's persisted properties and VideoController's
	/// saved video id go through these names.
	/// </summary>
	public class PlayerPrefsKeys{
		public static string LoginNormal = "Login Normal";
		public static string LoginFacebook = "Login Facebook";

		public static string Email = "Email";
		public static string Nome = "Nome";
		public static string IdFacebook = "Id Facebook";

		public static string Senha = "Senha";
		public static string IdVideo = "Id Video";

		public static string AceitouEula = "Aceitou Eula";

		public static string TutorialConcluido = "Tutorial Concluido";

		public static string TempoAtivo = "Tempo Ativo";

		public static string Eula = "Eula";

		public static string Regras = "Regras";
		public static string RegrasVersao = "Regras Versao";
	}
}

namespace AppData.DataTypes{
	public class Partida{
		public bool temResultado;
		public int id;
		public string rodada;
		public string competicao;
		public string estadio;
		public string data;
		public string oponente;
		public bool souMandante;

		public int placarMeuTime;
		public int placarOponente;

		public int status;

		public List<Jogador> jogadoresEscalados;
		public List<Jogador> goleadores;

		/// <summary>
		/// Flags follow the order of jogadoresEscalados, each true when that player's id is in the
		/// given list, padded with false to 11.
		/// </summary>
		public List<bool> PegarListaDeAcertos(List<Jogador> jogadores){
			return AppData.Methods.PegarListaDeAcertos (this.jogadoresEscalados, jogadores);
		}
	}

	public class Palpite{
		public int id;

		public int placarMeuTime;
		public int placarOponente;

		public List<DataTypes.Jogador> jogadores;
		public List<DataTypes.Jogador> goleadores;

		public int pontos;
		public int pontosPlacar;
		public int pontosEscalacao;
		public int pontosGols;

		/// <summary>
		/// Both constructors create empty lists with room for 11 players and 5 scorers. The
		/// capacities are hints only and do not cap the lists.
		/// </summary>
		public Palpite(){
			id = 0;
			placarMeuTime = 0;
			placarOponente = 0;
			jogadores = new List<Jogador>(11);
			goleadores = new List<Jogador>(5);
			pontos = 0;
			pontosPlacar = 0;
			pontosEscalacao = 0;
			pontosGols = 0;
		}

		public Palpite(int idPalpite){
			this.id = idPalpite;
			placarMeuTime = 0;
			placarOponente = 0;
			jogadores = new List<Jogador>(11);
			goleadores = new List<Jogador>(5);
			pontos = 0;
			pontosPlacar = 0;
			pontosEscalacao = 0;
			pontosGols = 0;
		}

		/// <summary>
		/// False for a null or empty lineup, so a freshly constructed Palpite reports no lineup.
		/// </summary>
		public bool temEscalacao {
			get{ 
				return jogadores != null && jogadores.Count > 0;
			}
		}

		/// <summary>
		/// This is the reverse of Partida.PegarListaDeAcertos: flags are indexed by this guess's
		/// players, each saying whether that player is in jogadoresDaPartida.
		/// </summary>
		public List<bool> PegarListaDeAcertos(List<Jogador> jogadoresDaPartida){
			return AppData.Methods.PegarListaDeAcertos (this.jogadores, jogadoresDaPartida);
		}

		public string IdsJogadoresParaString(int max = int.MaxValue){
			return IdsJogadoresParaString (jogadores, max);
		}

		public string IdsGoleadoresParaString(int max = int.MaxValue){
			return IdsJogadoresParaString (goleadores, max);
		}

		/// <summary>
		/// Same output format and max handling as Methods.IdsJogadoresParaString.
		/// </summary>
		public string IdsJogadoresParaString(List<Jogador> listaJogadores, int max = int.MaxValue){
			string texto = "[";
			for (int i = 0; i < listaJogadores.Count && i < max; i++) {
				texto += "\"" + listaJogadores[i].id.ToString() + "\"";
				if( i < listaJogadores.Count - 1 && i < max - 1 ){
					texto += ", ";
				}
			}
			texto += "]";
			return texto;
		}

		/// <summary>
		/// Example: scores 2 and 1 with pontos 22 made of 15, 4 and 3 print Placar: 2 x 1 and end
		/// with Pontos: 22 (15/4/3).
		/// </summary>
		public override string ToString ()
		{
			return "Id: " + id + "\nPlacar: " + placarMeuTime + " x " + placarOponente + "\nEscalacao: " + IdsJogadoresParaString () + "\nGoleadores: " + IdsGoleadoresParaString () + "\nPontos: " + pontos + " (" + pontosPlacar + "/" + pontosEscalacao + "/" + pontosGols + ")";
		}
	}

	public class Jogador{
		public int id;
		public string nome;
		public PosicaoJogador posicao;
		public Sprite foto;
		public string fotoUrl;
		public bool ativo;

		/// <summary>
		/// Names only four positions. LateralDireito, LateralEsquerdo, Lateral and None fall to the
		/// default and give an empty string; posicaoShort does cover the laterals.
		/// </summary>
		public string posicaoString {
			get{
				switch (posicao) {
				case PosicaoJogador.Atacante:
					return "Atacante";
				case PosicaoJogador.MeioDeCampo:
					return "Meio Campo";
				case PosicaoJogador.Zagueiro:
					return "Zagueiro";
				case PosicaoJogador.Goleiro:
					return "Goleiro";
				default:
					return string.Empty;
				}
			}
		}

		public string posicaoShort {
			get{
				switch (posicao) {
				case PosicaoJogador.Atacante:
					return "A";
				case PosicaoJogador.Goleiro:
					return "G";
				case PosicaoJogador.Zagueiro:
					return "Z";
				case PosicaoJogador.LateralDireito:
					return "LD";
				case PosicaoJogador.LateralEsquerdo:
					return "LE";
				case PosicaoJogador.Lateral:
					return "L";
				case PosicaoJogador.MeioDeCampo:
					return "MC";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// A name with no space is returned whole. Otherwise the first letter of the first word is
		/// joined to the last word, so words A, B and C give A's first letter, then ". ", then C.
		/// </summary>
		public string nomeAbreviado {
			get{
				if (!nome.Contains (" ")) {
					return nome;
				}else{
					string[] separado = nome.Split (' ');
					return separado[0][0] + ". " + separado[separado.Length-1];
				}
			}
		}
	}
		
	/// <summary>
	/// Paged state for one ranking period. Paging starts at page 1 with temMais true, and the
	/// ranking list is sized for one page of QuantUsuariosRankingPorPagina entries.
	/// </summary>
	public class RankingType{
		public int pontos = -1;
		public int posicao = -1;

		public int paginaAtual = 1;
		public bool temMais = true;

		//aqui vai ficar guardado os usurarios do ranking
		public List<ObjetoRankingData> ranking = new List<ObjetoRankingData>(AppData.GameDataConstants.QuantUsuariosRankingPorPagina);

		//aqui vão ficar os convidados. Em tese essa parte deveria ser mais independente do resto pois pessoas são convidadas
		//a ligas antigas e atuais. Entretanto, o ranking_liga_ver retorna em ordem decrescente de pontos por mês.
		//como o backend considera todo mundo igual, o que garante que a posição do usuário seja correta é pegar os dados 
		//do ano anterior (assim garantimos que TODOS estão na lista de rank) e jogarmos em uma outra lista, para cá.
		//ao solicitar a lista do ano, verificamos quais ligas são desse ano e jogamos os convidados na lista "ranking"
		//ao solicitar a lista dos meses, realizamos um "merge" - caso o usuário esteja no ranking do ano, usamos a pontuação
		//do ano, caso contrário, atribuímos 0 pontos
		public List<LigasBuscaData> convidados = new List<LigasBuscaData> ();
	}

	public class RankingDetalhes{
		public string date;
		public string adversario;
		public string pontos;

		public RankingDetalhes(){
		}
	}

	public class LigaRanking{
		public int id;
		public string nomeLiga;
		public int idDono;
		public string nomeDono;
		public string idFacebookDono;
		/*
		 *	0: Mes anterior, 
		 * 	1: Mes atual, 
		 * 	2: Ano atual
		 */
		public int periodoAtual;

		//posicao 0: mesAnterior, 1: mesAtual, 2: anoAtual
		public List<DataTypes.RankingType> rankings;
	}

	public class RequisitoPromocao{
		public int idPromocao;
		public int idRequisito;
		public string descricao;
		public int status;
		public bool isCheckIn;
	}
}

namespace Mensagens{

	public class MensagemServidor{
		public bool sucesso;
		public string mensagem;
		public int valor;
	}
}
