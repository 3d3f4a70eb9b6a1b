namespace GarbeLia.Core.Ebook.Engine.Text
{
    using GarbeLia.Core.Ebook.Book;
    using GarbeLia.Core.Ebook.Engine.BookInfo;
    using GarbeLia.Core.Ebook.Engine.Font;
    using GarbeLia.Core.Ebook.Engine.Index;
    using GarbeLia.Core.Ebook.Engine.PageElement;
    using GarbeLia.Core.Ebook.Engine.ReadingInfo;
    using GarbeLia.Core.Ebook.Reader;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using FlowDirection = GarbeLia.Core.Ebook.Engine.FlowDirection;

    /// <summary>
    /// One object serves as engine, renderer, pager and search engine; Pager and SearchEngine
    /// return this same instance, so paging and search share Pages and the highlight range.
    /// </summary>
    internal class TextEngine : IEngine, IRenderer, IDisposable, IPager, ISearchEngine
    {
        // static
        const Int32 CHAR_WIDTH = 18;
        /// <summary>
        /// Base cell size at scale 1; CharWidth and CharHeight scale it up but never shrink it
        /// below this.
        /// </summary>
        const Int32 CHAR_HEIGHT = 18;
        const Double FONT_SIZE = 12;
        const Int32 LINE_SPACING = 6;
        /// <summary>
        /// Unit for both the gap between columns or rows and the page margin: each is MARGIN times
        /// the level's numeric value plus one, so a level whose value is 2 gives 18.
        /// </summary>
        const Int32 MARGIN = 6;
        /// <summary>
        /// When set, a red outline sized to each glyph's outline is drawn at every character; it
        /// does not change layout.
        /// </summary>
        static Boolean drawChRect = false;

        // member variable
        IReader _reader;
        BookInfoManager _bookinfoManager;
        /// <summary>
        /// Created on first access and keyed by the reader's file path; positions are
        /// SimpleCharacterIndex offsets into Text.
        /// </summary>
        BookmarkManager<SimpleCharacterIndex> _bookmarkManager;
        AnnotationManager<SimpleCharacterIndex> _annotationManager;
        Double _width, _height;
        Font.FontCollection _font;
        /// <summary>
        /// Stays 0 until set; cells then keep their base size, because CharWidth and CharHeight
        /// treat any scale below 1 as 1.
        /// </summary>
        Double _fontScale;
        FlowDirection _textDirection = FlowDirection.TopToBottom;
        /// <summary>
        /// Never filled, so TableOfContents is always an empty list.
        /// </summary>
        IEnumerable<TableOfContents> _toc = new List<TableOfContents>();
        RendererCapability _capability = new RendererCapability {
            CanChangeFont = true,
            CanScaleFont = true,
            CanChangeLineSpacing = true,
            CanChangeMargin = true,
            CanChangeTextDirection = true,
            CanSelectText = true,
        };
        SpacingLevel _lineSpacing = SpacingLevel.Middle;
        SpacingLevel _margin = SpacingLevel.Middle;

        // member property
        string Text { get; set; }
        /// <summary>
        /// Truncated to whole units: scale 1.5 gives 27, and scale 0.8 gives 18 because of the
        /// clamp.
        /// </summary>
        int CharWidth { get { return (int)(CHAR_WIDTH * Math.Max(this.FontScale, 1)); } }
        int CharHeight { get { return (int)(CHAR_HEIGHT * Math.Max(this.FontScale, 1)); } }
        /// <summary>
        /// Start of each page in ascending character order, rebuilt by Reflow; the pager's
        /// FirstOrDefault and LastOrDefault lookups rely on this order.
        /// </summary>
        List<TextPageIndex> Pages { get; set; } = new List<TextPageIndex>();
        /// <summary>
        /// Null until the first Reflow or render; each Reflow replaces it, so link areas from an
        /// old layout are dropped.
        /// </summary>
        LinkManager Link { get; set; }

        //-- member function
        public TextEngine(IReader reader)
        {
            // Only loads the text; Pages stays empty until Width and Height are set, normally
            // through Init.
            Load(reader);
        }

        /// <summary>
        /// Concatenates each entry whose name ends with .txt in any letter case, in the reader's
        /// entry order, with no separator between files; StreamReader reads UTF-8 unless a byte
        /// order mark says otherwise.
        /// </summary>
        void Load(IReader reader)
        {
            _reader = reader;
            Text = "";
            foreach (var x in reader.Entries)
            {
                if (x.FileName.ToLower().EndsWith(".txt"))
                {
                    using (var stream = x.OpenStream())
                    {
                        var r = new StreamReader(stream);
                        Text += r.ReadToEnd();
                        stream.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Builds Pages without drawing: each layout call with a null context returns the index of
        /// the first character that did not fit, and that index becomes the next page's start.
        /// </summary>
        void Reflow()
        {
            // Skipped while either size is below 1, as when Init has set Width but not yet Height;
            // Pages then keeps whatever it held before.
            if (Width < 1 || Height < 1)
            {
                return;
            }

            Pages.Clear();
            // A fresh LinkManager drops every link area of the previous layout, whose page starts
            // may no longer match.
            Link = new LinkManager();
            for (int ch = 0; ch < Text.Length;)
            {
                // The page is recorded before its layout, so character 0 always starts page 0 and
                // each later start is strictly greater; empty text leaves Pages empty.
                Pages.Add(new TextPageIndex(this.Pages.Count, new SimpleCharacterIndex(ch)));
                // Uses the same routine Render uses for the current direction, so the measured
                // page breaks match what is drawn.
                var next = (TextDirection == FlowDirection.LeftToRight)
                    ? RenderHorizontal(null, ch, ch, null)
                    : RenderWithSingleVertGlyphRun(null, ch, ch, null);
                if (next <= ch)
                {
                    // No character fits on a page, so stop after one page.
                    break;
                }
                ch = next;
            }
        }

        int Render(RenderContext context, int chIndex)
        {
            var lineSpacing = MARGIN * ((int)LineSpacing + 1);
            var margin = MARGIN * ((int)Margin + 1);

            var vert = false;
            var x = 0.0;
            var y = 0.0;

            for (var left = Width - CharWidth - margin; left > margin; left -= (CharWidth + lineSpacing))
            {
                for (var top = margin; top < Height - CharHeight - margin; top += CharHeight)
                {
                    if (chIndex >= Text.Length)
                    {
                        break;
                    }
                    var ch = Text[chIndex++];
                    if (ch == '\n')
                    {
                        break;
                    }

                    if (context != null)
                    {
                        if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') ||
                            (vert && (ch == ' ' || ch == ':' || ch == '/' || ch == '.' || ch == ',' || ch == '_')))
                        {
                            // 英数字記号
                            if (vert == false)
                            {
                                context.SetTextColor(Colors.Blue);
                                context.PushTransform(new RotateTransform(90, left + CharWidth, top));
                                x = left + CharWidth - top;
                                y = top;
                                vert = true;
                            }
                            DrawCharacter(context, ch, false, x + top, y);
                        }
                        else
                        {
                            if (vert == true)
                            {
                                // 向き戻し
                                context.SetTextColor(Colors.Black);
                                context.Pop();
                                vert = false;
                            }
                            DrawCharacter(context, ch, true, left, top);
                        }
                    }
                }
                if (vert == true)
                {
                    // 向き戻し
                    context.SetTextColor(Colors.Black);
                    context.Pop();
                    vert = false;
                }
            }
            if (vert == true)
            {
                // 向き戻し
                context.SetTextColor(Colors.Black);
                context.Pop();
                vert = false;
            }
            return chIndex;
        }

        /// <summary>
        /// Lays out one vertical page from chIndex and returns the index after the last character
        /// consumed. Columns run from the right edge leftwards and fill from the top. CJK and other
        /// characters are drawn in vertical glyph form straight into context. Latin runs go into a
        /// second context drawn sideways, which is then rotated a quarter turn onto the page. With
        /// a null context only positions are walked.
        /// </summary>
        int RenderWithSingleVertGlyphRun(RenderContext context, int chIndex, int firstChIndex, IPageElements pageElement)
        {
            // Example: a spacing level whose value is 1 gives a 12-unit gap between columns; the
            // margin follows the same formula from its own level.
            var lineSpacing = MARGIN * ((int)LineSpacing + 1);
            var margin = MARGIN * ((int)Margin + 1);
            // Together with the current size, this identifies the page's link areas in
            // LinkManager.
            var pageStartIndex = chIndex;
            var isSecondPage = (chIndex == firstChIndex) ? false : true;

            // Link regions of this page are replaced on every render. Regions of other pages are
            // kept, so HitTest works for each page of a spread, until the next Reflow clears them.
            Link = Link ?? new LinkManager();
            Link.Discard(pageStartIndex, Width, Height);
            // Created at the page's first Latin letter and shared by all its columns, then
            // composited once after the last column; finally disposes it even if drawing throws.
            RenderContext vertCtx = null;
            try
            {
                // Example at Width 600, margin 12, CharWidth 18 and gap 12: columns start at left
                // 570, 540 and so on down to 30, which makes 19 columns.
                for (var left = Width - CharWidth - margin;
                    left > margin;
                    left -= (CharWidth + lineSpacing))
                {
                    // Outline of the search match within this column; it is reset per column, so a
                    // match that spans columns gets one rectangle per column.
                    var highlight = Rect.Empty;
                    // Cells touch with no gap, and the bottom cell must end above the margin;
                    // Height 800 with margin 12 fits tops from 12 to 768, 43 cells.
                    for (var top = margin; top < Height - CharHeight - margin; top += CharHeight)
                    {
                        if (chIndex >= Text.Length)
                        {
                            break;
                        }

                        var ch = Text[chIndex++];
                        // The loop step still runs after continue, so a carriage return leaves its
                        // cell empty.
                        if (ch == '\r')
                        {
                            //改行なのでスキップして次の文字を読む
                            continue;
                        }
                        // A line feed ends the column, leaving the rest blank, and the next
                        // character starts the next column; any open link is committed, so a URL
                        // never continues past a line break.
                        if (ch == '\n')
                        {
                            // 見つけたら改行終了
                            if (Link.HasArea)
                            {
                                Link.Commit();
                            }
                            break;
                        }
                        
                        // Drawing, element recording, link building and highlighting all need a
                        // context, so Reflow's passes only advance chIndex.
                        if (context != null)
                        {
                            if (chIndex - 1 == firstChIndex) // 1ページ目の開始文字
                            {
                                if (isSecondPage == true) // 2ページ目以降の場合
                                {
                                    // オレンジの枠線をつける
                                    context.DrawRectangle(Brushes.Orange, null, new Rect(left, top, CharWidth, CharHeight));
                                }
                            }

                            // Punctuation counts as Latin only once the rotated context exists, so
                            // a leading period stays in vertical glyph form. After any Latin letter
                            // on the page, those marks continue the run; a space ends it.
                            if ((ch >= 'a' && ch <= 'z') ||
                                (ch >= 'A' && ch <= 'Z') ||
                                (vertCtx != null && (ch == ':' || ch == '/' || ch == '.' || ch == ',' || ch == '_')))
                            {
                                //--英数字記号 --
                                //半角英数記号の場合、横ベースラインからcharを縦書きで作成する
                                // 縦書きベースのRenderContextを作成する
                                if (vertCtx == null) // RenderContextが一度も作成されていない場合
                                {
                                    // Sized Height by Width, the page turned on its side, so each
                                    // page column becomes a row here.
                                    vertCtx = new RenderContext(Height, Width);
                                    // The sideways glyphs copy the page's magnification and font
                                    // size so they match the vertical ones in scale; they use the
                                    // Normal font in blue, while the main text is Gothic in black.
                                    vertCtx.SetMagnification(context.Magnification);
                                    vertCtx.SetTextColor(Colors.Blue);
                                    vertCtx.SetTextDirection(FlowDirection.LeftToRight);
                                    vertCtx.SetFont(Font.Normal);
                                    vertCtx.SetFontSize(FONT_SIZE * FontScale);
                                }

                                // outlineを取得しているのは、垂直ベースラインを使った描画を行った際に正常に文字が表示されないため
                                if (drawChRect == true)
                                {
                                    // 文字矩形はoutline矩形に合わせる
                                    var outlineSize = vertCtx.GetGlyphOutlineSize(ch, false);
                                    var r = new Rect(top, Width - (left + CharWidth), outlineSize.Width, outlineSize.Height);
                                    // 文字矩形を作る
                                    vertCtx.DrawRectangle(null, new Pen(Brushes.Red, 1), r);
                                }
                                // グリフをベースラインに乗せて等倍描画
                                DrawCharacter(vertCtx, ch, false, top, Width - (left + CharWidth));

                                // 文字範囲を登録
                                if (pageElement != null)
                                {
                                    // Records the cell in page coordinates, not vertCtx
                                    // coordinates, flagged as non-vertical to match the glyph form
                                    // drawn.
                                    pageElement.Add(ch, chIndex - 1, new Rect(left, top, CharWidth, CharHeight), false);
                                }

                                // リンク開始
                                if (!Link.HasArea)
                                {
                                    // A run opens at the first Latin character after a non-Latin
                                    // one. It is tagged with this page's start and size, so
                                    // HitTest matches it only on this page at this size.
                                    Link.Begin(pageStartIndex, Width, Height);
                                }
                                // 領域開始
                                if (!Link.HasRect)
                                {
                                    // A zero-height rect is not Rect.Empty, so HasRect turns true
                                    // here, and GrowRect then adds one cell per character; nine
                                    // characters in a column give a rect nine cells tall.
                                    Link.SetRectStart(left, top, CharWidth, 0);
                                }
                                // 縦伸ばし
                                Link.GrowRect(0, CharHeight);
                                // リンク文字列作成
                                Link.AppendChar(ch);
                            }
                            else
                            {
                                //-- 漢字ひらがななど --
                                //文字配置枠を描画
                                if (drawChRect == true)
                                {
                                    // 文字矩形はoutline矩形に合わせる
                                    var outlineSize = context.GetGlyphOutlineSize(ch, true);
                                    // 文字矩形を作る
                                    var r = new Rect(left, top, outlineSize.Width, outlineSize.Height);
                                    context.DrawRectangle(null, new Pen(Brushes.Red, 1), r);
                                }

                                DrawCharacter(context, ch, true, left, top);

                                // 文字範囲を登録
                                if (pageElement != null)
                                {
                                    // Flagged as vertical, matching the vertical glyph form drawn
                                    // just before.
                                    pageElement.Add(ch, chIndex - 1, new Rect(left, top, CharWidth, CharHeight), true);
                                }

                                // 領域終了
                                if (Link.HasArea)
                                {
                                    Link.Commit();
                                }
                            }

                            //・単一文字が範囲内に存在する場合、選択文字として登録開始。
                            if (chIndex - 1 >= SearchHighlightStart && chIndex - 1 < SearchHighlightEnd)
                            {
                                // 矩形を作る
                                if (highlight.IsEmpty)
                                {
                                    // Outlines characters at offsets from SearchHighlightStart up
                                    // to but not including SearchHighlightEnd; each further cell
                                    // below grows the rect by one cell height.
                                    highlight = new Rect(left, top, CharWidth, CharHeight);
                                }
                                else
                                {
                                    // 前値 > 単一文字X値の場合、単一文字Xを新矩形の起点にしたい
                                    if (highlight.X > left)
                                    {
                                        highlight.Width = highlight.X - left + CharWidth;
                                        highlight.X = left;
                                    }

                                    highlight.Height += CharHeight;
                                }
                            } // endif
                        } // endif context
                    }  // 縦文字ループ

                    // Closes this column's part of an open link without ending the run, so a URL
                    // that wraps into the next column keeps one string with one rect per column.
                    Link.PushRect();

                    if (highlight.IsEmpty == false)
                    {
                        // Drawn after the column's glyphs as an outline, so they stay visible.
                        context.DrawRectangle(null, new Pen(Brushes.Orange, 1), highlight);
                        highlight = Rect.Empty;
                    }
                }

                if (vertCtx != null)
                {
                    //90度回転した縦書きコンテキストを、元の横向きコンテキストに書き込む
                    context.PushTransform(new TranslateTransform((Width - Height) / 2, (Height - Width) / 2));
                    context.PushTransform(new RotateTransform(90, Height / 2, Width / 2));

                    context.DrawRenderContext(vertCtx);

                    // Pops both transforms so that later drawing on the context is not rotated.
                    context.Pop();
                    context.Pop();
                }

                // Commits a run that reaches the page's end. A URL split by a page break keeps
                // this first part, and the part on the next page is kept only if its own text
                // begins with the scheme.
                if (Link.HasArea)
                {
                    Link.Commit();
                }

                // This becomes the next page's start; when the text runs out it equals
                // Text.Length, which ends Reflow's loop.
                return chIndex;
            }
            finally
            {
                if (vertCtx != null)
                {
                    //メモリ解放
                    vertCtx.Dispose();
                    vertCtx = null;
                }
            }
        }

        void DrawCharacter(RenderContext context, char ch, bool useVertGlyph, double x, double y)
        {
            //ベースラインにテキストを乗せて書き込む
            context.DrawCharacterOnBaseline(ch, useVertGlyph, x, y);
        }

        /// <summary>
        /// Lays out one horizontal page, with rows from the top and cells from the left, and draws
        /// every character in horizontal form. Latin letters and the marks : / . , _ are blue and
        /// always form link runs; everything else is black. Returns the index after the last
        /// character consumed, like the vertical routine.
        /// </summary>
        int RenderHorizontal(RenderContext context, int chIndex, int firstChIndex, IPageElements pageElement)
        {
            var lineSpacing = MARGIN * ((int)LineSpacing + 1);
            var margin = MARGIN * ((int)Margin + 1);
            var pageStartIndex = chIndex;
            var isSecondPage = (chIndex == firstChIndex) ? false : true;

            Link = Link ?? new LinkManager();
            Link.Discard(pageStartIndex, Width, Height);
            // Example at Height 800, margin 12, CharHeight 18 and gap 12: rows sit at top 12, 42
            // and so on up to 762, which makes 26 rows.
            for (var top = margin; top < Height - CharHeight - margin; top += (CharHeight + lineSpacing))
            {
                var highlight = Rect.Empty;
                // Cells touch within a row; Width 600 with margin 12 and CharWidth 18 fits 31
                // cells, the last at left 552.
                for (var left = margin;
                    left < Width - CharWidth - margin;
                    left += CharWidth)
                {
                    if (chIndex >= Text.Length)
                    {
                        break;
                    }
                    var ch = Text[chIndex++];
                    // As in vertical layout, the loop step still runs, so the carriage return
                    // leaves its cell empty.
                    if (ch == '\r')
                    {
                        //改行なのでスキップして次の文字を読む
                        continue;
                    }
                    // A line feed ends the row and commits any open link; the next character
                    // starts the next row.
                    if (ch == '\n')
                    {
                        if (Link.HasArea)
                        {
                            Link.Commit();
                        }
                        break;
                    }

                    if (context != null)
                    {
                        if (chIndex - 1 == firstChIndex) // 1ページ目の開始文字
                        {
                            if (isSecondPage == true) // 2ページ目以降の場合
                            {
                                // オレンジの枠線をつける
                                context.DrawRectangle(Brushes.Orange, null, new Rect(left, top, CharWidth, CharHeight));
                            }
                        }

                        if ((ch >= 'a' && ch <= 'z') ||
                            (ch >= 'A' && ch <= 'Z') ||
                            (ch == ':' || ch == '/' || ch == '.' || ch == ',' || ch == '_'))
                        {
                            // 文字矩形はoutline矩形に合わせる
                            if (drawChRect == true)
                            {
                                var outlineSize = context.GetGlyphOutlineSize(ch, false);
                                // 文字矩形を作る
                                var r = new Rect(left, top, outlineSize.Width, outlineSize.Height);
                                context.DrawRectangle(null, new Pen(Brushes.Red, 1), r);
                            }

                            // 半角
                            context.SetTextColor(Colors.Blue);
                            DrawCharacter(context, ch, false, left, top);
                            // 文字範囲を登録
                            if (pageElement != null)
                            {
                                pageElement.Add(ch, chIndex - 1, new Rect(left, top, CharWidth, CharHeight), false);
                            }

                            // リンク開始
                            if (!Link.HasArea)
                            {
                                Link.Begin(pageStartIndex, Width, Height);
                            }
                            // 領域開始
                            if (!Link.HasRect)
                            {
                                // Starts at zero width and full cell height; GrowRect then adds
                                // CharWidth per character.
                                Link.SetRectStart(left, top, 0, CharHeight);
                            }
                            // 横伸ばし
                            Link.GrowRect(CharWidth, 0);
                            // リンク文字列作成
                            Link.AppendChar(ch);
                        }
                        else
                        {
                            // 全角(横書きメトリクスを使用)

                            if (drawChRect == true)
                            {
                                // 文字矩形はoutline矩形に合わせる
                                var outlineSize = context.GetGlyphOutlineSize(ch, false);
                                // 文字矩形を作る
                                var r = new Rect(left, top, outlineSize.Width, outlineSize.Height);
                                context.DrawRectangle(null, new Pen(Brushes.Red, 1), r);
                            }

                            // The color is set before each glyph because the context keeps the
                            // last color, and runs alternate between blue and black.
                            context.SetTextColor(Colors.Black);
                            DrawCharacter(context, ch, false, left, top);
                            // 文字範囲を登録
                            if (pageElement != null)
                            {
                                pageElement.Add(ch, chIndex - 1, new Rect(left, top, CharWidth, CharHeight), false);
                            }

                            // 領域終了
                            if (Link.HasArea)
                            {
                                Link.Commit();
                            }
                        }

                        if (chIndex - 1 >= SearchHighlightStart && chIndex - 1 < SearchHighlightEnd)
                        {
                            if (highlight.IsEmpty)
                            {
                                // Horizontal counterpart of the vertical highlight: one outline
                                // per row, widened by CharWidth per matching cell.
                                highlight = new Rect(left, top, CharWidth, CharHeight);
                            }
                            else
                            {
                                highlight.Width += CharWidth;
                                if (highlight.Y > top)
                                {
                                    highlight.Height = highlight.Y - top + CharHeight;
                                    highlight.Y = top;
                                }
                            }
                        }
                    }
                }

                // Closes this row's part of an open link, so a URL wrapping to the next row keeps
                // one string with one rect per row.
                Link.PushRect();

                if (highlight.IsEmpty == false)
                {
                    context.DrawRectangle(null, new Pen(Brushes.Orange, 1), highlight);
                    highlight = Rect.Empty;
                }
            }
            // Commits a run that reaches the end of the page.
            if (Link.HasArea)
            {
                Link.Commit();
            }

            return chIndex;
        }

        /// <summary>
        /// Width and Height each reflow when set. On a fresh engine the first reflow returns early
        /// because Height is still 0, so layout happens once, at the Height assignment. Font does
        /// not affect layout, so it is set last and triggers no reflow.
        /// </summary>
        public void Init(double width, double height, Font.FontCollection font)
        {
            this.Width = width;
            this.Height = height;
            this.Font = font;
        }
        public IBookInfoManager BookInfoManager
        {
            get
            {
                // Created on first access; GetBookInfo returns null, so no book details come from
                // the text.
                return _bookinfoManager ?? (_bookinfoManager = new BookInfoManager(_reader.FilePath, GetBookInfo));
            }
        }
        BookDetail GetBookInfo()
        {
            return null;
        }
        public IEnumerable<TableOfContents> TableOfContents
        {
            get
            {
                return _toc;
            }
        }

        public IPager Pager
        {
            get
            {
                return this;
            }
        }
        public IBookmarkManager BookmarkManager
        {
            get
            {
                return _bookmarkManager ?? (_bookmarkManager = new BookmarkManager<SimpleCharacterIndex>(_reader.FilePath));
            }
        }
        public IAnnotationManager AnnotationManager
        {
            get
            {
                return _annotationManager ?? (_annotationManager = new AnnotationManager<SimpleCharacterIndex>(_reader.FilePath));
            }
        }
        public ISearchEngine SearchEngine
        {
            get
            {
                return this;
            }
        }

        public Stream GetThumbnail()
        {
            return null;
        }
        /// <summary>
        /// Pages in the current layout; 0 until a Reflow has run with both sizes at least 1.
        /// </summary>
        public int TotalPage
        {
            get
            {
                return Pages.Count;
            }
        }
        /// <summary>
        /// Counts every char of Text, carriage returns and line feeds included.
        /// </summary>
        public int TotalCharacters
        {
            get
            {
                return Text.Length;
            }
        }
        /// <summary>
        /// Plain text has no fixed page size; layout follows Width and Height.
        /// </summary>
        public int OriginalPageWidth
        {
            get
            {
                return 0;
            }
        }
        public int OriginalPageHeight
        {
            get
            {
                return 0;
            }
        }
        public FlowDirection PageDirection
        {
            get
            {
                // Vertical text turns pages right to left; any other direction turns them left to
                // right.
                return (TextDirection != FlowDirection.TopToBottom)
                    ? FlowDirection.LeftToRight
                    : FlowDirection.RightToLeft;
            }
        }
        /// <summary>
        /// Changing direction repaginates at once, like the size, scale, spacing and margin
        /// setters.
        /// </summary>
        public FlowDirection TextDirection
        {
            get
            {
                return _textDirection;
            }
            set
            {
                _textDirection = value;
                Reflow();
            }
        }
        /// <summary>
        /// Each assignment reflows, even with an unchanged value, which rebuilds Pages and drops
        /// all link areas.
        /// </summary>
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                Reflow();
            }
        }
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                Reflow();
            }
        }

        public RendererCapability Capability
        {
            get
            {
                return _capability;
            }
        }
        /// <summary>
        /// Unlike the other setters this does not reflow: layout uses fixed cell sizes derived from
        /// FontScale, never from font metrics.
        /// </summary>
        public FontCollection Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }
        /// <summary>
        /// Changes both the drawn font size and the cell size, so the pages are rebuilt.
        /// </summary>
        public double FontScale
        {
            get
            {
                return _fontScale;
            }
            set
            {
                _fontScale = value;
                Reflow();
            }
        }
        public SpacingLevel LineSpacing
        {
            get
            {
                return _lineSpacing;
            }
            set
            {
                _lineSpacing = value;
                Reflow();
            }
        }
        public SpacingLevel Margin
        {
            get
            {
                return _margin;
            }
            set
            {
                _margin = value;
                Reflow();
            }
        }
        public bool HasCoverPage
        {
            get
            {
                return false;
            }
        }
        public bool CanShowSpread
        {
            get
            {
                return true;
            }
        }

        //Renderer
        public void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, IPageElements pageElement)
        {
            // Returns before touching the context when no page is given.
            if (index == null)
            {
                return;
            }

            context.SetMagnification(magnification);

            //-- フォント、文字サイズ、色の指定
            context.SetFont(Font.Gothic);
            // The font size is 12 times the scale, so scale 1.5 draws at 18 in cells of 27.
            context.SetFontSize(FONT_SIZE * FontScale);
            context.SetTextColor(Colors.Black);

            // Indices of another type cast to null, and nothing is drawn.
            var page = CastPI(index);
            if (page == null)
            {
                return;
            }
            // Layout starts at the page's stored character index, so the drawn page matches the
            // one Reflow measured as long as no setting has changed since.
            if (TextDirection == FlowDirection.LeftToRight)
            {
                RenderHorizontal(context, page.Index.CharacterIndex, page.Index.CharacterIndex, pageElement);
            }
            else
            {
                RenderWithSingleVertGlyphRun(context, page.Index.CharacterIndex, page.Index.CharacterIndex, pageElement);
            }
        }

        // Renderer
        public PageLink HitTest(IPageIndex index, Point pt)
        {
            // Areas are recorded only while a page is drawn, so links answer only after the page
            // has been rendered at the current Width and Height.
            if (index == null || Link == null)
            {
                return null;
            }
            var page = CastPI(index);
            if (page == null)
            {
                return null;
            }
            return Link.HitTest(pt, page.Index.CharacterIndex, Width, Height);
        }

        // IPager
        public IPageIndex FirstPage()
        {
            // Always character 0 with page number 0, even when Pages is empty.
            return new TextPageIndex(0, new SimpleCharacterIndex(0));
        }
        public bool HasNext(IPageIndex currentIndex)
        {
            var page = this.CastPI(currentIndex);
            if (page == null)
            {
                return false;
            }
            // With no pages, the lifted comparison against null is false. Example: with starts 0,
            // 120 and 250, current 120 gives true and current 250 gives false.
            if (Pages.LastOrDefault()?.Index?.CharacterIndex > page.Index.CharacterIndex)
            {
                return true;
            }
            return false;
        }
        public IPageIndex Next(IPageIndex currentIndex)
        {
            if (currentIndex == null)
            {
                return null;
            }
            var page = this.CastPI(currentIndex);
            if (page == null)
            {
                return null;
            }
            // Pages is ascending, so the first larger start is the next page, and the current
            // index need not be a page start. Example: starts 0, 120 and 250 with current 130 give
            // 250; after the last page the result is null.
            return Pages.FirstOrDefault(p => page.Index.CharacterIndex < p.Index.CharacterIndex);
        }
        public bool HasPrev(IPageIndex currentIndex)
        {
            var page = this.CastPI(currentIndex);
            if (page == null)
            {
                return false;
            }
            // True for any start above 0, without consulting Pages.
            return page.Index.CharacterIndex > 0;
        }
        public IPageIndex Prev(IPageIndex currentIndex)
        {
            if (currentIndex == null)
            {
                return null;
            }
            var page = this.CastPI(currentIndex);
            if (page == null)
            {
                return null;
            }
            // Last start below the current one; with starts 0, 120 and 250, current 120 gives 0,
            // and current 0 gives null.
            return Pages.LastOrDefault(p => page.Index.CharacterIndex > p.Index.CharacterIndex);
        }
        public IPageIndex CreatePageIndex(int index)
        {
            // Page numbers are zero-based positions in Pages; an out-of-range number gives null.
            if (index < Pages.Count && index >= 0)
            {
                return Pages[index];
            }
            else
            {
                return null;
            }
        }
        public ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
        {
            var p = CastPI(src);
            if (p == null)
            {
                return null;
            }
            // Returns the page's stored SimpleCharacterIndex object itself.
            return p.Index;
        }
        public IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
        {
            return GetCurrentPage(src);
        }

        /// <summary>
        /// Yields null, rather than throwing, for null or for an index of another type.
        /// </summary>
        TextPageIndex CastPI(IPageIndex index)
        {
            if (index == null)
            {
                return null;
            }
            return index as TextPageIndex;
        }
        SimpleCharacterIndex CastCI(ICharacterIndex index)
        {
            if (index == null)
            {
                return null;
            }
            return index as SimpleCharacterIndex;
        }
        TextPageIndex GetCurrentPage(ICharacterIndex src)
        {
            var index = this.CastCI(src);
            if (index == null)
            {
                return null;
            }
            // Last page starting at or before the character: character 200 with starts 0, 120 and
            // 250 gives the page at 120; empty Pages gives null.
            return Pages.LastOrDefault(p => index.CharacterIndex >= p.Index.CharacterIndex);
        }
        public void Dispose()
        {
        }

        // ISearchEngine
        int SearchHighlightStart { get; set; }
        /// <summary>
        /// Match range as start inclusive to end exclusive in Text offsets, read by both layout
        /// routines while drawing. Both begin at 0, an empty range, and CancelSearch sets both to
        /// -1, which is also empty.
        /// </summary>
        int SearchHighlightEnd { get; set; }

        /// <summary>
        /// True because the layout routines outline the match themselves during Render.
        /// </summary>
        public bool HighlightAlreadyDrawn
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Searches forward from the given position itself, so a match starting exactly there is
        /// found.
        /// </summary>
        public ICharacterIndex BeginSearch(string text, ICharacterIndex start)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var startIndex = this.CastCI(start);
            return this.Search(text, startIndex.CharacterIndex, this.Text.IndexOf, this.Text.IndexOf);
        }
        public ICharacterIndex SearchNext(string text, ICharacterIndex start)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var startIndex = this.CastCI(start);
            // Starts one past the given position, so the match beginning there, found last time,
            // is skipped.
            return this.Search(text, startIndex.CharacterIndex + 1, this.Text.IndexOf, this.Text.IndexOf);
        }
        public ICharacterIndex SearchPrev(string text, ICharacterIndex start)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var startIndex = this.CastCI(start);
            // Searches backward from one before the given position; LastIndexOf from an index
            // finds only matches lying wholly at or before it.
            return this.Search(text, startIndex.CharacterIndex - 1, this.Text.LastIndexOf, this.Text.LastIndexOf);
        }

        /// <summary>
        /// Searches from startIndex, clamped to the last character. On a miss, or when startIndex
        /// is 0 or below, it searches the whole text instead, so results wrap around. Example: in
        /// Text "abcabc", a next search for "bc" after 1 starts at 2 and finds 4, highlighting 4 to
        /// 6. A next search after 4 finds nothing from 5 and wraps to 1.
        /// </summary>
        ICharacterIndex Search(string text, int startIndex, Func<string, int, int> funcFindFromIndex, Func<string, int> funcFindDefault)
        {
            // Leading and trailing white space are ignored, and the highlight length uses the
            // trimmed text.
            var searchText = text.Trim();
            int index = -1;
            if (startIndex > 0)
            {
                index = funcFindFromIndex(searchText, Math.Min(startIndex, this.Text.Length - 1));
            }
            if (index < 0)
            {
                index = funcFindDefault(searchText);
            }
            this.SearchHighlightStart = index;
            this.SearchHighlightEnd = index;
            if (index < 0)
            {
                // A miss leaves the range at -1 to -1, so nothing is outlined.
                return null;
            }
            this.SearchHighlightEnd += searchText.Length;
            return new SimpleCharacterIndex(index);
        }

        public void CancelSearch()
        {
            this.SearchHighlightStart = -1;
            this.SearchHighlightEnd = -1;
        }

        /// <summary>
        /// Holds one link's rects, one per column or row it spans, tagged with the page start index
        /// and render size it was laid out for.
        /// </summary>
        class LinkArea
        {
            private List<Rect> _characterRects = new List<Rect>();
            private int _chIndex;
            private double _renderWidth;
            private double _renderHeight;

            public LinkArea(int chIndex, double renderWidth, double renderHeight)
            {
                this._chIndex = chIndex;
                this._renderWidth = renderWidth;
                this._renderHeight = renderHeight;
            }

            public PageLink Link { get; set; }
            public bool IsFor(int chIndex, double renderWidth, double renderHeight)
            {
                // Sizes are compared exactly, so areas laid out at any other size never match.
                return _chIndex == chIndex
                    && _renderWidth == renderWidth
                    && _renderHeight == renderHeight;
            }
            public List<Rect> CharacterRects
            {
                get
                {
                    return _characterRects;
                }
                set
                {
                    _characterRects = value;
                }
            }

            public bool HitTest(Point pt, int chIndex, double renderWidth, double renderHeight)
            {
                if (!IsFor(chIndex, renderWidth, renderHeight))
                {
                    return false;
                }
                if (CharacterRects.Any(rect => rect.Contains(pt)))
                {
                    return true;
                }
                return false;
            }
        }
        class LinkManager
        {
            StringBuilder _linkString = new StringBuilder();
            /// <summary>
            /// Rect.Empty means no rect is being built for the current column or row.
            /// </summary>
            Rect _linkRect = Rect.Empty;
            List<LinkArea> _linkAreas = new List<LinkArea>();
            /// <summary>
            /// Run in progress; it is null between runs, which is what HasArea reports.
            /// </summary>
            LinkArea _linkArea = null;

            List<LinkArea> LinkAreas
            {
                get
                {
                    return _linkAreas;
                }
            }
            public bool HasArea
            {
                get
                {
                    return _linkArea != null;
                }
            }
            public bool HasRect
            {
                get
                {
                    return _linkRect.IsEmpty == false;
                }
            }
            public void Begin(int chIndex, double renderWidth, double renderHeight)
            {
                _linkArea = new LinkArea(chIndex, renderWidth, renderHeight);
                _linkString.Clear();
                _linkRect = Rect.Empty;
            }
            public void AppendChar(char ch)
            {
                _linkString.Append(ch);
            }
            public void SetRectStart(double x, double y, double width, double height)
            {
                _linkRect = new Rect(x, y, width, height);
            }
            /// <summary>
            /// Called only after SetRectStart, so the rect is never Rect.Empty here; being a struct
            /// field, it is updated in place.
            /// </summary>
            public void GrowRect(double widht, double height)
            {
                _linkRect.Width += widht;
                _linkRect.Height += height;
            }
            /// <summary>
            /// Does nothing without an open run or rect, so it can be called at every column or row
            /// end.
            /// </summary>
            public void PushRect()
            {
                if (_linkArea == null || !HasRect)
                {
                    return;
                }
                _linkArea.CharacterRects.Add(_linkRect);
                _linkRect = Rect.Empty;
            }
            /// <summary>
            /// The scheme check ignores case. A run with other text, such as "Chapter", is dropped
            /// with its rects, and the run ends either way.
            /// </summary>
            public void Commit()
            {
                PushRect();
                if (_linkArea != null && _linkString.Length > 0)
                {
                    var linkString = _linkString.ToString();
                    if (linkString.ToLower().StartsWith("http://")
                        || linkString.ToLower().StartsWith("https://"))
                    {
                        _linkArea.Link = new PageLink { Uri = linkString };
                        LinkAreas.Add(_linkArea);
                    }
                    _linkString.Clear();
                }
                _linkArea = null;
            }

            /// <summary>
            /// Removes the areas of one page at one size before that page is laid out again, so
            /// repeated renders do not pile up duplicates.
            /// </summary>
            public void Discard(int chIndex, double renderWidth, double renderHeight)
            {
                LinkAreas.RemoveAll(a => a.IsFor(chIndex, renderWidth, renderHeight));
            }

            /// <summary>
            /// The first matching area wins; the result is null when the point is outside every
            /// rect recorded for that page and size.
            /// </summary>
            public PageLink HitTest(Point pt, int chIndex, double renderWidth, double renderHeight)
            {
                var area = LinkAreas.FirstOrDefault(a =>
                {
                    return a.HitTest(pt, chIndex, renderWidth, renderHeight);
                });
                return area?.Link;
            }
        }
    }
}
