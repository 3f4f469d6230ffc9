using UnityEngine;

/// <summary>
/// Confirmation popup for changing the logged-in user.
/// </summary>
public class PopupTrocarUsuario : PopupBase
{
    public void _Nao() 
    {
        PopupController.instance.FecharPopups();
    }
    /// <summary>
    /// Closes the popups before switching user, whose confirmation would otherwise close at once.
    /// </summary>
    public void _Sim()
    {
        PopupController.instance.FecharPopups();
        AppController.instance.TrocarUsuario();
    }
}
