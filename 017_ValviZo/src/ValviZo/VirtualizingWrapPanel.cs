using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ValviZo
{
    /// <summary>
    /// Provides a wrapping panel that only generates visible items.
    /// </summary>
    public partial class VirtualizingWrapPanel : System.Windows.Controls.VirtualizingPanel, IScrollInfo  {

        /// <summary>
        /// The extent is the size of the whole laid-out item set, the viewport is the last
        /// available size, and the offset is the scroll position in the same unscrolled coordinates
        /// as the container layouts.
        /// </summary>
        protected Size extent;
        protected Size viewport;
        protected Point offset;
        private ScrollViewer owner;
        private bool canHorizontallyScroll;
        private bool canVerticallyScroll;

        /// <summary>
        /// Keyed by item index and rebuilt on every measure. It holds a rectangle for every item,
        /// not only the visible ones, in unscrolled coordinates.
        /// </summary>
        public Dictionary<int, Rect> containerLayouts = new Dictionary<int, Rect>();

        /// <summary>
        /// Starts at 16x16, but every size lookup overwrites it, so it holds the last size
        /// computed.
        /// </summary>
        private Size DefaultTileSize = new Size(16, 16);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VirtualizingWrapPanel() {
            this.HookEvents();
        }

        /// <summary>
        /// ItemWidthプロパティ
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
            "ItemWidth",
            typeof(double),
            typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(
                double.NaN,
                FrameworkPropertyMetadataOptions.AffectsMeasure),
            new ValidateValueCallback(IsWidthHeightValid));

        /// <summary>
        /// ItemHeightプロパティ
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
            "ItemHeight",
            typeof(double),
            typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(
                double.NaN,
                FrameworkPropertyMetadataOptions.AffectsMeasure),
                new ValidateValueCallback(IsWidthHeightValid));

        /// <summary>
        /// Orientationプロパティ
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            WrapPanel.OrientationProperty.AddOwner(
                typeof(VirtualizingWrapPanel),
                new FrameworkPropertyMetadata(
                    Orientation.Horizontal,
                    FrameworkPropertyMetadataOptions.AffectsMeasure,
                    OnOrientationChanged));

        /// <summary>
        /// 要素の幅を取得・設定
        /// </summary>
        [Category("共通")]
        [TypeConverter(typeof(LengthConverter))]
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        /// <summary>
        /// 要素の高さを取得・設定
        /// </summary>
        [Category("共通")]
        [TypeConverter(typeof(LengthConverter))]
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }


        /// <summary>
        /// ベースの値を検証
        /// </summary>
        /// <param name="value">ベースの値</param>
        /// <returns>検証結果</returns>
        protected static bool IsWidthHeightValid(object value)
        {
            double d = (double)value;
            // NaN means the size comes from the item. Zero is allowed, while negative values and
            // positive infinity are rejected.
            return double.IsNaN(d) || (d >= 0.0 && !Double.IsPositiveInfinity(d));
        }

        #region Override (自分で追加)

        /// <summary>
        /// 指定したオブジェクトが表示されている座標を取得
        /// </summary>
        /// <param name="targetObj">Object</param>
        /// <param name="bFound">オブジェクトが見つかったかどうか</param>
        /// <returns>Pointerで指定した座標を返却（見つからない場合は 0.0を返す）</returns>
        public virtual Point GetObjectOffset<T>(object targetObj, out bool bFound)
        {
            Point pt = new Point();
            bFound = false;

            // 引数判定.
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            if (owner == null) return pt;

            // Items are found only when the source is an ObservableCollection<T>; any other source
            // reports not found.
            ObservableCollection<T> target = owner.Items.SourceCollection as ObservableCollection<T>;
            if (target == null) return pt;    // NULLの場合Return.

            // Relies on the layout keys running from 0 to Count-1 with the same indexes as the
            // source, which measure produces by storing every index.
            for(int i=0; i<this.containerLayouts.Count; i++)
            {
                Rect rt = this.containerLayouts[i];

                if (target[i].Equals(targetObj))
                {
                    pt = rt.TopLeft;
                    bFound = true;
                    break;
                }
            }

            return pt;
        }

        /// <summary>
        /// 座標から格納されているオブジェクトを取得
        /// </summary>
        public object GetObjectFromPosition<T>(Point point, out int index)
        {
            index = -1;

            // 引数判定.
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            if (owner == null) return null;

            // The point is relative to the viewport, but the layouts are unscrolled, so the scroll
            // offset is added first.
            Point pt = point;
            pt.X += this.HorizontalOffset;
            pt.Y += this.VerticalOffset;

            ObservableCollection<T> target = owner.Items.SourceCollection as ObservableCollection<T>;
            if (target == null) return null;
            object selectObj = null;

            int i;
            for (i = 0; i < this.containerLayouts.Count; i++)
            {
                Rect rt = this.containerLayouts[i];
                T obj = target[i];

                // A direct hit on a rectangle returns that item and its index.
                if (rt.Contains(pt))
                {
                    selectObj = obj;
                    if (selectObj != null)
                    {
                        index = i;
                        break;
                    }
                }

                // Layouts are stored row by row, so the first rectangle starting below the point
                // ends the search. The result is then the item before it, for example a point in
                // the gap right of a row's last item. At index 0 the first item is returned and
                // the index is later corrected to 0.
                if (rt.Top > pt.Y)
                {
                    if (selectObj == null)
                    {
                        selectObj = obj;
                    }
                    index = i - 1;
                    break;
                }
                selectObj = obj;
            }
            // When the point is below every item, the last item is returned with an index equal to
            // the item count.
            if (index < 0)
            {
                index = i;
            }

            return selectObj;
        }

        #endregion (自分で追加)

        /// <summary>
        /// Orientationプロパティ
        /// </summary>
        [Category("共通")]
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Orientation変更時の処理
        /// </summary>
        private static void OnOrientationChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wrapPanel = d as VirtualizingWrapPanel;
            // The scroll axis changes with the orientation, so the old offset no longer applies.
            wrapPanel.offset = new Point();
            wrapPanel.InvalidateMeasure();
        }

        /// <summary>
        /// イベントの登録
        /// </summary>
        private void HookEvents()
        {
            this.Loaded += this.VirtualizingWrapPanel_Loaded;
            this.Unloaded += this.VirtualizingWrapPanel_Unloaded;
            this.IsVisibleChanged += this.VirtualizingWrapPanel_IsVisibleChanged;
        }

        /// <summary>
        /// イベントの解除
        /// </summary>
        private void UnHookEvents()
        {
            this.Loaded -= this.VirtualizingWrapPanel_Loaded;
            this.Unloaded -= this.VirtualizingWrapPanel_Unloaded;
            this.IsVisibleChanged -= this.VirtualizingWrapPanel_IsVisibleChanged;
        }

        /// <summary>
        /// ロード時の処理
        /// </summary>
        private void VirtualizingWrapPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }


        public void VirtualizingWrapPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhooks every handler, including Loaded and IsVisibleChanged, so after unloading a
            // later show does not trigger this remeasure.
            UnHookEvents();
        }

        /// <summary>
        /// 再描画メソッド
        /// </summary>
        public virtual void VirtualizingWrapPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // 画面が表示された際に再描画する.
            bool isVisible = (bool)e.NewValue;
            if (isVisible)
            {
                // Remeasures when the panel becomes visible so the containers for the current
                // viewport are generated.
                this.InvalidateMeasure();
            }
        }


        /// <summary>
        /// Measures the layout size of the VirtualizingWrapPanel.
        /// </summary>
        /// <param name="availableSize">Avaliable client size.</param>
        /// <returns>The layout size of the panel.</returns>
        protected override Size MeasureOverride(Size availableSize) {
            // Layouts are rebuilt from scratch, so lookups during this pass see only the indexes
            // already placed.
            this.containerLayouts.Clear();

            bool itemWidthValid = !double.IsNaN(this.ItemWidth);
            bool itemHeightValid = !double.IsNaN(this.ItemHeight);

            // A NaN item size lets children measure against unbounded space.
            Size controlSize = new Size(
                itemWidthValid ? this.ItemWidth : double.PositiveInfinity,
                itemHeightValid ? this.ItemHeight : double.PositiveInfinity);

            bool isHorizontal = this.Orientation == Orientation.Horizontal;
            int itemsCount = this.InternalChildren.Count;
            
            var itemsControl = ItemsControl.GetItemsOwner(this);
            if (null != itemsControl) {
                // The owner's item count is used because the internal children hold only the
                // realized containers.
                itemsCount = itemsControl.Items.Count;
            }

            ContainerRealizer realizer = new ContainerRealizer(this);

            // create layout
            double x = 0;
            double y = 0;
            Size lineSize = new Size();
            Size panelSize = new Size();
            for (int idx = 0; idx < itemsCount; idx++) {
                // Example: with an available width of 300 and items 100 wide, three items fit in a
                // row. The fourth would reach 400 and so starts a new row at x 0, one row height
                // lower.
                Size singelSize = this.ContainerSizeForIndex(idx);

                bool isLineFilled =
                    isHorizontal
                        ? lineSize.Width + singelSize.Width > availableSize.Width
                        : lineSize.Height + singelSize.Height > availableSize.Height;

                // if line is filled begin new line
                if (isLineFilled) {
                    // Horizontal wrapping moves down by the line height; vertical wrapping moves
                    // right by the line width.
                    x = isHorizontal ? 0 : x + lineSize.Width;
                    y = isHorizontal ? y + lineSize.Height : 0;
                }
                // create container layout

                Rect containerLayout = new Rect(x, y, singelSize.Width, singelSize.Height);

                // check for visibility and prepare if visible
                Rect visibleRect = new Rect(this.offset, availableSize);

                // Only items whose unscrolled rectangle meets the current scroll window are
                // realized and measured.
                if (containerLayout.IntersectsWith(visibleRect)) {
                    // WPV：表示エリアを含んでいる場合は、コンテナの作成準備を行う

                    UIElement child = realizer.GetUIElement(idx);
                    if (null != child) {
                        child.Measure(controlSize);
                        // The size is read again after measuring, because the child's desired size
                        // is now valid.
                        singelSize = this.ContainerSizeForIndex(idx);
                        SetItemDispsize(child, singelSize);
                    }
                }

                // store layout informations
                this.containerLayouts[idx] = new Rect(x, y, singelSize.Width, singelSize.Height);

                // check for line/panel height/width expanding
                isLineFilled =
                    isHorizontal
                        ? lineSize.Width + singelSize.Width > availableSize.Width
                        : lineSize.Height + singelSize.Height > availableSize.Height;

                // The line test runs again with the measured size to decide how the panel totals
                // grow.
                if (isLineFilled) {
                    // if line is filled add it to the panel
                    panelSize.Width =
                        isHorizontal
                            ? Math.Max(lineSize.Width, panelSize.Width)
                            : panelSize.Width + lineSize.Width;

                    panelSize.Height =
                        isHorizontal
                            ? panelSize.Height + lineSize.Height
                            : Math.Max(lineSize.Height, panelSize.Height);

                    // and begin a new line with current container
                    lineSize = singelSize;

                    // when new item exceeds available width with a single item, then it must be placed at a new line
                    bool isBiggerSize =
                        isHorizontal
                            ? singelSize.Width > availableSize.Width
                            : singelSize.Height > availableSize.Height;

                    // An item larger than the available space takes a row of its own, and the line
                    // is reset so the next item starts a fresh row.
                    if (isBiggerSize) {
                        // add line to panel
                        panelSize.Width =
                            isHorizontal
                                ? Math.Max(singelSize.Width, panelSize.Width)
                                : panelSize.Width + singelSize.Width;

                        panelSize.Height =
                            isHorizontal
                                ? panelSize.Height + singelSize.Height
                                : Math.Max(singelSize.Height, panelSize.Height);

                        // and begin a new line for the next comes item
                        lineSize = new Size();
                    }
                }
                else {
                    // set line width and height
                    lineSize.Width =
                        isHorizontal
                            ? lineSize.Width + singelSize.Width
                            : Math.Max(singelSize.Width, lineSize.Width);

                    lineSize.Height =
                        isHorizontal
                            ? Math.Max(singelSize.Height, lineSize.Height)
                            : lineSize.Height + singelSize.Height;
                }

                // Gives the position for the next item, which is the end of the current line along
                // the wrap axis.
                x = isHorizontal ? lineSize.Width : panelSize.Width;
                y = isHorizontal ? panelSize.Height : lineSize.Height;
            }

            // set panel height
            panelSize.Width =
                isHorizontal
                    ? Math.Max(lineSize.Width, panelSize.Width)
                    : panelSize.Width + lineSize.Width;

            panelSize.Height =
                isHorizontal
                    ? panelSize.Height + lineSize.Height
                    : Math.Max(lineSize.Height, panelSize.Height);

            // set values
            this.extent = panelSize;

            // The viewport is the available size at measure time, so it is also what the scroll
            // offsets are clamped against.
            this.viewport = availableSize;

            // now clean up generated container, which are not visible anymore
            realizer.CleanUpItems();

            // dispose enumerator
            realizer.Dispose();

            // manage invalidating scrollbars
            if (this.ScrollOwner != null) {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            // adjusted because of crash, when reside behind another software and then switched back, current reason unknown
            if (double.IsNaN(panelSize.Width) ||
                double.IsNaN(panelSize.Height) ||
                0 == panelSize.Height ||
                0 == panelSize.Width) {
                var isVisible = this.IsVisible;
                panelSize.Height = panelSize.Width = 1;
            }
            return panelSize;
        }

        /// <summary>
        /// Arranges the Children of the VirtualizingWrapPanel.
        /// </summary>
        /// <param name="finalSize">Last known client size.</param>
        /// <returns>Final layout size.</returns>
        protected override Size ArrangeOverride(Size finalSize) {
            foreach (UIElement child in this.InternalChildren) {
                var generator = this.ItemContainerGenerator as System.Windows.Controls.ItemContainerGenerator;
                // The generator maps each container to its item index so that it matches the
                // layout keys.
                int index =
                    null != generator
                        ? generator.IndexFromContainer(child)
                        : this.InternalChildren.IndexOf(child);

                // Children without a stored layout, and all children while the panel is hidden,
                // are not arranged in this pass.
                if (this.containerLayouts.ContainsKey(index) && this.IsVisible) {
                    Rect layout = this.containerLayouts[index];

                    // Shifting by the negative offset is what makes the content scroll.
                    layout.Offset(this.offset.X * -1, this.offset.Y * -1);

                    // An InvalidOperationException from Arrange is swallowed, and that child stays
                    // unarranged in this pass.
                    try {                        
                        child.Arrange(layout);
                    }
                    catch (System.InvalidOperationException) {
                    }
                }
            }

            return finalSize;
        }

        /// <summary>
        /// 表示要素のサイズを取得（Bitmapの場合は元画像サイズ）(Idxあり)
        /// </summary>
        public virtual Size GetItemDispsizeFromItem(ItemsControl itemsOwner, int idx)
        {
            // The base returns 0x0, which the size lookup treats as having no size, so it falls
            // through to other sources. Subclasses override this.
            return new Size(0.0, 0.0);
        }

        /// <summary>
        /// 表示要素のサイズを取得（Bitmapの場合は元画像サイズ）
        /// </summary>
        public virtual Size GetItemDispsizeFromUIElement(UIElement item)
        {
            // The base returns 0x0, so the lookup falls back to the element's explicit Width and
            // Height.
            return new Size(0.0, 0.0);
        }

        /// <summary>
        /// 表示要素のサイズをセット（Bitmapの場合は元画像サイズをセット）
        /// </summary>
        public virtual void SetItemDispsize(UIElement child, Size childSize)
        {

        }

        /// <summary>
        /// Gets the size for a given container.
        /// </summary>
        /// <param name="index">Any index of a container.</param>
        /// <returns>The size for a container.</returns>
        protected virtual Size ContainerSizeForIndex(int index) {
            // define private method ContainerSizeForIndexAction
            Func<int, Size> containerSizeForIndexAction =
                i => {
                    // Sources are tried in this order: a realized container or UI item, then the
                    // size hooks, then the stored layout, then the last computed size.
                    UIElement child = null;
                    ItemsControl itemsOwner =
                        ItemsControl.GetItemsOwner(this);
                    var itemContainerGenerator =
                        this.ItemContainerGenerator as ItemContainerGenerator;

                    // Without an owner or generator, the internal children are indexed directly.
                    if (null == itemsOwner || null == itemContainerGenerator) {
                        if (this.InternalChildren.Count > index) {
                            child = this.InternalChildren[index];
                        }
                    }
                    else {
                        if (null !=
                            itemContainerGenerator.ContainerFromIndex(
                                index)) {
                            child =
                                itemContainerGenerator.ContainerFromIndex(
                                    index) as UIElement;
                        }
                        else if (itemsOwner.Items.Count > index) {
                            child =
                                itemsOwner.Items[index] as UIElement;
                        }
                    }

                    if (null == child) {
                        Size elementSize = this.GetItemDispsizeFromItem(itemsOwner, i);

                        if (elementSize.Width > 0 && 
                            elementSize.Height > 0) {
                
                            return elementSize;
                        }
                    }
                    else {
                        // A valid measure is trusted before any hook.
                        if (child.IsMeasureValid) {
                            return child.DesiredSize;
                        }
                        
                        Size elementSize = this.GetItemDispsizeFromUIElement(child);

                        if (elementSize.Width > 0 && 
                            elementSize.Height > 0) {
                
                            return elementSize;
                        }
                        else if (child is FrameworkElement &&
                            !double.IsNaN(((FrameworkElement)child).Width) &&
                            !double.IsNaN(((FrameworkElement)child).Height)) {
                            // return items size, because they do not override DesiredSize property or OnRenderSize methode
                            // return last rendered size
                            var framework = (FrameworkElement)child;

                            // These are the explicitly set Width and Height values, not the
                            // rendered size.
                            return 
                                new Size(
                                    framework.Width,
                                    framework.Height);
                        }
                    }

                    // Layouts are cleared at the start of each measure, so this finds only items
                    // already placed in the current pass.
                    if (this.containerLayouts.ContainsKey(index)) {
                        return this.containerLayouts[index].Size;
                    }

                    return this.DefaultTileSize;
                };

            // call private method ContainerSizeForIndex
            Size result = containerSizeForIndexAction(index);

            // check ItemWidth and ItemHeight properties
            if (!double.IsNaN(this.ItemWidth)) {
                // assign ItemWidth to current result
                result.Width = this.ItemWidth;
            }
            if (!double.IsNaN(this.ItemHeight)) {
                // assign ItemHeight to current result
                result.Height = this.ItemHeight;
            }

            // assign and return result
            return (this.DefaultTileSize = result);
        }

        /// <summary>
        /// Clean up items, which are not needed anymore.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">Information about the cleanup operation.</param>
        protected override void OnItemsChanged( object sender, ItemsChangedEventArgs args) {
            switch (args.Action) {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Removes the realized containers at both the old and new positions, so the
                    // next measure regenerates them.
                    if (0 <= args.OldPosition.Index) {
                        this.RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    }

                    if (0 <= args.Position.Index) {
                        this.RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    }

                    break;
                // Added items and resets are laid out by the next measure.
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Reset:
                // Do nothing
                // Panel Handle this task by itself
                default:
                    break;
            }
        }

        #region IScrollInfo Members

        /// <summary>
        /// Gets the vertical extent of the whole scrollable area.
        /// </summary>
        public double ExtentHeight {
            get {
                return this.extent.Height;
            }
        }

        /// <summary>
        /// Gets the horizontal extent of the whole scrollable area.
        /// </summary>
        public double ExtentWidth {
            get {
                return this.extent.Width;
            }
        }

        /// <summary>
        /// Gets the visible height of the visible scroll area.
        /// </summary>
        public double ViewportHeight {
            get {
                return this.viewport.Height;
            }
        }

        /// <summary>
        /// Gets the visible width of the visible scroll area.
        /// </summary>
        public double ViewportWidth {
            get {
                return this.viewport.Width;
            }
        }

        /// <summary>
        /// Gets the horizontal offset of the scrolled content.
        /// </summary>
        public double HorizontalOffset {
            get {
                return this.offset.X;
            }
        }

        /// <summary>
        /// Gets the vertical offset of the scrolled content.
        /// </summary>
        public double VerticalOffset {
            get {
                return this.offset.Y;
            }
        }

        /// <summary>
        /// Gets or sets a ScrollViewer element that controls scrolling behavior.
        /// </summary>
        public ScrollViewer ScrollOwner {
            get {
                return this.owner;
            }
            set {
                this.owner = value;
            }
        }

        /// <summary>
        ///  Gets or sets a value that indicates whether scrolling on the horizontal axis is possible.
        /// </summary>
        public bool CanHorizontallyScroll {
            get {
                return this.canHorizontallyScroll;
            }
            set {
                this.canHorizontallyScroll = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether scrolling on the vertical axis is possible.
        /// </summary>
        public bool CanVerticallyScroll {
            get {
                return this.canVerticallyScroll;
            }
            set {
                this.canVerticallyScroll = value;
            }
        }

        /// <summary>
        /// Scrolls up within content by one logical unit.
        /// </summary>
        public void LineUp() {
            // One line moves by the system scroll bar size.
            this.SetVerticalOffset(this.VerticalOffset - SystemParameters.ScrollHeight);
        }

        /// <summary>
        /// Scrolls down within content by one logical unit.
        /// </summary>
        public void LineDown() {
            this.SetVerticalOffset(this.VerticalOffset + SystemParameters.ScrollHeight);
        }

        /// <summary>
        /// Scrolls left within content by one logical unit.
        /// </summary>
        public void LineLeft() {
            this.SetHorizontalOffset(this.HorizontalOffset - SystemParameters.ScrollWidth);
        }

        /// <summary>
        /// Scrolls right within content by one logical unit.
        /// </summary>
        public void LineRight() {
            this.SetHorizontalOffset(this.HorizontalOffset + SystemParameters.ScrollWidth);
        }

        /// <summary>
        /// Scrolls up within content by one page.
        /// </summary>
        public void PageUp() {
            // One page moves by the viewport size.
            this.SetVerticalOffset(this.VerticalOffset - this.viewport.Height);
        }

        /// <summary>
        /// Scrolls down within content by one page.
        /// </summary>
        public void PageDown() {
            this.SetVerticalOffset(this.VerticalOffset + this.viewport.Height);
        }

        /// <summary>
        /// Scrolls left within content by one page.
        /// </summary>
        public void PageLeft() {
            this.SetHorizontalOffset(this.HorizontalOffset - this.viewport.Width);
        }

        /// <summary>
        /// Scrolls right within content by one page.
        /// </summary>
        public void PageRight() {
            this.SetHorizontalOffset(this.HorizontalOffset + this.viewport.Width);
        }

        /// <summary>
        /// Scrolls up within content after a user clicks the wheel button on a mouse.
        /// </summary>
        public void MouseWheelUp() {
            // Moves one line per configured wheel line.
            this.SetVerticalOffset(this.VerticalOffset - SystemParameters.ScrollHeight * SystemParameters.WheelScrollLines);
        }

        /// <summary>
        /// Scrolls down within content after a user rotates the wheel button on a mouse.
        /// </summary>
        public void MouseWheelDown() {
            this.SetVerticalOffset(this.VerticalOffset + SystemParameters.ScrollHeight * SystemParameters.WheelScrollLines);
        }

        /// <summary>
        /// Scrolls left within content after a user rotates the wheel button on a mouse.
        /// </summary>
        public void MouseWheelLeft() {
            this.SetHorizontalOffset(this.HorizontalOffset - SystemParameters.ScrollWidth * SystemParameters.WheelScrollLines);
        }

        /// <summary>
        /// Scrolls right within content after a user rotates the wheel button on a mouse.
        /// </summary>
        public void MouseWheelRight() {
            this.SetHorizontalOffset(this.HorizontalOffset + SystemParameters.ScrollWidth * SystemParameters.WheelScrollLines);
        }

        /// <summary>
        /// Forces content to scroll until the coordinate space of a Visual object is visible.
        /// </summary>
        /// <param name="visual">A Visual that becomes visible.</param>
        /// <param name="rectangle">A bounding rectangle that identifies the coordinate space to make visible.</param>
        /// <returns>A Rect that is visible.</returns>
        public Rect MakeVisible(
            Visual visual, Rect rectangle) {
            // Maps a child position to an item index through the generator, so the index matches
            // the layout keys.
            int index =
                this.InternalChildren.IndexOf(visual as UIElement);

            IItemContainerGenerator generator = this.ItemContainerGenerator;
            if (null != generator) {
                GeneratorPosition position =
                    new GeneratorPosition(
                        index,
                        0);

                index = generator.IndexFromGeneratorPosition(position);
            }

            // Returns empty when the visual is not a child or has no layout.
            if (0 > index) {
                return Rect.Empty;
            }

            if (false == this.containerLayouts.ContainsKey(index)) {
                return Rect.Empty;
            }

            Rect layout = this.containerLayouts[index];

            // The view first scrolls just far enough to show the far edge. The near-edge check
            // after it wins, so an item larger than the viewport is aligned to its start.
            if (this.HorizontalOffset + this.ViewportWidth <
                layout.X +
                layout.Width) {
                this.SetHorizontalOffset(
                    layout.X +
                    layout.Width -
                    this.ViewportWidth);
            }
            if (layout.X < this.HorizontalOffset) {
                this.SetHorizontalOffset(layout.X);
            }

            if (this.VerticalOffset + this.ViewportHeight <
                layout.Y +
                layout.Height) {
                this.SetVerticalOffset(
                    layout.Y +
                    layout.Height -
                    this.ViewportHeight);
            }
            if (layout.Y < this.VerticalOffset) {
                this.SetVerticalOffset(layout.Y);
            }

            // The returned rectangle is clipped to the viewport size.
            layout.Width =
                Math.Min(
                    this.ViewportWidth,
                    layout.Width);
            layout.Height =
                Math.Min(
                    this.ViewportHeight,
                    layout.Height);
            
            return layout;
        }

        /// <summary>
        /// Sets the amount of horizontal offset.
        /// </summary>
        /// <param name="offset">The degree to which content is horizontally offset from the containing viewport.</param>
        public void SetHorizontalOffset(double offset) {
            // Example: with an extent of 1000 and a viewport of 300, an offset of 800 is clamped
            // to 700. When the viewport is at least as large as the extent, the offset is always
            // 0.
            if (offset < 0 ||
                this.ViewportWidth >= this.ExtentWidth) {
                offset = 0;
            }
            else if (offset + this.ViewportWidth >= this.ExtentWidth) {
                offset = this.ExtentWidth - this.ViewportWidth;
            }

            this.offset.X = offset;

            if (null != this.ScrollOwner) {
                this.ScrollOwner.InvalidateScrollInfo();
            }

             // The realized set depends on the offset, so a new measure is needed.
             this.InvalidateMeasure();
        }

        /// <summary>
        /// Sets the amount of vertical offset.
        /// </summary>
        /// <param name="offset">The degree to which content is vertically offset from the containing viewport.</param>
        public void SetVerticalOffset(double offset) {
            // Clamped the same way as the horizontal offset.
            if (offset < 0 ||
                this.ViewportHeight >= this.ExtentHeight) {
                offset = 0;
            }
            else if (offset + this.ViewportHeight >= this.ExtentHeight) {
                offset = this.ExtentHeight - this.ViewportHeight;
            }

            this.offset.Y = offset;

            if (null != this.ScrollOwner) {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            this.InvalidateMeasure();
        }
        #endregion

        /// <summary>
        /// Enumerator for children indexes and containers.
        /// </summary>
        protected sealed partial class ContainerRealizer : IDisposable
        {
            VirtualizingWrapPanel owner;
            IItemContainerGenerator generator;
            IDisposable generatorInstance;
            int forwardIndex;
            int forwardContainerIndex;
            int backwardContainerIndex;

            /// <summary>
            /// Initializes a new instance of the ContainerRealizer class.
            /// </summary>
            /// <param name="owner">Owning panel.</param>
            public ContainerRealizer(VirtualizingWrapPanel owner)
            {
                // initialize members
                this.owner = owner;

                // get count of the internal children
                var count = owner.InternalChildren.Count;

                // The generator is held for realizing and cleaning up containers during one
                // measure pass.
                this.generator = owner.ItemContainerGenerator;
            }

            /// <summary>
            /// Finalizes an instance of the ContainerRealizer class.
            /// </summary>
            ~ContainerRealizer()
            {
                // call dispose
                this.Dispose();
            }

            /// <summary>
            /// Dispose current enumerator.
            /// </summary>
            public void Dispose()
            {
                // Disposal happens only when a generator session was opened.
                if (null != this.generatorInstance)
                {
                    this.generatorInstance.Dispose();
                }
            }
        }
    }
}
