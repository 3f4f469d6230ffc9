/*
 * Holds one message; the length of mensagem also sets that message's row height in the list.
 */
using UnityEngine;



public class ObjetoMensagensData
{
	public int id;
	public string data;
	public string assunto;
	public string remetente;
	public string mensagem;
}
