/*
 * Shows pages as a vertical strip scrolled one page at a time, reusing the slide machinery of
 * SlideSpreadPageViewModel with fixed margins, a non-reversed order and a trace-zoom binding
 * manager. OffsetY places the page inside the viewport: 0 shows its top, PageInfo.Height -
 * ScaledHeight its bottom. The page-up and page-down commands first scroll to the relevant edge
 * and only change page once the offset is within a small threshold of it. GetImage picks a comic,
 * fixed-text or generic renderer by the layout interfaces the engine exposes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models.BindingManager;
using GarbeLia.Core.Viewer.Models.Page;
namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    class ScrollSinglePageViewModel : SlideSpreadPageViewModel
    {
        /// <summary>
        /// Offset tolerance in pixels for treating the page as already at its top or bottom edge.
        /// </summary>
        private const double UpDownThreshold = 5;

        private ICommand _pageUpCommand;
        private ICommand _pageDownCommand;

        public ScrollSinglePageViewModel(IEngine engine, IPageInfo pageInfo) : base(engine, pageInfo)
        {
        }

        /// <summary>
        /// Every layout uses the trace-zoom binder here, instead of the base class's choice between
        /// spread and single binders.
        /// </summary>
        protected override IBindingManager GetBindingManager()
        {
            return BindingManagerFactory.CreateTraceZoom(Engine.PageDirection);
        }

        /// <summary>
        /// Follows the viewport width directly and, unlike the base class, is never rounded to an
        /// even number.
        /// </summary>
        public override double ScaledWidth
        {
            get { return PageInfo.Width * PageInfo.Magnification; }
        }

        public override double ScaledHeight
        {
            get { return ImageHeight * PageInfo.Magnification; }
        }

        /// <summary>
        /// Fixed margins replace the base class's cached, shadow-dependent ones; the vertical gap
        /// separates stacked pages.
        /// </summary>
        public override double MarginX
        {
            get { return 0; }
        }

        public override double MarginY
        {
            get { return 30; }
        }

        /// <summary>
        /// Keeps the original page aspect ratio at the viewport width and is 0 with no pages.
        /// Example: width 800 and a 1000 x 1500 original give 1200, so ScaledHeight at
        /// magnification 1.5 is 1800.
        /// </summary>
        public double ImageHeight
        {
            get
            {
                if (PageInfo.TotalPages <= 0)
                    return 0;

                return (double)PageInfo.Width / Engine.OriginalPageWidth * Engine.OriginalPageHeight;
            }
        }

        /// <summary>
        /// Does not chain to the base handler: it refreshes the page effect, selection and
        /// annotations itself, then positions the new page by the direction of travel.
        /// </summary>
        protected override void OnCurrentIndexChanged(object sender, CurrentIndexChangedEventArgs args)
        {
            RaisePropertyChanged(() => PageEffect);
            if (Engine == null)
            {
                return;
            }

            ClearSelection();
            PageAnnotations = new ObservableCollection<PageAnnotationViewModel>(GetCurrentAnnotation());

            // Annotations are rebuilt even without a current index; only positioning needs one,
            // and IsPagMoved reads CurrentIndex.
            if (PageInfo.CurrentIndex == null)
            {
                return;
            }

            // Animation is off when there is no old index or the index is unchanged, so first
            // display and same-page refreshes jump.
            using (SlideLock.WaitSlide(this, !IsPagMoved(args)))
            {
                // Moving forward, or with no previous page, shows the top of the new page; moving
                // back shows its bottom. Equal indices leave both offsets untouched.
                if (args.OldIndex == null || PageInfo.CurrentIndex.CompareTo(args.OldIndex) > 0)
                {
                    OffsetX = 0;
                    OffsetY = 0;
                } 
                else if (PageInfo.CurrentIndex.CompareTo(args.OldIndex) < 0)
                {
                    OffsetX = 0;
                    // Example: viewport height 900 and ScaledHeight 1800 give -900, aligning the
                    // page bottom with the viewport bottom.
                    OffsetY = PageInfo.Height - ScaledHeight;
                }

                RaisePropertyChanged(() => SlidePosition);
                RaisePropertyChanged(() => DisplayedIndex);
            }
            
        }

        public override Orientation SlideOrientation
        {
            get { return System.Windows.Controls.Orientation.Vertical; }
        }

        /// <summary>
        /// Each page occupies ScaledHeight + 2 * MarginY, and the extra -MarginY skips the first
        /// gap. Example: Position 2, ScaledHeight 1800 gives -(2 * 1860) - 30 = -3750.
        /// </summary>
        public override double SlidePosition
        {
            get
            {
                PageImageViewModel page;
                if (PageInfo.CurrentIndex != null && PagesMap.TryGetValue(PageInfo.CurrentIndex.PageIndex, out page))
                {
                    return 0 - page.Position * (ScaledHeight + (MarginY * 2)) - (MarginY);
                }
                return 0;
            }
        } 
        
        /// <summary>
        /// Order is never flipped, so a right-to-left book still stacks top to bottom and
        /// DisplayedIndex equals the slide position.
        /// </summary>
        protected override bool IsPagesMapReversed
        {
            get { return false; }
        }

        /// <summary>
        /// Also runs from the base constructor. A positive OffsetY snaps back to the top; any other
        /// offset snaps to bottom alignment.
        /// </summary>
        protected override void ResetOffset()
        {
            using (SlideLock.WaitSlide(this))
            {
                if (OffsetY > 0)
                {
                    OffsetY = 0;
                }
                else
                {
                    OffsetY = PageInfo.Height - ScaledHeight;
                }
                RaisePropertyChanged(() => SlidePosition);
            }
        }

        public ICommand PageUpCommand
        {
            get
            {
                return _pageUpCommand ?? (_pageUpCommand = new DelegateCommand(() =>
                {
                    PageUp();
                }, () => CanPageUp()));
            }
        }

        public ICommand PageDownCommand
        {
            get
            {
                return _pageDownCommand ?? (_pageDownCommand = new DelegateCommand(() =>
                {
                    PageDown();
                }, () => CanPageDown()));
            }
        }

        /// <summary>
        /// Within 5 pixels of the top the page turns back; otherwise it first scrolls to the top.
        /// Example: OffsetY -3 goes to the previous page, -400 jumps to 0.
        /// </summary>
        private void PageUp()
        {
            if (OffsetY > -UpDownThreshold)
            {
                GoToPrevPage();
            }
            else
            {
                using (SlideLock.WaitSlide(this))
                {
                    OffsetY = 0;
                }
            }
            return;
        }

        private bool CanPageUp()
        {
            // Away from the top the command can still scroll, so it is enabled; at the top it
            // needs a previous page.
            return OffsetY > -UpDownThreshold ? HasPrevPage() : true;
        }

        /// <summary>
        /// An offset below the bottom edge plus 5 means the bottom is shown, so the page advances.
        /// Example: bottom -900, OffsetY -898 turns the page, OffsetY 0 jumps to -900.
        /// </summary>
        private void PageDown()
        {
            if (OffsetY < (PageInfo.Height - ScaledHeight + UpDownThreshold))
            {
                GoToNextPage();
            }
            else
            {
                using (SlideLock.WaitSlide(this))
                {
                    OffsetY = PageInfo.Height - ScaledHeight;
                }
            }
            return;
        }

        private bool CanPageDown()
        {
            // Mirrors CanPageUp for the bottom edge and the next page.
            return OffsetY < (PageInfo.Height - ScaledHeight + UpDownThreshold) ? HasNextPage () : true;
        }

        protected override ImageSource GetImage(IPageIndex index, IPageElements elements, out Rect imageRect)
        {
            imageRect = new Rect(0, 0, 0, 0);
            if (Engine == null || BindingManager == null || index == null)
                return null;

            IComicLayout comicLayout = null;
            IFixedTextLayout fixedLayout = null;

            // A polymorphic engine yields one layout by its current mode; any other engine is
            // probed for both, and the comic path wins if both exist.
            var polymorphicLayout = Engine as IPolymorphicLayout;
            if (polymorphicLayout != null)
            {
                if (polymorphicLayout.Layout == LayoutMode.Comic)
                    comicLayout = Engine as IComicLayout;
                else if (polymorphicLayout.Layout == LayoutMode.FixedText)
                    fixedLayout = Engine as IFixedTextLayout;

            }
            else
            {
                comicLayout = Engine as IComicLayout;
                fixedLayout = Engine as IFixedTextLayout;
            }

            if (comicLayout != null)
            {
                System.Windows.Size containSize;
                // The comic image is fetched at the magnification, fitted into the scaled box and
                // resized to that rectangle's whole-pixel size; imageRect stays empty here.
                var bitmap = comicLayout.GetImage(index, PageInfo.Magnification, out containSize);

                var imgRect = SinglePageBindingManager.GetImageRect(
                    containSize.Width,
                    containSize.Height,
                    ScaledWidth,
                    ScaledHeight);
                return SpreadPageBindingManager.ResizeImageFromSource((BitmapSource)bitmap, (int)imgRect.Width, (int)imgRect.Height);
            }
            else if (fixedLayout != null)
            {
                // Fixed-text pages fill the scaled box and get an empty NullPageElements set
                // instead of the passed elements.
                imageRect.Width = ScaledWidth;
                imageRect.Height = ScaledHeight;
                return fixedLayout.GetImage(index, ScaledWidth, ScaledHeight, new NullPageElements());
            }
            else
            {
                // The size already includes magnification, so the scale is 1.0; the title is drawn
                // only with EnableNombre, and no elements are passed.
                return BindingManager.Render(Engine, index, ScaledWidth, ScaledHeight, 1.0, PageInfo.EnableNombre ? PageInfo.Title : null, null, out imageRect);
            }
        }
    }
}
