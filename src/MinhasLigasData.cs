/*
 * One league in the user's list: its id and name, whether the user owns it, and the owner's name
 * and Facebook id.
 */
using UnityEngine;

public class MinhasLigasData
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	public int id;
	public string nome;
	public bool souDono;
	public string donoNome;
	public string donoIdFacebook;
	//#########################################################################
	// METHODS
	//#########################################################################
}
