/*
 * Holds the state behind one popup image: its natural size, the current zoom factor, a background
 * brush, and clickable link regions read from a native memory block at construction. After
 * PopupView assigns itself through popupView, mouse positions arrive in view coordinates; getHit
 * maps them into scaled image coordinates and finds the first region containing them, which
 * decides the cursor shape and whether an http or https link is opened. Zooming and swiping run
 * short storyboards on the image size and on the scroll viewer offsets. _scale is the shared
 * factor that hit testing, zooming and swiping all read. Closing is passed back to the owning
 * window's view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ValviZo.Viewer.Util.ViewModel;
using static ValviZo.ViewerWindow;

namespace ValviZo
{
    public class PopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Owning window view model; it converts the background color value and closes the popup.
        /// </summary>
        public ViewerWindowViewModel vwvm;

        /// <summary>
        /// 縦書きかどうか
        /// </summary>
        private bool _isVerticalMode = false;

        /// <summary>
        /// 拡大率
        /// </summary>
        public double _scale = 1.0;

        /// <summary>
        /// 注釈画像の幅
        /// </summary>
        private double _imageWidth = 0;

        /// <summary>
        /// 注釈画像の高さ
        /// </summary>
        private double _imageHeight = 0;

        /// <summary>
        /// リンク情報
        /// </summary>
        private List<LinkRegion> _links = new List<LinkRegion>();

        /// <summary>
        /// PopupView
        /// </summary>
        private PopupView _popupView = null;

        /// <summary>
        /// 添付画像
        /// </summary>
        private ImageSource _imageSource = null;
        public ImageSource PopupImage
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
            }
        }

        /// <summary>
        /// マウスカーソル
        /// </summary>
        private Cursor _cursor = Cursors.Arrow;
        public Cursor PopupCursor
        {
            get { return _cursor; }
            set
            {
                _cursor = value;
                // Raises a change notice so the bound cursor updates as the mouse crosses link
                // regions.
                RaisePropertyChanged(() => PopupCursor);
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        private SolidColorBrush _bgColor;
        public SolidColorBrush BgColor
        {
            get { return _bgColor; }
            set
            {
                _bgColor = value;
            }
        }

        /// <summary>
        /// スクロールViewerの幅
        /// </summary>
        private int _nScrollWidth = 0;
        public int ScrollWidth
        {
            get { return _nScrollWidth; }
            set
            {
                _nScrollWidth = value;
            }
        }

        /// <summary>
        /// スクロールViewerの高さ
        /// </summary>
        private int _nScrollHeight = 0;
        public int ScrollHeight
        {
            get { return _nScrollHeight; }
            set
            {
                _nScrollHeight = value;
            }
        }

        public PopupViewModel(ImageSource image, bool isVertical, int bgcolor, IntPtr json, ViewerWindowViewModel vwvm)
        {
            this.vwvm = vwvm;
            // Link regions are read before anything else; a zero pointer leaves the list empty, so
            // no point ever hits.
            setJson(json);

            PopupImage = image;
            _scale = 1.0;
            // 画像サイズ
            _imageWidth = image.Width;
            _imageHeight = image.Height;

            // 背景色から
            BgColor = new SolidColorBrush(this.vwvm.IntToColor(bgcolor));

            // block方向
            _isVerticalMode = isVertical;
        }

        /// <summary>
        /// vm転送
        /// </summary>
        public PopupView popupView
        {
            get
            {
                return _popupView;
            }
            set
            {
                // Sets the image element to its natural size, i.e. scale 1.0. The view must be
                // assigned before any zoom, scroll or hit test, because all of them dereference
                // popupView.
                _popupView = value;
                _popupView.PageImage.Width = _imageWidth;
                _popupView.PageImage.Height = _imageHeight;
            }
        }

        /// <summary>
        /// 縦書きならスクロール開始位置を右端にする
        /// </summary>
        public void SetVerticalMode()
        {
            // Vertical text starts at the right, so the initial view begins at the right end
            // instead of the left.
            if (_isVerticalMode)
            {
                popupView.ContentScroller.ScrollToRightEnd();
            }
        }

        /// <summary>
        /// マウスが動いた
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void OnMouseMove(double x, double y)
        {
            string url = string.Empty;
            // getHit leaves url empty when nothing is hit, which falls through to the arrow
            // branch.
            getHit(x, y, ref url);
            var rxHilight = new Regex(@"^hilight");
            var rxHyperLink = new Regex(@"https?://(.)+");
            // Order matters: a url beginning with "hilight" keeps the arrow even though it is
            // non-empty. Any other non-empty url, whether or not it is a hyperlink, shows the
            // hand.
            if (rxHilight.IsMatch(url))
            {
                PopupCursor = Cursors.Arrow;
            }
            else if (rxHyperLink.IsMatch(url))
            {
                PopupCursor = Cursors.Hand;
            }
            else if (url.Length > 0)
            {
                PopupCursor = Cursors.Hand;
            }
            else
            {
                PopupCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// マウスが離された
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void OnMouseUp(double x, double y)
        {
            string url = string.Empty;
            getHit(x, y, ref url);
            var rxHilight = new Regex(@"^hilight");
            var rxHyperLink = new Regex(@"https?://(.)+");
            // Only these cases are handled; a non-empty url that is neither a highlight nor
            // contains http(s):// does nothing on release.
            if (rxHilight.IsMatch(url))
            {
                // ハイライトは何もしない
            }
            else if (rxHyperLink.IsMatch(url))
            {
                // ハイパーリンク付きならブラウザ起動
                Uri uri;
                // The regex matches anywhere in the string, so the whole string must also parse as
                // an absolute http or https URI before Process.Start hands it to the system's
                // default handler.
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(uri.AbsoluteUri);
                }
            }
        }

        /// <summary>
        /// マウスがダブルクリックされた
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void OnMouseDoubleClick(double x, double y)
        {
            double nextScale = 1.0;
            // Toggles the zoom: only a scale of exactly 2.0 goes back to 1.0. Any other scale,
            // such as 1.5 left by a pinch, zooms to 2.0 around the clicked point.
            if (_scale == 2.0)
            {
                nextScale = 1.0;
            }
            else
            {
                nextScale = 2.0;
            }
            changeImageSize(nextScale, x, y);
        }

        /// <summary>
        /// コンテキストメニューで倍率変更された
        /// </summary>
        /// <param name="scale"></param>
        public void OnContextMenuClick(double scale)
        {
            changeImageSize(scale);
        }

        /// <summary>
        /// 画像拡大縮小
        /// </summary>
        /// <param name="e"></param>
        private void changeImageSize(double e)
        {
            // Anchors at the viewport center, so whatever is in the middle of the view stays
            // there.
            changeImageSize(e, popupView.ContentScroller.ViewportWidth / 2, popupView.ContentScroller.ViewportHeight / 2);
        }

        /// <summary>
        /// 画像拡大縮小
        /// </summary>
        /// <param name="e"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void changeImageSize(double e, double x, double y)
        {
            // The From values below use the old _scale, so _scale may only be updated after they
            // and the new offsets have been computed.
            Storyboard storyboard = new Storyboard();
            // 幅
            DoubleAnimation aniWidth = new DoubleAnimation();
            aniWidth.From = _imageWidth * _scale;
            aniWidth.To = _imageWidth * e;
            aniWidth.Duration = TimeSpan.FromSeconds(0.1);
            Storyboard.SetTargetProperty(aniWidth, new PropertyPath("Width"));
            storyboard.Children.Add(aniWidth);
            // 高さ
            DoubleAnimation aniHeight = new DoubleAnimation();
            aniHeight.From = _imageHeight * _scale;
            aniHeight.To = _imageHeight * e;
            aniHeight.Duration = TimeSpan.FromSeconds(0.1);
            Storyboard.SetTargetProperty(aniHeight, new PropertyPath("Height"));
            storyboard.Children.Add(aniHeight);

            // ScrollViewerも移動したい
            double nextHorizontalOffset = (popupView.ContentScroller.HorizontalOffset + x) * (e / _scale);
            double nextVerticalOffset = (popupView.ContentScroller.VerticalOffset + y) * (e / _scale);
            nextHorizontalOffset = nextHorizontalOffset - (popupView.ContentScroller.ViewportWidth / 2);
            // Negative offsets are clamped to 0; no upper limit is applied here.
            if (nextHorizontalOffset < 0)
            {
                nextHorizontalOffset = 0;
            }
            nextVerticalOffset = nextVerticalOffset - (popupView.ContentScroller.ViewportHeight / 2);
            if (nextVerticalOffset < 0)
            {
                nextVerticalOffset = 0;
            }

            Storyboard scrollStoryboard = new Storyboard();
            // 幅
            DoubleAnimation aniScrollX = new DoubleAnimation();
            aniScrollX.From = popupView.ContentScroller.HorizontalOffset;
            aniScrollX.To = nextHorizontalOffset;
            aniScrollX.Duration = TimeSpan.FromSeconds(0.1);
            Storyboard.SetTarget(aniScrollX, popupView.ContentScroller);
            Storyboard.SetTargetProperty(aniScrollX, new PropertyPath(PropertyPaths.HorizontalOffsetProperty));
            scrollStoryboard.Children.Add(aniScrollX);
            // 高さ
            DoubleAnimation aniScrollY = new DoubleAnimation();
            aniScrollY.From = popupView.ContentScroller.VerticalOffset;
            aniScrollY.To = nextVerticalOffset;
            aniScrollY.Duration = TimeSpan.FromSeconds(0.1);
            Storyboard.SetTarget(aniScrollY, popupView.ContentScroller);
            Storyboard.SetTargetProperty(aniScrollY, new PropertyPath(PropertyPaths.VerticalOffsetProperty));
            scrollStoryboard.Children.Add(aniScrollY);

            // Assigned only now, after the From values above were taken from the old scale.
            _scale = e;
            // The width and height animations have no explicit target, so they apply to PageImage,
            // the element that begins the storyboard.
            popupView.PageImage.BeginStoryboard(storyboard);
            popupView.ContentScroller.BeginStoryboard(scrollStoryboard);
        }

        /// <summary>
        /// スワイプでscroll
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void OnSwipe(double x, double y)
        {
            Storyboard storyboard = new Storyboard();
            // 幅
            DoubleAnimation aniScrollX = new DoubleAnimation();
            aniScrollX.From = popupView.ContentScroller.HorizontalOffset;
            // Subtracting the translation moves the content with the finger: a drag of 30 to the
            // right lowers the horizontal offset by 30.
            aniScrollX.To = popupView.ContentScroller.HorizontalOffset - x;
            aniScrollX.Duration = TimeSpan.FromSeconds(0.05);
            Storyboard.SetTarget(aniScrollX, popupView.ContentScroller);
            Storyboard.SetTargetProperty(aniScrollX, new PropertyPath(PropertyPaths.HorizontalOffsetProperty));
            storyboard.Children.Add(aniScrollX);
            // 高さ
            DoubleAnimation aniScrollY = new DoubleAnimation();
            aniScrollY.From = popupView.ContentScroller.VerticalOffset;
            aniScrollY.To = popupView.ContentScroller.VerticalOffset - y;
            aniScrollY.Duration = TimeSpan.FromSeconds(0.05);
            Storyboard.SetTarget(aniScrollY, popupView.ContentScroller);
            Storyboard.SetTargetProperty(aniScrollY, new PropertyPath(PropertyPaths.VerticalOffsetProperty));
            storyboard.Children.Add(aniScrollY);

            popupView.ContentScroller.BeginStoryboard(storyboard);
        }

        /// <summary>
        /// 座標からリンク、ハイライトを取得
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="url"></param>
        private void getHit(double x, double y, ref string url)
        {
            // When the image is smaller than the viewport it is centered, leaving half the
            // difference as a margin; e.g. a viewport of 500 and an extent of 300 give 100. When
            // the image is larger, the margin is 0.
            double offsetX = (popupView.ContentScroller.ViewportWidth - popupView.ContentScroller.ExtentWidth) / 2; // ボードも含めた場合
            double offsetY = (popupView.ContentScroller.ViewportHeight - popupView.ContentScroller.ExtentHeight) / 2; // ボードも含めた場合
            if (offsetX < 0)
            {
                offsetX = 0;
            }
            if (offsetY < 0)
            {
                offsetY = 0;
            }
            // Removes the margin and adds the scroll offset, giving a position in scaled image
            // coordinates.
            x = x - offsetX + popupView.ContentScroller.HorizontalOffset;
            y = y - offsetY + popupView.ContentScroller.VerticalOffset;
            foreach (var link in _links)
            {
                foreach (var rect in link.Rects())
                {
                    var r = rect;
                    // Stored rects are at scale 1.0, so each rect is scaled up here instead of
                    // scaling the point down.
                    r.X = r.X * _scale;
                    r.Y = r.Y * _scale;
                    r.Width = r.Width * _scale;
                    r.Height = r.Height * _scale;
                    // The comparisons are strict, so a point exactly on an edge misses. The first
                    // matching rect in list order wins.
                    if (r.X < x && r.X + r.Width > x && r.Y < y && r.Y + r.Height > y)
                    {
                        // 命中
                        url = link.URL();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// JSON変換
        /// </summary>
        /// <param name="p"></param>
        private void setJson(IntPtr p)
        {
            // A zero pointer means there is no link data, and the link list stays empty.
            if (p == IntPtr.Zero)
            {
                return;
            }

            // Byte position within the block, which is laid out as: a 32-bit link count, then for
            // each link a 32-bit byte length, that many UTF-8 bytes of url, a 32-bit rect count,
            // and that many rects.
            int offset = 0;

            // 含まれるリンクの数を取得する
            int[] linksCount = new int[1];
            // Marshal.Copy reads the 32-bit integer in the process's native byte order.
            Marshal.Copy(p + offset, linksCount, 0, 1); // ポインタのアドレスから1つ分の整数のデータを取得する
            offset += 4; // 4バイト進める

            // 各リンクのループ
            for (int i = 0; i < linksCount[0]; i++)
            {
                LinkRegion linkInfo = new LinkRegion();

                // urlのサイズを取得する
                int[] urlLength = new int[1];
                Marshal.Copy(p + offset, urlLength, 0, 1); // ポインタのアドレスから1つ分の整数のデータを取得する
                offset += 4; // 4バイト進める

                // urlを取得する
                byte[] buf = new byte[urlLength[0]];
                Marshal.Copy(p + offset, buf, 0, urlLength[0]); // ポインタのアドレスからurlLength分のバイトデータを取得する
                offset += urlLength[0]; // urlLength分進める
                string url = System.Text.Encoding.UTF8.GetString(buf);
                linkInfo.SetURL(url);

                // 図形の数を取得する
                int[] rectsCount = new int[1];
                Marshal.Copy(p + offset, rectsCount, 0, 1);
                offset += 4; // 4バイト進める

                List<Rect> linkRects = new List<Rect>();
                for (int j = 0; j < rectsCount[0]; j++)
                {
                    double[] rectData = new double[4];
                    // Each rect is four doubles (x, y, width, height) of 8 bytes each, hence the
                    // 32-byte step.
                    Marshal.Copy(p + offset, rectData, 0, 4);
                    offset += 32; // 32バイト進める
                    Rect rect = new Rect();
                    rect.X = rectData[0];
                    rect.Y = rectData[1];
                    rect.Width = rectData[2];
                    rect.Height = rectData[3];
                    linkRects.Add(rect);
                }
                linkInfo.SetRects(linkRects);

                _links.Add(linkInfo);
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                return _closeCommand ?? (_closeCommand = new RelayCommand3(executeCloseCommand));
            }
        }
        private void backClosePopupView()
        {
            vwvm.ClosePopupDialog();
        }
        private void executeCloseCommand()
        {
            backClosePopupView();
        }

        /// <summary>
        /// リンク領域
        /// </summary>
        private sealed class LinkRegion
        {
            /// <summary>
            /// A url paired with every rectangle that hits it; one link can cover several rects.
            /// </summary>
            private string _url;
            private List<Rect> _rects;

            public string URL()
            {
                return _url;
            }

            public void SetURL(string url)
            {
                _url = url;
            }

            public List<Rect> Rects()
            {
                return _rects;
            }

            public void SetRects(List<Rect> rects)
            {
                _rects = rects;
            }
        }
    }
}
