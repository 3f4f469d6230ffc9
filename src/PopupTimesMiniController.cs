/*
 * Shows the list of activated mini teams. editarTimes replaces this popup with the team-change
 * popup, and trocaDeTime rebuilds the same list controller from listaTimesAtivados.
 */
using UnityEngine;

public class PopupTimesMiniController : PopupBase {

    public ListaTimesMiniController listaTimesMiniController;

	public void Initialize()
    {
        listaTimesMiniController.LimparLista();
        listaTimesMiniController.Initialize(AppData.StaticData.listaTimesMiniAtivados);
    }

    public void cancelar()
    {
        PopupController.instance.FecharPopups();
    }

    public void editarTimes()
    {
        PopupController.instance.FecharPopups();
        PopupController.instance.MostrarTrocarTimes();
    }

    public void trocaDeTime()
    {
        listaTimesMiniController.Initialize(AppData.StaticData.listaTimesAtivados);
    }
}
