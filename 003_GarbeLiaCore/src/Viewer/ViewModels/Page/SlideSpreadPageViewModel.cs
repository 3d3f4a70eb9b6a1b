/*
 * Lays the book out as a strip of slides, one PageImageViewModel per spread or single page, and
 * moves the strip so the slide holding PageInfo.CurrentIndex is in view. Slides are built lazily:
 * the first read of PagesMap runs InitPages, which groups page numbers into slides through the
 * binding manager; GetPage extends the strip with GrowPages when asked for an unmapped page, and
 * UpdatePages rebuilds it. Each slide reads its image from the parent's resource cache by its
 * Position and drops that cached entry when the cache reports an update. SlideLock scopes toggle
 * IsSlideLocked and UseSlideAnimation around offset and index changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Viewer.Models.BindingManager;
using GarbeLia.Core.Viewer.Models.Page;
namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    class SlideSpreadPageViewModel : DraggablePageViewModel
    {
        /// <summary>
        /// Scoped switch for the sliding state, meant for using blocks: creating one sets
        /// IsSlideLocked and/or clears UseSlideAnimation, and Dispose writes false and true back.
        /// Those are fixed values, not the earlier ones, so disposing an inner lock resets the
        /// flags while an outer scope is still open.
        /// </summary>
        protected class SlideLock : IDisposable
        {
            private SlideSpreadPageViewModel _parent;
            private bool _waitSlide;
            private bool _animationOff;

            private SlideLock(SlideSpreadPageViewModel parent, bool waitSlide, bool animationOff)
            {
                _parent = parent;
                _waitSlide = waitSlide;
                _animationOff = animationOff;
                if (_animationOff)
                {
                    _parent.UseSlideAnimation = false;
                }
                if (_waitSlide)
                {
                    _parent.IsSlideLocked = true;
                }
            }

            public void Dispose()
            {
                if (_waitSlide)
                {
                    _parent.IsSlideLocked = false;
                }
                if (_animationOff)
                {
                    _parent.UseSlideAnimation = true;
                }
            }

            public static SlideLock WaitSlide(SlideSpreadPageViewModel parent)
            {
                return new SlideLock(parent, true, false);
            }

            /// <summary>
            /// OnCurrentIndexChanged passes !IsPagMoved here, so first display and unchanged
            /// indices jump without animation.
            /// </summary>
            public static SlideLock WaitSlide(SlideSpreadPageViewModel parent, bool animationOff)
            {
                return new SlideLock(parent, true, animationOff);
            }

            /// <summary>
            /// Turns animation off without locking the slide; UpdatePages uses it while rebuilding
            /// the strip.
            /// </summary>
            public static SlideLock AnimationOff(SlideSpreadPageViewModel parent)
            {
                return new SlideLock(parent, false, true);
            }
        }

        /// <summary>
        /// Shadow gap width: the margin when shadows are on, and the cap on each side of
        /// ShadowThickness.
        /// </summary>
        private const double MARGIN = 30;
        /// <summary>
        /// Lazily computed margins and shadow flag; nothing in this class resets them, so each
        /// keeps its first value for the view model's lifetime.
        /// </summary>
        private double? _marginX = null;
        protected double? _marginY = null;
        private bool? _useShadow = null;

        private bool _useSlideAnimation = true;
        private bool _isSlideLocked = false;
        private ICommand _resetOffsetCommand;

        /// <summary>
        /// Slides in display order: reading order, or reversed when IsPagesMapReversed is true.
        /// </summary>
        protected ObservableCollection<PageImageViewModel> _pages = new ObservableCollection<PageImageViewModel>();
        /// <summary>
        /// Maps every page number to its slide; the pages of one spread share a single
        /// PageImageViewModel.
        /// </summary>
        protected ConcurrentDictionary<int, PageImageViewModel> _pagesMap;
        /// <summary>
        /// One slide of the strip; its Position is its index in reading order and also its key in
        /// the parent's resource cache.
        /// </summary>
        public class PageImageViewModel : ViewModelBase
        {
            private static readonly Rect _defImageRect = new Rect(0, 0, 0, 0);
            private SlideSpreadPageViewModel _parent;
            private PageResourceUpdatedEventListener _listener;
            private PageAllocate _pageAllocate;
            private PageResource _res;

            public PageImageViewModel(SlideSpreadPageViewModel parent, PageAllocate pageAllocate)
            {
                _parent = parent;
                PageAllocate = pageAllocate;
                
                // Drops the cached resource and re-raises the image properties when the update is
                // untyped, names this Position, or is a clear while a resource exists; that last
                // check goes through the lazy Res getter and may itself fetch from the cache.
                _listener = new PageResourceUpdatedEventListener((sender, e) =>
                {
                    PageResourceUpdatedEventArgs updatedE = e as PageResourceUpdatedEventArgs;
                    if (updatedE == null ||
                        updatedE.Positions.Contains(Position) ||
                        (updatedE.IsCleared && Res != null))
                    {
                        ClearRes();
                        RaisePropertyChanged(() => Page);
                        RaisePropertyChanged(() => ImageRect);
                        RaisePropertyChanged(() => ShadowThickness);
                        RaisePropertyChanged(() => PageEffect);
                    }
                    return true;
                });
                PageResourceUpdatedEventManager.AddListener(_parent.ResCache, _listener);
            }

            public int Position { get; set; }

            public PageAllocate PageAllocate
            {
                get { return _pageAllocate; }
                set
                {
                    _pageAllocate = value;
                    RaisePropertyChanged(() => PageAllocate);
                    RaisePropertyChanged(() => PageEffect);
                    RaisePropertyChanged(() => HasLeftPage);
                    RaisePropertyChanged(() => HasRightPage);
                    RaisePropertyChanged(() => HasCenterPage);
                }
            }

            /// <summary>
            /// Fetched on first read; a null result is not stored, so later reads ask the cache
            /// again.
            /// </summary>
            private PageResource Res
            {
                get
                {
                    return _res ?? (_res = _parent.ResCache.Get(Position));
                }
            }

            public void ClearRes()
            {
                _res = null;
            }

            public ImageSource Page
            {
                get
                {
                    if (Res == null)
                        return null;
                    return Res.PageImage;
                }
            }

            public double Width
            {
                get { return _parent.ScaledWidth; }
            }

            public double Height
            {
                get { return _parent.ScaledHeight; }
            }

            public Thickness Margin
            {
                get
                {
                    return new Thickness(
                        _parent.MarginX,
                        _parent.MarginY,
                        _parent.MarginX,
                        _parent.MarginY);
                }
            }

            public Thickness ShadowThickness
            {
                get
                {
                    double tx;
                    double vx;
                    // Shadow widths follow the real image insets only in MacCompatible mode with
                    // shadows on and a non-empty rect, each side capped at MARGIN. Example: width
                    // 1200, image from 10 to 1190 gives 10 per side; from 50 to 1150 gives 30.
                    // Otherwise both sides equal MarginX.
                    if (_parent.PageInfo.MacCompatible && _parent.UseShadow && Res != null)
                    {
                        if (!Res.ImageRect.IsEmpty)
                        {
                            tx = Math.Min(Res.ImageRect.Left, MARGIN);
                            vx = Math.Min(Width - Res.ImageRect.Right, MARGIN);
                        }
                        else
                        {
                            tx = vx = _parent.MarginX;
                        }
                    }
                    else
                    {
                        tx = vx = _parent.MarginX;
                    }
                    return new Thickness(tx, _parent.MarginY, vx, _parent.MarginY);
                }
            }

            public Rect ImageRect
            {
                get
                {
                    if (Res == null || Res.ImageRect.IsEmpty)
                        return _defImageRect;
                    Rect rect = Res.ImageRect;
                    // Shift is Margin.Left - ShadowThickness.Left: 0 outside the Mac path, where
                    // both equal MarginX; in MacCompatible mode MarginX is 0, so a left of 50 with
                    // shadow 30 becomes 20.
                    rect.Offset(Margin.Left - ShadowThickness.Left, 0);
                    return rect;
                }
            }

            public PageEffect PageEffect
            {
                get
                {
                    // Page-turn effects apply only to Spread slides; any other allocation shows
                    // none.
                    if (IsSinglePage)
                    {
                        return PageEffect.None;
                    }
                    return _parent.PageInfo.PageEffect;
                }
            }

            /// <summary>
            /// Called from the parent's OnPageEffectChanged so bindings re-read the effect.
            /// </summary>
            public void RaisePageEffectChanged()
            {
                RaisePropertyChanged(() => PageEffect);
            }

            private bool IsSinglePage
            {
                get
                {
                    return PageAllocate != PageAllocate.Spread;
                }
            }

            public bool HasLeftPage
            {
                get
                {
                    return HasPage(PageAllocate.Left);
                }
            }

            public bool HasRightPage
            {
                get
                {
                    return HasPage(PageAllocate.Right);
                }
            }

            public bool HasCenterPage
            {
                get
                {
                    return HasPage(PageAllocate.Center);
                }
            }

            /// <summary>
            /// Allocation is tested as bit flags, so a slide reports every side whose bit is set.
            /// </summary>
            private bool HasPage(PageAllocate pageAllocate)
            {
                return (PageAllocate & pageAllocate) != 0;
            }
        }

        /// <summary>
        /// ResetOffset is virtual, so a derived override runs here before the derived constructor
        /// body.
        /// </summary>
        public SlideSpreadPageViewModel(IEngine engine, IPageInfo pageInfo)
            : base(engine, pageInfo)
        {
            ResetOffset();
        }

        protected override IBindingManager GetBindingManager()
        {
            // Spread binding whenever the engine can show spreads, passing page direction and the
            // cover-page flag; single-page binding otherwise.
            return Engine.CanShowSpread ?
                BindingManagerFactory.CreateSpreadPage(Engine.PageDirection, Engine.HasCoverPage) :
                BindingManagerFactory.CreateSinglePage(Engine.PageDirection);
        }

        public override double ScaledWidth
        {
            get
            {
                // With IgnorePageBreak the scaled width is floored to an even whole number, e.g.
                // 1501.4 becomes 1500.
                var scaledWidth = ImageWidth * PageInfo.Magnification;
                return PageInfo.IgnorePageBreak ? ToEven(scaledWidth) : scaledWidth;
            }
        }

        private double ImageWidth
        {
            get
            {
                var imageWidth = PageInfo.Width;

                //見開き表示を強制した場合のみ、スプレット画像として扱い予測画像サイズを算出して比較。
                if (PageInfo.IgnorePageBreak && PageInfo.TotalPages > 0)
                {
                    // w2 is two original pages side by side at the viewport height. Example:
                    // Height 1000, original 600 x 800 gives w1 1.25 and w2 1500; width 1920
                    // narrows to 1500, width 1400 stays.
                    var w1 = (double)PageInfo.Height / Engine.OriginalPageHeight;
                    var w2 = Engine.OriginalPageWidth * w1 * 2.0;

                    if (PageInfo.Width >= w2)
                        imageWidth = w2;
                }
                return PageInfo.IgnorePageBreak ? ToEven(imageWidth) : imageWidth;
            }
        }

        /// <summary>
        /// Floors, then removes one more unit if odd: 1001.7 gives 1000, 1000.3 gives 1000.
        /// </summary>
        private double ToEven(double val)
        {
            var f = Math.Floor(val);
            return f - f % 2;
        }

        public override double MarginX
        {
            get
            {
                // MacCompatible always returns 0 and bypasses the cache; otherwise MARGIN with
                // shadows, else 0.
                if (PageInfo.MacCompatible)
                {
                    return 0; 
                }
                if (!_marginX.HasValue)
                {
                    if (UseShadow)
                    {
                        _marginX = MARGIN;
                    }
                    else
                    {
                        _marginX = 0;
                    }
                }
                return _marginX.Value;
            }
        }

        public override double MarginY
        {
            get
            {
                // Unlike MarginX, this follows UseShadow in MacCompatible mode too.
                if (!_marginY.HasValue)
                {
                    if (UseShadow)
                    {
                        _marginY = MARGIN;
                    }
                    else
                    {
                        _marginY = 0;
                    }
                }
                return _marginY.Value;
            }
        }

        /// <summary>
        /// Off whenever page breaks are ignored; otherwise on only with a comic layout, either a
        /// polymorphic engine in Comic mode or a plain engine implementing IComicLayout.
        /// </summary>
        private bool UseShadow
        {
            get
            {
                if (!_useShadow.HasValue)
                {
                    if (PageInfo.IgnorePageBreak)
                    {
                        _useShadow = false;
                    }
                    else
                    {
                        IComicLayout layout = null;
                        IPolymorphicLayout polymorphicLayout = Engine as IPolymorphicLayout;

                        if (polymorphicLayout == null)
                        {
                            layout = Engine as IComicLayout;
                        }
                        else if (polymorphicLayout.Layout == LayoutMode.Comic)
                        {
                            layout = Engine as IComicLayout;
                        }

                        if (layout != null)
                        {
                            _useShadow = true;
                        }
                        else
                        {
                            _useShadow = false;
                        }
                    }
                }
                return _useShadow.Value;
            }
        }

        public virtual System.Windows.Controls.Orientation SlideOrientation
        {
            get { return System.Windows.Controls.Orientation.Horizontal; }
        }

        /// <summary>
        /// Turns the slide's reading-order Position into its index in Pages, flipped for a reversed
        /// strip, then offsets by whole slides. Example: 5 slides reversed, Position 1 gives index
        /// 3; ScaledWidth 1500, MarginX 30 gives -(3 * 1560) - 30 = -4710. The map is read
        /// directly, so an unmapped page gives 0 without growing the strip.
        /// </summary>
        public virtual double SlidePosition
        {
            get
            {
                PageImageViewModel page;
                if (PageInfo.CurrentIndex != null && PagesMap.TryGetValue(PageInfo.CurrentIndex.PageIndex, out page))
                {
                    int index = page.Position;
                    if (IsPagesMapReversed)
                    {
                        index = Pages.Count - 1 - index;
                    }
                    return 0 - (index * (ScaledWidth + (MarginX * 2))) - (MarginX);
                }
                return 0;
            }
        }

        public bool IsSlideLocked
        {
            get { return _isSlideLocked; }
            set
            {
                _isSlideLocked = value;
                RaisePropertyChanged(() => IsSlideLocked);
            }
        }

        public bool UseSlideAnimation
        {
            get { return _useSlideAnimation; }
            set
            {
                _useSlideAnimation = value;
                RaisePropertyChanged(() => UseSlideAnimation);
            }
        }

        /// <summary>
        /// Created on first read; the command has no can-execute condition.
        /// </summary>
        public ICommand ResetOffsetCommand
        {
            get
            {
                return _resetOffsetCommand ?? (_resetOffsetCommand = new DelegateCommand(() =>
                {
                    ResetOffset();
                }));
            }
        }

        /// <summary>
        /// A positive OffsetX snaps to the left edge; otherwise the slide is right-aligned, e.g.
        /// viewport 1920 and slide 3000 give -1080. OffsetY = -MarginY hides the top margin.
        /// </summary>
        protected virtual void ResetOffset()
        {
            using (SlideLock.WaitSlide(this))
            {
                if (OffsetX > 0)
                {
                    OffsetX = 0;
                }
                else
                {
                    OffsetX = PageInfo.Width - ScaledWidth;
                }
                OffsetY = -MarginY;
                RaisePropertyChanged(() => SlidePosition);
            }
        }

        public int DisplayedIndex
        {
            get
            {
                // Index of the current slide within Pages, flipped for a reversed strip, where
                // Math.Max keeps the result at least 0. Example: 5 slides reversed, Position 1
                // gives 3.
                int index = GetCurrentPagePosition();

                if (IsPagesMapReversed)
                {
                    return Math.Max(Pages.Count - index - 1, 0);
                }
                return index;
            }
        }

        protected ConcurrentDictionary<int, PageImageViewModel> PagesMap
        {
            get
            {
                // First read builds the whole map through InitPages, which also replaces Pages.
                if (_pagesMap == null)
                {
                    InitPages();
                }
                return _pagesMap;
            }
        }

        protected virtual bool IsPagesMapReversed
        {
            // Right-to-left books put later slides first in Pages.
            get { return PageInfo.IsPageDirectionRightToLeft; }
        }

        public ObservableCollection<PageImageViewModel> Pages
        {
            get { return _pages; }
            set
            {
                _pages = value;
                RaisePropertyChanged(() => Pages);
                RaisePropertyChanged(() => DisplayedIndex);
            }
        }

        /// <summary>
        /// Walks page numbers 0 to TotalPages - 1, asking the binding manager which pages render
        /// with each; the whole group leaves the queue and maps to one shared slide, created only
        /// if some page in it is unmapped. Example: if page 1's group is {1, 2}, both share a slide
        /// and page 2 is never visited alone.
        /// </summary>
        protected void InitPages()
        {
            int position = 0;
            LinkedList<PageImageViewModel> pages = new LinkedList<PageImageViewModel>();
            Dictionary<int, PageImageViewModel> map = new Dictionary<int, PageImageViewModel>();
            List<int> remainPages = Enumerable.Range(0, PageInfo.TotalPages).ToList();
            while (remainPages.Count > 0)
            {
                int index = remainPages[0];
                remainPages.RemoveAt(0);
                PageImageViewModel vm = null;
                PageAllocate pageAllocate;
                var currentIndex = Engine.Pager.CreatePageIndex(index);
                var pages2Rendered = BindingManager.GetRenderingPages(Engine, currentIndex, out pageAllocate);
                foreach (int page in pages2Rendered)
                {
                    remainPages.Remove(page);
                    if (!map.ContainsKey(page))
                    {
                        if (vm == null)
                        {
                            vm = new PageImageViewModel(this, pageAllocate);
                        }
                        map.Add(page, vm);
                    }
                }
                if (vm != null)
                {
                    // Positions count in reading order even when the list is built front-first, so
                    // Position n sits at index Count - 1 - n.
                    vm.Position = position;
                    if (IsPagesMapReversed)
                    {
                        pages.AddFirst(vm);
                    }
                    else
                    {
                        pages.AddLast(vm);
                    }
                    position++;
                }
            }

            // Map and list are built locally and published together at the end; the Pages setter
            // raises Pages and DisplayedIndex.
            _pagesMap = new ConcurrentDictionary<int, PageImageViewModel>(map);
            Pages = new ObservableCollection<PageImageViewModel>(pages);
        }

        /// <summary>
        /// Rebuilds after the base update with animation off so the strip jumps to the new layout,
        /// then renders after the scope closes.
        /// </summary>
        public override void UpdatePages(bool isReflowCompleted)
        {
            base.UpdatePages(isReflowCompleted);

            using (SlideLock.AnimationOff(this))
            {
                InitPages();
                RaisePropertyChanged(() => SlidePosition);
            }
            Render();
        }

        /// <summary>
        /// Adds slides for page numbers above the largest mapped one, checking the live map so
        /// pages already covered by an earlier spread add no slide. Reads _pagesMap directly, so
        /// InitPages must have run; GetPage reaches it through PagesMap, which ensures that.
        /// </summary>
        protected void GrowPages()
        {
            // Position continues after the existing slides.
            int position = _pagesMap.Values.Select(p => p.Position).DefaultIfEmpty(-1).Max() + 1;
            // DefaultIfEmpty(-1) makes an empty map start at page 0 and position 0.
            int nextPage = _pagesMap.Keys.DefaultIfEmpty(-1).Max() + 1;
            for (int page = nextPage; page < PageInfo.TotalPages; page++)
            {
                PageImageViewModel vm = null;
                PageAllocate pageAllocate;
                var currentIndex = Engine.Pager.CreatePageIndex(page);
                var pages2Rendered = BindingManager.GetRenderingPages(Engine, currentIndex, out pageAllocate);
                foreach (int pageEnumeration in pages2Rendered)
                {
                    if (!_pagesMap.ContainsKey(pageEnumeration))
                    {
                        if (vm == null)
                        {
                            vm = new PageImageViewModel(this, pageAllocate);
                        }
                        _pagesMap.TryAdd(pageEnumeration, vm);
                    }
                }
                if (vm != null)
                {
                    vm.Position = position;
                    if (IsPagesMapReversed)
                    {
                        // As in InitPages, later slides go in front for a reversed strip.
                        Pages.Insert(0, vm);
                    }
                    else
                    {
                        Pages.Add(vm);
                    }
                    position++;
                }
            }
            // Re-raised because front insertion shifts every index of a reversed strip.
            RaisePropertyChanged(() => SlidePosition);
        }

        /// <summary>
        /// Slide Position in reading order, or -1 when unmatched; may grow the strip through
        /// GetPage.
        /// </summary>
        protected override int GetCurrentPagePosition()
        {
            PageImageViewModel page = GetCurrentPage();
            return page == null ? -1 : page.Position;
        }

        protected override int GetPagePosition(IPageIndex pageIndex)
        {
            PageImageViewModel page = GetPage(pageIndex);
            return page == null ? -1 : page.Position;
        }

        private PageImageViewModel GetCurrentPage()
        {
            return GetPage(PageInfo.CurrentIndex);
        }

        /// <summary>
        /// A missing page triggers one GrowPages pass before returning null, so pages TotalPages
        /// now covers but the strip does not can still be found.
        /// </summary>
        private PageImageViewModel GetPage(IPageIndex pageIndex)
        {
            if (pageIndex == null)
                return null;

            if (!PagesMap.ContainsKey(pageIndex.PageIndex))
            {
                GrowPages();
                if (!PagesMap.ContainsKey(pageIndex.PageIndex))
                    return null;
            }

            return PagesMap[pageIndex.PageIndex];
        }

        protected override ImageSource GetImage(IPageIndex index, IPageElements elements, out Rect imageRect)
        {
            // Renders at the unscaled ImageWidth and viewport height, leaving magnification to the
            // binding manager, with the page elements and, under EnableNombre, the title.
            return BindingManager.Render(Engine, index, ImageWidth, PageInfo.Height, PageInfo.Magnification, PageInfo.EnableNombre ? PageInfo.Title : null, elements, out imageRect);
        }

        /// <summary>
        /// Holds the lock across the base handler and both notifications, so SlidePosition is
        /// raised after the base has updated its state.
        /// </summary>
        protected override void OnCurrentIndexChanged(object sender, CurrentIndexChangedEventArgs args)
        {
            using (SlideLock.WaitSlide(this, !IsPagMoved(args)))
            {
                base.OnCurrentIndexChanged(sender, args);
                RaisePropertyChanged(() => SlidePosition);
                RaisePropertyChanged(() => DisplayedIndex);
            }
        }

        /// <summary>
        /// False with no previous index, otherwise true for any change; expects CurrentIndex to be
        /// set whenever OldIndex is.
        /// </summary>
        protected bool IsPagMoved(CurrentIndexChangedEventArgs args)
        {
            if (args.OldIndex == null)
                return false;

            return PageInfo.CurrentIndex.CompareTo(args.OldIndex) != 0;
        }

        protected override void OnPageEffectChanged(object sender, EventArgs args)
        {
            base.OnPageEffectChanged(sender, args);
            // A null Pages is treated as empty; each slide re-raises its own PageEffect.
            foreach (PageImageViewModel pageImage in this.Pages ?? Enumerable.Empty<PageImageViewModel>())
            {
                pageImage.RaisePageEffectChanged();
            }
        }

        /// <summary>
        /// Refreshes PageElements from the current slide's cached resource when the update is
        /// untyped, a clear, or names that slide; a missing cache entry leaves them unchanged.
        /// </summary>
        protected override bool OnPageResourceUpdated(object sender, EventArgs e)
        {
            PageResourceUpdatedEventArgs updatedE = e as PageResourceUpdatedEventArgs;
            int page = GetCurrentPagePosition();
            if (updatedE == null ||
                updatedE.IsCleared ||
                updatedE.Positions.Contains(page))
            {
                PageResource res = ResCache.Get(page);
                if (res != null)
                {
                    PageElements = res.PageElements;
                }
            }

            return true;
        }
    }
}
