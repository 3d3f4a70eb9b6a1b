/*
 * Runs a text search across the pages of a PDF and highlights the current hit. The public search
 * calls take the engine mutex. They turn a start position into a page range, then scan pages
 * through searchLoop. searchLoop asks the PDF interface to search each page it has not yet
 * visited, and caches any page with hits as a SearchResultInPage. The page cache, the set of
 * searched pages and the current hit mHit are shared state; CancelSearch, or a change of search
 * text, clears them. Draw later reads mHit to paint its rectangles on the rendered page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    public class PDFSearchEngine : ISearchEngine
    {
        private PDFEngine mEngine = null;
        private PDFInterface mPdfInterface = null;
        /// <summary>
        /// Per-page match data keyed by page index; only pages whose search returned hits are
        /// stored here.
        /// </summary>
        private SortedDictionary<int, SearchResultInPage> mSearchResult = null;
        /// <summary>
        /// Every page already searched for the current text, whether or not it had hits, so that
        /// searchLoop never asks the PDF interface about it twice.
        /// </summary>
        private List<int> mSearchedMark = null;
        /// <summary>
        /// The most recent hit returned by a search; Draw and needDrawing highlight only this page
        /// and character index.
        /// </summary>
        private PDFCharacterIndex mHit = null;
        /// <summary>
        /// Text of the previous search; when the next call brings different text, the cached
        /// results are discarded.
        /// </summary>
        private string mLastSearchedText = null;

        public PDFSearchEngine(PDFEngine engine, PDFInterface _interface)
        {
            mEngine = engine;
            mPdfInterface = _interface;
            mSearchResult = new SortedDictionary<int, SearchResultInPage>();
            mSearchedMark = new List<int>();
        }

        /// <summary>
        /// The list keeps each page at most once, because repeated marks are ignored.
        /// </summary>
        public void markPageSearched(int page)
        {
            if (mSearchedMark.Contains(page))
            {
                return;
            }
            mSearchedMark.Add(page);
        }

        public bool isPageMarked(int page)
        {
            return mSearchedMark.Contains(page);
        }

        public bool isPageMarked(PDFCharacterIndex index)
        {
            return this.isPageMarked(index.PageIndex);
        }

        /// <summary>
        /// Returns the cached matches for a page, or null when the page was never registered (not
        /// searched, or searched with no hits).
        /// </summary>
        public SearchResultInPage hasSearchResult(int page)
        {
            try
            {
                if (mSearchResult.Keys.Contains(page))
                {
                    return mSearchResult[page];
                }
            }
            catch (KeyNotFoundException)
            {}
            return null;
        }

        /// <summary>
        /// A page that is already registered throws ArgumentException, which is swallowed, so the
        /// first registration for a page is kept.
        /// </summary>
        public void registSearchResultInPage(int index, SearchResultInPage srip)
        {
            try
            {
                mSearchResult.Add(index, srip);
            }
            catch (ArgumentException)
            {}
            catch (OutOfMemoryException)
            {}
        }

        /// <summary>
        /// 検索一致部分をハイライト
        /// </summary>
        public List<Rect> getHilightRects(PDFCharacterIndex index)
        {
            // Yields null when the hit's page has no cached results; otherwise getRects yields
            // null unless a match starts exactly at the hit's character index.
            SearchResultInPage srip = null;
            try
            {
                srip = mSearchResult[index.PageIndex];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
            return srip.getRects(index.CharacterIndex);
        }

        /// <summary>
        /// True only while a hit exists and lies on the given page.
        /// </summary>
        public bool needDrawing(int pageIndex)
        {
            return (mHit != null) && (mHit.PageIndex == pageIndex);
        }

        public void Draw(RenderContext context, BitmapSource image, Rect drawRect, int pageIndex)
        {
            if (mHit == null || mHit.PageIndex != pageIndex)
            {
                return;
            }

            // Output buffer that pageToDevice fills with two device-space corner coordinates for
            // each rectangle.
            int[] deviceRect = new int[4];
            List<Rect> rects = this.getHilightRects(mHit);
            int len = rects.Count;

            if (len == 0)
            {
                return;
            }

            // Half-transparent yellow, used both as the fill and as the 1-pixel outline, so each
            // match looks like a marker stroke.
            SolidColorBrush hilightColorBrush = new SolidColorBrush(Color.FromArgb((byte)0x7F, (byte)0xFF, (byte)0xFF, (byte)0x00));
            Pen p = new Pen(hilightColorBrush, 1.0);

            for (int i = 0; i < len; i++)
            {
                Rect r = rects[i];
                PDFRect pr = new PDFRect(r.TopLeft, r.Size);
                // Converts the match rectangle from page coordinates to device coordinates
                // relative to drawRect, writing them into deviceRect.
                mPdfInterface.pageToDevice(mHit.PageIndex, drawRect, pr, deviceRect);

                // The corners may come back in either order, so the left/top come from the minimum
                // and the size from the absolute difference; e.g. {10, 80, 50, 60} gives left 10,
                // top 60, width 40, height 20.
                int left = Math.Min(deviceRect[0], deviceRect[2]);
                int top = Math.Min(deviceRect[1], deviceRect[3]);
                deviceRect[2] = Math.Abs(deviceRect[2] - deviceRect[0]);
                deviceRect[3] = Math.Abs(deviceRect[3] - deviceRect[1]);

                // The device coordinates are relative to the draw area, so they are shifted by
                // drawRect's origin before drawing.
                r = new Rect(drawRect.Left + left, drawRect.Top + top, (double)deviceRect[2], (double)deviceRect[3]);

                context.DrawRectangle(hilightColorBrush, p, r);
            }
        }

        /// <summary>
        /// Always reports true; Draw holds no flag of its own that could change this.
        /// </summary>
        public bool HighlightAlreadyDrawn
        {
            get
            {
                return true;
            }
        }

        public ICharacterIndex BeginSearch(string text, ICharacterIndex start)
        {
            try
            {
                // The mutex is taken first, and every exit path below, including the catch,
                // releases it exactly once before returning.
                mEngine.waitMutex();
                PDFCharacterIndex pidx = (PDFCharacterIndex)start;
                if (pidx == null)
                {
                    mEngine.releaseMutex();
                    return null;
                }

                // A new search text invalidates all cached page results and marks, so CancelSearch
                // runs before the text is recorded.
                if (mLastSearchedText == null)
                {
                    mLastSearchedText = text;
                }
                else if (mLastSearchedText.Equals(text) == false)
                {
                    this.CancelSearch();
                    mLastSearchedText = text;
                }

                // Scans from the start page to the last page, then wraps to page 0; the result
                // becomes the highlighted hit.
                mHit = beginSearch(text, pidx);

                mEngine.releaseMutex();
                return mHit;
            }
            catch (Exception)
            {
                mEngine.releaseMutex();
                return null;
            }
        }

        public ICharacterIndex SearchNext(string text, ICharacterIndex start)
        {
            try
            {
                mEngine.waitMutex();
                PDFCharacterIndex pidx = (PDFCharacterIndex)start;
                if (pidx == null)
                {
                    mEngine.releaseMutex();
                    return null;
                }

                if (mLastSearchedText == null)
                {
                    mLastSearchedText = text;
                }
                else if (mLastSearchedText.Equals(text) == false)
                {
                    this.CancelSearch();
                    mLastSearchedText = text;
                }

                // Skips past the current hit so that the same match is not found again; e.g. a hit
                // at character 12 for "abc" resumes at 15.
                pidx.CharacterIndex += text.Length;

                //検索済みのページであれば、削除した部分から次を検索
                SearchResultInPage srip = null;
                try
                {
                    // A page missing from the cache throws KeyNotFoundException, which leaves srip
                    // null and falls through to the page scan.
                    srip = mSearchResult[pidx.PageIndex];
                }
                catch (KeyNotFoundException)
                {
                    //検索済みでなければそのまま抜ける
                }
                PDFCharacterIndex nextToDelete = null;
                if (srip != null)
                {
                    // Gets the first cached match on this page whose character index is at or
                    // after the advanced position.
                    nextToDelete = srip.searchNext(pidx);
                }

                if (nextToDelete != null)
                {
                    mHit = nextToDelete;

                    mEngine.releaseMutex();
                    return nextToDelete;
                }

                // No later match on the current page, so the scan starts on the next page,
                // wrapping to 0 past the end; e.g. with 10 pages, a hit on page 9 continues from
                // page 0.
                int startPage = pidx.PageIndex + 1;

                if (mEngine.TotalPage <= startPage)
                {
                    startPage = 0;
                }
                // searchNext wraps around the document, so the current page is reached again at
                // the end of the scan and its cached first match can be returned.
                mHit = searchNext(text, new PDFCharacterIndex(startPage, 0));

                mEngine.releaseMutex();
                return mHit;
            }
            catch (Exception)
            {
                mEngine.releaseMutex();
                return null;
            }
        }

        public ICharacterIndex SearchPrev(string text, ICharacterIndex start)
        {
            try
            {
                mEngine.waitMutex();
                PDFCharacterIndex pidx = (PDFCharacterIndex)start;
                if (pidx == null)
                {
                    mEngine.releaseMutex();
                    return null;
                }

                if (mLastSearchedText == null)
                {
                    mLastSearchedText = text;
                }
                else if (mLastSearchedText.Equals(text) == false)
                {
                    this.CancelSearch();
                    mLastSearchedText = text;
                }

                // Steps one character back; at the start of a page it moves to the previous page,
                // with page 0 wrapping to the last page.
                if (pidx.CharacterIndex == 0)
                {
                    if (pidx.PageIndex == 0)
                    {
                        pidx.PageIndex = mEngine.TotalPage - 1;
                    }
                    else
                    {
                        pidx.PageIndex -= 1;
                    }
                    // -1 tells SearchResultInPage.searchPrev to search from the page's last
                    // character (NumChars - 1).
                    pidx.CharacterIndex = -1;
                }
                else
                {
                    pidx.CharacterIndex -= 1;
                }

                //検索済みのページであれば、削除した部分から次を検索
                SearchResultInPage srip = null;
                try
                {
                    srip = mSearchResult[pidx.PageIndex];
                }
                catch (KeyNotFoundException)
                {
                    //検索済みでなければそのまま抜ける
                }
                PDFCharacterIndex nextToDelete = null;
                if (srip != null)
                {
                    // Gets the last cached match on this page at or before the stepped-back
                    // position.
                    nextToDelete = srip.searchPrev(pidx);
                }

                if (nextToDelete != null)
                {
                    mHit = nextToDelete;

                    mEngine.releaseMutex();
                    return nextToDelete;
                }

                // The scan starts one page before pidx's page and wraps to the last page when it
                // falls below 0; the wrap part of searchPrev reaches pidx's page again later.
                int startPage = pidx.PageIndex - 1;
                if (startPage < 0)
                {
                    startPage = mEngine.TotalPage - 1;
                }
                mHit = searchPrev(text, new PDFCharacterIndex(startPage, 0)
                    );

                mEngine.releaseMutex();
                return mHit;
            }
            catch (Exception)
            {
                mEngine.releaseMutex();
                return null;
            }
        }

        /// <summary>
        /// Clears every cache and the current hit, so the next search queries each page afresh and
        /// nothing stays highlighted.
        /// </summary>
        public void CancelSearch()
        {
            if (mSearchResult != null)
            {
                mSearchResult.Clear();
            }
            if (mSearchedMark != null)
            {
                mSearchedMark.Clear();
            }
            mHit = null;
        }

        #region private methods

        /// <summary>
        /// Builds a character buffer one slot longer than the text; the extra last slot keeps the
        /// default '\0' as a terminator for searchPage.
        /// </summary>
        private char[] toCharArray(String text)
        {
            int len = text.Length;
            char[] keyword = new char[len+1];
            keyword[len - 1] = '\x0';
            text.ToCharArray().CopyTo(keyword, 0);
            return keyword;
        }

        /// <summary>
        /// Inclusive bound test for searchLoop: when walking up, x may not exceed edge; when
        /// walking down, it may not go below it.
        /// </summary>
        private bool judgeEdge(int x, int edge, int direction)
        {
            if (direction < 0)
            {
                return (x >= edge);
            }
            return (x <= edge);
        }

        /// <summary>
        /// Walks pages from start to end inclusive, in either direction; e.g. start 3 and end 0
        /// visit 3, 2, 1, 0. It returns the first match found on the first page that has hits: the
        /// lowest character index when walking forward, the highest when walking backward.
        /// </summary>
        private PDFCharacterIndex searchLoop(char[] keyword, int start, int end)
        {
            SearchResultInPage srip = null;
            int direction = 1;
            if (start > end)
            {
                direction = -1;
            }

            for (int i = start; this.judgeEdge(i, end, direction); i += direction)
            {
                // Pages already searched are answered from the cache; a searched page without hits
                // has no entry, so it is skipped.
                if (this.isPageMarked(i))
                {
                    srip = hasSearchResult(i);
                    if (srip != null)
                    {
                        return new PDFCharacterIndex(i, direction > 0 ? srip.FirstIndex : srip.LastIndex);
                    }
                }
                else
                {
                    srip = new SearchResultInPage();
                    // A non-zero return from searchPage means srip was filled with matches for
                    // this page.
                    int r = mPdfInterface.searchPage(keyword, i, srip);
                    // The page is marked before the hit check, so pages with no hits are also not
                    // searched again.
                    this.markPageSearched(i);
                    if (r != 0)
                    {
                        this.registSearchResultInPage(i, srip);
                        return new PDFCharacterIndex(i, direction > 0 ? srip.FirstIndex : srip.LastIndex);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 検索を始めます
        /// </summary>
        /// <param name="text"></param>
        public PDFCharacterIndex beginSearch(string text, PDFCharacterIndex start)
        {
            // A null start leaves sPage at 0, so the whole document is scanned from the first
            // page.
            int sPage = 0;
            try
            {
                sPage = start.PageIndex;
            } catch (NullReferenceException)
            {}

            int numPages = mEngine.TotalPage;
            char[] keyword = toCharArray(text);

            // Scans forward to the last page, then wraps over the pages before the start; e.g. 10
            // pages and sPage 4 visit 4..9, then 0..3.
            PDFCharacterIndex result = searchLoop(keyword, sPage, numPages - 1);
            if (result == null && sPage > 0)
            {
                result = searchLoop(keyword, 0, sPage - 1);
            }

            return result;
        }

        /// <summary>
        /// 「次を検索」
        /// </summary>
        /// <param name="text"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public PDFCharacterIndex searchNext(string text, PDFCharacterIndex start)
        {
            // Unlike beginSearch, a null start returns null here instead of scanning from page 0.
            int sPage = 0;
            try
            {
                sPage = start.PageIndex;
            }
            catch (NullReferenceException)
            {
                return null;
            }

            int numPages = mEngine.TotalPage;
            char[] keyword = toCharArray(text);

            PDFCharacterIndex result = searchLoop(keyword, sPage, numPages - 1);
            if (result == null && sPage > 0)
            {
                result = searchLoop(keyword, 0, sPage - 1);
            }

            return result;
        }

        /// <summary>
        /// 「前を検索」
        /// </summary>
        /// <param name="text"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public PDFCharacterIndex searchPrev(string text, PDFCharacterIndex start)
        {
            int sPage = 0;
            try
            {
                sPage = start.PageIndex;
            }
            catch (NullReferenceException)
            {
                return null;
            }

            int numPages = mEngine.TotalPage;
            char[] keyword = toCharArray(text);

            // Scans backward to page 0, then wraps from the last page down to the page after the
            // start; e.g. 10 pages and sPage 4 visit 4..0, then 9..5.
            PDFCharacterIndex result = searchLoop(keyword, sPage, 0);

            if (result == null && sPage < numPages - 1)
            {
                result = searchLoop(keyword, numPages - 1, sPage + 1);
            }

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Holds the matches of one page, keyed by the character index where each match starts, each
    /// with the rectangles that cover it; the sorted keys make the first and last matches and the
    /// next/previous lookups simple walks.
    /// </summary>
    public class SearchResultInPage
    {
        private SortedDictionary<int, List<Rect>> mSearchResult = new SortedDictionary<int, List<Rect>>();

        /// <summary>
        /// Number of characters on the page; searchPrev uses it to turn the -1 "page end" position
        /// into a real index.
        /// </summary>
        private int mNumChars = 0;

        public void registResult(int cindex, List<Rect> rects)
        {
            try
            {
                // Adding a character index that is already present throws ArgumentException, which
                // is not caught here and reaches the caller.
                mSearchResult.Add(cindex, rects);
            }
            catch (OutOfMemoryException)
            {}
        }

        public List<Rect> getRects(int cindex)
        {
            try
            {
                return mSearchResult[cindex];
            }
            catch (KeyNotFoundException)
            {}
            return null;
        }

        public int Count
        {
            get
            {
                return mSearchResult.Count;
            }
        }

        /// <summary>
        /// Smallest match index, because SortedDictionary enumerates keys in ascending order; -1
        /// when the page has no matches.
        /// </summary>
        public int FirstIndex
        {
            get
            {
                if (mSearchResult.Count == 0)
                {
                    return -1;
                }
                foreach (int r in mSearchResult.Keys)
                {
                    return r;
                }
                return -1;
            }
        }

        /// <summary>
        /// Largest match index, taken from the keys in reverse order; -1 when there are none.
        /// </summary>
        public int LastIndex
        {
            get
            {
                if (mSearchResult.Count == 0)
                {
                    return -1;
                }
                foreach (int r in mSearchResult.Keys.Reverse())
                {
                    return r;
                }
                return -1;
            }
        }

        public int NumChars
        {
            get
            {
                return mNumChars;
            }
            set
            {
                mNumChars = value;
            }
        }

        /// <summary>
        /// 「次を検索」
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        public PDFCharacterIndex searchNext(PDFCharacterIndex start)
        {
            // Returns the first match starting at or after start; e.g. keys {5, 20, 40} and start
            // 21 give 40, start 41 gives null.
            bool found = false;
            int idx = start.CharacterIndex;
            foreach (int r in mSearchResult.Keys)
            {
                if (r >= idx)
                {
                    idx = r;
                    found = true;
                    break;
                }
            }

            if (! found)
            {
                return null;
            }
            return new PDFCharacterIndex(start, idx);
        }

        /// <summary>
        /// 「前を検索」
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        public PDFCharacterIndex searchPrev(PDFCharacterIndex start)
        {
            bool found = false;
            int idx = start.CharacterIndex;
            // -1 means "from the end of the page", so the search begins at the last character.
            if (idx == -1)
            {
                idx = this.mNumChars - 1;
            }
            // Takes the last key at or below idx; e.g. keys {5, 20, 40} and idx 39 give 20, idx 4
            // gives null.
            foreach (int r in mSearchResult.Keys.Reverse())
            {
                if (r <= idx)
                {
                    idx = r;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                return null;
            }

            return new PDFCharacterIndex(start, idx);
        }
    }
}
