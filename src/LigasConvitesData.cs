/// <summary>
/// One pending league invite: the league id and name, plus the owner's name and Facebook id, which
/// LigasConvitesView uses to look up the owner's picture.
/// </summary>
public class LigasConvitesData
{
	//#########################################################################
	// VARIABLES
	//#########################################################################
	public int id;
	public string nome;
	public string donoNome;
	public string donoIdFacebook;
	//#########################################################################
	// METHODS
	//#########################################################################
}
