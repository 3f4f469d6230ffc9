#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace EnhancedUI.EnhancedScroller
{
    // ReSharper disable EventNeverSubscribedTo.Global

    /// <summary>
    ///     This delegate method to control the cell view
    /// </summary>
    /// <param name="cellView">The cell view.</param>
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    ///     This delegate method to control the cell view
    /// </summary>
    /// <param name="cellView">The cell view.</param>
    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    ///     This delegate is to support the scroll position event.
    /// </summary>
    /// <param name="scroller">The scroller.</param>
    /// <param name="val">The value.</param>
    /// <param name="scrollPosition">The scroll position.</param>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    /// <summary>
    ///     This delegate is used by the scrolling change event
    /// </summary>
    /// <param name="scroller">The scroller.</param>
    /// <param name="scrolling">if set to <c>true</c> [scrolling].</param>
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    /// <summary>
    ///     This delegate is used when a flick snapped the list into place
    /// </summary>
    /// <param name="scroller">The scroller.</param>
    /// <param name="cellIndex">Index of the cell.</param>
    /// <param name="dataIndex">Index of the data.</param>
    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);

    /// <summary>
    ///     This delegate is called when the tweening is finished.
    /// </summary>
    /// <param name="scroller">The scroller.</param>
    /// <param name="tweening">if set to <c>true</c> [tweening].</param>
    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
}
