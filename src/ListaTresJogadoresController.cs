using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

/// <summary>
/// Lists players three per row; each element of ListaTresJogadoresData.jogadores fills one whole
/// row.
/// </summary>
public class ListaTresJogadoresController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller targetScroller;

	/// <summary>
	/// The delegate must be set before ReloadData, since reloading asks the delegate for the cell
	/// count and sizes.
	/// </summary>
	public void Initialize ()
	{
		targetScroller .Delegate = this;
		targetScroller .ReloadData ();
	}

	// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
	public int GetNumberOfCells (EnhancedScroller scroller)
	{
		return ListaTresJogadoresData.jogadores .Count;
	}
	
	// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
	// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
	// cell size will be the width.
	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		// Every row has the same height because it always holds three fixed slots, whether or not
		// they are filled.
		return 325f;
	}
	
	// This returns a cell for a given data index. When called the cell must be instatiated, or recycled in the case of moving back
	// into view, and it must be updated with the proper data for display. A cell index is also given. This is the cell index within
	// the active created cells. This can be useful if you want to do some special coloring effect on odd/even cells.
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// The cell prefab comes from ConfiguracaoTime.instance, so that instance must exist
		// whenever this list is shown.
		ObjetoTresJogadoresView cellView = scroller.GetCellView (ConfiguracaoTime.instance.prefabTresJogadores) as ObjetoTresJogadoresView;
		cellView .SetData (ListaTresJogadoresData.jogadores[dataIndex]);
		
		return cellView;
	}
}
