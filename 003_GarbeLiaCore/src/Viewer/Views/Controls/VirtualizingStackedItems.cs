/*
 * A WPF panel that stacks one element per item of a bound sequence in a single row or column, and
 * builds elements only for items near DisplayedItemIndex. Items are copied into _items under
 * _itemsLock. _children maps each item index to its element, or to null once that element is
 * detached. Detached elements wait in _itemElemCache for reuse. Changes to the source, template,
 * item size, orientation or direction go through PrepareChildren, which detaches every element,
 * and then UpdateDisplayItems, which rebuilds the window around the displayed index. Unloading
 * tears all of this down, and the next Loaded rebuilds it through Init.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarbeLia.Core.Viewer.Views.Controls
{
    public class VirtualizingStackedItems : Panel
    {
        /// <summary>
        /// Number of items on each side of the displayed index that get an element and stay inside
        /// the clip.
        /// </summary>
        private const int DefaultDisplayRange = 20;
        /// <summary>
        /// Items farther than this from the displayed index lose their element to the reuse queue;
        /// items between the two ranges keep an existing element but get no new one.
        /// </summary>
        private const int DefaultCacheRange = 30;

        /// <summary>
        /// Typed as object: any IEnumerable is copied into _items, and if it also implements
        /// INotifyCollectionChanged its changes are followed.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(VirtualizingStackedItems), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        /// <summary>
        /// Template, size, orientation and direction changes all rebuild every element and empty
        /// the reuse queue, so no element made from an old template is reused.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(VirtualizingStackedItems), new PropertyMetadata(null, OnItemUIStateChanged));

        /// <summary>
        /// NaN (the default) means each item takes its own DesiredSize; layout uses fixed slots
        /// only when both ItemWidth and ItemHeight are finite.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(VirtualizingStackedItems), new PropertyMetadata(double.NaN, OnItemUIStateChanged));

        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(VirtualizingStackedItems), new PropertyMetadata(double.NaN, OnItemUIStateChanged));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(VirtualizingStackedItems), new PropertyMetadata(Orientation.Horizontal, OnItemUIStateChanged));

        public static readonly DependencyProperty IsDirectionReversedProperty = DependencyProperty.Register("IsDirectionReversed", typeof(bool), typeof(VirtualizingStackedItems), new PropertyMetadata(false, OnItemUIStateChanged));

        /// <summary>
        /// While the effective index is negative, UpdateDisplayItems creates no elements.
        /// </summary>
        public static readonly DependencyProperty DisplayedItemIndexProperty = DependencyProperty.Register("DisplayedItemIndex", typeof(int), typeof(VirtualizingStackedItems), new PropertyMetadata(-1, OnDisplayStateChanged));

        public static readonly DependencyProperty DisplayRangeProperty = DependencyProperty.Register("DisplayRange", typeof(int), typeof(VirtualizingStackedItems), new PropertyMetadata(DefaultDisplayRange, OnDisplayStateChanged));

        public static readonly DependencyProperty CacheRangeProperty = DependencyProperty.Register("CacheRange", typeof(int), typeof(VirtualizingStackedItems), new PropertyMetadata(DefaultCacheRange, OnDisplayStateChanged));

        /// <summary>
        /// Snapshot of the source's items; the lock is held while it is rebuilt or edited from
        /// collection events.
        /// </summary>
        private List<object> _items = new List<object>();
        /// <summary>
        /// Key is the item index; a null value keeps the key known while its element sits in the
        /// reuse queue, and ArrangeOverride skips such entries.
        /// </summary>
        private ConcurrentDictionary<int, FrameworkElement> _children = new ConcurrentDictionary<int, FrameworkElement>();
        /// <summary>
        /// Elements with DataContext cleared, waiting to be handed a new item instead of loading
        /// the template again.
        /// </summary>
        private ConcurrentQueue<FrameworkElement> _itemElemCache = new ConcurrentQueue<FrameworkElement>();

        private object _itemsLock = new object();

        /// <summary>
        /// Set by OnUnloaded so that only a Loaded after an unload rebuilds state; the first Loaded
        /// after construction is ignored.
        /// </summary>
        private bool _wasUnloaded;

        public VirtualizingStackedItems()
        {
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;

            // At construction ItemsSource and ItemTemplate are still null, so this only leaves
            // empty state; the real build happens when the properties are set.
            Init();
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// True only when both sizes are finite; for example width 100 with height NaN gives false,
        /// and layout falls back to each element's DesiredSize.
        /// </summary>
        private bool HasItemSize => double.IsNaN(ItemWidth) || double.IsInfinity(ItemWidth) || double.IsNaN(ItemHeight) || double.IsInfinity(ItemHeight) ? false : true;

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public bool IsDirectionReversed
        {
            get { return (bool)GetValue(IsDirectionReversedProperty); }
            set { SetValue(IsDirectionReversedProperty, value); }
        }

        public int DisplayedItemIndex
        {
            get { return (int)GetValue(DisplayedItemIndexProperty); }
            set { SetValue(DisplayedItemIndexProperty, value); }
        }

        /// <summary>
        /// Only the choice of window center is mirrored, counted from the end; elements are still
        /// placed in item order. With 10 items and DisplayedItemIndex 2 this gives 7. With the
        /// default -1 it gives 10, which is not negative.
        /// </summary>
        public int ActualDisplayedItemIndex
        {
            get
            {
                if (this.IsDirectionReversed)
                {
                    lock (_itemsLock)
                    {
                        return _items.Count - DisplayedItemIndex - 1;
                    }
                }
                else
                {
                    return DisplayedItemIndex;
                }
            }
        }

        public int DisplayRange
        {
            get { return (int)GetValue(DisplayRangeProperty); }
            set { SetValue(DisplayRangeProperty, value); }
        }

        public int CacheRange
        {
            get { return (int)GetValue(CacheRangeProperty); }
            set { SetValue(CacheRangeProperty, value); }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The clip hides cached elements that lie outside the display window.
            this.Clip = new RectangleGeometry
            {
                Rect = GetClipRect(finalSize),
            };

            var prevRect = new Rect(0, 0, 0, 0);
            // Children are arranged in ascending index because variable-size layout places each
            // one after the previous rect; OrderBy also enumerates a snapshot of the dictionary.
            foreach (var child in _children.OrderBy(c => c.Key))
            {
                var elem = child.Value;
                if (elem == null)
                {
                    // Detached entries leave prevRect unchanged, so in variable-size mode the next
                    // element follows the last materialized one.
                    continue;
                }

                var itemRect = GetItemRect(child.Key, prevRect);
                elem.Arrange(itemRect);
                prevRect = itemRect;
            }

            return finalSize;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            this.Clip = new RectangleGeometry
            {
                Rect = GetClipRect(availableSize),
            };

            // A NaN item dimension becomes an infinite constraint, so each child sizes to its
            // content along that axis.
            var childConstraint = new Size(
                double.IsNaN(this.ItemWidth) ? double.PositiveInfinity : this.ItemWidth,
                double.IsNaN(this.ItemHeight) ? double.PositiveInfinity : this.ItemHeight);

            // Only materialized elements are measured; items without an element add nothing here.
            foreach (var child in Children)
            {
                var elem = child as UIElement;
                if (elem == null)
                {
                    continue;
                }

                elem.Measure(childConstraint);
            }

            // In fixed-size mode this is the full extent of all items, even though only a few
            // elements exist.
            var desiredSize = GetDesiredSize();
            return new Size(
                Math.Min(desiredSize.Width, availableSize.Width),
                Math.Min(desiredSize.Height, availableSize.Height));
        }

        /// <summary>
        /// Fixed-size mode places by index, so with ItemWidth 50, index 3 gets X 150 wherever its
        /// neighbors are. Variable-size mode chains from prevRect, so the lowest materialized index
        /// starts at the origin whatever its index.
        /// </summary>
        private Rect GetItemRect(int index, Rect prevRect)
        {
            if (this.HasItemSize)
            {
                if (this.Orientation == Orientation.Horizontal)
                {
                    return new Rect(index * this.ItemWidth, 0, this.ItemWidth, this.ItemHeight);
                }
                else
                {
                    var yRect = index * this.ItemHeight;
                    return new Rect(0, yRect, this.ItemWidth, this.ItemHeight);
                }
            }
            else
            {
                FrameworkElement elem;
                if (_children.TryGetValue(index, out elem) && elem != null)
                {
                    if (this.Orientation == Orientation.Horizontal)
                    {
                        return new Rect(prevRect.X + prevRect.Width, 0, elem.DesiredSize.Width, elem.DesiredSize.Height);
                    }
                    else
                    {
                        var yRect = prevRect.Y + prevRect.Height;
                        return new Rect(0, yRect, elem.DesiredSize.Width, elem.DesiredSize.Height);
                    }
                }
                else
                {
                    // No element for this index: the previous rect is returned, so the caller's
                    // chain does not advance.
                    return prevRect;
                }
            }
        }


        /// <summary>
        /// In variable-size mode only materialized elements count. Sizes are summed along the
        /// stacking axis and the largest size is taken across it. Once any child reports an
        /// infinite size on an axis, that axis stops accumulating and reports infinity.
        /// </summary>
        private Size GetDesiredSize()
        {
            if (this.HasItemSize)
            {
                if (this.Orientation == Orientation.Horizontal)
                {
                    // For example, 1000 items of width 50 give a desired width of 50000.
                    return new Size(this.ItemWidth * _items.Count, this.ItemHeight);
                }
                else
                {
                    var yRect = this.ItemHeight * _items.Count;
                    return new Size(this.ItemWidth, yRect);
                }
            }
            else
            {
                if (this.Orientation == Orientation.Horizontal)
                {
                    var totalWidth = 0d;
                    var totalHeight = 0d;
                    var isWidthInfinity = false;
                    var isHeightInfinity = false;

                    foreach (var childValue in _children)
                    {
                        var child = childValue.Value;
                        if (child == null)
                        {
                            continue;
                        }

                        if (double.IsInfinity(child.DesiredSize.Width))
                        {
                            isWidthInfinity = true;
                        }

                        if (double.IsInfinity(child.DesiredSize.Height))
                        {
                            isHeightInfinity = true;
                        }

                        if (!isWidthInfinity)
                        {
                            totalWidth += child.DesiredSize.Width;
                        }

                        if (!isHeightInfinity)
                        {
                            totalHeight = Math.Max(totalHeight, child.DesiredSize.Height);
                        }
                    }

                    return new Size(
                        isWidthInfinity ? double.PositiveInfinity : totalWidth,
                        isHeightInfinity ? double.PositiveInfinity : totalHeight);
                }
                else
                {
                    var totalWidth = 0.0;
                    var totalHeight = 0.0;
                    var isWidthInfinity = false;
                    var isHeightInfinity = false;

                    foreach (var childValue in _children)
                    {
                        var child = childValue.Value;
                        if (child == null)
                        {
                            continue;
                        }

                        if (double.IsInfinity(child.DesiredSize.Width))
                        {
                            isWidthInfinity = true;
                        }

                        if (double.IsInfinity(child.DesiredSize.Height))
                        {
                            isHeightInfinity = true;
                        }

                        if (!isWidthInfinity)
                        {
                            totalWidth = Math.Max(totalWidth, child.DesiredSize.Width);
                        }

                        if (!isHeightInfinity)
                        {
                            totalHeight += child.DesiredSize.Height;
                        }
                    }

                    return new Size(
                        isWidthInfinity ? double.PositiveInfinity : totalWidth,
                        isHeightInfinity ? double.PositiveInfinity : totalHeight);
                }
            }
        }

        /// <summary>
        /// Returns Size.Empty rather than a zero size when the index has no element or only a null
        /// entry.
        /// </summary>
        private Size GetDesiredSize(int index)
        {
            FrameworkElement elem;
            if (_children.TryGetValue(index, out elem) && elem != null)
            {
                return elem.DesiredSize;
            }
            else
            {
                return Size.Empty;
            }
        }

        /// <summary>
        /// In variable-size mode the clip is the whole base size, because slot positions are not
        /// known by index.
        /// </summary>
        private Rect GetClipRect(Size baseSize)
        {
            if (!this.HasItemSize)
            {
                return new Rect(0, 0, baseSize.Width, baseSize.Height);
            }

            // Example: displayed index 50, DisplayRange 20, ItemWidth 10 and 200 items give start
            // 30 and end 70, so X is 300 and width 400. A base width of 500 trims the width to
            // 200, and a base width of 250 makes it 0 through the Math.Max.
            var startIndex = Math.Max(this.ActualDisplayedItemIndex - this.DisplayRange, 0);
            var endIndex = Math.Min(this.ActualDisplayedItemIndex + this.DisplayRange, this._items.Count);
            var range = endIndex - startIndex;

            var rect = new Rect();
            if (this.Orientation == Orientation.Horizontal)
            {
                rect.X = startIndex * this.ItemWidth;
                rect.Y = 0;
                rect.Width = range * this.ItemWidth;
                rect.Height = this.ItemHeight;
            }
            else
            {
                rect.X = 0;
                rect.Y = startIndex * this.ItemHeight;
                rect.Width = this.ItemWidth;
                rect.Height = range * this.ItemHeight;
            }

            return new Rect(rect.X, rect.Y,
                Math.Max(Math.Min(rect.Right, baseSize.Width) - rect.X, 0),
                Math.Max(Math.Min(rect.Bottom, baseSize.Height) - rect.Y, 0));
        }

        /// <summary>
        /// InitItems must run before PrepareChildren, because PrepareChildren drops keys at or
        /// beyond the new item count.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (VirtualizingStackedItems)d;
            instance.DetachItemSourceEvent(e.OldValue);
            instance.AttachItemSourceEvent(e.NewValue);

            instance.InitItems();
            instance.PrepareChildren();
            instance.UpdateDisplayItems();
        }

        /// <summary>
        /// Old items are removed by value, so with duplicates the first equal entry goes, not
        /// necessarily the one at OldStartingIndex. New items are inserted at consecutive positions
        /// from NewStartingIndex. A Move or Replace event runs both branches.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (_itemsLock)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Reset reloads the snapshot from the source.
                    InitItems();
                }

                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        _items.Remove(item);
                    }
                }

                if (e.NewItems != null)
                {
                    var i = 0;
                    foreach (var item in e.NewItems)
                    {
                        _items.Insert(e.NewStartingIndex + i, item);
                        ++i;
                    }
                }
            }

            // Only additions and resets rebuild children and display. A pure removal updates _items but
            // leaves the visuals until the next display change.
            if (e.NewItems != null || e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.PrepareChildren();
                this.UpdateDisplayItems();
            }
        }

        /// <summary>
        /// PrepareChildren first moves every element into the queue, and then the queue is emptied,
        /// so UpdateDisplayItems must build all elements again from the current template.
        /// </summary>
        private static void OnItemUIStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (VirtualizingStackedItems)d;
            instance.PrepareChildren();
            instance.ClearItemElementCache();
            instance.UpdateDisplayItems();
        }

        /// <summary>
        /// Only the window moved or resized; existing elements are kept or re-pointed rather than
        /// rebuilt.
        /// </summary>
        private static void OnDisplayStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (VirtualizingStackedItems)d;
            instance.UpdateDisplayItems();
        }

        private void AttachItemSourceEvent(object src)
        {
            // Detaching first keeps the same source from being subscribed twice, for example when
            // Init runs again after a reload; removing a handler that was never added does
            // nothing.
            DetachItemSourceEvent(src);

            var collectionChanged = src as INotifyCollectionChanged;
            if (collectionChanged == null)
            {
                return;
            }

            collectionChanged.CollectionChanged += OnItemsCollectionChanged;
        }

        private void DetachItemSourceEvent(object src)
        {
            var collectionChanged = src as INotifyCollectionChanged;
            if (collectionChanged == null)
            {
                return;
            }

            collectionChanged.CollectionChanged -= OnItemsCollectionChanged;
        }

        /// <summary>
        /// Called from the constructor and after each reload from OnLoaded.
        /// </summary>
        private void Init()
        {
            AttachItemSourceEvent(ItemsSource);

            InitItems();
            PrepareChildren();
            UpdateDisplayItems();
        }

        private void InitItems()
        {
            lock (_itemsLock)
            {
                _items.Clear();

                // A null or non-enumerable source leaves the snapshot empty; otherwise the source
                // is enumerated once.
                if (ItemsSource is IEnumerable source)
                {
                    _items.AddRange(source.Cast<object>());
                }
            }
        }

        /// <summary>
        /// Every element goes to the reuse queue. Keys below the item count stay with a null value,
        /// and keys at or beyond it are removed. For example, with 5 items and keys 0 to 7, keys 0
        /// to 4 remain as null and keys 5 to 7 are gone.
        /// </summary>
        private void PrepareChildren()
        {
            var itemCount = _items.Count;
            foreach (var key in _children.Keys.ToList())
            {
                if (key < itemCount)
                {
                    this.RemoveChildElement(key);
                }
                else
                {
                    this.RemoveChildElement(key);
                    _children.TryRemove(key, out FrameworkElement value);
                }
            }
        }

        /// <summary>
        /// Clearing DataContext detaches the old item's bindings before the element waits for
        /// reuse.
        /// </summary>
        private void RemoveChildElement(int index)
        {
            if (_children.TryGetValue(index, out FrameworkElement elem) && elem != null)
            {
                this.Children.Remove(elem);
                elem.DataContext = null;
                _itemElemCache.Enqueue(elem);
                // The lambda captures elem, so nulling it first makes both the add and the update
                // paths store null for this index.
                elem = null;
                _children.AddOrUpdate(index, elem, (key, oldVal) => elem);
            }
        }

        /// <summary>
        /// Example: effective index 50, DisplayRange 20, CacheRange 30 and 200 items. Indices 30 to
        /// 70 (inclusive) get elements. Indices 20 to 29 and 71 to 80 keep any element they already
        /// have. Elements below 20 or above 80 go back to the queue.
        /// </summary>
        private void UpdateDisplayItems()
        {
            // Without a template nothing can be built; a negative effective index means nothing is
            // selected yet.
            if (ItemTemplate == null || ActualDisplayedItemIndex < 0)
            {
                return;
            }

            lock (_itemsLock)
            {
                var displayStartIndex = Math.Max(ActualDisplayedItemIndex - DisplayRange, 0);
                // The end is clamped to the count, but the loop below stops before the count, so
                // an end equal to the count is never reached.
                var displayEndIndex = Math.Min(ActualDisplayedItemIndex + DisplayRange, _items.Count);
                var cacheStartIndex = Math.Max(ActualDisplayedItemIndex - CacheRange, 0);
                var cacheEndIndex = Math.Min(ActualDisplayedItemIndex + CacheRange, _items.Count);

                for (var i = 0; i < _items.Count; ++i)
                {
                    FrameworkElement elem;
                    if (!_children.TryGetValue(i, out elem))
                    {
                        elem = null;
                    }

                    // displaying
                    if (displayStartIndex <= i && i <= displayEndIndex)
                    {
                        if (elem == null)
                        {
                            // A queued element is preferred over loading the template; the
                            // exception fires only when the template's root is not a
                            // FrameworkElement.
                            if (!_itemElemCache.TryDequeue(out elem))
                            {
                                elem = ItemTemplate.LoadContent() as FrameworkElement;
                                if (elem == null)
                                {
                                    throw new NotSupportedException("ItemTemplate must be provide a FrameworkElement.");
                                }
                            }

                            elem.DataContext = _items[i];
                            this.Children.Add(elem);
                            _children.AddOrUpdate(i, elem, (key, oldVal) => elem);
                        }
                        else
                        {
                            // An existing element is re-pointed because after inserts or removals
                            // the same index can refer to a different item.
                            elem.DataContext = _items[i];
                        }
                    }
                    // cache
                    else if (i < cacheStartIndex || cacheEndIndex < i)
                    {
                        if (elem != null)
                        {
                            this.Children.Remove(elem);
                            elem.DataContext = null;
                            _itemElemCache.Enqueue(elem);
                            elem = null;
                            _children.AddOrUpdate(i, elem, (key, oldVal) => elem);
                        }
                    }
                    // within cache range
                    else
                    {
                        if (elem != null)
                        {
                            elem.DataContext = _items[i];
                        }
                    }
                }
            }

            // Positions and the clip are recomputed on the next arrange pass.
            this.InvalidateArrange();
        }

        private void ClearItemElementCache()
        {
            // Drained elements are dropped from the queue; none of them is still in Children or in
            // _children.
            while (_itemElemCache.TryDequeue(out FrameworkElement elem)) { }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing keeps a repeated Unloaded from running this teardown twice; OnLoaded
            // subscribes again.
            this.Unloaded -= OnUnloaded;
            // Stops source change events from reaching this panel while it is out of the tree.
            DetachItemSourceEvent(ItemsSource);

            // This sets a local null value; OnLoaded clears it so the inherited DataContext
            // applies again.
            this.DataContext = null;
            this.Children.Clear();
            this.ClearItemElementCache();
            this._children.Clear();
            this._items.Clear();
            _wasUnloaded = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The first Loaded after construction is skipped because the constructor already ran
            // Init.
            if (!_wasUnloaded)
            {
                return;
            }

            _wasUnloaded = false;
            // Removing the local null restores the inherited DataContext, so bindings such as
            // ItemsSource can resolve again before Init rebuilds.
            this.ClearValue(FrameworkElement.DataContextProperty);
            this.Unloaded += OnUnloaded;
            Init();
        }
    }
}
