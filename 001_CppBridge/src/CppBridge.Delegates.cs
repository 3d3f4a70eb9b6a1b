/*
 * Declares the delegate types whose signatures match function pointers exchanged with native code:
 * the native side calls them to report view, page, media and window state, and to ask managed code
 * for file entries, fonts and window handles. The file holds no state and needs no call order. Any
 * delegate instance passed to native code must stay referenced on the managed side for as long as
 * native code may call it; otherwise the garbage collector can reclaim it and leave a dangling
 * function pointer. None carries UnmanagedFunctionPointer, so the platform's default calling
 * convention applies.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 1591

namespace CppBridge
{
	/// <summary>
	/// MarshalAs I1 passes the bool as a single byte, matching a C++ bool, instead of the default
	/// four-byte Win32 BOOL. Removing it would make managed and native code disagree on the
	/// argument's size.
	/// </summary>
	public delegate void SetLoading([MarshalAs(UnmanagedType.I1)] bool loading);
	public delegate void SetPageScale(float pageScale);
	public delegate void SetLastViewPortInfo();
	public delegate void SetReflowing([MarshalAs(UnmanagedType.I1)] bool reflowing);
	public delegate void SetLastErrorCode(int code, [MarshalAs(UnmanagedType.I1)] bool bShowImmediate);
	public delegate void ClearLastErrorCode();
	public delegate void SetIsSearchHit(int searchPageIndex);
	public delegate void SetMaxPage(int maxPage);
	public delegate void SetCurrentPageIndex(int pageIndex);
	public delegate void SetIsComicBook([MarshalAs(UnmanagedType.I1)] bool isComic);
	public delegate void SetIsOmf([MarshalAs(UnmanagedType.I1)] bool isOmf);
	public delegate void SetIsPdf([MarshalAs(UnmanagedType.I1)] bool isPdf);
	public delegate void SetIsImage([MarshalAs(UnmanagedType.I1)] bool isImage);
	/// <summary>
	/// The bitmap handle is a raw native value; the delegate does not copy or own the bitmap behind
	/// it.
	/// </summary>
	public delegate void ImageRendering(IntPtr hBitmap, int width, int height);
	public delegate void CheckWindowSizeChange(int width, int height);
	public delegate void SetHasTraceZoom([MarshalAs(UnmanagedType.I1)] bool hasTraceZoom);
	public delegate void SetTraceZoomMode([MarshalAs(UnmanagedType.I1)] bool mode);
	public delegate void GetIsTraceZoomMode();
	public delegate void SetCanSearch([MarshalAs(UnmanagedType.I1)] bool canSearch);
	public delegate void SetCanChangePageTransition([MarshalAs(UnmanagedType.I1)] bool canChange);
	public delegate void SetCanChangePageEffect([MarshalAs(UnmanagedType.I1)] bool canChange);
	public delegate void SetHistoryBack(long cIndex);
	public delegate void SetCursorHide([MarshalAs(UnmanagedType.I1)] bool hide);
	public delegate void SetStopAutoPlayTraceZoom();
	public delegate void SetTopMost([MarshalAs(UnmanagedType.I1)] bool bTopMost);
	public delegate void SetIsMaxUpdatePage([MarshalAs(UnmanagedType.I1)] bool maxUpdate);
	public delegate void GetWindowPosAndCursorPos();
	public delegate void SetBookId(int bookId);
	public delegate void NoticeGraffitiEdited(int graffitiCount);
	public delegate void NoticeGraffitiSaved(int graffitiCount);
	/// <summary>
	/// The result is a plain int rather than a marshaled bool, so the native side receives four
	/// bytes.
	/// </summary>
	public delegate int GetAnnotationListTabIsVisible();

	/// <summary>
	/// List callbacks pass a native pointer plus an element count. The handler must read exactly
	/// count elements through the pointer with Marshal methods, because no array marshaling is
	/// declared.
	/// </summary>
	public delegate void RemoveAnnotations(IntPtr annotationList, int count);
	public delegate void RegisterAnnotation(IntPtr annotation, IntPtr newId, IntPtr graffitiData);
	public delegate void SetAnnotation(IntPtr annotation, IntPtr graffitiData);
	public delegate void SetAnnotationList(IntPtr annotationList, int count, IntPtr graffitiData);
	public delegate void RegisterBookmark(IntPtr bookmark, IntPtr newId);
	public delegate void RemoveBookmark(IntPtr bookmark);
	/// <summary>
	/// isUpdateLastPage travels as an int, not a marshaled bool, unlike the flags above.
	/// </summary>
	public delegate void SetBookmarkList(IntPtr bookmarkList, int count, int isUpdateLastPage);
	public delegate void SetBookIndexList(IntPtr bookIndexList, int count);
	public delegate void OnMouseMoveFromNative(int x, int y, int mouseButton);
	public delegate void OnPageViewRewindOver();
	public delegate void OnPageViewForwardOver();
	public delegate void LoadBookMarkList();
	public delegate void LoadAnnotationList();

	/// <summary>
	/// The byte-sized bool also applies to return values, so native code reads a single byte back.
	/// </summary>
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool FileReaderReadyForRead(int readerID);
	public delegate int FileReaderGetEntryCount(int readerID);
	public delegate void FileReaderReadMore(int readerID);
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool FileReaderIsProgressive(int readerID);
	public delegate void FileReaderNotifySetEngineType(int readerID, int type);
	public delegate void FileReaderNotifyDestruct(int readerID);
	/// <summary>
	/// IntPtr parameters are bare addresses. Any data the handler returns must be written through
	/// them with Marshal methods, into memory whose size and lifetime the native caller controls.
	/// </summary>
	public delegate void FileReaderGetEntryName(int readerID, int index, IntPtr _entryName);
	public delegate void FileReaderGetEntryNameList(int readerid, IntPtr _entryList, IntPtr _count);
	/// <summary>
	/// startPos and the index arrive by value, while entry data, length and name are all addresses
	/// the handler works through.
	/// </summary>
	public delegate void FileReaderGetEntryStreamDataFromIdx(int readerid, int index, IntPtr _entryData, int startPos, IntPtr _dataLen, IntPtr _entryName);
	public delegate void FileReaderGetEntryStreamDataFromName(int readerid, IntPtr entryName, IntPtr _entryData, IntPtr _dataLen);
	public delegate void RequestFontdata(int fontType, IntPtr dataSize, IntPtr dataPtr);
	/// <summary>
	/// Path and reader id are both addresses; no string marshaling is declared, so the handler
	/// decodes the path itself.
	/// </summary>
	public delegate void RequestFileReader(IntPtr path, IntPtr _readerID);
	public delegate void RequestIbeInfo(IntPtr path, IntPtr cid, IntPtr _ivSize, IntPtr _ivData, IntPtr _keySize, IntPtr _keyData);
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool RequestFontoverrideFlag();
	public delegate void RequestFormatOfIbe(IntPtr path, IntPtr _formatType);

	/// <summary>
	/// The page image arrives as a pointer, with its width and height passed alongside, because the
	/// pointer carries no size.
	/// </summary>
	public delegate void OnRenderPageComplete(IntPtr pageImage, int pageNum, int width, int height, int type, int annotationId);
	public delegate void OnRenderPageCompletePopup(IntPtr pageImage, int width, int height, [MarshalAs(UnmanagedType.I1)] bool isVertical, int bgcolor, IntPtr json);
	public delegate void OnCoverThumbnailComplete(IntPtr pageImage, int width, int height);
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool CheckGraffitiPossible(int bookId);
	public delegate int HasMouseScroll();

	/// <summary>
	/// The returned IntPtr reaches native code unchanged as a handle value.
	/// </summary>
	public delegate IntPtr GetWPFHandle();

	public delegate void CloseMediaPlayUI();
	public delegate void SetIsMediaPlaying([MarshalAs(UnmanagedType.I1)] bool isPlaying, float duration, [MarshalAs(UnmanagedType.I1)] bool startAsAutoplay);
	public delegate void SetMediaPlayPosition(float playPos, float duration);
	public delegate void SetMediaPlayPaused();

	public delegate void SetUpdateLastPage(IntPtr lastPage);
	public delegate void SetPageLabels(IntPtr labelList, int count);
	/// <summary>
	/// fontScale is a double, so the native signature must use a matching eight-byte floating type.
	/// </summary>
	public delegate void SetPageLayout(int direction, [MarshalAs(UnmanagedType.I1)] bool dirLocked, int layout, int transition, double fontScale, int spacing);
	public delegate void SetContextMenuType(int context);
	public delegate void SetTextDirectionForceHorizontal([MarshalAs(UnmanagedType.I1)] bool forceHorizontal);
	public delegate void SetUseDefaultContentTextDirection([MarshalAs(UnmanagedType.I1)] bool useDefault);
	public delegate void SetIsCocosUseAngle([MarshalAs(UnmanagedType.I1)] bool use);
	/// <summary>
	/// The title arrives as a raw pointer, not a marshaled string.
	/// </summary>
	public delegate void SetTitle(IntPtr title);
	public delegate void SetIsWindowActive([MarshalAs(UnmanagedType.I1)] bool isActive);
}
