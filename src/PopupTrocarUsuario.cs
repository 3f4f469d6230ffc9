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
    /// Switches user before closing the popups.
    /// </summary>
    public void _Sim()
    {
        AppController.instance.TrocarUsuario();
        PopupController.instance.FecharPopups();
    }
}
