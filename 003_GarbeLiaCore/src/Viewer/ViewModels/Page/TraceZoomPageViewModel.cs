/*
 * Shows a page as a single image and steps through the anchor areas that the engine reports for
 * it. Construction requires an ITraceZoomable engine, renders the page, and loads the anchors for
 * the current position. Each later position change reloads the anchors and starts at the first
 * one. The next and previous commands walk the anchor list and cross to the neighbouring page at
 * either end, and every anchor load refreshes both commands' enabled state. When no anchor
 * applies, an area covering the whole page is used.
 */
using System;
using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models.BindingManager;
using GarbeLia.Core.Viewer.Properties;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GarbeLia.Core.Viewer.ViewModels.Page;

namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    internal class TraceZoomPageViewModel : PageViewModel
    {
        /// <summary>
        /// Anchors for the current page as returned by ITraceZoomable.GetAnchor. The list is null
        /// until the first load.
        /// </summary>
        private List<Anchor> _anchors           = null;
        /// <summary>
        /// Position within _anchors. It can point past an empty list, and LoadAnchor treats that
        /// case as the full page.
        /// </summary>
        private int _anchorIndex                = 0;
        private ImageSource _page               = null;
        private DelegateCommand _anchorNextCommand = null;
        private DelegateCommand _anchorPrevCommand = null;

        public TraceZoomPageViewModel(IEngine engine, IPageInfo pageInfo)
            : base(engine, pageInfo)
        {
            // Only ITraceZoomable engines are accepted; any other engine throws here.
            if (!(engine is ITraceZoomable))
                throw new NotSupportedException(Properties.Resources.ErrorNotSupportTraceZoom);

            Render();
            // Called directly so the anchors for the starting position are loaded during
            // construction.
            this.OnCurrentIndexChanged(this,
                    new CurrentIndexChangedEventArgs(this.PageInfo.CurrentIndex));
        }

        protected override IBindingManager GetBindingManager()
        {
            return BindingManagerFactory.CreateTraceZoom(Engine.PageDirection);
        }

        public ImageSource Page
        {
            get { return this._page; }
            set
            {
                this._page = value;
                RaisePropertyChanged(() => this.Page);
            }
        }

        protected override void OnCurrentIndexChanged(object sender, CurrentIndexChangedEventArgs args)
        {
            base.OnCurrentIndexChanged(sender, args);

            // Without a current position, the previous anchors and index are left as they were.
            if (this.PageInfo.CurrentIndex == null)
                return;
            ITraceZoomable zoom = this.Engine as ITraceZoomable;
            if (zoom == null)
                return;

            this._anchors = zoom.GetAnchor(this.PageInfo.CurrentIndex);
            // Every position change starts at the first anchor with speed control enabled.
            LoadAnchor(0, true);
        }

        [Obfuscation(Feature = "renaming")]
        public Anchor Anchor { get; private set; } = null;
        [Obfuscation(Feature = "renaming")]
        public bool HasAnchorMask
        {
            get
            {
                ITraceZoomable zoom = this.Engine as ITraceZoomable;
                if (zoom == null)
                    return false;
                return zoom.HasAnchorMask;
            }
        }

        public ICommand AnchorNextCommand =>
            this._anchorNextCommand ?? (this._anchorNextCommand = new DelegateCommand(delegate ()
            {
                this.AnchorNext();
            }, delegate ()
            {
                return this.HasNextAnchor();
            }));
        private void AnchorNext()
        {
            // Example: with 3 anchors at index 2, 3 >= 3, so the next page is requested. With no
            // anchors, every press moves to the next page.
            if (_anchorIndex + 1 >= (this._anchors?.Count ?? 0))
                GoToNextPage();
            else
                LoadAnchor(_anchorIndex + 1, true);
        }
        private bool HasNextAnchor()
        {
            // The command is disabled only when no later anchor remains and there is no next page.
            if (_anchorIndex + 1 >= (this._anchors?.Count ?? 0) && !HasNextPage())
                return false;
            return true;
        }

        public ICommand AnchorPrevCommand =>
            this._anchorPrevCommand ?? (this._anchorPrevCommand = new DelegateCommand(delegate ()
            {
                this.AnchorPrev();
            }, delegate ()
            {
                return this.HasPrevAnchor();
            }));
        private void AnchorPrev()
        {
            if (_anchorIndex <= 0)
            {
                // The page number is compared after GoToPrevPage. The last anchor is loaded only
                // if the page actually changed and there are anchors to load. Backward steps load
                // anchors with speed control off, and forward steps load them with it on.
                int origPageNum = this.PageInfo.CurrentPageNum;
                GoToPrevPage();
                if (origPageNum != this.PageInfo.CurrentPageNum
                    && _anchors != null
                    && _anchors.Count > 0)
                    LoadAnchor(_anchors.Count - 1, false);
            }
            else
                LoadAnchor(_anchorIndex - 1, false);
        }
        private bool HasPrevAnchor()
        {
            if (_anchorIndex <= 0 && !HasPrevPage())
                return false;
            return true;
        }

        /// <summary>
        /// Missing or out-of-range anchors produce an Anchor whose view covers the whole original
        /// page. For a 600 by 800 page, the area is 0, 0, 600, 800.
        /// </summary>
        private void LoadAnchor(int anchorIndex, bool enableSpeedControl)
        {
            if (this._anchors == null
                || this._anchors.Count <= 0
                || anchorIndex < 0
                || this._anchors.Count <= anchorIndex)
                this.Anchor = new Anchor
                {
                    View = new Anchor.Area
                    {
                        Left   = 0,
                        Top    = 0,
                        Width  = (int)this.GetOriginalPageWidth(),
                        Height = (int)this.GetOriginalPageHeight()
                    },
                    PageWidth = (int)this.GetOriginalPageWidth(),
                    PageHeight = (int)this.GetOriginalPageHeight()
                };
            else
            {
                Anchor anchor = this._anchors[anchorIndex];
                // The flag is set on the object held in the list, so that anchor keeps the value
                // from its most recent load.
                anchor.EnableSpeedControl = enableSpeedControl;
                this.Anchor = anchor;
            }
            // The index is stored even when it is out of range, so the next and previous checks
            // use the requested index.
            this._anchorIndex = anchorIndex;

            // Commands are created lazily, so only the existing ones are told to requery. This
            // keeps button state in step with the new index.
            if (this._anchorNextCommand != null)
                this._anchorNextCommand.RaiseCanExecuteChanged();
            if (this._anchorPrevCommand != null)
                this._anchorPrevCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => this.Anchor);
        }

        public override void Render()
        {
            // Nothing is drawn until the engine, the binding manager and the current position all
            // exist. Until then, Page keeps its previous image.
            if (Engine == null
                || BindingManager      == null
                || PageInfo.CurrentIndex == null)
                return;

            ITraceZoomable zoom = this.Engine as ITraceZoomable;
            if (zoom != null)
            {
                Size size;
                // The image is requested at scale 1.0, and the returned size is not used.
                this.Page = zoom.GetImage(this.PageInfo.CurrentIndex,
                                            1.0,
                                            out size);
            }
            else
            {
                // Falls back to the binding manager's renderer at the original page size. The
                // title is passed only when EnableNombre is set.
                Rect rect;
                this.Page = this.BindingManager.Render(this.Engine,
                                                       this.PageInfo.CurrentIndex,
                                                       GetOriginalPageWidth(),
                                                       GetOriginalPageHeight(),
                                                       1.0,
                                                       this.PageInfo.EnableNombre ? this.PageInfo.Title : null, null,
                                                       out rect);
            }
        }

        /// <summary>
        /// Example: an engine width of 0 falls back to PageInfo.Width, while a positive value such
        /// as 1200 is used as is.
        /// </summary>
        private double GetOriginalPageWidth()
        {
            if (Engine.OriginalPageWidth > 0)
                return Engine.OriginalPageWidth;
            else
                return this.PageInfo.Width;
        }

        /// <summary>
        /// Uses the same fallback for height as GetOriginalPageWidth uses for width.
        /// </summary>
        private double GetOriginalPageHeight()
        {
            if (Engine.OriginalPageHeight > 0)
                return Engine.OriginalPageHeight;
            else
                return this.PageInfo.Height;
        }
    }
}
