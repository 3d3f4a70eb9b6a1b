/*
 * Builds two-page spreads for an ebook viewer. Subclasses decide which page indices sit on the
 * left and right for the current position, and this base class draws that pair into one bitmap,
 * reports the area actually drawn, and maps clicks back to a page. Render picks the comic path,
 * which scales each page image into its half or across the full width for a Both page, or the text
 * path, which renders each page into its own RenderContext and then composites the right one onto
 * the left at a half-width offset. Layout comes from the engine's arranged layout when one is
 * present; Disable pages are skipped during navigation, and Auto is resolved through IsLeftPage.
 * GetImageRect gives the fitted page rectangle both to rendering and to HitTest, which inverts it
 * to turn a click into image coordinates.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrawingGraphics = System.Drawing.Graphics;
using DrawingImage = System.Drawing.Image;
using DrawingBitmap = System.Drawing.Bitmap;
using DrawingColor = System.Drawing.Color;
using DrawingPoint = System.Drawing.Point;
using DrawingRectangle = System.Drawing.Rectangle;
using DrawingSmoothingMode = System.Drawing.Drawing2D.SmoothingMode;
using DrawingCompositingQuality = System.Drawing.Drawing2D.CompositingQuality;
using DrawingInterpolationMode = System.Drawing.Drawing2D.InterpolationMode;
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    internal abstract class SpreadPageBindingManager : IBindingManager
    {
        /// <summary>
        /// Core hook for every public query here: for the current position it yields the page index
        /// shown on each side, either of which may be null, plus the allocation. Render, HitTest
        /// and both GetRenderingPages overloads all rely on it, so it must give the same answer for
        /// the same input.
        /// </summary>
        protected abstract void GetRenderingPages(IEngine engine, IPageIndex currentIndex, out IPageIndex leftPageIndex, out IPageIndex rightPageIndex, out PageAllocate pageAllocate);
        /// <summary>
        /// Decides the side of a page when its layout is Auto. GetAutoLayout and IsRightPage call
        /// it.
        /// </summary>
        protected abstract bool IsLeftPage(IPageIndex pageIndex);

        public abstract IPageIndex GoToNextPage(IEngine engine, IPageIndex currentIndex);
        public abstract IPageIndex GoToPrevPage(IEngine engine, IPageIndex currentIndex);
        public abstract IPageIndex GoToLeftPage(IEngine engine, IPageIndex currentIndex);
        public abstract IPageIndex GoToRightPage(IEngine engine, IPageIndex currentIndex);
        public abstract bool HasLeftPage(IEngine engine, IPageIndex currentIndex);
        public abstract bool HasRightPage(IEngine engine, IPageIndex currentIndex);

        /// <summary>
        /// Only the constructor sets this, and no code in this base class reads it.
        /// </summary>
        protected bool HasCoverPage { get; set; }

        public SpreadPageBindingManager(bool hasCoverPage)
        {
            HasCoverPage = hasCoverPage;
        }

        /// <summary>
        /// A missing layout source or index counts as Auto. That means navigation through
        /// GetNextPage and GetPrevPage skips nothing when the engine has no arranged layout.
        /// </summary>
        protected PageLayoutPosition GetLayout(IArrangedLayout al, IPageIndex index)
        {
            if (al == null || index == null)
            {
                return PageLayoutPosition.Auto;
            }

            return al.GetLayout(index);
        }

        /// <summary>
        /// Unlike the overload above, Auto is never returned here. Both a missing layout source and
        /// an explicit Auto go to autoLayout, which can then receive a null index.
        /// </summary>
        protected PageLayoutPosition GetLayout(IArrangedLayout al, IPageIndex index, Func<IPageIndex, PageLayoutPosition> autoLayout)
        {
            PageLayoutPosition layout = PageLayoutPosition.Auto;
            if (al != null && index != null)
            {
                layout = al.GetLayout(index);
            }

            if (layout == PageLayoutPosition.Auto)
            {
                return autoLayout(index);
            }

            return layout;
        }

        /// <summary>
        /// Walks forward until it reaches a page whose layout is not Disable. It returns null if
        /// the end is reached first, even when the starting page itself was valid. For example,
        /// from page 3 with pages 4 and 5 disabled and page 6 present, it returns page 6.
        /// </summary>
        protected IPageIndex GetNextPage(IEngine engine, IArrangedLayout al, IPageIndex index)
        {
            do
            {
                if (!HasNextPage(engine, index))
                {
                    return null;
                }
                index = engine.Pager.Next(index);
            } while (this.GetLayout(al, index) == PageLayoutPosition.Disable);

            return index;
        }

        /// <summary>
        /// Mirror of GetNextPage: walks backward past Disable pages, and returns null once no
        /// earlier page exists.
        /// </summary>
        protected IPageIndex GetPrevPage(IEngine engine, IArrangedLayout al, IPageIndex index)
        {
            do
            {
                if (!HasPrevPage(engine, index))
                {
                    return null;
                }
                index = engine.Pager.Prev(index);
            } while (this.GetLayout(al, index) == PageLayoutPosition.Disable);

            return index;
        }

        /// <summary>
        /// Each page of the spread gets half the window. A 1600 wide window gives an engine width
        /// of 800.
        /// </summary>
        public void SetPageWidth(IEngine engine, double windowWidth)
        {
            engine.Width = windowWidth / 2.0;
        }

        public void SetPageHeight(IEngine engine, double windowHeight)
        {
            engine.Height = windowHeight;
        }

        /// <summary>
        /// False rather than an exception when the index or engine is null, so the navigation loops
        /// above stop cleanly.
        /// </summary>
        public bool HasNextPage(IEngine engine, IPageIndex currentIndex)
        {
            return currentIndex != null
                && engine != null
                && engine.Pager.HasNext(currentIndex);
        }

        public bool HasPrevPage(IEngine engine, IPageIndex currentIndex)
        {
            return currentIndex != null
                && engine != null
                && engine.Pager.HasPrev(currentIndex);
        }

        /// <summary>
        /// Calls the public GetRenderingPages overload only for its allocation out value and throws
        /// away the page-number list.
        /// </summary>
        public PageAllocate GetPageAllocate(IEngine engine, IPageIndex currentIndex)
        {
            PageAllocate pageAllocate;
            GetRenderingPages(engine, currentIndex, out pageAllocate);
            return pageAllocate;
        }

        /// <summary>
        /// Releases the GDI bitmap handle created by Bitmap.GetHbitmap in ResizeImageFromSource.
        /// The .NET bitmap object does not free that handle itself.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Returns null with an all-zero renderedRect when there is nothing to draw. The presence
        /// of a comic layout decides whether page images or text rendering are used.
        /// </summary>
        public ImageSource Render(IEngine engine, IPageIndex currentIndex, double windowWidth, double windowHeight, double magnification, string nombre, IPageElements elements, out Rect renderedRect)
        {
            renderedRect = new Rect(0.0, 0.0, 0.0, 0.0);
            if (engine == null || currentIndex == null)
            {
                return null;
            }

            IPageIndex leftPageIndex, rightPageIndex;
            PageAllocate pageAllocate;
            GetRenderingPages(engine, currentIndex, out leftPageIndex, out rightPageIndex, out pageAllocate);

            var canvasSize = new SpreadPageCanvasSize(windowWidth, windowHeight, magnification);

            var comic = engine.AsComicLayout();
            if (comic != null)
                return RenderComic(comic, leftPageIndex, rightPageIndex, canvasSize, out renderedRect);
            else
                return RenderText(engine, leftPageIndex, rightPageIndex, canvasSize, nombre, elements, out renderedRect);            
        }

        /// <summary>
        /// renderedRect reports, in logical canvas units, the part of the spread that holds
        /// content, so the caller can place or crop the bitmap.
        /// </summary>
        protected ImageSource RenderText(IEngine engine, IPageIndex leftPageIndex, IPageIndex rightPageIndex, ICanvasSize canvasSize, string nombre, IPageElements elements, out Rect renderedRect)
        {
            renderedRect = new Rect(0.0, 0.0, 0.0, 0.0);
            if (engine == null || (leftPageIndex == null && rightPageIndex == null))
            {
                return null;
            }

            // Each side gets a full-spread-size context. The right one is later drawn into the
            // left one at a horizontal offset, so the left context ends up holding the final
            // image.
            using (var leftContext = new RenderContext(canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height, canvasSize.Dpi.Value))
            using (var rightContext = new RenderContext(canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height, canvasSize.Dpi.Value))
            {
                leftContext.SetTextDirection(engine.TextDirection);
                leftContext.SetTextColor(Colors.Black);
                rightContext.SetTextDirection(engine.TextDirection);
                rightContext.SetTextColor(Colors.Black);
				
                // A null elements argument is replaced by a NullPageElements instance, so the
                // writers below always have a target.
                if (elements == null)
                {
                    elements = new NullPageElements();
                }
                // Entries from the previous render are cleared, and the scale is set to the
                // magnification with no offset, before either page writes into the shared
                // collection.
                elements.Clear();
                elements.SetTranslate(canvasSize.Magnification, 0, 0);

				var al = engine.AsArrangedLayout();
                // Only the left page's layout is read. It decides whether the left page spans the
                // spread (Both) and how wide renderedRect is.
                var layout = GetLayout(al, leftPageIndex);

                Action rightRendering = () =>
                {
                    if (rightPageIndex== null)
                    {
                        return;
                    }

                    // The right writer is given LogicalPageSize.Width where the left writer gets
                    // 0, so entries from both pages share one collection.
                    using (var writer = new PageElementsWriter(elements, canvasSize.Magnification, canvasSize.LogicalPageSize.Width))
                    {
                        engine.Render(rightContext, rightPageIndex, canvasSize.Magnification, RenderingPageHint.Right, writer.TargetElements);
                        // A page number is drawn only when a nombre string was given and the page
                        // actually wrote characters, so image-only or empty pages stay unnumbered.
                        if (nombre != null && writer.HasChar)
                            new Nombre(nombre, rightPageIndex, true).DrawPageNumber(rightContext, engine, canvasSize);
                    }
                };
                Action leftRendering = () =>
                {
                    if (leftPageIndex == null)
                    {
                        return;
                    }
                    using (var writer = new PageElementsWriter(elements, canvasSize.Magnification, 0))
                    {
                        // A Both page is rendered with the Both hint so the engine can use the
                        // whole spread width instead of one half.
                        if(layout == PageLayoutPosition.Both)
                            engine.Render(leftContext, leftPageIndex, canvasSize.Magnification, RenderingPageHint.Both, writer.TargetElements);
                        else
                            engine.Render(leftContext, leftPageIndex, canvasSize.Magnification, RenderingPageHint.Left, writer.TargetElements);

                        if (nombre != null && writer.HasChar)
                            new Nombre(nombre, leftPageIndex, false).DrawNombre(leftContext, engine, canvasSize);
                    }
                };

                // 右→左の本の場合は、右側を先に描画してから、左側を描画する
                if (leftPageIndex != null && rightPageIndex != null 
                && leftPageIndex.CompareTo(rightPageIndex) > 0) // Index的には左は右より大きくなる。
                {
                    // In both branches the page with the lower index is rendered first, so the
                    // shared elements collection is filled in page-index order whatever the
                    // reading direction.
                    rightRendering();
                    leftRendering();
                }
                else
                {
                    leftRendering();
                    rightRendering();
                }

                if (rightPageIndex != null)
                {
                    // The right page was rendered at the origin of its own context. The
                    // transaction shifts the left context by one page width while the right
                    // context is drawn into it, and then pops the shift.
                    using (new RightPageTransaction(leftContext, canvasSize))
                    {
                        leftContext.DrawRenderContext(rightContext);
                    }
                }

                // Height is always the full logical height. Width and X depend on how many pages
                // are present, as set below.
                renderedRect = new Rect(0, 0, 0, canvasSize.LogicalSize.Height);
                if ((leftPageIndex != null && rightPageIndex != null) || layout == PageLayoutPosition.Both)
                {
                    // 見開き時
                    renderedRect.Width = canvasSize.LogicalSize.Width;
                }
                else if (leftPageIndex != null || rightPageIndex != null)
                {
                    // 片面のみ
                    renderedRect.Width = canvasSize.LogicalPageSize.Width;
                    // A lone right page sits in the right half. With a LogicalPageSize.Width of
                    // 600, renderedRect starts at X 600 and is 600 wide.
                    if (leftPageIndex == null)
                    {
                        renderedRect.X = canvasSize.LogicalPageSize.Width;
                    }
                }

                // The left context now holds both pages, and its bitmap is returned.
                var imageSource = leftContext.GetBitmapSource();
                
                return imageSource;
            }
        }

        /// <summary>
        /// Unlike the text path, the comic path draws images into one shared context. renderedRect
        /// is the bounding box of the fitted image rectangles, not the whole half-pages.
        /// </summary>
        protected ImageSource RenderComic(Ebook.Engine.Layout.IComicLayout engine, IPageIndex leftPageIndex, IPageIndex rightPageIndex, ICanvasSize canvasSize, out Rect renderedRect)
        {
            renderedRect = new Rect(0, 0, 0, 0);
            if (engine == null || (leftPageIndex == null && rightPageIndex == null))
            {
                return null;
            }

            using (var context = new RenderContext(canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height, canvasSize.Dpi.Value))
            {
                var layoutedRect = Rect.Empty;
                if (leftPageIndex != null)
                {
                    // A disabled left page is not drawn and leaves layoutedRect empty, so it adds
                    // nothing to renderedRect.
                    var layout = engine.GetLayout(leftPageIndex);
                    if (layout != PageLayoutPosition.Disable)
                    {
                        Size imageSize;
                        var imageSource = engine.GetImage(leftPageIndex, canvasSize.Magnification, out imageSize);
                        if (layout == PageLayoutPosition.Both)
                        {
                            layoutedRect = GetImageRect(imageSize.Width, imageSize.Height, canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height, RenderingPageHint.Both);
                        }
                        else
                        {
                            layoutedRect = GetImageRect(imageSize.Width, imageSize.Height, canvasSize.LogicalPageSize.Width, canvasSize.LogicalSize.Height, RenderingPageHint.Left);
                        }

                        // The image is downscaled to the fitted size before drawing, but only when
                        // it is much larger than that size; ResizeImageFromSource explains the
                        // threshold.
                        imageSource = ResizeImageFromSource((BitmapSource)imageSource, (int)layoutedRect.Width, (int)layoutedRect.Height);

                        context.DrawImage(imageSource, layoutedRect);
                    }
                }

                var rightLayoutedRect = Rect.Empty;
                if (rightPageIndex != null && engine.GetLayout(rightPageIndex) != PageLayoutPosition.Disable)
                {
                    Size imageSize;
                    var imageSource = engine.GetImage(rightPageIndex, canvasSize.Magnification, out imageSize);
                    // The fitted rectangle is computed in right-half local coordinates while the
                    // transaction's translation is active.
                    using (new RightPageTransaction(context, canvasSize))
                    {
                        rightLayoutedRect = GetImageRect(imageSize.Width, imageSize.Height, canvasSize.LogicalPageSize.Width, canvasSize.LogicalSize.Height, RenderingPageHint.Right);
                        imageSource = ResizeImageFromSource((BitmapSource)imageSource, (int)rightLayoutedRect.Width, (int)rightLayoutedRect.Height);
                        context.DrawImage(imageSource, rightLayoutedRect);
                    }
                    // After the transform is popped, the rectangle is shifted into full-canvas
                    // coordinates so it can be combined with the left one.
                    rightLayoutedRect.Offset(canvasSize.LogicalPageSize.Width, 0);
                }

                // When only one side drew, that side's rectangle is used as it is.
                renderedRect = layoutedRect;
                if (renderedRect.IsEmpty)
                {
                    renderedRect = rightLayoutedRect;
                }
                else if (!rightLayoutedRect.IsEmpty)
                {
                    // Bounding box of both rectangles. The far corner is captured first, the
                    // origin is moved to the smaller X and Y, and then Union stretches out to that
                    // corner. For example, left X 200 width 400 and right X 600 width 400 give X
                    // 200 and width 800.
                    var maxPoint = new Point(Math.Max(renderedRect.Right, rightLayoutedRect.Right), Math.Max(renderedRect.Bottom, rightLayoutedRect.Bottom));
                    renderedRect.X = Math.Min(renderedRect.X, rightLayoutedRect.X);
                    renderedRect.Y = Math.Min(renderedRect.Y, rightLayoutedRect.Y);
                    renderedRect.Union(maxPoint);
                }

                // If neither side drew anything, the result is an all-zero Rect instead of
                // Rect.Empty, which has infinite coordinates.
                if (renderedRect.IsEmpty)
                {
                    renderedRect = new Rect(0, 0, 0, 0);
                }

                var imageSource2 = context.GetBitmapSource();

                return imageSource2;
            }
        }

        /// <summary>
        /// Downscales an image through System.Drawing for better quality, and returns the input
        /// unchanged when no resize is needed or a step yields nothing.
        /// </summary>
        public static unsafe BitmapSource ResizeImageFromSource(BitmapSource imageSource, int width, int height)
        {
            DrawingBitmap srcBitmap = null;
            int pixelWidth = imageSource.PixelWidth;
            int pixelHeight = imageSource.PixelHeight;

            // Resizing is skipped unless a dimension exceeds 1.5 times the target. For a 400x800
            // target, a 600x1200 source is returned as is, while a 601 wide source gets resized.
            if (pixelWidth <= (width * 1.5) && pixelHeight <= (height * 1.5))
            {
                return imageSource;
            }
 
            BitmapSource resizedImage = null;
            DrawingBitmap resizedBitmap = null;

            // The pixels are brought into premultiplied 32-bit BGRA, which matches
            // Format32bppPArgb, so the raw bytes can be handed to a GDI+ bitmap without any
            // per-pixel conversion.
            BitmapSource source32 = imageSource.Format == PixelFormats.Pbgra32
                ? imageSource
                : new FormatConvertedBitmap(imageSource, PixelFormats.Pbgra32, null, 0);
            // Bytes per row, with bits rounded up to whole bytes. At 32 bits that is 4 bytes per
            // pixel, so a 1000 pixel wide image has a stride of 4000.
            int stride = pixelWidth * ((source32.Format.BitsPerPixel + 7) / 8);
            byte[] pixels = new byte[pixelHeight * stride];
            source32.CopyPixels(pixels, stride, 0);

            // A Bitmap built from a scan0 pointer reads the caller's memory directly. The array is
            // pinned, and the resize finishes inside this block, so the buffer cannot move while
            // srcBitmap uses it.
            fixed (byte* ptr = pixels)
            {
                IntPtr ptrSrc = new IntPtr(ptr);

                srcBitmap = new DrawingBitmap(
                                            pixelWidth,
                                            pixelHeight,
                                            stride,
                                            System.Drawing.Imaging.PixelFormat.Format32bppPArgb,
                                            ptrSrc);
                if (srcBitmap != null)
                {
                    using (srcBitmap)
                    {
                        resizedBitmap = ResizeImage(srcBitmap, width, height);
                    }
                }
            }

            if (resizedBitmap == null)
            {
                return imageSource;
            }

            // GetHbitmap creates an unmanaged GDI bitmap. The finally block deletes it and
            // disposes the resized bitmap even if the conversion to a WPF BitmapSource throws.
            IntPtr hbmResized = resizedBitmap.GetHbitmap();

            try
            {
                resizedImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hbmResized,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hbmResized);
                resizedBitmap.Dispose();
            }

            if (resizedImage == null)
            {
                return imageSource;
            }

            return resizedImage;
        }

        /// <summary>
        /// Draws the whole image stretched to exactly width by height, without keeping its aspect
        /// ratio. The caller passes a rectangle that was already fitted by GetImageRect. The source
        /// resolution is copied so the DPI metadata matches the input.
        /// </summary>
        public static DrawingBitmap ResizeImage(DrawingImage image, int width, int height)
        {
            var rSize = new DrawingBitmap(width, height);
            rSize.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var g = DrawingGraphics.FromImage(rSize))
            {
                g.CompositingQuality = DrawingCompositingQuality.HighQuality;
                g.InterpolationMode = DrawingInterpolationMode.HighQualityBicubic;
                g.SmoothingMode = DrawingSmoothingMode.HighQuality;
                g.DrawImage(image, 0, 0, rSize.Width, rSize.Height);
            }
            return rSize;
        }

        /// <summary>
        /// Fits an image into a page box while keeping its aspect ratio, and aligns it by hint.
        /// Zero or negative image sizes return the whole page box.
        /// </summary>
        public Rect GetImageRect(double imageWidth, double imageHeight, double pageWidth, double pageHeight, RenderingPageHint hint)
        {
            var rect = new Rect(0, 0, pageWidth, pageHeight);

            if (imageWidth <= 0 || imageHeight <= 0)
            {
                return rect;
            }

            // An image that is already the page size, or up to one unit larger in each dimension,
            // is used at its own size instead of being scaled. For example, a 600.7x800.3 image on
            // a 600x800 page is kept at that size.
            if (Math.Abs(imageWidth - rect.Width - 0.5) <= 0.5
             && Math.Abs(imageHeight - rect.Height - 0.5) <= 0.5)
            {
                rect.Width = imageWidth;
                rect.Height = imageHeight;
            }
            else if ((rect.Height / rect.Width) < (imageHeight / imageWidth))
            {
                // y 座標にフィット
                rect.Width = rect.Height * imageWidth / imageHeight;
                // Example: on a 600x800 page, a 1000x2000 image is taller in ratio, so it gets
                // width 400. With the Left hint it gets X 200, pushed toward the spine. With the
                // Both hint it gets X 100, centered. With the Right hint it stays at X 0, also
                // next to the spine.
                if (hint == RenderingPageHint.Left)
                {
                    rect.X = pageWidth - rect.Width;
                }
                else if (hint == RenderingPageHint.Both)
                {
                    rect.X = (pageWidth - rect.Width) / 2;
                }
            }
            else
            {
                // x 座標にフィット
                rect.Height = rect.Width * imageHeight / imageWidth;
                // A wider image is centered vertically. On a 600x800 page, a 2000x1000 image gets
                // height 300 and Y 250.
                rect.Y = (pageHeight - rect.Height) / 2;
            }

            return rect;
        }

        /// <summary>
        /// Page numbers come in left-then-right order, and missing sides are left out, so the list
        /// holds zero, one or two entries.
        /// </summary>
        public IEnumerable<int> GetRenderingPages(IEngine engine, IPageIndex currentIndex, out PageAllocate pageAllocate)
        {
            pageAllocate = PageAllocate.None;
            if (engine == null || currentIndex == null)
            {
                return Enumerable.Empty<int>();
            }

            IPageIndex leftPageIndex, rightPageIndex;
            GetRenderingPages(engine, currentIndex, out leftPageIndex, out rightPageIndex, out pageAllocate);

            var list = new List<int>();
            if (leftPageIndex != null)
            {
                list.Add(leftPageIndex.PageIndex);
            }
            if (rightPageIndex != null)
            {
                list.Add(rightPageIndex.PageIndex);
            }

            return list;
        }

        /// <summary>
        /// Works in unmagnified window coordinates. It chooses a side, converts the point to that
        /// page's coordinates, and asks the engine for the link there. It returns null when the
        /// chosen side has no page.
        /// </summary>
        public PageLink HitTest(IEngine engine, IPageIndex currentIndex, double windowWidth, double windowHeight, double magnification, System.Windows.Point pt)
        {
            if (engine == null || currentIndex == null)
            {
                return null;
            }

            IPageIndex leftPageIndex, rightPageIndex;
            PageAllocate pageAllocate;
            GetRenderingPages(engine, currentIndex, out leftPageIndex, out rightPageIndex, out pageAllocate);

            var comic = engine.AsComicLayout();

            var pt2 = new System.Windows.Point(pt.X / magnification, pt.Y / magnification);
            // A click in the left half goes to the left page. So does any click when the left page
            // is a lone Both page that spans the whole spread.
            if (pt2.X < (windowWidth / 2)
                || (rightPageIndex == null && leftPageIndex != null
                    && (comic != null ? comic.GetLayout(leftPageIndex) : GetLayout(engine.AsArrangedLayout(), leftPageIndex)) == PageLayoutPosition.Both))
            {
                if(leftPageIndex != null)
                {
                    if(comic != null)
                    {
                        var layout = comic.GetLayout(leftPageIndex);
                        if(layout != PageLayoutPosition.Disable)
                        {
                            var size = comic.GetImageRect(leftPageIndex);
                            Rect layoutedRect;
                            if(layout == PageLayoutPosition.Both)
                            {
                                layoutedRect = GetImageRect(size.Width, size.Height, windowWidth, windowHeight, RenderingPageHint.Both);
                            }
                            else
                            {
                                layoutedRect = GetImageRect(size.Width, size.Height, windowWidth / 2.0, windowHeight, RenderingPageHint.Left);
                            }

                            // Inverts the fit done at render time to get image coordinates. If the
                            // rectangle starts at X 200 with width 400 for an image 1000 wide, a
                            // click at X 300 maps to (300-200)/0.4 = 250.
                            pt2.X = (pt2.X - layoutedRect.X) / (layoutedRect.Width / size.Width);
                            pt2.Y = (pt2.Y - layoutedRect.Y) / (layoutedRect.Height / size.Height);
                        }
                    }

                    return engine.HitTest(leftPageIndex, pt2);
                }
            }
            else
            {
                if (rightPageIndex != null)
                {
                    // The half-window offset is removed first, so right-page coordinates start at
                    // 0, matching the local space the right page was rendered in.
                    pt2.X -= windowWidth / 2.0;
                    if(comic != null)
                    {
                        var size = comic.GetImageRect(rightPageIndex);
                        var layoutedRect = GetImageRect(size.Width, size.Height, windowWidth / 2.0, windowHeight, RenderingPageHint.Right);

                        pt2.X = (pt2.X - layoutedRect.X) / (layoutedRect.Width / size.Width);
                        pt2.Y = (pt2.Y - layoutedRect.Y) / (layoutedRect.Height / size.Height);
                    }

                    return engine.HitTest(rightPageIndex, pt2);
                }
            }

            return null;
        }

        /// <summary>
        /// Fallback for Auto layouts: a page is placed on the left or right only, never Both.
        /// </summary>
        protected PageLayoutPosition GetAutoLayout(IPageIndex pageIndex)
        {
            if (this.IsLeftPage(pageIndex))
            {
                return PageLayoutPosition.Left;
            }

            return PageLayoutPosition.Right;
        }

        protected bool IsRightPage(IPageIndex pageIndex)
        {
            return !this.IsLeftPage(pageIndex);
        }

        /// <summary>
        /// True for a page laid out Right. A Both page also counts when hasLeftPage is false,
        /// because it then fills the spread alone.
        /// </summary>
        protected bool IsRightPage(IArrangedLayout al, IPageIndex pageIndex, bool hasLeftPage)
        {
            return this.CheckPageLayoutPosition(al, pageIndex, hasLeftPage, true);
        }

        protected bool IsLeftPage(IArrangedLayout al, IPageIndex pageIndex, bool hasRightPage)
        {
            return this.CheckPageLayoutPosition(al, pageIndex, hasRightPage, false);
        }

        /// <summary>
        /// A null index is never on either side. A Both page matches the requested side only when
        /// no page is present on the opposite side.
        /// </summary>
        private bool CheckPageLayoutPosition(IArrangedLayout al, IPageIndex pageIndex, bool hasPageAnotherSide, bool checkRightPage)
        {
            if (pageIndex == null)
            {
                return false;
            }

            var layout = this.GetLayout(al, pageIndex, i => this.GetAutoLayout(i));
            if (checkRightPage && layout == PageLayoutPosition.Right)
            {
                return true;
            }

            if (!checkRightPage && layout == PageLayoutPosition.Left)
            {
                return true;
            }

            if (layout == PageLayoutPosition.Both && !hasPageAnotherSide)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps a half-spread horizontal shift of a RenderContext in a using block. Construction
        /// pushes the transform and Dispose pops it, so drawing inside the block lands in the right
        /// half and the push and pop stay balanced.
        /// </summary>
        protected class RightPageTransaction : IDisposable
        {
            private RenderContext _renderContext;

            public RightPageTransaction(RenderContext renderContext, ICanvasSize canvasSize)
            {
                _renderContext = renderContext;
                // The shift is one logical page width, and PushTransformNoScale is used so that
                // the magnification is not applied to the offset a second time.
                var transform = new TranslateTransform(canvasSize.LogicalPageSize.Width, 0);
                _renderContext.PushTransformNoScale(transform);
            }

            public void Dispose()
            {
                _renderContext.Pop();
                _renderContext = null;
            }
        }
    }
}
