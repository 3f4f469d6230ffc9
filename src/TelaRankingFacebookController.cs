using System;
using UnityEngine;
using UnityEngine.UI;
using AppData;
using Delegates;
using AppData.DataTypes;
using GameDataConstants = AppData.GameDataConstants;
using Facebook.Unity;


/// <summary>
/// Controlador da tela de ranking dos amigos
/// </summary>
public class TelaRankingFacebookController : MonoBehaviour
{
	/// <summary>
	/// Objeto que guarda a mensagem de erro ao pegar o ranking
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
	/// Botão de proximo período
	/// </summary>
	public Button botaoProximoPeriodo;

	/// <summary>
	/// Botão de periodo anterior
	/// </summary>
	public Button botaoPeriodoAnterior;


	/// <summary>
	/// Object que guarda a mensagem de aguarde que fica no fim da tela de ranking enquanto pega mais ranking
	/// </summary>
	public GameObject avisoAguardeMaisRankings;

	/// <summary>
	/// Controlador da lista de ranking
	/// </summary>
	public ListaRankingFacebookController listaRankingFacebookController;

	#region PROPRIEDADES PÚBLICAS
	/// <summary>
	/// Propriedade que devolve o root canvas
	/// </summary>
	public GameObject rootCanvas
	{
		get { return transform.root.gameObject; }
	}
	#endregion

	#region PÚBLICOS
	/// <summary>
	/// Inicializa esta tela de ranking
	/// </summary>
	public void Initialize()
	{
		listaRankingFacebookController.LimparLista();
	}
	#endregion
}
