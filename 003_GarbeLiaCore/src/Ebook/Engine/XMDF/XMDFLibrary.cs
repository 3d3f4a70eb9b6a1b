/*
 * Wraps the native xmdf_core.dll through P/Invoke to open, lay out, search and draw a book. The
 * native side reads the file through static callbacks backed by a BinaryFileReader, and it reports
 * reflow progress and asks for font widths through the static XMDFEngine. For a page it returns an
 * array of Element structs, which the private _draw helpers turn into WPF drawing calls on the
 * current RenderContext. setEngine and setReader must run before InitializeContextPath, because
 * the callbacks dereference those two static fields; UnInitialize disposes the reader. Most public
 * methods take _syncObject, so only one thread calls into the native library at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Drawing;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
    /// <summary>
    /// Keeps the native state only through the static _engine and _fileReader fields and the
    /// per-instance render target, lock and delegates, so two instances share one engine and one
    /// reader.
    /// </summary>
    class XMDFLibrary
    {
        /// <summary>
        /// Called by the native side while it reflows; cb_ReflowState forwards both values to
        /// _engine.updateReflowState.
        /// </summary>
        public delegate void CALLBACK_ReflowState(int theEnd , int offset);
        /// <summary>
        /// Lets the native layout ask for a character's width; the bold flag arrives as an int, and
        /// cb_FontWidth answers through _engine.queryFontWidth.
        /// </summary>
        public delegate float CALLBACK_FontWidth(int charCode, int isBold, int fontSize);

	// File IO
	public delegate  int CALLBACK_oepn(Byte[] filepath);
	/// <summary>
	/// The open, close, read, seek and tell delegates are the file API the native side uses once
	/// setupFileFunc has registered them; each forwards to the shared _fileReader.
	/// </summary>
	public delegate  int CALLBACK_close();
        /// <summary>
        /// The native caller supplies the destination buffer and a byte count, and the return value
        /// is the number of bytes cb_read actually wrote there.
        /// </summary>
        public unsafe delegate int CALLBACK_read(byte *dest, int length);
	public delegate  int CALLBACK_seek(int offset, int start_pos);
	public delegate  int CALLBACK_tell();

        /// <summary>
        /// Guards InitializeContextPath and UnInitialize: each refuses with -1 unless the state is
        /// the one it expects.
        /// </summary>
        enum LibState
        {
            UNINITIALIZE,
            INITIALIZED,
        };

        /// <summary>
        /// The values are matched against the integer Element.type from the native side, so
        /// declaration order fixes the mapping (Text = 0 through VectorRect = 5); any other type
        /// value matches no case in _renderObjects and is not drawn.
        /// </summary>
        enum ElementType
        {
            Text,
            TextRudy,
            CharImage,
            Image,
            VectorLine,
            VectorRect,
        };
        /// <summary>
        /// Becomes INITIALIZED only after initWithContextPath returns 0, and goes back to
        /// UNINITIALIZE in UnInitialize.
        /// </summary>
        LibState _state = LibState.UNINITIALIZE;

        /// <summary>
        /// Target of every _draw helper; RenderAtPageIndex replaces it, and getThumbnail swaps it
        /// out for the length of a fallback thumbnail render.
        /// </summary>
        RenderContext _renderContext;
        /// <summary>
        /// Static because the static callbacks cb_ReflowState and cb_FontWidth can reach only
        /// static state; setEngine on any instance replaces it for all.
        /// </summary>
        static XMDFEngine _engine;
        /// <summary>
        /// Static for the same reason as _engine; the file callbacks read through it, and setReader
        /// replaces it.
        /// </summary>
        static BinaryFileReader _fileReader;

        // DriawMode参考ACE-R MakeElementに定義されている定数
        const int DRAWMODE_BOLD = 0x00000001;
        /// <summary>
        /// These bit flags are tested against Element.drawMode: BOLD in _setupFont, ROTATE and
        /// HORIZONTAL in _drawChar, HORIZONTAL also in _specialChar, and SELECT in _setupBackColor.
        /// </summary>
        const int DRAWMODE_ROTATE = 0x00000002;
        const int DRAWMODE_OPAQUE = 0x00000004;
        const int DRAWMODE_HORIZONTAL = 0x00000008;
        const int DRAWMODE_ROTATE180 = 0x00000010;
        const int DRAWMODE_SHIFTRB = 0x00000020;
        const int DRAWMODE_SHIFTB = 0x00000040;
        const int DRAWMODE_SELECT = 0x00000080;

        /// <summary>
        /// Larger corner of the last line _drawVectorLine drew, used to join the next segment to
        /// it; it carries over between elements, pages and thumbnail renders.
        /// </summary>
        System.Windows.Point _lastPos;

        // ローダブルライブラリのエントリーポイント。
        [DllImport("xmdf_core.dll")]
        extern static int fnxmdf_core();
        /// <summary>
        /// Registers the page size, font size, path and the two callback delegates, and returns 0
        /// on success.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int initWithContextPath(CGSize windowSize, float fontSize, String path, CALLBACK_ReflowState cb, CALLBACK_FontWidth fw);
        /// <summary>
        /// Fills a BookParam struct with binding, title, author, publisher and embedded thumbnail
        /// data; getBinding, getBookInfo and getThumbnail all read it.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int getBookParam(BookParam *bookParam);
        /// <summary>
        /// Hands the five file delegates to the native side; setReader calls it right after it
        /// creates the reader.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int setupFileFunc( CALLBACK_oepn open,
	                                     CALLBACK_close close,
	                                     CALLBACK_read read,
	                                     CALLBACK_seek seek,
	                                     CALLBACK_tell tell );
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern  static int unInitialize();
        /// <summary>
        /// Takes the page size by pointer together with font scale, binding, gutter margin and line
        /// pitch, so the layout can be reflowed.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int pageConfig( CGSize *size , float fontScale, int binding , int margin , int linePitch);
        /// <summary>
        /// Native counterpart of the public setFontWidth overload, which takes (int, FontWidth[],
        /// FontWidth[]) and receives two parallel arrays of num entries each.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int setFontWidth(int num, FontWidth[] fontWidth, FontWidth[] boldFontWidth);
        /// <summary>
        /// Page count of the current layout; the search wrappers check it before they search.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int maxPages();
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int maxCharacters();
        /// <summary>
        /// Writes a pointer to a native Element array, its count and a Context; the array is read
        /// through that pointer and is not freed by this class.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int getThumbnail(Element **elem, int *length, Context *Context);
        /// <summary>
        /// Same out-parameter pattern as getThumbnail, for one page; the element pointer is used
        /// only inside the lock in RenderAtPageIndex.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int renderAtPageIndex(int pageIndex , Element **elem, int *length , Context *Context);
        /// <summary>
        /// Maps a character position to the page that holds it in the current layout.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int charIndexToPageIndex(long charIndex);
        /// <summary>
        /// Writes the first character position of a page through the pointer.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int pageIndexToCharIndex(int pageIndex, long *charIndex);
        /// <summary>
        /// Sends page index data to the native side; setPageIndex passes null with length 0 to send
        /// none.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int setPageIndexs(PageIndex[] contents, int length);
        /// <summary>
        /// Returns 0 on success and writes a pointer to a native PageIndex array and its count.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int getPageIndexs(PageIndex **contents, int *length);
        /// <summary>
        /// Returns 0 on success and writes a pointer to a native TableOfContent array and its
        /// count.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int getTableOfContents(TableOfContent **contents, int *length);
        /// <summary>
        /// Hit test on a page: returns 1 when the point falls on something and writes that area's
        /// rectangle.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int toucheToPage(int pageIndex, CGPoint *point , CGRect *rect);
        /// <summary>
        /// Link lookup at a point: writes a target page index and fills the caller's byte buffer
        /// with a link string; a negative result means failure.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern unsafe static int tapToPage(int pageIndex, CGPoint *point, int *retPageIndex, Byte[] url);
        /// <summary>
        /// startSearch, nextSearch and prevSearch take the search text as bytes and a starting
        /// page, and return a page number.
        /// </summary>
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int startSearch(Byte[] target, int page);
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int nextSearch(Byte[] target, int page);
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int prevSearch(Byte[] target, int page);
        [DllImport("xmdf_core.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int cancelSearch();
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates in _BitmapToBitmapSource.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        
        // ライブラリのメソッドへ渡すデリゲート
        CALLBACK_ReflowState _callback      =  new CALLBACK_ReflowState(cb_ReflowState);
        /// <summary>
        /// The native side keeps function pointers to these delegates, so they are stored in fields
        /// to stay reachable as long as this instance; a delegate that is only passed as a
        /// temporary could be garbage-collected while native code still calls it.
        /// </summary>
        CALLBACK_FontWidth _fontWidth       =  new CALLBACK_FontWidth(cb_FontWidth);
        CALLBACK_oepn open                  =  new CALLBACK_oepn(cb_open);
        CALLBACK_close close                =  new CALLBACK_close(cb_close);
        unsafe CALLBACK_read read           =  new CALLBACK_read(cb_read);
        CALLBACK_seek seek                  =  new CALLBACK_seek(cb_seek);
        CALLBACK_tell tell                  =  new CALLBACK_tell(cb_tell);
        /// <summary>
        /// Per-instance lock around native calls; C# locks are reentrant, so TapToPage and the
        /// search methods can call other locking methods of this class from inside the lock.
        /// </summary>
        Object _syncObject                  =  new Object();

        public XMDFLibrary()
        {
        }
        
        /// <summary>
        /// ライブラリ初期化前の必要な設定 エンジンオブジェクトを設定する
        /// </summary>
        /// <param name="engine">エンジンオブジェクト</param>
        public void setEngine(XMDFEngine engine)
        {
            // Must come before InitializeContextPath, since the native side may call back into
            // _engine during initialization or reflow.
            _engine = engine;
        }

        /// <summary>
        /// ライブラリ初期化前の必要な設定 ファイル読み込みオブジェクトを設定する
        /// </summary>
        /// <param name="stream"></param>
        public void setReader(Stream stream)
        {
            // Replaces any earlier reader; this new one serves every later file callback until
            // UnInitialize disposes it.
            _fileReader = new BinaryFileReader(stream);
            setupFileFunc(open,   // ライブラリから呼ばれるファイルオープン関数
                          close,  // ライブラリから呼ばれるファイルクローズ関数
                          read,   // ライブラリから呼ばれるファイル読み込み関数
                          seek,   // ライブラリから呼ばれるファイルシーク関数
                          tell);  // ライブラリから呼ばれるファイルテル関数
        }
        
        /// <summary>
        /// ライブラリの初期化
        /// </summary>
        /// <param name="width">ページの横幅</param>
        /// <param name="height">ページ縦幅</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <returns>正常終了なら0</returns>
        public int InitializeContextPath( double width ,
                                          double height ,
                                          float fontSize ,
                                          String path)
        {
            lock (_syncObject)
            {
                // A second initialization without UnInitialize in between is refused here with -1
                // and never reaches the native side.
                if (_state != LibState.UNINITIALIZE)
                {
                    return -1;
                }

                //XMDFライブラリの初期化
                CGSize size;
                // CGSize holds floats, so the double arguments are narrowed.
                size.width = (float)width;
                size.height = (float)height;
                // A nonzero native result is returned as is, and the state stays UNINITIALIZE.
                int result = initWithContextPath(size, fontSize, path, _callback, _fontWidth);
                if (result != 0)
                {
                    return result;
                }

                // Set only on success, so a failed native initialization can be retried.
                _state = LibState.INITIALIZED;
            }
            return 0;
        }

        /// <summary>
        /// ライブラリの終了
        /// </summary>
        /// <returns>正常終了なら0</returns>        
        public int UnInitialize()
        {
            lock (_syncObject)
            {
                // Calling this before a successful initialization, or twice, returns -1 and
                // touches nothing.
                if (_state != LibState.INITIALIZED)
                {
                    return -1;
                }
                unInitialize();
                // The reader is disposed here, so setReader must be called again before the next
                // InitializeContextPath.
                _fileReader.Dispose();
                _state = LibState.UNINITIALIZE;
            }
            return 0;
        }

        /// <summary>
        /// 文字幅の取得
        /// </summary>
        /// <param name="fontWidth">文字幅(Unicode文字コード -> 幅)</param>
        public void setFontWidth(Dictionary<ushort, float> fontWidth , Dictionary<ushort, float> boldFontWidth)
        {
            lock (_syncObject)
            {
                // The count and the keys come from fontWidth alone; boldFontWidth must contain
                // every one of those keys, or the indexer throws KeyNotFoundException, and any
                // extra bold keys are ignored.
                int num = fontWidth.Count;
                // Both arrays are parallel: index i in each describes the same character, e.g.
                // fontWidth {0x3042: 12} with bold {0x3042: 13} gives fonts[0] = (0x3042, 12) and
                // boldFonts[0] = (0x3042, 13).
                FontWidth[] fonts = new FontWidth[num];
                FontWidth[] boldFonts = new FontWidth[num];

                int id = 0;
                foreach (ushort unicode in fontWidth.Keys)
                {
                    fonts[id].unicode = unicode;
                    fonts[id].width = fontWidth[unicode];
                    boldFonts[id].unicode = unicode;
                    boldFonts[id].width = boldFontWidth[unicode];
                    ++id;
                }
                // Overload resolution picks the extern with the (int, FontWidth[], FontWidth[])
                // signature, not this method.
                setFontWidth(num, fonts, boldFonts);
            }
        }

        /// <summary>
        /// ページ番号の設定
        /// </summary>
        /// <param name="pageIndex">目次情報</param>
        public void setPageIndex(PageIndex[] pageIndex)
        {
            lock (_syncObject)
            {
                if (pageIndex == null)
                {
                    // A null array becomes a null pointer with length 0 on the native side.
                    setPageIndexs(null , 0);
                }
                else
                {
                    // For a one-dimensional array, GetLength(0) equals its Length.
                    setPageIndexs(pageIndex, pageIndex.GetLength(0));
                }

            }
        }


        /// <summary>
        /// ページ設定の変更
        /// </summary>
        /// <param name="size">ページサイズ(単位 pt)</param>
        /// <param name="margin">ノド幅(単位 pt)</param>
        /// <param name="fontScale">フォントスケール</param>
        /// <param name="bind">綴じ方向(左綴じ = 0、右綴じ = 1、上綴じ = 2)</param>
        /// <param name="linePitch">行間 (ピッチ) (単位 pt)</param>
        public unsafe void setPageConfig(float width, float height, float fontScale, int bind, int margine, int linePitch)
        {
            lock (_syncObject)
            {
                //  Reflowのページ体裁を変更
                CGSize size;
                size.width = width;
                size.height = height;
                // The size goes by the address of a stack local, which stays valid for the length
                // of the call.
                pageConfig(&size, fontScale, bind, margine, linePitch);
              
            }
        }

        /// <summary>
        /// 最大ページ数の取得
        /// </summary>
        /// <returns>最大ページ数</returns>
        public int maxPage()
        {
            int page = 0;
            lock (_syncObject)
            {
                // Read inside the lock so it cannot run between another thread's native calls.
                page = maxPages();
            }
            return page;
        }

        public int GetMaxCharacters()
        {
            lock (_syncObject)
            {
                // Returns the native character count as it stands; no state check is made first.
                return maxCharacters();
            }
        }

        /// <summary>
        /// 指定ページの描画
        /// </summary>
        /// <param name="renderContext">レンダーコンテキスト</param>
        /// <param name="pageIndex">ページ番号</param>
        public unsafe void RenderAtPageIndex(RenderContext renderContext, int pageIndex, IPageElements pageElements)
        {
            lock (_syncObject)
            {
                // Stays the drawing target after this call returns, until the next
                // RenderAtPageIndex or a thumbnail render replaces it.
                _renderContext = renderContext;
                Element* elements;
                Context context;
                int length;

                //XMDFライブラリのObjectを取得する
                renderAtPageIndex(pageIndex, &elements, &length, &context);

                // C- Languageで設定されたElement配列をC#側の変数に展開
                _renderObjects(elements, length, context);

                // Runs after _renderObjects, which writes through the same native array, so
                // substitutions made by _specialChar (such as U+2500 for paired dashes) also reach
                // the page elements.
                _setPageElements(elements, length, pageElements);
            }
        }

        /// <summary>
        /// ページ情報を取得
        /// </summary>
        /// <param name="pageIndexes">目次情報リスト</param>
        /// <returns></returns>
        public unsafe int GetPageIndexs(List<PageIndex> pageIndexes)
        {
            // Receives a pointer into native memory; each entry is copied out as a struct before
            // use.
            PageIndex *tagPageIndexes;
            int length = -1;

            // The list is cleared first, so on a failed native call the caller gets an empty list.
            pageIndexes.Clear();

            // Only a 0 result copies entries; for any other result, length is returned as it
            // stands, -1 unless the native side wrote it.
            if (getPageIndexs(&tagPageIndexes, &length) == 0) {
				for (int i = 0; i < length; i++) {
                    PageIndex pageIndexTmp = new PageIndex();
                    // Overwrites the new PageIndex with a struct copy of the native entry.
                    pageIndexTmp = tagPageIndexes[i];
		    	    pageIndexes.Add(pageIndexTmp);
				}
            }
            return length;
        }

        /// <summary>
        /// 目次データの取得
        /// </summary>
        /// <param name="tableOfContents">目次データリスト</param>
        /// <returns></returns>
        public unsafe bool getTableOfContents(List<TableOfContents> tableOfContents)
        {
            // Entries are appended to the caller's list without clearing it; false is returned
            // only when the native call reports an error.
            bool result = true;
            lock (_syncObject)
            {
                TableOfContent *contentTag;
                int length;

                if (getTableOfContents(&contentTag, &length) == 0)
                {
                    for (int i = 0; i < length; ++i)
                    {
                        // Entries with a negative page index are left out of the list, so it can
                        // be shorter than length.
                        if( contentTag[i].pageIndex < 0 ) {
                            continue;
                        }
                        TableOfContents content = new TableOfContents();
                        // The title is read as a UTF-16 string from the native pointer.
                        content.Title = Marshal.PtrToStringUni(contentTag[i].text);
                        // The page number is stored as its decimal text, e.g. 12 becomes "12".
                        content.PageNum = contentTag[i].pageIndex.ToString();
                        // The raw character position is wrapped so callers can navigate to it
                        // later.
                        content.Index = new XMDFCharacterIndex( contentTag[i].charIndex );
                        tableOfContents.Add(content);
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 指定ページ上の位置から矩形情報を取得する
        /// </summary>
        /// <param name="pageIndex">ページ番号</param>
        /// <param name="point">ページ上の検索位置</param>
        /// <param name="rect">矩形情報</param>
        /// <returns>成功時: true 失敗時: false</returns>
        public unsafe bool ToucheToPage(int pageIndex, System.Windows.Point point, ref CGRect rect)
        {
            // A negative page returns false at once, without reaching the native side.
            if (pageIndex < 0) return false;

            bool ret = false;
            lock (_syncObject)
            {
                CGPoint cpoint = new CGPoint((float)point.X, (float)point.Y);
                // Pinning the caller's rect lets the native side write the hit rectangle straight
                // into the ref argument.
                fixed (CGRect* prect = &rect)
                {
                    // Only a native result of exactly 1 counts as a hit; any other value leaves
                    // ret false.
                    if (toucheToPage(pageIndex, &cpoint, prect) == 1)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 指定ページ上の位置からリンク情報を取得する
        /// </summary>
        /// <param name="pageIndex">ページ番号</param>
        /// <param name="point">ページ上の検索位置</param>
        /// <param name="pageLink">リンク情報</param>
        public unsafe bool TapToPage(int pageIndex, System.Windows.Point point, PageLink pageLink)
        {
            CGPoint cpoint = new CGPoint((float)point.X, (float)point.Y);
            int retPageIndex;
            // Zero-filled buffer of 2084 bytes that the native side fills with the link text; a
            // zero first byte means it wrote none.
            byte[] url = new byte[1042 * 2];

            lock (_syncObject)
            {
                // On failure pageLink is left untouched and false is returned.
                if (tapToPage(pageIndex, &cpoint, &retPageIndex, url) < 0)
                {
                    return false;
                }
                // A non-negative target page is turned into a character position;
                // PageIndexToCharIndex takes _syncObject again, which the reentrant lock permits
                // on the same thread.
                if (retPageIndex >= 0)
                {
		    long charIndex = PageIndexToCharIndex( retPageIndex );
                    pageLink.Index = new XMDFCharacterIndex( charIndex );
                }
                // A zero first byte means there is no URL, so Uri is cleared to null rather than
                // left at its earlier value.
                if (url[0] == 0)
                {
                    pageLink.Uri = null;
                }
                else
                {
                    // The link bytes are decoded as Shift_JIS.
                    Encoding enc = Encoding.GetEncoding("Shift_JIS");
                    pageLink.Uri = enc.GetString(url);
                }
            }
            return true;
        }

        /// <summary>
        /// ページの左綴じ右綴じを獲得する
        /// </summary>
        /// <param name="binding">左綴じ右綴じの取得</param>
        /// <returns></returns>
        public unsafe bool getBinding(  ref int binding ) {
            // Returns true in every case and copies only the binding field from the fetched
            // BookParam.
            lock (_syncObject)
            {
                BookParam bookparam;
                getBookParam(&bookparam);
                binding = bookparam.binding;
            }
            return true;
        }

        /// <summary>
        /// 書籍情報の獲得
        /// </summary>
        /// <param name="title">本の名前</param>
        /// <param name="auther">著者名</param>
        /// <param name="publisher">出版者</param>
        /// <returns></returns>
        public unsafe bool getBookInfo( ref String title, ref String auther, ref String publisher )
        {
            lock (_syncObject)
            {
                BookParam bookparam;
                getBookParam(&bookparam);
                // Each field is read as a UTF-16 string from its native pointer.
                title       = Marshal.PtrToStringUni(bookparam.title  );
                auther      = Marshal.PtrToStringUni(bookparam.authur );
                publisher   = Marshal.PtrToStringUni(bookparam.publisher );
            }
            return true;
        }

        /// <summary>
        /// サムネイルイメージデータを取得する
        /// </summary>
        /// <returns></returns>
        public unsafe bool getThumbnail(MemoryStream memoryStream )
        {
            lock (_syncObject)
            {
                BookParam bookparam;
                getBookParam(&bookparam);
                // When the book carries its own thumbnail, its bytes are copied into the stream as
                // they are and the stream is rewound, so the caller reads it from the start.
                if (bookparam.thumbnailSize > 0)
                {
                    Byte[] thumbnailBinary = new Byte[bookparam.thumbnailSize];
                    byte* dataBuffer = (byte*)bookparam.thumbnail.ToPointer();
                    for (int i = 0; i < (int)bookparam.thumbnailSize; ++i)
                    {
                        thumbnailBinary[i] = dataBuffer[i];
                    }
                    memoryStream.Write(thumbnailBinary, 0, (int)bookparam.thumbnailSize);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    return true;
                }

                // With no embedded thumbnail, the native side renders one at a fixed 320 x 480
                // instead.
                int height = 480;
                int width = 320;

                // スクリーンに表示したくないので保存しておいて、サムネイル描画後に復帰する
                RenderContext bakContext = _renderContext;

                // A temporary offscreen context receives the drawing, so the current page target
                // is left untouched.
                _renderContext = new RenderContext(width, height);

                Element* elem;
                Context context;
                int length;

                //XMDFライブラリのObjectを取得する
                getThumbnail(&elem, &length, &context);

                // C- Languageで設定されたElement配列をC#側の変数に展開
                _renderObjects(elem, length, context);

                // The offscreen drawing is turned into a single frame and written with the encoder
                // that CommonEngineSetting supplies.
                BitmapFrame frame = BitmapFrame.Create(_renderContext.GetBitmapSource());
                BitmapEncoder encoder = CommonEngineSetting.CreateThumbnailEncoder();

                encoder.Frames.Add(frame);

                encoder.Save( memoryStream );
                // Rewinds so the caller reads the encoded image from the start.
                memoryStream.Seek(0, SeekOrigin.Begin);

                // Restores the page context saved before the thumbnail render.
                _renderContext = bakContext;

                return true;
            }
        }

        /// <summary>
        /// Reports only plain Text elements, each with its character, position, rectangle and
        /// vertical flag; returns false when pageElements is null, so RenderAtPageIndex can still
        /// draw a page with no element list.
        /// </summary>
        private unsafe bool _setPageElements(Element* elements, int length, IPageElements pageElements)
        {
            if (pageElements == null)
            {
                return false;
            }
            for (int i = 0; i < length; ++i)
            {
                Element element = elements[i];
                if (element.type == (int)ElementType.Text)
                {
                    // isVertical counts as true only when it equals exactly 1.
                    pageElements.Add((char)element.unicode, element.CharIndex(), new System.Windows.Rect(element.rect.x, element.rect.y, element.rect.width, element.rect.height), element.isVertical == 1 ? true : false);
                }
            }
            return true;
        }

        /// <summary>
        /// ダッシュ記号判定
        /// </summary>
        /// <param name="unicode"></param>
        /// <returns></returns>
        private bool _isEmDash(Int16 unicode )
        {
            // _isEmDash, _isHorizontalBar, _isTwoPoint and _isThreePoint each match one code
            // point: U+2014, U+2015, U+2025 or U+2026 in that order.
            return (unicode == 0x2014);
        }
        private bool _isHorizontalBar(Int16 unicode)
        {
            return (unicode == 0x2015);
        }
        private bool _isTwoPoint(Int16 unicode)
        {
            return (unicode == 0x2025);
        }
        private bool _isThreePoint(Int16 unicode)
        {
            return (unicode == 0x2026);
        }

        /// <summary>
        /// 特殊文字の表示イメージを修正する
        /// (XMDFは基本的に縦書きで管理しているのでダッシュを縦書き方式で表示してもらいたい端末依存の問題)
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="pos"></param>
        /// <param name="length"></param>
        /// <param name="context"></param>
        private unsafe void _specialChar( Element *elements, int pos , int length, Context context)
        {
            // The first element, at index 0, is never changed by this method.
            if (pos == 0)
            {
                return;
            }
            // Needs a following element, so the last element is left as it is too.
            if ((pos + 1) >= length)
            {
                return;
            }
            int fontDrawMode = elements[pos].drawMode;
            // The code units are narrowed to Int16 for comparison; the code points tested here all
            // fit in that range.
            Int16 curUnicode  = (Int16)elements[pos].unicode;
            Int16 nextUnicode = (Int16)elements[pos + 1].unicode;
            CGRect curRect = elements[pos].rect;
            CGRect nextRect = elements[pos + 1].rect;

            // Flips y against the context height and nudges it by a fifth of the glyph height,
            // e.g. height 800, max Y 120 and rect height 20 give 800 - 120 + 4 = 684.
            CGPoint curPos = new CGPoint(curRect.x, (float)(context.size.height - curRect.CGRectGetMaxY() + (curRect.height * 0.2)));
            CGPoint nextPos = new CGPoint(nextRect.x, (float)(context.size.height - nextRect.CGRectGetMaxY() + (nextRect.height * 0.2)));


            // Handles two equal dashes in a row, two em dashes or two horizontal bars.
            if ((_isEmDash(curUnicode) && (_isEmDash(nextUnicode) || (curUnicode == 0x2500))) ||
                 (_isHorizontalBar(curUnicode) && (_isHorizontalBar(nextUnicode) || (curUnicode == 0x2500))))
            {
                // For vertical text (no HORIZONTAL bit) the pair must share x, and for horizontal
                // text it must share y; both then become U+2500 so the two dashes draw as one
                // line.
                if (((fontDrawMode & DRAWMODE_HORIZONTAL) == 0) && (curPos.x == nextPos.x))
                {
                    elements[pos].unicode = elements[pos + 1].unicode = 0x2500;
                }
                else if (((fontDrawMode & DRAWMODE_HORIZONTAL) != 0) && (curPos.y == nextPos.y))
                {
                    elements[pos].unicode = elements[pos + 1].unicode = 0x2500;
                }
            }
            else if ((_isTwoPoint(curUnicode) && (_isTwoPoint(nextUnicode))) ||
                     (_isThreePoint(curUnicode) && (_isThreePoint(nextUnicode))))
            {
                if (((fontDrawMode & DRAWMODE_HORIZONTAL) != 0) || (curPos.x != nextPos.x))
                {
                    if ((fontDrawMode & DRAWMODE_HORIZONTAL) != 0)
                    {
                        float minPos = curPos.y;
                        float maxPos = nextPos.y;

                    }
                }
            }
        }

        /// <summary>
        /// オブジェクトの描画
        /// </summary>
        /// <param name="elements">表示オブジェクト群</param>
        /// <param name="length">表示オブジェクト群の母数</param>
        /// <param name="context">レンダーコンテキスト</param>
        private unsafe void _renderObjects( Element *elements, int length, Context context)
        {
            // Walks the native array in order and dispatches on the element type; earlier elements
            // are drawn first and so lie underneath later ones.
            for (int i = 0; i < length; ++i)
            {
                switch ((ElementType)elements[i].type)
                {
                    case ElementType.Text:
                        // For text, the dash substitution runs before drawing, and it may also
                        // change the next element before the loop reaches it.
                        _specialChar(elements, i, length, context);
                        _registPrefix(elements[i]);
                        // The selection highlight is drawn before the glyph, so the character
                        // shows on top of it.
                        _setupBackColor(elements[i]);
                        _drawChar(elements[i]);
                        break;
                    case ElementType.TextRudy:
                        // TextRudy elements are drawn as characters but skip the dash substitution
                        // and the highlight.
                        _drawChar(elements[i]);
                        break;
                    case ElementType.CharImage:
                        _drawGChar(elements[i]);
                        break;
                    case ElementType.Image:
                        _drawImage(elements[i]);
                        break;
                    case ElementType.VectorLine:
                        _drawVectorLine(elements[i]);
                        break;
                    case ElementType.VectorRect:
                        _drawVectorRect(elements[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// 線の描画
        /// </summary>
        /// <param name="element">表示するオブジェクト</param>
        private void _drawVectorLine(Element element)
        {
            // fgColor is read as 0xRRGGBB, and alpha is fixed at opaque, e.g. 0x00FF8000 gives red
            // 255, green 128, blue 0.
            int alpha   = 255;
            byte red    = 0;
            byte green  = 0;
            byte blue   = 0;
            red = (byte)((element.fgColor >> 16) & 0xff);
            green = (byte)((element.fgColor >> 8) & 0xff);
            blue = (byte)( element.fgColor & 0xff);
            SolidColorBrush solidColorBrush     = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)alpha, red, green, blue));

            System.Windows.Point startPos       = new System.Windows.Point(element.rect.x, element.rect.y);
            // For lines, the rect's width and height fields carry the end point, not a size.
            System.Windows.Point endPos         = new System.Windows.Point(element.rect.width, element.rect.height);

            // minPos takes the smaller x and the smaller y of the two ends and is compared with
            // _lastPos to decide whether to join.
            System.Windows.Point minPos         = new System.Windows.Point(Math.Min(startPos.X, endPos.X), Math.Min(startPos.Y, endPos.Y));


            // A vertical line on the same x as the last end is snapped to it when its top lies
            // within 5 units, e.g. last end (10, 50) and new line (10, 53) to (10, 80) gives 3 <
            // 5, so the start becomes y = 50.
            if ((startPos.X == endPos.X) && (startPos.X == _lastPos.X))
            {
                if (Math.Abs(minPos.Y - _lastPos.Y) < 5.0)
                {
                    if (startPos.Y < endPos.Y)
                    {
                        startPos.Y = _lastPos.Y;
                    }
                    else
                    {
                        endPos.Y = _lastPos.Y;
                    }
                }
            }
            else if ((startPos.Y == endPos.Y) && (startPos.Y == _lastPos.Y))
            {
                if (Math.Abs(minPos.X - _lastPos.X) < 5.0)
                {
                    if (startPos.X < endPos.X)
                    {
                        startPos.X = _lastPos.X;
                    }
                    else
                    {
                        endPos.X = _lastPos.X;
                    }
                }
            }


            System.Windows.Media.Pen p = new System.Windows.Media.Pen(solidColorBrush, 1.0);

            // Stores the larger x and y of the drawn line for the next segment's join test.
            _lastPos = new System.Windows.Point(Math.Max(startPos.X, endPos.X), Math.Max(startPos.Y, endPos.Y));
            _renderContext.DrawLine(p, startPos, endPos);
        }

        /// <summary>
        /// 矩形の表示
        /// </summary>
        /// <param name="element"></param>
        private void _drawVectorRect(Element element)
        {
            int alpha   = 255;
            byte red    = 0;
            byte green  = 0;
            byte blue   = 0;
            // Colour is unpacked as in _drawVectorLine, and the same brush both fills and outlines
            // the rectangle.
            red    = (byte)((element.fgColor >> 16) & 0xff);
            green  = (byte)((element.fgColor >> 8) & 0xff);
            blue   = (byte)((element.fgColor) & 0xff);
            SolidColorBrush fgColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)alpha, red ,green ,blue ) );

            System.Windows.Rect rect = new System.Windows.Rect(element.rect.x, element.rect.y, element.rect.width, element.rect.height);

            System.Windows.Media.Pen p = new System.Windows.Media.Pen(fgColor, 1.0);
            _renderContext.DrawRectangle(fgColor ,p, rect);
        }

        /// <summary>
        /// 一文字分の画像の表示
        /// </summary>
        /// <param name="element">表示文字分の情報</param>
        private unsafe void _drawGChar(Element element)
        {
            // 一文字分の画像ピクセル情報(BGRA32)を取得
            PixelFormat format = PixelFormats.Bgra32;
            // The native image is read as packed BGRA32, 4 bytes per pixel and width * 4 per row;
            // size checks come first, so no copy is made from a null pointer or for an empty size.
            int imageWidth = (int)element.rect.width;
            int imageHeight = (int)element.rect.height;
            if (!_isValidImageSize(element, imageWidth, imageHeight))
            {
                return;
            }
            int imageStride = imageWidth * 4;
            Byte[] charImageBinary = new Byte[imageStride * imageHeight];
            Byte* dataBuffer = (Byte *)element.image.ToPointer();

            // Copies the pixels out of native memory into a managed array that BitmapSource.Create
            // can take.
            for (int i = 0; i < imageStride * imageHeight; i++)
            {
                charImageBinary[i] = dataBuffer[i];
            }

            // 生データから BitmapSource抽出
            BitmapSource charImageBmpSource = BitmapSource.Create( imageWidth, imageHeight,imageWidth, imageHeight, format, null, charImageBinary, imageStride);

            // 一文字分の画像(System.Drawing.Bitmap)を取得
            Bitmap charImage = _BitmapFromBitmapSource(charImageBmpSource);

            // 拡大縮小の指標決定
            float scale;
            {
                // Scale is clipping.width / rect.width, falling back to 1 when clipping.width lies
                // outside (0, 10000], e.g. rect width 16 and clipping 24 give 1.5.
                scale = element.clipping.width;
                if (scale <= 0.0f || scale > 10000.0f)
                {
                    scale = element.rect.width;
                }
                scale = scale / element.rect.width;
            }

            // 拡大縮小
            var resizeCharImage = _ScaleBitmap(charImage, scale);

            // 描写パラメータ作成.
            {
                int x = (int)element.rect.x;
                int y = (int)element.rect.y;
                // Only the size is scaled; the element's x and y stay as the origin, so the glyph
                // grows right and down.
                int width  = (int)(element.rect.width * scale);
                int height = (int)(element.rect.height * scale);
                System.Windows.Rect rect = new System.Windows.Rect(x, y, width, height);

                // The resized GDI+ bitmap is turned back into a frozen WPF source for drawing.
                var resizeCharSource = _BitmapToBitmapSource(resizeCharImage);

                // 拡大縮小を行うドロー
                _renderContext.DrawImage(resizeCharSource, rect);
            }
        }

        /// <summary>
        /// 32ビット画素データとして扱える画像サイズか判定する
        /// </summary>
        private static bool _isValidImageSize(Element element, int width, int height)
        {
            // Rejects a null image pointer and non-positive sizes, then makes sure width * 4 *
            // height, computed in long, fits an int, e.g. 30000 x 30000 needs 3.6e9 bytes and is
            // refused.
            if (element.image == IntPtr.Zero || width <= 0 || height <= 0)
            {
                return false;
            }
            return ((long)width * 4 * height) <= int.MaxValue;
        }

        public static System.Drawing.Image ByteArrayToImage(byte[] b){
            // ImageConverter decodes the bytes as an encoded image file, not raw pixels.
            System.Drawing.ImageConverter imageConverter = new System.Drawing.ImageConverter();
            return (System.Drawing.Image)imageConverter.ConvertFrom(b);
        }


        /// <summary>
        /// Bitmapの拡大縮小を行います
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap _ScaleBitmap(System.Drawing.Bitmap bitmap , float scale)
        {
            // A scale below 0.01 returns the source bitmap unchanged instead of making a
            // near-empty one.
            if (scale < 0.01)
            {
                return bitmap;
            }
            // The new size is truncated to whole pixels, e.g. 16 x 1.5 = 24 and 15 x 1.5 = 22.5
            // becomes 22.
            Bitmap dst = new Bitmap((int)(bitmap.Width * scale), (int)(bitmap.Height * scale), bitmap.PixelFormat);
            Graphics graphicsContext = Graphics.FromImage(dst);
            graphicsContext.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            graphicsContext.DrawImage(bitmap, 0, 0, bitmap.Width * scale, bitmap.Height * scale);
            return dst;

        }

        /// <summary>
        /// 画像の表示
        /// </summary>
        /// <param name="element">表示する画像のElement</param>
        private unsafe void _drawImage(Element element)
        {
            // Page images are read as Bgr32, still 4 bytes per pixel with the fourth byte unused,
            // and go through the same size check as character images.
            PixelFormat format = PixelFormats.Bgr32;
            int charWidth = (int)element.rect.width;
            int charHeight = (int)element.rect.height;
            if (!_isValidImageSize(element, charWidth, charHeight))
            {
                return;
            }
            int charStride = charWidth * 4;
            Byte[] charImage = new Byte[charStride * charHeight];
            Byte *dataBuffer = (Byte*)element.image.ToPointer();
            for (int i = 0; i < charStride * charHeight; i++)
            {
                charImage[i] = dataBuffer[i];
            }

            // 生データから描写パラメータ作成.
            BitmapSource imagesrc = BitmapSource.Create(charWidth, charHeight, charWidth, charHeight, format, null, charImage, charStride);
            int x       = (int)element.rect.x;
            int y       = (int)element.rect.y;
            // The on-page size comes from clipping and falls back to the pixel size when either
            // side lies outside (0, 10000]; DrawImage then stretches the image into that
            // rectangle.
            int width   = (int)element.clipping.width;
            int height  = (int)element.clipping.height;
            if (width <= 0 || height <= 0 || width > 10000 || height > 10000)
            {
                width = (int)element.rect.width;
                height = (int)element.rect.height;
            }
            System.Windows.Rect rect = new System.Windows.Rect(x, y, width, height);

            // 画像の拡大縮小を行うドロー
            _renderContext.DrawImage(imagesrc, rect);

        }

        /// <summary>
        /// BitmapSourceからSystem.Drawing.Bitmapの作成
        /// </summary>
        /// <param name="bitmapSource">元となるBitmapSource</param>
        /// <returns>System.Drawing.Bitmap</returns>
        public System.Drawing.Bitmap _BitmapFromBitmapSource(BitmapSource bitmapSource)
        {
            // Passes type 3 to the two-argument overload.
            return _BitmapFromBitmapSource(bitmapSource, 3);
        }

        /// <summary>
        /// BitmapSourceからSystem.Drawing.Bitmapの作成
        /// </summary>
        /// <param name="bitmapSource">イメージが画素情報になっているBitmapSource</param>
        /// <param name="type">変換前の画素形式(2 = 白黒 , 3 = 32ビットRGBA</param>
        /// <returns>System.Drawing.Bitmap</returns>
        public System.Drawing.Bitmap _BitmapFromBitmapSource(BitmapSource bitmapSource , int type)
        {
            System.Drawing.Bitmap srcBmp;
            using (MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                // Converts by encoding to PNG in memory and decoding the result as a GDI+ Bitmap.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(memoryStream);
                // The decoded Bitmap is copied so the result does not depend on the stream,
                // which is disposed right after.
                using (System.Drawing.Bitmap streamBmp = new System.Drawing.Bitmap(memoryStream))
                {
                    srcBmp = new System.Drawing.Bitmap(streamBmp);
                }
            }

            return srcBmp;

        }

        /// <summary>
        /// System.Drawing.BitmapからSystem.Windows.Media.Imaging.BitmapSourceの作成
        /// </summary>
        /// <param name="bitmap">元となるBitmap</param>
        /// <returns>System.Windows.Media.Imaging.BitmapSource</returns>
        public System.Windows.Media.Imaging.BitmapSource _BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap creates a GDI handle that is released once the source has been created.
            IntPtr hBitmap = bitmap.GetHbitmap();

            // Empty size options keep the bitmap's own pixel size.
            System.Windows.Media.Imaging.BitmapSizeOptions sizeOptions = System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions();
            System.Windows.Media.Imaging.BitmapSource destSource;
            try
            {
                destSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, sizeOptions);
            }
            finally
            {
                // Runs even when creation throws, so the GDI handle is always released.
                DeleteObject(hBitmap);
            }

            // Freezing makes the source read-only and usable from threads other than the one that
            // created it.
            destSource.Freeze();
            return destSource;
        }

        private void _setupFont(Element element)
        {
            // The BOLD bit chooses between the engine's bold and normal fonts; the em size always
            // comes from the element.
            if ((element.drawMode & DRAWMODE_BOLD) != 0)
            {
                _renderContext.SetFont(_engine.Font.NormalBold);
            }
            else
            {
                _renderContext.SetFont(_engine.Font.Normal);
            }
            _renderContext.SetFontEmSize(element.fontSize);
        }

        private void _setupColor(Element element)
        {
            byte alpha = 255;
            byte red = 0;
            byte green = 0;
            byte blue = 0;
            // Same 0xRRGGBB unpacking as the vector helpers, applied to the text colour.
            red   = (byte)((element.fgColor >> 16) & 0xff);
            green = (byte)((element.fgColor >> 8) & 0xff);
            blue  = (byte)((element.fgColor) & 0xff);
            _renderContext.SetTextColor(System.Windows.Media.Color.FromArgb(alpha , red , green , blue ) );
        }

        private void _setupBackColor( Element element )
        {
            // Selected characters get a yellow box with alpha 0xa0 (160 of 255), so the glyph
            // drawn after it stays readable.
            if ((element.drawMode & DRAWMODE_SELECT) != 0)
            {
                int alpha = 0xa0;
                byte red = 0;
                byte green = 0;
                byte blue = 0;
                red = 0xff;
                green = 0xff;
                blue = 0x00;
                SolidColorBrush fgColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)alpha, red, green, blue));

                System.Windows.Rect rect = new System.Windows.Rect(element.rect.x, element.rect.y, element.rect.width, element.rect.height);

                System.Windows.Media.Pen p = new System.Windows.Media.Pen(fgColor, 1.0);
                _renderContext.DrawRectangle(fgColor, p, rect);
            }
        }

        /// <summary>
        /// 文字の描写
        /// </summary>
        /// <param name="element">表示する文字</param>
        private void _drawChar( Element element)
        {
            char charCode = (char)element.unicode;

            bool swapVertical = false;
            // 縦方向処理文字
            if ((element.drawMode & DRAWMODE_HORIZONTAL) == 0)
            {
                _renderContext.SetTextDirection(FlowDirection.TopToBottom);
                swapVertical = true;
            }
            else
            {
                _renderContext.SetTextDirection(FlowDirection.LeftToRight);
            }

            // 横方向処理文字の場合
            bool isRotate = false;
            // The ROTATE bit clears the vertical swap, since the rotation below turns the glyph
            // instead.
            if ((element.drawMode & DRAWMODE_ROTATE) != 0)
            {
                isRotate = true;
                swapVertical = false;
            }
            _setupColor(element);
            _setupFont(element);

            double rotatePosX = element.rect.x;
            double rotatePosY = element.rect.y;
            // _ignoreRotate returns false for every character, so each element with the ROTATE bit
            // takes this branch.
            if (isRotate == true && _ignoreRotate(charCode) == false)
            {
                // Rotates 90 degrees about the element's own origin; drawing at y - height places
                // the glyph inside the cell once it is turned.
                System.Windows.Media.RotateTransform rotate = new System.Windows.Media.RotateTransform(90.0, rotatePosX , rotatePosY);
                // SetTextDirection returns the direction it replaces, which is restored after Pop
                // so later characters keep their flow.
                FlowDirection fd = _renderContext.SetTextDirection(FlowDirection.LeftToRight);
                _renderContext.PushTransform(rotate);
                _renderContext.DrawCharacter(charCode, swapVertical, element.rect.x , element.rect.y - element.rect.height);
                _renderContext.Pop();
                _renderContext.SetTextDirection(fd);
            }
            else
            {
                _renderContext.DrawCharacter(charCode, swapVertical, rotatePosX, rotatePosY);
            }
        }

        private bool _ignoreRotate(char c)
        {
            return false;
        }

        /// <summary>
        /// ルビをふるための文字列の切り出し
        /// </summary>
        /// <param name="element"></param>
        private void _registPrefix( Element element )
        {
                CGRect gRect = element.rect;
                if (element.drawMode == (int)0x00000002)
                {
                    CGRect rect = new CGRect( gRect.x, gRect.y, gRect.height, gRect.width);
                }
        }

        /// <summary>
        /// ページ描画途中状態変化のコールバック
        /// </summary>
        /// <param name="theEnd">すべてのデータを描画した際に 1 になる</param>
        /// <param name="offset">途中の描画途中状態の回数</param>
        public static void cb_ReflowState(int theEnd, int offset)
        {
            // Runs on whatever thread the native library calls from and needs setEngine to have
            // run first.
            _engine.updateReflowState(theEnd, offset);
        }

        /// <summary>
        /// 文字幅問い合わせ
        /// </summary>
        /// <param name="charCode">調べたい文字コード</param>
        /// <param name="isBold">ボールド値</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <returns>文字幅</returns>
        public static float cb_FontWidth(int charCode, int isBold, int fontSize)
        {
            // The width comes from the engine; the bold flag and font size are passed on as the
            // integers the native side sent.
            return _engine.queryFontWidth(charCode, isBold, fontSize);
        }

        /************************************************
         * ファイル読み込みのコールバック
         * ネイティブライブラリからのファイル
         ***********************************************/
         public static int cb_open(byte[] filepath )
         {
            // The path arrives as the raw bytes the native side passed, not as a string.
            return _fileReader.open(filepath);
         }

         public static int cb_close()
         {
             return _fileReader.close();
         }

         public static unsafe int cb_read(byte* dest, int length)
         {
             // Reads into a managed buffer of the requested size, then copies only the bytes
             // actually read into the native buffer.
             byte[] destResult = new byte[length];
             int result = _fileReader.read(destResult, length);
             Marshal.Copy(destResult, 0, (IntPtr)dest, result);
             return result;
         }

         public static int cb_seek(int offset, int start_pos)
         {
             // Offset and origin code go to the reader unchanged.
             return _fileReader.seek(offset, start_pos);
         }

         public static int cb_tell()
         {
             return _fileReader.tell();
         }


        /************************************************
         * XMDFライブラリクラス(静的なまま使うべからず)
         ***********************************************/
        /****	文字位置・ページ間の変換 ***/

        /// <summary>
        /// XMDF文字Indexからページ番号を取得する
        /// </summary>
        /// <param name="charIndex">XMDF文字Index</param>
        /// <returns>成功時:ページ番号 </returns>
        public int CharIndexToPageIndex(long charIndex)
        {
            int pageIndex = -1;
            lock (_syncObject)
            {
                // The native result is returned as is.
                pageIndex = charIndexToPageIndex(charIndex);
            }
            return pageIndex;
        }

        /// <summary>
        /// ページ番号からXMDF文字Indexを取得する
        /// </summary>
        /// <param name="pageIndex">ページ番号</param>
        /// <returns>XMDF文字Index</returns>
        public unsafe long PageIndexToCharIndex(int pageIndex)
        {
            // Stays 0 unless the native side writes a character position.
            long charIndex=0;
            lock (_syncObject)
            {
                pageIndexToCharIndex(pageIndex, &charIndex);
            }
            return charIndex;
        }

        /// <summary>
        /// 検索を開始する
        /// </summary>
        /// <param name="target">検索対象文字列</param>
        /// <param name="page">検索開始ページ</param>
        /// <returns>且つけたページ 検索対象が見つからなかった -1</returns>
        public int StartSearch(byte[] target, int page)
        {
            int retPage = -1;
            lock (_syncObject)
            {
                // maxPage() takes the same lock again, which is allowed on the same thread; with
                // no pages laid out, -1 is returned without a native call.
                if (this.maxPage() > 0)
                {
                    retPage = startSearch(target, page);
                }
            }
            return retPage;
        }

        /// <summary>
        /// 次へ(下へ)検索を行う
        /// </summary>
        /// <param name="target">検索対象文字列</param>
        /// <param name="page">検索開始ページ</param>
        /// <returns>且つけたページ 検索対象が見つからなかった -1</returns>
        public int NextSearch(byte[] target, int page)
        {
            int retPage = -1;
            lock (_syncObject)
            {
                // Same empty-layout guard as StartSearch, for the search forward.
                if (this.maxPage() > 0)
                {
                    retPage = nextSearch(target, page);
                }
            }
            return retPage;
        }

        /// <summary>
        /// 前へ(上へ)検索を行う
        /// </summary>
        /// <param name="page">検索開始ページ</param>
        /// <returns>且つけたページ 検索対象が見つからなかった -1</returns>
        public int PrevSearch(byte[] target, int page)
        {
            int retPage = -1;
            lock (_syncObject)
            {
                // Same empty-layout guard as StartSearch, for the search backward.
                if (this.maxPage() > 0)
                {
                    retPage = prevSearch(target, page);
                }
            }
            return retPage;
        }

        /// <summary>
        /// 検索のキャンセル
        /// </summary>
        public int CancelSearch()
        {
            lock (_syncObject)
            {
                // Returns 0 whatever the native call reports.
                cancelSearch();
            }
            return 0;
        }
    }
}
