/*
 * League action menu that delegates to LigasController and BotoesLigaController. The search and
 * manage actions set BotoesLigaController.emOpcoesDeLiga and close all popups before opening their
 * screen.
 */
using UnityEngine;

public class PopupMenuLiga : PopupBase
{
    public void _RenomearLiga()
    {
        LigasController.instance._CriarLiga(false);
    }
    public void _BuscarUsuarios()
    {
        BotoesLigaController.emOpcoesDeLiga = true;
        PopupController.instance.FecharPopups();
        LigasController.instance._MostrarBuscarUsuarios();
    }
    public void _GerenciarLiga()
    {
        BotoesLigaController.emOpcoesDeLiga = true;
        PopupController.instance.FecharPopups();
        LigasController.instance._MostrarGerenciarUsuarios();
    }
    public void _FecharLiga()
    {
        PopupController.instance.FecharPopups();
        // Closing the league passes true to _FecharOuSairLiga, and only after the popups have been
        // closed.
        BotoesLigaController.instance._FecharOuSairLiga(true);
    }
}
