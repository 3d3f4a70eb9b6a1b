/*
 * Wraps two native PDF libraries behind one object that opens a document session, keeps one loaded
 * page cached, and answers requests for page size, metadata, permissions, bookmarks, search, text
 * detection and rendering. startFoxit must succeed before most calls, since it sets mDocument.
 * endFoxit ends the session and closes the cached page first. loadPage keeps at most one native
 * page open in mPage and reopens it only when a different index is asked for; the render methods
 * restart the session and close the page again afterwards. Rendering writes into a shared,
 * grow-only BGRA buffer, and collectCharacterInfo works through the integer handle rather than the
 * session pointers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using GarbeLia.Core.Ebook.Engine.PDF.Clr;
using System.Windows.Media;
using System.IO;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
	/// <summary>
	/// The native pointers held here stay valid only between startFoxit and endFoxit, and every
	/// method that reads mDocument or mPage depends on that order of calls.
	/// </summary>
	public class PDFInterface
	{
		#region infomation
		/// <summary>
		/// Supplies the mutex that renderPage waits on and releases on each of its exit paths.
		/// </summary>
		private PDFEngine mEngine;
		/// <summary>
		/// True only between a successful startFoxit and the next endFoxit; endFoxit does nothing
		/// while it is false.
		/// </summary>
		private bool mFoxitMoving;

		#region リソーステーブル
		/// <summary>
		/// Functions here that take an int handle are given mPdfHandle.
		/// </summary>
		[DllImport("WinIpv2.dll")]
		public static extern int WinIpv2_init();
		[DllImport("WinIpv2.dll")]
		public static extern void WinIpv2_term(int handle);
		[DllImport("WinIpv2.dll")]
		private static extern int WinIpv2_startFoxit(int handle);
		[DllImport("WinIpv2.dll")]
		private static extern void WinIpv2_endFoxit(int handle);
		[DllImport("WinIpv2.dll")]
		public static extern int WinIpv2_getDirection(int handle);
		[DllImport("WinIpv2.dll")]
		public static extern int WinIpv2_getPageLayout(int handle);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe void* WinIpv2_getDocumentHandle(int handle);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe void WinIpv2_PageToDeviceRect(void* hPage, int x, int y, int w, int h, int rot, double l, double t, double r, double b, int* rect);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Text_GetMatrix(void* tPage, int cIndex, double* matrix);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe void WinIpv2_DeviceToPage(void* page, int x, int y, int w, int h, int r, int dx, int dy, double* px, double* py);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe void WinIpv2_PageToDevice(void* page, int x, int y, int w, int h, int r, double px, double py, int* dx, int* dy);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_RenderPage_Start(void* dib, void* page, int start_x, int start_y, int size_x, int size_y, int rotate, int flags);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Text_GetCharBox(void* textPage, int index, double* rect);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Text_GetRect(void* textPage, int index, float* rect);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Page_StartParse(void* page, int textOnly);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_RenderPage(void* page, int x, int y, int w, int h, byte* buffer);


		/// <summary>
		/// Callers in this class treat a nonzero return from these functions as failure and read
		/// their results through the pointer arguments.
		/// </summary>
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Doc_GetPermissions")]
		public static extern unsafe int FPDF_Doc_GetPermissions(void* hDoc, uint* permission);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Doc_GetMetaText")]
		public static extern unsafe int FPDF_Doc_GetMetaText(void* hDoc, byte* key, void* buffer, uint* bufSize);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Doc_GetPageCount")]
		public static extern unsafe int FPDF_Doc_GetPageCount(void* hDoc, int* count);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Page_Load")]
		public static extern unsafe int FPDF_Page_Load(void* hDoc, int index, void** page);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Page_Close")]
		public static extern unsafe int FPDF_Page_Close(void* hPage);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Page_GetSize")]
		public static extern unsafe int FPDF_Page_GetSize(void* page, float* width, float* height);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Bookmark_GetPage")]
		public static extern unsafe int FPDF_Bookmark_GetPage(void* document, void* bookmark, int* page);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Bookmark_GetTitle")]
		public static extern unsafe int FPDF_Bookmark_GetTitle(void* bookmark, void* buffer, uint* bufsize);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Bookmark_GetFirstChild")]
		public static extern unsafe int FPDF_Bookmark_GetFirstChild(void* document, void* parent, void** bookmark);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Bookmark_GetNextSibling")]
		public static extern unsafe int FPDF_Bookmark_GetNextSibling(void* document, void* bookmark, void** sibling);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_LoadPage")]
		public static extern unsafe int FPDF_Text_LoadPage(void* page, void** textPage);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_CloseTextPage")]
		public static extern unsafe int FPDF_Text_CloseTextPage(void* textPage);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_CountChars")]
		public static extern unsafe int FPDF_Text_CountChars(void* textPage, int* count);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_GetUnicode")]
		public static extern unsafe int FPDF_Text_GetUnicode(void* textPage, int index, int* unicode);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_CountRects")]
		public static extern unsafe int FPDF_Text_CountRects(void* textPage, int start, int count, int* rectCount);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_FindStart")]
		public static extern unsafe int FPDF_Text_FindStart(void* textPage, short* findWhat, int flags, int startIndex, void **searchHandle);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_FindNext")]
		public static extern unsafe int FPDF_Text_FindNext(void* handle, int* isMatch);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_FindPrev")]
		public static extern unsafe int FPDF_Text_FindPrev(void* handle, int* isMatch);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_GetSchResultIndex")]
		public static extern unsafe int FPDF_Text_GetSchResultIndex(void* handle, int* index);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_GetSchCount")]
		public static extern unsafe int FPDF_Text_GetSchCount(void* handle, int* count);
		[DllImport("fgsdk.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FPDF_Text_FindClose")]
		public static extern unsafe int FPDF_Text_FindClose(void *handle);

		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Page_GetCropBox(int ipv2, int pageIndex, float* fa4);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Text_Collect(int ipv2, int pageIndex, int* count);
		[DllImport("WinIpv2.dll")]
		public static extern int WinIpv2_Text_ClearAll(int ipv2);
		[DllImport("WinIpv2.dll")]
		public static extern unsafe int WinIpv2_Text_GetAllCharInfo(int ipv2, int pageIndex, int count, int* code, float* rl, float* rt, float* rr, float* rb, float* ma, float* mb, float* mc, float* md, float* me, float* mf, long* indices, int* orgIndices, int* direction);
		#endregion

		/// <summary>
		/// Set by getDocumentHandle and cleared by endFoxit; null means no session is open.
		/// </summary>
		private unsafe void* mDocument = null;
		/// <summary>
		/// The single cached page; mPageIndex names it and is reset to -1 whenever the page is
		/// closed.
		/// </summary>
		private unsafe void* mPage = null;
		private int mPageIndex = -1;
		/// <summary>
		/// 0 means no document, and then startFoxit and endFoxit return without any native call.
		/// </summary>
		private int mPdfHandle;
		/// <summary>
		/// Render buffer reused across calls, 4 bytes per pixel with room for mPixelsInScreen
		/// pixels; it is only ever replaced by a larger one.
		/// </summary>
		private byte[] mPixels;
		private int mPixelsInScreen;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// Only stores the engine and handle; no native call happens until startFoxit.
		/// </summary>
		public unsafe PDFInterface(PDFEngine engine, int pdfHandle)
		{
			mEngine = engine;
			mPdfHandle = pdfHandle;
		}
		#endregion

		#region 外部インターフェース
		#region 今の所状態の保持を不要とするリソース所有を交えないインタフェース
		/// <summary>
		/// Returns -9999 without a handle, the native error when the session cannot start, or -1
		/// when no document pointer is obtained. A running session is ended first, so a second call
		/// restarts it.
		/// </summary>
		public int startFoxit()
		{
			if (mPdfHandle == 0)
			{
				return -9999;
			}
			if (mFoxitMoving)
			{
				endFoxit();
			}
			int ret = WinIpv2_startFoxit(mPdfHandle);
			if (ret != 0) {
				return ret;
			}
			// The flag is set before endFoxit here because endFoxit returns early while it is
			// false, and the session just started must still be ended.
			ret = getDocumentHandle(mPdfHandle);
			if (ret != 0) {
				mFoxitMoving = true;
				endFoxit();
				return ret;
			}
			mFoxitMoving = true;
			return 0;
		}
		/// <summary>
		/// The cached page was loaded from mDocument, so it is closed before the session that owns
		/// the document ends.
		/// </summary>
		public unsafe void endFoxit()
		{
			if (mPdfHandle == 0)
			{
				return;
			}
			if (!mFoxitMoving)
			{
				return;
			}
			if (mPage != null)
			{
				FPDF_Page_Close(mPage);
				mPage = null;
				mPageIndex = -1;
			}

			WinIpv2_endFoxit(mPdfHandle);
			mDocument = null;

			mFoxitMoving = false;
		}
		/// <summary>
		/// Returns -1 when no document pointer comes back, and startFoxit passes that on as its own
		/// result.
		/// </summary>
		private unsafe int getDocumentHandle(int handle)
		{
			mDocument = WinIpv2_getDocumentHandle(handle);
			if (mDocument == null)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Maps the page rectangle to device pixels for an area of drawRect's size at origin 0,0
		/// with no rotation, writing into ds, which must hold at least one element. If the page
		/// cannot load, ds is left unchanged. Sizes are rounded with Math.Round, so a width of
		/// 612.5 becomes 612.
		/// </summary>
		public unsafe void pageToDevice(int index, Rect drawRect, PDFRect rect, int[] ds)
		{
			int ret = loadPage(index);
			if (ret != 0) {
				return;
			}

			int w = (int)Math.Round(drawRect.Width);
			int h = (int)Math.Round(drawRect.Height);

			fixed (int* p = &ds[0])
			{
				WinIpv2_PageToDeviceRect(mPage, 0, 0, w, h, 0, rect.Left, rect.Top, rect.Right, rect.Bottom, p);
			}
		}

		/// <summary>
		/// Pins data and passes its length to PDFTools.getHilighted; an empty array throws at
		/// &amp;data[0].
		/// </summary>
		public static unsafe void getSearchHilighted(int bgcolor, int [] data)
		{
			int length = data.Length;
			fixed(int *p = &data[0]) 
			{
				PDFTools.getHilighted(bgcolor, p, length);
			}
		}

		/// <summary>
		/// Throws when no session is open; a native failure returns 0xfffffffe instead of the
		/// permission bits.
		/// </summary>
		public unsafe uint getPermissions()
		{
			if (mDocument == null) {
				throw new Exception("PDF has not open.");
			}
			uint perm = 0;
			int ret = FPDF_Doc_GetPermissions(mDocument, &perm);
			if (ret != 0) {
				return 0xfffffffe;
			}
			return perm;
		}

		/// <summary>
		/// The tag is passed as ASCII bytes with a terminating zero. The result holds at most 512
		/// UTF-16 chars. On any native error the result is an empty string, not null.
		/// </summary>
		public unsafe string getMetaString(string tag)
		{
			char[] buf = new char[512];
			byte [] tag0 = Encoding.ASCII.GetBytes(tag + "\0");
			int len = 0;
			fixed (byte* p = &tag0[0])
			{
				fixed (char* ptr = &buf[0])
				{
					// The native call takes and returns the size in bytes: 512 chars become 1024
					// bytes going in, and 24 bytes coming back become 12 chars.
					uint sz = (uint)buf.Length;
					sz *= 2;	//char size is 16bits == WCHAR
					len = FPDF_Doc_GetMetaText(mDocument, p, ptr, &sz);
					if (len != 0)
					{
						len = 0;
					}
					else
					{
						len = (int)sz / 2;	//char size
					}
				}
			}
			if (len >= int.MaxValue) return null;
			return new string(buf, 0, len);
		}

		/// <summary>
		/// Returns 0 both without a session and on native failure, so a 0 result does not tell
		/// these cases apart from an empty document.
		/// </summary>
		public unsafe int getNumPages()
		{
			if (mDocument == null) {
				return 0;
			}
			int count = 0;
			int ret = FPDF_Doc_GetPageCount(mDocument, &count);
			if (ret != 0) {
				return 0;
			}
			return count;
		}

		/// <summary>
		/// Returns -3 without a session, -2 if the page cannot be loaded or parsed, and otherwise 0
		/// with mPage ready. Asking again for the cached index reuses the page, while another index
		/// closes it first. Parsing passes textOnly 0, unlike containsText.
		/// </summary>
		private unsafe int loadPage(int page_index)
		{
			if ((mPageIndex != page_index) && (mPage != null)) {
				FPDF_Page_Close(mPage);
				mPage = null;
				mPageIndex = -1;
			}
			if (mPage == null) {
				if (mDocument == null) {
					return -3;
				}
				void * page;
				int ret = FPDF_Page_Load(mDocument, page_index, &page);
				if (ret != 0) {
					mPage = null;
				} else {
					mPage = page;
					ret = WinIpv2_Page_StartParse(mPage, 0);
					// A page that fails to parse is closed at once, so no half-ready page stays
					// cached.
					if (ret != 0) {
						FPDF_Page_Close(mPage);
						mPage = null;
					}
				}
			}
			if (mPage == null) {
				return -2;
			}
			mPageIndex = page_index;
			return 0;
		}
		/// <summary>
		/// Does nothing when no page is cached.
		/// </summary>
		private unsafe void closePage()
		{
			if (mPage == null)
			{
				return;
			}
			FPDF_Page_Close(mPage);
			mPage = null;
			mPageIndex = -1;
		}

		/// <summary>
		/// Loads or reuses the page and returns its width, widened from float to double; any
		/// failure throws rather than returning 0.
		/// </summary>
		public unsafe double getPageWidth(int index)
		{
			if (loadPage(index) != 0)
			{
				throw new Exception("ページのロードが失敗。");
			}
			float w = 0;
			float h = 0;
			if (FPDF_Page_GetSize(mPage, &w, &h) != 0)
			{
				throw new Exception("ページサイズ取得失敗。");
			}
			return w;
		}

		/// <summary>
		/// Follows the same path as getPageWidth but returns the height; a load failure throws an
		/// exception with no message.
		/// </summary>
		public unsafe double getPageHeight(int index)
		{
			if (loadPage(index) != 0)
			{
				throw new Exception();
			}
			float w = 0;
			float h = 0;
			if (FPDF_Page_GetSize(mPage, &w, &h) != 0)
			{
				throw new Exception("ページサイズ取得失敗。");
			}
			return h;
		}

		/// <summary>
		/// Restarts the session, fills the first pw*ph pixels with color, renders over them and
		/// closes the page, returning null if the session cannot start. The returned array is the
		/// shared mPixels buffer, which can be longer than pw*ph*4 and is overwritten by the next
		/// render. For 800x600 the buffer holds 480000 pixels, or 1920000 bytes.
		/// </summary>
		public unsafe byte [] renderPageToByteArray(int index, int pw, int ph, uint color)
		{
			endFoxit();
			int ret = startFoxit();
			if (ret != 0)
			{
				return null;
			}

			if (loadPage(index) != 0)
			{
				throw new Exception("cannot load page " + index);
			}

			// A new buffer is made only for a larger area, so a smaller render reuses the old one.
			if (pw * ph > mPixelsInScreen)
			{
				mPixelsInScreen = pw * ph;
				mPixels = new byte[mPixelsInScreen * 4];
			}
			byte[] dib = mPixels;
			fixed (byte* p = &dib[0])
			{
				uint* q = (uint*)p;
				for (int i = 0; i < pw*ph; i++)
				{
					*q++ = color;
				}
				WinIpv2_RenderPage(mPage, 0, 0, pw, ph, (byte*)p);
			}
			if (mPage != null)
			{
				FPDF_Page_Close(mPage);
				mPage = null;
				mPageIndex = -1;
			}
			return dib;
		}

		/// <summary>
		/// Returns null if the engine mutex is not granted. The mutex is then released on each path
		/// out, including the throw when the page cannot load. Before rendering, the whole buffer
		/// is cleared to 0, not just its first pw*ph pixels.
		/// </summary>
		public unsafe BitmapSource renderPage(int index, int pw, int ph)
		{
			if (!mEngine.waitMutex())
			{
				return null;
			}

			endFoxit();
			int ret = startFoxit();
			if (ret != 0)
			{
				mEngine.releaseMutex();
				return null;
			}

			ret = loadPage(index);
			if (ret != 0)
			{
				mEngine.releaseMutex();
				throw new Exception("cannot load page " + index);
			}

			if (mDocument == null || mPage == null)
			{
				mEngine.releaseMutex();
				return null;
			}

			if (pw * ph > mPixelsInScreen)
			{
				mPixelsInScreen = pw * ph;
				mPixels = new byte[mPixelsInScreen * 4];
			}

			byte[] dib = mPixels;

			fixed (byte* p = &dib[0])
			{
				uint* q = (uint*)p;
				for (int i = 0; i < mPixelsInScreen; i++)
				{
					*q++ = 0x00000000;
				}
				ret = WinIpv2_RenderPage(mPage, 0, 0, pw, ph, (byte*)p);
			}

			// On a render error the session is restarted and the page rendered once more over an
			// all-0xffffffff background. If the restart or reload fails, dib stays null and ret
			// keeps the earlier error, so no bitmap is made.
			if (ret != 0)
			{
				dib = null;
				endFoxit();
				if (startFoxit() == 0 && loadPage(index) == 0)
				{
					dib = mPixels;
					fixed (byte* p = &dib[0])
					{
						uint* q = (uint*)p;
						for (int i = 0; i < mPixelsInScreen; i++)
						{
							*q++ = 0xffffffff;
						}
						ret = WinIpv2_RenderPage(mPage, 0, 0, pw, ph, (byte*)p);
					}
				}
			}


			BitmapSource result = null;
			if (ret == 0)
			{
				// Pixels are read as Bgra32 at 96 DPI with a stride of pw*4 bytes, for example
				// 3200 bytes per row when pw is 800.
				result = BitmapSource.Create(pw, ph, 96.0, 96.0, PixelFormats.Bgra32, null, dib, pw * 4);
			}

			// The page is closed even though the session stays open, so the next loadPage call
			// loads it again.
			if (mPage != null)
			{
				FPDF_Page_Close(mPage);
				mPage = null;
				mPageIndex = -1;
			}

			mEngine.releaseMutex();

			return result;
		}
		/// <summary>
		/// Adds one entry per bookmark, in the flattened order built by collectBookmarks, and skips
		/// bookmarks whose target page or title cannot be read. Page indices are 0-based, so a
		/// bookmark to index 4 is labelled "p. 5" and points at character 0 of that page.
		/// </summary>
		public unsafe void collectTableOfContents(List<TableOfContents> alTableOfContents)
		{
			if (mDocument == null)
			{
				return;
			}

			ArrayList alBookmarks = new ArrayList();
			collectBookmarks(alBookmarks, null);

			if (alBookmarks.Count == 0)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			char[] name = new char[512];
			foreach (Object item in alBookmarks)
			{
				// Bookmarks were stored as uint values in the ArrayList and are cast back to
				// pointers here.
				void *b = (void*)(uint)item;
				int page = -1;
				if (FPDF_Bookmark_GetPage(mDocument, b, &page) == 0)
				{
					int pageIndex = page;
					uint size = 0;
					string nameString;
					fixed(char* p = &name[0])
					{
						// The title size goes in and comes out in bytes, as in getMetaString; a
						// title of 0 bytes gives an empty string.
						size = (uint)(name.Length * 2);		//char size is 16bits == WCHAR
						if (FPDF_Bookmark_GetTitle(b, p, &size) != 0)
						{
							continue;	//something fail
						}
						size /= 2;	//char size
					}
					nameString = "";
					if (size > 0)
					{
						nameString = new string(name, 0, (int)size);
					}

					TableOfContents toc = new TableOfContents();
					sb.Clear();
					sb.Append("p. ").Append(pageIndex + 1);
					toc.PageNum = sb.ToString();
					toc.Index = new PDFCharacterIndex(pageIndex, 0);
					toc.Title = nameString;
					alTableOfContents.Add(toc);
				}
			}
		}

		/// <summary>
		/// Walks the bookmark tree depth-first from parent, where null means the top level, and
		/// appends each bookmark before its descendants: the first child, its subtree, then each
		/// next sibling followed by its subtree. A native error ends the walk at that level.
		/// </summary>
		private unsafe void collectBookmarks(ArrayList alBookmarks, void* parent)
		{
			void* child = null;

			// 子ブックマークの先頭を取得
			var ret = FPDF_Bookmark_GetFirstChild(mDocument, parent, &child);

			if (ret != 0 || child == null)
			{
				// 子ブックマークが無い場合、処理を終了
				return;
			}

			alBookmarks.Add((uint)child);

			// 子ブックマーク以下の兄弟ブックマーク全てをRecursion
			collectBookmarks(alBookmarks, child);

			// 兄弟ブックマークの先頭を取得
			void* sibling = null;
			ret = FPDF_Bookmark_GetNextSibling(mDocument, child, &sibling);
			while (ret == 0 && sibling != null)
			{
				alBookmarks.Add((uint)sibling);

				// 子ブックマーク以下の兄弟ブックマーク全てをRecursion
				collectBookmarks(alBookmarks, sibling);

				var temp = sibling;
				ret = FPDF_Bookmark_GetNextSibling(mDocument, temp, &sibling);
			}
		}

		/// <summary>
		/// Registers each match's start index and rectangles with srip and returns srip.Count.
		/// Returns 0 when the page, its text or the search cannot be opened, or when the page has
		/// no characters. srip.NumChars is set only once characters have been counted, and text
		/// must have at least one element for the fixed statement.
		/// </summary>
		public unsafe int searchPage(char[] text, int pageIndex, SearchResultInPage srip)
		{
			if (loadPage(pageIndex) != 0)
			{
				return 0;
			}

			void *tPage = null;
			if (FPDF_Text_LoadPage(mPage, &tPage) != 0 || tPage == null)
			{
				return 0;
			}
			int cc = 0;
			if (FPDF_Text_CountChars(tPage, &cc) != 0 || cc <= 0) 
			{
				FPDF_Text_CloseTextPage(tPage);
				return 0;
			}
			srip.NumChars = cc;
			void* fh = null;
			fixed (char* rpText = &text[0])
			{
				FPDF_Text_FindStart(tPage, (short*)rpText, 2, 0, &fh);
			}
			if (fh == null) 
			{
				FPDF_Text_CloseTextPage(tPage);
				return 0;
			}
			int found = 1;
			double l, t, r ,b;
			while (found != 0)
			{
				// A native error or the end of the matches stops the loop, and the search and text
				// page are still closed below.
				if (FPDF_Text_FindNext(fh, &found) != 0 || found == 0)
				{
					break;
				}
				System.Collections.Generic.List<Rect> rects = new System.Collections.Generic.List<Rect>();
				int index = -1;
				int count = -1;
				if (FPDF_Text_GetSchResultIndex(fh, &index) != 0 ||
					FPDF_Text_GetSchCount(fh, &count) != 0)
				{
					break;
				}

				int cRect = 0;
				// The rectangle count covers the matched range from index to index+count-1, and
				// each rectangle is then read by its position j.
				if (FPDF_Text_CountRects(tPage, index, count, &cRect) != 0)
				{
					break;
				}
				float[] bs = new float[4];
				for (int j = 0; j < cRect; j++)
				{
					int isOk;
					fixed (float* lp = &bs[0])
					{
						isOk = WinIpv2_Text_GetRect(tPage, j, lp);
					}
					if (isOk == 0)
					{
						l = bs[0];
						t = bs[1];
						r = bs[2];
						b = bs[3];
						// Absolute differences keep width and height positive whichever way the
						// coordinates run: l 100, t 700, r 150, b 680 gives a 50 by 20 rect at
						// (100, 700).
						Rect r2 = new Rect(l, t, Math.Abs(r - l), Math.Abs(b - t));
						rects.Add(r2);
					}
				}
				srip.registResult(index, rects);
			}
			FPDF_Text_FindClose(fh);
			FPDF_Text_CloseTextPage(tPage);
			return srip.Count;
		}

		/// <summary>
		/// Checks pages 0 to numPages-1 with their own page and text handles, leaving the cached
		/// mPage untouched, and returns true at the first page that has any character. Any native
		/// failure returns false at once, even if a later page has text. Pages are parsed with
		/// textOnly 1.
		/// </summary>
		public unsafe bool containsText(int numPages)
		{
			if (mDocument == null)
			{
				return false;
			}
			void* page = null, tPage = null;
			int cc = 0;
			for (int i = 0; i < numPages; i++)
			{
				if (FPDF_Page_Load(mDocument, i, &page) != 0)
				{
					return false;
				}
				if (WinIpv2_Page_StartParse(page, 1) != 0)
				{
					FPDF_Page_Close(page);
					return false;
				} 
				if (FPDF_Text_LoadPage(page, &tPage) != 0)
				{
					FPDF_Page_Close(page);
					return false;
				}
				cc = 0;
				int r = FPDF_Text_CountChars(tPage, &cc);
				FPDF_Text_CloseTextPage(tPage);
				FPDF_Page_Close(page);
				if (r != 0)
				{
					return false;
				}
				if (cc > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This uses the native page index directly, with no loaded page and no session check. It
		/// returns null on failure and an empty list when the page has no characters. szPage is set
		/// to the size of the page's crop box.
		/// </summary>
		public unsafe List<PDFCharacterInfo> collectCharacterInfo(int pageIndex, ref Size szPage)
		{
			float[] cropBox = new float[4];
			fixed (float* lp = &cropBox[0])
			{
				WinIpv2_Page_GetCropBox(mPdfHandle, pageIndex, lp);
			}
			// A crop box of 0, 0, 595, 842 gives a page size of 595 by 842.
			szPage = new Size(Math.Abs(cropBox[2] - cropBox[0]), Math.Abs(cropBox[3] - cropBox[1]));

			//文字数取得
			int[] len = new int[1];
			// WinIpv2_Text_Collect reports the page's character count, which sizes every parallel
			// array below.
			int ret;
			fixed (int* lp = &len[0])
			{
				ret = WinIpv2_Text_Collect(mPdfHandle, pageIndex, lp);
			}
			if (ret != 0) return null;

			int res = len[0];
			if (res < 0) return null;
			if (res == 0) return new List<PDFCharacterInfo>();
			var code = new int[res];
			var left = new float[res];
			var top = new float[res];
			var right = new float[res];
			var bottom = new float[res];
			var matA = new float[res];
			var matB = new float[res];
			var matC = new float[res];
			var matD = new float[res];
			var matE = new float[res];
			var matF = new float[res];
			var indices = new long[res];
			var orgIndices = new int[res];
			var direction = new int[res];
			// All fourteen arrays are pinned together for one native call, which fills element i
			// of each array for character i.
			fixed (int* cp = &code[0])
			{
				fixed (float* lp = &left[0])
				{
					fixed (float* tp = &top[0])
					{
						fixed (float* rp = &right[0])
						{
							fixed (float* bp = &bottom[0])
							{
								fixed (float* map = &matA[0])
								{
									fixed (float* mbp = &matB[0])
									{
										fixed (float* mcp = &matC[0])
										{
											fixed (float* mdp = &matD[0])
											{
												fixed (float* mep = &matE[0])
												{
													fixed (float* mfp = &matF[0])
													{
														fixed (long* ip = &indices[0])
														{
															fixed (int* orp = &orgIndices[0])
															{
																fixed (int* dp = &direction[0])
																{
																	ret = WinIpv2_Text_GetAllCharInfo(mPdfHandle, pageIndex, 
																		len[0], cp, lp, tp, rp, bp, map, mbp, mcp, 
																		mdp, mep, mfp, ip, orp, dp);
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			if (ret != 0)
			{
				return null;
			}

			// Each entry takes its code as a char, its direction narrowed to short and its box
			// from the four edge arrays.
			List<PDFCharacterInfo> res0 = new List<PDFCharacterInfo>();
			for (int i = 0; i < len[0]; i++)
			{
				char c = (char)code[i];
				short d = (short)direction[i];
				double l = left[i];
				double t = top[i];
				double r = right[i];
				double b = bottom[i];
				PDFCharacterInfo pci = new PDFCharacterInfo(indices[i], orgIndices[i], c, d, 0, l, t, r, b);
				res0.Add(pci);
			}
			return res0;
		}
		/// <summary>
		/// Returns null when a native call fails, when a space has an all-zero box, or when the box
		/// lies outside szPage. Control characters, as judged by PDFCharacterTools.filterControl,
		/// get a fixed 0,0,1,1 box with no box or matrix lookup.
		/// </summary>
		private unsafe PDFCharacterInfo getCharacterAt(void *tPage, int index, ref Size szPage)
		{
			char c = '\0';
			int unicode = 0;
			if (FPDF_Text_GetUnicode(tPage, index, &unicode) != 0)
			{
				return null;
			}
			c = (char)unicode;
			if (PDFCharacterTools.filterControl(c)) 
			{
				return new PDFCharacterInfo(c, 0, -1, 0.0, 0.0, 1.0, 1.0, false, 0.0);
			}

			double left, top, right, bottom;
			double[] r = new double[4];
			int ret;
			fixed (double* rp = &r[0])
			{
				ret = WinIpv2_Text_GetCharBox(tPage, index, rp);
			}
			if (ret != 0) return null;
			left = r[0];
			top = r[1];
			right = r[2];
			bottom = r[3];
			if (PDFCharacterTools.filterSpace((char)c) && left == 0.0 && top == 0.0 && right == 0.0 && bottom == 0.0)
			{
				return null;
			}
			if (right < 0.0 || top < 0.0 || left > szPage.Width || bottom > szPage.Height) 
			{
				return null;
			}

			bool transformed = false;
			double direction = 0.0;
			double[] matrix = new double[6];
			fixed (double* mp = &matrix[0])
			{
				ret = WinIpv2_Text_GetMatrix(tPage, index, mp);
			}
			if (ret != 0) return null;
			// Only a nonzero matrix[1] counts as transformed. The angle is then -90 or 90 by the
			// sign of matrix[1] when matrix[0] is 0, and otherwise atan(-matrix[1]/matrix[0]) in
			// degrees: with both at 0.7071 this gives -45. Atan keeps results strictly between -90
			// and 90.
			if (matrix[1] != 0)
			{
				transformed = true;
				if (matrix[0] == 0)
				{
					if (matrix[1] < 0)
						direction = -90;
					else if (matrix[1] > 0)
						direction = 90;
				}
				else
				{
					direction = Math.Atan(-matrix[1]/matrix[0]) * 180 / Math.PI;
				}
			}

			return new PDFCharacterInfo(c, 0, -1, left, top, right, bottom, transformed, direction);
		}

		/// <summary>
		/// Keeps each non-null result of getCharacterAt in index order; if counting fails, count
		/// stays 0 and the list is empty.
		/// </summary>
		private unsafe List<PDFCharacterInfo> getAllCharacters(void *tPage, ref Size szPage)
		{
			List<PDFCharacterInfo> list = new List<PDFCharacterInfo>();

			int count = 0;
			FPDF_Text_CountChars(tPage, &count);
			for (int i = 0; i < count; i++)
			{
				PDFCharacterInfo info = getCharacterAt(tPage, i, ref szPage);
				if (info != null)
				{
					list.Add(info);
				}
			}
			return list;
		}
		#endregion
		#endregion
	}
}
