/*
 * Converts server text to client values: position names to PosicaoJogador, player lists to
 * bracketed id strings, and system date-time text to display dates and times. The date helpers
 * split on -, space, :, / and . and read the fields by index. They therefore expect year, month,
 * day, hour and minute in that order.
 */
using System;
using System.Text;
using System.Collections.Generic;

public class Conversoes {

	/// <summary>
	/// Matching ignores case and looks for substrings, and the order of the tests settles overlaps.
	/// "lateral esquerdo" hits the esquerdo test before the lateral test and gives LateralEsquerdo;
	/// only a bare "lateral" reaches Lateral. Text that matches nothing is logged as an error and
	/// gives None.
	/// </summary>
	public static AppData.DataTypes.PosicaoJogador StringToPosicaoJogador(string posicao){
		string pos = posicao.ToLowerInvariant ();
		if (pos.Contains ("goleiro")) {
			return AppData.DataTypes.PosicaoJogador.Goleiro;
		} else if (pos.Contains ("zagueiro") || pos.Contains("defensor")) {
			return AppData.DataTypes.PosicaoJogador.Zagueiro;
		} else if (pos.Contains ("esquerdo") || pos.Contains("esquerda")) {
			return AppData.DataTypes.PosicaoJogador.LateralEsquerdo;
		} else if (pos.Contains ("direito") || pos.Contains("direita")) {
			return AppData.DataTypes.PosicaoJogador.LateralDireito;
		} else if (pos.Contains ("lateral")) {
			return AppData.DataTypes.PosicaoJogador.Lateral;
		} else if (pos.Contains ("meio") || pos.Contains("campo")) {
			return AppData.DataTypes.PosicaoJogador.MeioDeCampo;
		} else if (pos.Contains ("atacante")) {
			return AppData.DataTypes.PosicaoJogador.Atacante;
		} else {
			UnityEngine.Debug.LogError ("Posicao de jogador nao encontrada: " + posicao);
			return AppData.DataTypes.PosicaoJogador.None;
		}
	}

	/*
		Deve ser usado para converter alguma lista de objetos do tipo DataTypes.Jogador para string de listagem json-like
		com os ids dos jogadores, ex: [ "0", "1", "2" ]
	 */
	public static string JogadorListToString(List<AppData.DataTypes.Jogador> listaJogadores, int max = int.MaxValue){
		List<int> listaInts = new List<int> (listaJogadores.Count);
		foreach (var jogador in listaJogadores) {
			listaInts.Add (jogador.id);
		}

		return JogadorListIntToString (listaInts, max);
	}

	/// <summary>
	/// Produces the same bracketed, quoted, comma-separated output as
	/// Methods.IdsJogadoresParaString, with max limiting how many ids are written.
	/// </summary>
	public static string JogadorListIntToString(List<int> listaJogadores, int max = int.MaxValue){
		string texto = "[";
		for (int i = 0; i < listaJogadores.Count && i < max; i++) {
			texto += "\"" + listaJogadores[i].ToString() + "\"";
			if( i < listaJogadores.Count - 1 && i < max - 1 ){
				texto += ", ";
			}
		}
		texto += "]";
		return texto;
	}

	/// <summary>
	/// Reorders YYYY-MM-DD hh:mm:ss into DD/MM/YYYY hh:mm and drops the seconds. The input needs at
	/// least five fields.
	/// </summary>
	public static string DataSistemaParaDataPromocao(string dataSistema){
		StringBuilder sb = new StringBuilder ();
		string[] split = dataSistema.Split (new char[]{ '-', ' ', ':', '/', '.' });
		sb.Append (split [2]);
		sb.Append ('/');
		sb.Append (split [1]);
		sb.Append ('/');
		sb.Append (split [0]);
		sb.Append (' ');
		sb.Append (split [3]);
		sb.Append (':');
		sb.Append (split [4]);
		return sb.ToString ();
	}

	/// <summary>
	/// Returns DD/MM, or DD/MM/YYYY when incluirAno is true. Only the first three fields are read.
	/// </summary>
	public static string DataSistemaParaData(string dataSistema, bool incluirAno = false){
		StringBuilder sb = new StringBuilder ();
		string[] split = dataSistema.Split (new char[]{ '-', ' ', ':', '/', '.' });
		sb.Append (split [2]);
		sb.Append ('/');
		sb.Append (split [1]);
		if (incluirAno) {
			sb.Append ('/');
			sb.Append (split [0]);
		}
		return sb.ToString ();
	}

	/// <summary>
	/// Takes fields 3 and 4 and joins them as hh:mm.
	/// </summary>
	public static string DataSistemaParaHora(string dataSistema){
		StringBuilder sb = new StringBuilder ();
		string[] split = dataSistema.Split (new char[]{ '-', ' ', ':', '/', '.' });
		sb.Append (split [3]);
		sb.Append (':');
		sb.Append (split [4]);
		return sb.ToString ();
	}
}
