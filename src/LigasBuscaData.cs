/*
 * One row of the league user list. An estado of 1 marks an invited user and 2 a user already in
 * the league; tipoBusca picks which controller handles the row's buttons.
 */
using UnityEngine;

public class LigasBuscaData
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	public int id;
	public string nome;
	public string idFacebook;
	public Sprite foto;
	public int estado;

	public bool tipoBusca;
	//#########################################################################
	// METHODS
	//#########################################################################
}
