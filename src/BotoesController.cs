/*
 * Shows one navigation bar at a time. Initialize first hides every bar through FecharBotoes, then
 * turns on only the bar that matches the requested TipoBotoes. Two types share the previous-match
 * bar and differ only in whether its view-predictions button is shown.
 */
using UnityEngine;

public class BotoesController : MonoBehaviour {

	// Tipos de barra da aba de navegacao
	public enum TipoBotoes {
		NavegacaoInicial,
		Navegacao,
		NavegacaoFinal,
		PalpitesProximoJogo,
		PalpitesJogoAnterior,
		NormalJogoAnterior,
		NormalJogoAnteriorSemPalpites,
		/// <summary>
		/// Desativado has no case in Initialize, so passing it leaves every bar hidden.
		/// </summary>
		Desativado
	}

	//salvar referencia dos botoes
	public BotoesProximoJogo botoesPalpitesProximoJogo;
	public BotoesJogoAnterior botoesNormalJogoAnterior;
	public BotoesPalpitesJogoAnterior botoesPalpitesJogoAnterior;	
	public GameObject botoesNavegacaoInicial;
	public GameObject botoesNavegacao;
	public BotoesNavegacaoFinal botoesNavegacaoFinal;

	public GameObject rootCanvas {
		get {
			return transform.root.gameObject;
		}
	}
	
	public void Initialize(TipoBotoes tipo) {
		// Hiding everything first keeps a single bar visible. Without it, switching types would
		// leave the previous bar on screen.
		FecharBotoes();

		switch (tipo) {
			case TipoBotoes.NavegacaoInicial:
				botoesNavegacaoInicial.SetActive(true);
				break;
			case TipoBotoes.Navegacao:
				botoesNavegacao.SetActive(true);
				break;
			case TipoBotoes.NavegacaoFinal:
				botoesNavegacaoFinal.gameObject.SetActive(true);
				break;
			case TipoBotoes.NormalJogoAnterior:
				botoesNormalJogoAnterior.gameObject.SetActive(true);
				botoesNormalJogoAnterior.MostrarBotaoVerPalpites(true);
				break;
			// Same bar as NormalJogoAnterior, with the view-predictions button hidden;
			// NormalJogoAnterior shows it again.
			case TipoBotoes.NormalJogoAnteriorSemPalpites:
				botoesNormalJogoAnterior.gameObject.SetActive(true);
				botoesNormalJogoAnterior.MostrarBotaoVerPalpites(false);
				break;
			case TipoBotoes.PalpitesJogoAnterior:
				botoesPalpitesJogoAnterior.gameObject.SetActive(true);
				break;
			case TipoBotoes.PalpitesProximoJogo:
				botoesPalpitesProximoJogo.gameObject.SetActive(true);
				break;
		}

	}

	/// <summary>
	/// This covers all six bar objects. A new bar must be added here or it stays visible after a
	/// switch.
	/// </summary>
	public void FecharBotoes() {
		botoesNavegacaoInicial.SetActive(false);
		botoesNavegacao.SetActive(false);
		botoesNavegacaoFinal.gameObject.SetActive(false);
		botoesPalpitesProximoJogo.gameObject.SetActive(false);
		botoesPalpitesJogoAnterior.gameObject.SetActive(false);
		botoesNormalJogoAnterior.gameObject.SetActive(false);
	}
}
