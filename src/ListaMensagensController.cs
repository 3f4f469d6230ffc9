/*
 * Shows the shared message list from StaticData as an EnhancedScroller list with one
 * ObjetoMensagensView cell per message, and each cell's height comes from its message length.
 * Initialize binds this object as the scroller's delegate, rebuilds the cells and then puts back
 * the earlier scroll offset. Update watches for the reader nearing the bottom.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using AppData;

public class ListaMensagensController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller targetScroller;
	public ObjetoMensagensView prefabMensagem;
	
	private Delegates.IntDelegate _myOnEndOfList;
	private List<ObjetoMensagensData> _myList;
	
	public void Initialize ()
	{
		// The list is kept by reference, so later changes to StaticData.listaMensagens show up on
		// the next reload.
		_myList = AppData.StaticData.listaMensagens;

		float savedScrollPosition = -1;

		// The offset is read before ClearAll and ReloadData so it can be put back afterwards; a
		// value of 0 or less is left alone.
		savedScrollPosition = targetScroller.ScrollPosition;

		targetScroller.Delegate = this;

		targetScroller.ClearAll ();
		
		targetScroller.ReloadData (0);

		if(savedScrollPosition > 0)
		{
			targetScroller.ScrollPosition = savedScrollPosition;
		}
	}
	
	public int GetNumberOfCells (EnhancedScroller scroller)
	{
		return _myList.Count;
	}
	
	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		Debug.Log ("--> tamanho: "+ (_myList[dataIndex].mensagem.Length * 2f));
		// The height is a base of 400 plus 2 per character, so a 150-character message gets 550.
		return 400 + (_myList[dataIndex].mensagem.Length * 2f);
	}
	
	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		ObjetoMensagensView cellView = scroller.GetCellView (prefabMensagem) as ObjetoMensagensView;
		cellView .SetData (_myList[dataIndex]);
		
		return cellView;
	}

	public void LimparLista ()
	{
		targetScroller .ClearAll();
	}

	void Update ()
	{
		// Past 95% of the scroll range, the next page number is count / page size + 1 in integer
		// division; for example, 40 messages at 20 per page requests page 3.
		if (targetScroller.NormalizedScrollPosition >= 0.95f)
		{
			if (_myOnEndOfList != null)
			_myOnEndOfList .Invoke (AppData.StaticData.listaMensagens.Count / AppData.GameDataConstants.QuantMensagensPorPagina + 1);
		}
	}
}
