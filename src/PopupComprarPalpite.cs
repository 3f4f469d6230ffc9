/*
 * Answers the buy-a-guess question: no closes all popups, and yes passes the purchase to the app
 * controller without closing this popup here.
 */
using UnityEngine;
public class PopupComprarPalpite : PopupBase
{
    public void _Nao()
    {
        PopupController.instance.FecharPopups();
    }

    public void _Sim()
    {
        AppController.instance.ComprarPalpiteComPropaganda();
    }
}
