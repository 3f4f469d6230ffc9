using UnityEngine;


/// <summary>
/// Holds fixed event names, each in the form "Category:Name" and grouped into structs by category,
/// for passing to RegistrarEvento. The structs' properties are instance members, so callers reach
/// them through the static default instances Geral, Atividade and Propagandas, as in
/// ControladorAnalytics.Propagandas.ClicouPaginaFacebook.
/// </summary>
public static class ControladorAnalytics {

	/// <summary>
	/// Builds a tag from the configured club's short name, so reading it needs
	/// ConfiguracaoTime.instance to resolve.
	/// </summary>
	public static string TagDeTime {
		get {
			return "Time:" + ConfiguracaoTime.instance.nomeClubeShort;
		}
	}

	public struct EventoGeral {

		public string NovaInstalacao {
			get {
				return "Geral:NovaInstalacao";
			}
		}

		public string NovoCadastro {
			get {
				return "Geral:NovoCadastro";
			}
		}

		public string ConcordouEulaCadastro {
			get {
				return "Geral:ConcordouEulaCadastro";
			}
		}

		public string DiscordouEulaCadastro {
			get {
				return "Geral:DiscordouEulaCadastro";
			}
		}

		public string Desinstalacao {
			get {
				return "Geral:Desinstalacao";
			}
		}

	}

	public struct EventoAtividade {

		public string AtividadeNoJogo {
			get {
				return "Atividade:AtividadeNoJogo";
			}
		}

		public string LeuEula {
			get {
				return "Atividade:LeuEula";
			}
		}

		public string CompletouPalpite {
			get {
				return "Atividade:CompletouPalpite";
			}
		}
	}

	public struct EventoPropagandas {

		public string ClicouArturTeldavia {
			get {
				return "Propagandas:ClicouArturTeldavia";
			}
		}

		public string ClicouPaginaFacebook {
			get {
				return "Propagandas:ClicouPaginaFacebook";
			}
		}

		public string TempoVisualizandoVideoAdMob {
			get {
				return "Propagandas:TempoVisualizandoVideoAdMob";
			}
		}
	}

	public static EventoGeral Geral;
	
	public static EventoAtividade Atividade;

	public static EventoPropagandas Propagandas;

	/// <summary>
	/// valor defaults to 0 for events that carry no number.
	/// </summary>
	public static void RegistrarEvento(string evento, float valor = 0) {
	}

}
