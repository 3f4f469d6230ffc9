/*
 * Keeps one GameData object alive across scene loads and holds static match, betting and ranking
 * state plus scoring constants. The first instance to wake becomes the shared instance and is
 * detached to the scene root. Any later instance removes only its own component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AppData.DataTypes;
using AppData;

public class GameData : MonoBehaviour
{
	public static GameData instance = null;

	static public string token = "";

	void Awake() {
		if (instance == null)
		{
			instance = this;
			transform.SetParent(null);
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Destroy(this) removes this component and leaves its game object in place.
			Destroy (this);
		}
	}

	static public ArrayList jogadores;

	static public int pontosTotal;
	static public int pontosPlacar;
	static public int pontosEscalacao;
	static public int pontosGoleadores;

	static public ArrayList apostasAtuais = new ArrayList();
	static public ArrayList apostasModificadas = new ArrayList();

	static public int idApostaAtual;

	static public int pontosUsuarioMesAnterior;
	static public int pontosUsuarioMesAtual;
	static public int pontosUsuarioAno;

	static public ArrayList rankingMesAnterior = new ArrayList();
	static public ArrayList rankingMesAtual = new ArrayList();
	static public ArrayList rankingAno = new ArrayList();

	static public bool isRankingMesAnteriorCompleto = false;
	static public bool isRankingMesAtualCompleto = false;
	static public bool isRankingAnoCompleto = false;

	public string fotoJogadorFilePath {
		get{
			return Application.persistentDataPath + "/Jogadores/";
		}
	}

	/// <summary>
	/// Fixed scoring rules exposed as read-only properties: 15 for a correct score, 7 per correct
	/// scorer and 1 per correct lineup player.
	/// </summary>
	public static class Constants
	{
		public static int MaxApostasPorRodada { get { return 2; } }
		public static int MaxUsuariosRankingPorPagina { get { return 5; } }
		public static int PontosPorEscaladoCorreto { get { return 1; } }
		public static int PontosPorPlacarCorreto { get { return 15; } }
		public static int PontosPorGolCorreto { get { return 7; } }
	}
}
