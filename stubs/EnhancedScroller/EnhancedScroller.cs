// Stand-in for EnhancedScroller (EnhancedUI): a recycling list view; the delegate gives count, sizes and cells, and cells within the view are children of the scroller.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller {
    public interface IEnhancedScrollerDelegate {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour {
        public int dataIndex;
    }

    public class EnhancedScroller : MonoBehaviour {
        IEnhancedScrollerDelegate _delegate;
        bool _reloadPending;
        bool _cleared;
        readonly List<float> _offsets = new List<float>();
        readonly List<float> _sizes = new List<float>();
        float _contentSize;
        float _scrollPosition;
        readonly List<EnhancedScrollerCellView> _active = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> _recycled = new List<EnhancedScrollerCellView>();
        readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> _prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();

        // Setting it makes the scroller reload on its next Update, keeping the scroll position.
        public IEnhancedScrollerDelegate Delegate {
            set { _delegate = value; _reloadPending = true; }
        }

        // Height of the scroller's rect.
        public float ViewSize {
            get {
                RectTransform rt = GetComponent<RectTransform>();
                if (rt == null) return 0;
                return rt.rect.height;
            }
        }

        public float ScrollSize { get { return Mathf.Max(0, _contentSize - ViewSize); } }

        public float ScrollPosition {
            get { return _scrollPosition; }
            set {
                _scrollPosition = Mathf.Clamp(value, 0, ScrollSize);
                ShowVisible();
            }
        }

        // 0 at the top, 1 at the end; 0 when everything fits in the view.
        public float NormalizedScrollPosition {
            get { float s = ScrollSize; return s > 0 ? _scrollPosition / s : 0; }
        }

        // Asks the delegate again for count, sizes and cells, then scrolls to the given fraction.
        public void ReloadData(float scrollPositionFactor = 0) {
            Reload(scrollPositionFactor, false);
        }

        void Reload(float factor, bool keepPosition) {
            _reloadPending = false;
            _cleared = false;
            Measure();
            for (int i = _active.Count - 1; i >= 0; i--) Recycle(_active[i]);
            _active.Clear();
            ScrollPosition = keepPosition ? _scrollPosition : factor * ScrollSize;
        }

        void Measure() {
            _offsets.Clear();
            _sizes.Clear();
            _contentSize = 0;
            int count = _delegate == null ? 0 : _delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++) {
                float size = _delegate.GetCellViewSize(this, i);
                _offsets.Add(_contentSize);
                _sizes.Add(size);
                _contentSize += size;
            }
        }

        // Destroys every cell, shown or kept for reuse; the sizes (and so the scroll range) stay until the next reload.
        public void ClearAll() {
            foreach (EnhancedScrollerCellView c in _active) if (c != null) Destroy(c.gameObject);
            foreach (EnhancedScrollerCellView c in _recycled) if (c != null) Destroy(c.gameObject);
            _active.Clear();
            _recycled.Clear();
            _prefabOf.Clear();
            _cleared = true;
        }

        // A recycled cell of that prefab, or a new copy of it, as an active child of the scroller.
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab) {
            EnhancedScrollerCellView cell = null;
            for (int i = 0; i < _recycled.Count; i++) {
                if (_recycled[i] != null && _prefabOf[_recycled[i]] == cellPrefab) {
                    cell = _recycled[i];
                    _recycled.RemoveAt(i);
                    break;
                }
            }
            if (cell == null) {
                cell = Instantiate(cellPrefab);
                cell.transform.SetParent(transform, false);
                _prefabOf[cell] = cellPrefab;
            }
            cell.gameObject.SetActive(true);
            return cell;
        }

        void Recycle(EnhancedScrollerCellView cell) {
            if (cell == null) return;
            cell.gameObject.SetActive(false);
            if (_prefabOf.ContainsKey(cell)) _recycled.Add(cell);
            else Destroy(cell.gameObject);
        }

        // Shows the cells within the view at the scroll position plus one; all of them when the view has no size.
        // Nothing is shown between ClearAll or a new Delegate and the reload.
        void ShowVisible() {
            if (_delegate == null || _cleared || _reloadPending) return;
            int count = _sizes.Count;
            float view = ViewSize;
            int first = 0, last = count - 1;
            if (view > 0) {
                while (first < count - 1 && _offsets[first] + _sizes[first] <= _scrollPosition) first++;
                last = first;
                while (last < count - 1 && _offsets[last + 1] < _scrollPosition + view) last++;
                last = Mathf.Min(last + 1, count - 1);
            }
            for (int i = _active.Count - 1; i >= 0; i--) {
                EnhancedScrollerCellView c = _active[i];
                if (c == null || c.dataIndex < first || c.dataIndex > last) {
                    Recycle(c);
                    _active.RemoveAt(i);
                }
            }
            for (int i = first; i <= last; i++) {
                if (_active.Exists(c => c.dataIndex == i)) continue;
                EnhancedScrollerCellView cell = _delegate.GetCellView(this, i, i);
                if (cell == null) continue;
                cell.dataIndex = i;
                _active.Add(cell);
            }
            // In data order, each cell sits at its offset less the scroll position, with its size.
            _active.Sort((a, b) => a.dataIndex.CompareTo(b.dataIndex));
            foreach (EnhancedScrollerCellView c in _active) {
                c.transform.SetAsLastSibling();
                RectTransform rt = c.GetComponent<RectTransform>();
                if (rt == null) continue;
                float at = _offsets[c.dataIndex] - _scrollPosition;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -at);
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _sizes[c.dataIndex]);
            }
        }

        void Update() {
            if (_reloadPending && _delegate != null) Reload(0, true);
        }
    }
}
