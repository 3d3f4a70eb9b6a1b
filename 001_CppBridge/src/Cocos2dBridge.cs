/*
 * Relays calls from the native Cocos side to managed handlers. The host registers one delegate per
 * callback through the SetFunc-style methods, and each of these methods stores the delegate in a
 * static field. The native side then calls the matching underscore-prefixed method, which passes
 * its arguments unchanged to that delegate and returns the delegate's result where there is one.
 * The fields are static, so a handler registered through any instance is shared by every instance,
 * and a later registration replaces the earlier one. Every forwarder calls its field without a
 * null check, so its handler must be registered before the native side calls it. Pointers cross as
 * IntPtr and are neither read nor freed here.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.InteropServices;

namespace CppBridge
{
    public class Cocos2dBridge : IDisposable
    {
        /// <summary>
        /// These are the handler slots used by the forwarders below. They start null. They are set
        /// by plain assignment, never by +=, so registering again replaces the previous handler
        /// instead of adding a second one. A static field that refers to a delegate also keeps that
        /// delegate reachable for the garbage collector for as long as the reference remains.
        /// </summary>
        public static ImageRendering funcImageRendering = null;
        public static SetTopMost funcSetTopMost = null;
        public static GetWPFHandle funcGetWPFHandle = null;
        public static SetLastErrorCode funcSetLastErrorCode = null;
        public static ClearLastErrorCode funcClearLastErrorCode = null;
        public static SetReflowing funcSetReflowing = null;
        public static SetLoading funcSetLoading = null;
        public static SetContextMenuType funcSetContextMenuType = null;
        public static SetIsComicBook funcSetIsComicBook = null;
        public static SetCanSearch funcSetCanSearch = null;
        public static SetCanChangePageTransition funcSetCanChangePageTransition = null;
        public static SetUseDefaultContentTextDirection funcSetUseDefaultContentTextDirection = null;
        public static SetTextDirectionForceHorizontal funcSetTextDirectionForceHorizontal = null;
        public static SetCanChangePageEffect funcSetCanChangePageEffect = null;
        /// <summary>
        /// This field has no Set prefix, unlike its delegate type and its setter
        /// SetFuncSetCurrentPageIndex. Search by the type name when tracing page-index updates.
        /// </summary>
        public static SetCurrentPageIndex funcCurrentPageIndex = null;
        public static SetPageScale funcSetPageScale = null;
        public static SetMaxPage funcSetMaxPage = null;
        public static SetTraceZoomMode funcSetTraceZoomMode = null;
        public static SetHasTraceZoom funcSetHasTraceZoom = null;
        public static SetBookIndexList funcSetBookIndexList = null;
        public static SetBookmarkList funcSetBookmarkList = null;
        public static RegisterBookmark funcRegisterBookmark = null;
        public static RemoveBookmark funcRemoveBookmark = null;
        public static SetAnnotationList funcSetAnnotationList = null;
        public static NoticeGraffitiEdited funcNoticeGraffitiEdited = null;
        public static NoticeGraffitiSaved funcNoticeGraffitiSaved = null;
        public static RemoveAnnotations funcRemoveAnnotations = null;
        public static SetAnnotation funcSetAnnotation = null;
        public static RegisterAnnotation funcRegisterAnnotation = null;
        public static SetUpdateLastPage funcSetUpdateLastPage = null;
        public static SetPageLayout funcSetPageLayout = null;
        public static SetTitle funcSetTitle = null;
        public static SetBookId funcSetBookId = null;
        public static CheckWindowSizeChange funcCheckWindowSizeChange = null;
        public static LoadBookMarkList funcLoadBookMarkList = null;
        public static LoadAnnotationList funcLoadAnnotationList = null;
        public static SetIsPdf funcSetIsPdf = null;
        public static SetIsOmf funcSetIsOmf = null;
        public static SetIsImage funcSetIsImage = null;
        public static GetIsTraceZoomMode funcGetIsTraceZoomMode = null;
        public static HasMouseScroll funcHasMouseScroll = null;
        public static GetAnnotationListTabIsVisible funcGetAnnotationListTabIsVisible = null;
        public static CloseMediaPlayUI funcCloseMediaPlayUI = null;
        public static SetHistoryBack funcSetHistoryBack = null;
        public static SetIsMediaPlaying funcSetIsMediaPlaying = null;
        public static SetMediaPlayPosition funcSetMediaPlayPosition = null;
        public static SetMediaPlayPaused funcSetMediaPlayPaused = null;
        public static RequestFormatOfIbe funcRequestFormatOfIbe = null;
        public static RequestIbeInfo funcRequestIbeInfo = null;
        public static RequestFontoverrideFlag funcRequestFontoverrideFlag = null;
        public static RequestFontdata funcRequestFontdata = null;
        public static SetIsSearchHit funcSetIsSearchHit = null;
        public static OnMouseMoveFromNative funcOnMouseMoveFromNative = null;
        public static OnPageViewForwardOver funcOnPageViewForwardOver = null;
        public static OnPageViewRewindOver funcOnPageViewRewindOver = null;
        public static SetStopAutoPlayTraceZoom funcSetStopAutoPlayTraceZoom = null;
        public static SetLastViewPortInfo funcSetLastViewPortInfo = null;
        public static SetCursorHide funcSetCursorHide = null;
        public static SetIsWindowActive funcSetIsWindowActive = null;
        public static GetWindowPosAndCursorPos funcGetWindowPosAndCursorPos = null;
        public static SetIsMaxUpdatePage funcSetIsMaxUpdatePage = null;
        public static OnRenderPageComplete funcOnRenderPageComplete = null;
        public static OnRenderPageCompletePopup funcOnRenderPageCompletePopup = null;
        public static OnCoverThumbnailComplete funcOnCoverThumbnailComplete = null;
        public static SetIsCocosUseAngle funcSetIsCocosUseAngle = null;
        public static CheckGraffitiPossible funcCheckGraffitiPossible = null;
        public static SetPageLabels funcSetPageLabels = null;
        public static RequestFileReader funcRequestFileReader = null;
        public static FileReaderNotifyDestruct funcFileReaderNotifyDestruct = null;
        public static FileReaderIsProgressive funcFileReaderIsProgressive = null;
        public static FileReaderReadyForRead funcFileReaderReadyForRead = null;
        public static FileReaderReadMore funcFileReaderReadMore = null;
        public static FileReaderNotifySetEngineType funcFileReaderNotifySetEngineType = null;
        public static FileReaderGetEntryCount funcFileReaderGetEntryCount = null;
        public static FileReaderGetEntryName funcFileReaderGetEntryName = null;
        public static FileReaderGetEntryNameList funcFileReaderGetEntryNameList = null;
        public static FileReaderGetEntryStreamDataFromIdx funcFileReaderGetEntryStreamDataFromIdx = null;
        public static FileReaderGetEntryStreamDataFromName funcFileReaderGetEntryStreamDataFromName = null;

        /// <summary>
        /// The constructor resets nothing. A new instance therefore sees whatever any earlier
        /// instance stored in the static handler fields.
        /// </summary>
        public Cocos2dBridge()
        {
        }

        #region Person To Power Section
        private void xz()
        {
        }
        #endregion

        #region Func Set
        #region Call C++
        /// <summary>
        /// Like every setter in this region, this one stores the argument with no null check.
        /// Passing null clears the slot, and after that the matching forwarder, here
        /// _ImageRendering, throws NullReferenceException.
        /// </summary>
        public void SetFuncImageRendering(ImageRendering _funcImageRendering)
        {
            funcImageRendering = _funcImageRendering;
        }

        public void SetFuncSetTopMost(SetTopMost _funcSetTopMost)
        {
            funcSetTopMost = _funcSetTopMost;
        }

        public void SetFuncGetWPFHandle(GetWPFHandle _funcGetWPFHangle)
        {
            funcGetWPFHandle = _funcGetWPFHangle;
        }


        /// <summary>
        /// Setting and clearing the error code use two separate handlers. Both must be registered
        /// for _SetLastErrorCode and _ClearLastErrorCode to work; registering one does not cover
        /// the other.
        /// </summary>
        public void SetFuncSetLastErrorCode(SetLastErrorCode _funcSetLastErrorCode)
        {
            funcSetLastErrorCode = _funcSetLastErrorCode;
        }

        public void SetFuncClearLastErrorCode(ClearLastErrorCode _funcClearLastErrorCode)
        {
            funcClearLastErrorCode = _funcClearLastErrorCode;
        }

        public void SetFuncSetReflowing(SetReflowing _funcSetReflowing)
        {
            funcSetReflowing = _funcSetReflowing;
        }

        public void SetFuncSetLoading(SetLoading _funcSetLoading)
        {
            funcSetLoading = _funcSetLoading;
        }


        public void SetFuncSetContextMenuType(SetContextMenuType _funcSetContextMenuType)
        {
            funcSetContextMenuType = _funcSetContextMenuType;
        }

        public void SetFuncSetIsComicBook(SetIsComicBook _funcSetIsComicBook)
        {
            funcSetIsComicBook = _funcSetIsComicBook;
        }

        public void SetFuncSetCanSearch(SetCanSearch _funcSetCanSearch)
        {
            funcSetCanSearch = _funcSetCanSearch;
        }

        public void SetFuncSetCanChangePageTransition(SetCanChangePageTransition _funcSetCanChangePageTransition)
        {
            funcSetCanChangePageTransition = _funcSetCanChangePageTransition;
        }

        public void SetFuncSetUseDefaultContentTextDirection(SetUseDefaultContentTextDirection _funcSetUseDefaultContentTextDirection)
        {
            funcSetUseDefaultContentTextDirection = _funcSetUseDefaultContentTextDirection;
        }

        public void SetFuncSetTextDirectionForceHorizontal(SetTextDirectionForceHorizontal _funcSetTextDirectionForceHorizontal)
        {
            funcSetTextDirectionForceHorizontal = _funcSetTextDirectionForceHorizontal;
        }

        public void SetFuncSetCanChangePageEffect(SetCanChangePageEffect _funcSetCanChangePageEffect)
        {
            funcSetCanChangePageEffect = _funcSetCanChangePageEffect;
        }

        public void SetFuncSetCurrentPageIndex(SetCurrentPageIndex _funcCurrentPageIndex)
        {
            funcCurrentPageIndex = _funcCurrentPageIndex;
        }

        public void SetFuncSetPageScale(SetPageScale _funcSetPageScale)
        {
            funcSetPageScale = _funcSetPageScale;
        }

        public void SetFuncSetMaxPage(SetMaxPage _funcSetMaxPage)
        {
            funcSetMaxPage = _funcSetMaxPage;
        }

        public void SetFuncSetTraceZoomMode(SetTraceZoomMode _funcSetTraceZoomMode)
        {
            funcSetTraceZoomMode = _funcSetTraceZoomMode;
        }

        public void SetFuncSetHasTraceZoom(SetHasTraceZoom _funcSetHasTraceZoom)
        {
            funcSetHasTraceZoom = _funcSetHasTraceZoom;
        }

        public void SetFuncSetBookIndexList(SetBookIndexList _funcSetBookIndexList)
        {
            funcSetBookIndexList = _funcSetBookIndexList;
        }

        public void SetFuncSetBookmarkList(SetBookmarkList _funcSetBookmarkList)
        {
            funcSetBookmarkList = _funcSetBookmarkList;
        }

        public void SetFuncRegisterBookmark(RegisterBookmark _funcRegisterBookmark)
        {
            funcRegisterBookmark = _funcRegisterBookmark;
        }

        public void SetFuncRemoveBookmark(RemoveBookmark _funcRemoveBookmark)
        {
            funcRemoveBookmark = _funcRemoveBookmark;
        }

        public void SetFuncSetAnnotationList(SetAnnotationList _funcSetAnnotationList)
        {
            funcSetAnnotationList = _funcSetAnnotationList;
        }

        public void SetFuncNoticeGraffitiEdited(NoticeGraffitiEdited _funcNoticeGraffitiEdited)
        {
            funcNoticeGraffitiEdited = _funcNoticeGraffitiEdited;
        }

        public void SetFuncNoticeGraffitiSaved(NoticeGraffitiSaved _funcNoticeGraffitiSaved)
        {
            funcNoticeGraffitiSaved = _funcNoticeGraffitiSaved;
        }

        public void SetFuncSetAnnotation(SetAnnotation _funcSetAnnotation)
        {
            funcSetAnnotation = _funcSetAnnotation;
        }
        public void SetFuncRegisterAnnotation(RegisterAnnotation _funcRegisterAnnotation)
        {
            funcRegisterAnnotation = _funcRegisterAnnotation;
        }
        public void SetFuncRemoveAnnotations(RemoveAnnotations _funcRemoveAnnotations)
        {
            funcRemoveAnnotations = _funcRemoveAnnotations;
        }

        public void SetFuncSetUpdateLastPage(SetUpdateLastPage _funcSetUpdateLastPage)
        {
            funcSetUpdateLastPage = _funcSetUpdateLastPage;
        }


        public void SetFuncSetPageLayout(SetPageLayout _funcSetPageLayout)
        {
            funcSetPageLayout = _funcSetPageLayout;
        }

        public void SetFuncSetTitle(SetTitle _funcSetTitle)
        {
            funcSetTitle = _funcSetTitle;
        }

        public void SetFuncSetBookId(SetBookId _funcSetBookId)
        {
            funcSetBookId = _funcSetBookId;
        }

        public void SetFuncCheckWindowSizeChange(CheckWindowSizeChange _funcCheckWindowSizeChange)
        {
            funcCheckWindowSizeChange = _funcCheckWindowSizeChange;
        }

        /// <summary>
        /// Despite the Get prefix, this method is a setter. It stores the handler that
        /// _LoadBookMarkList invokes and returns nothing. GetFuncLoadAnnotationList and
        /// GetFuncGetIsTraceZoomMode below behave the same way.
        /// </summary>
        public void GetFuncLoadBookMarkList(LoadBookMarkList _funcLoadBookMarkList)
        {
            funcLoadBookMarkList = _funcLoadBookMarkList;
        }

        public void GetFuncLoadAnnotationList(LoadAnnotationList _funcLoadAnnotationList)
        {
            funcLoadAnnotationList = _funcLoadAnnotationList;
        }

        public void SetFuncSetIsPdf(SetIsPdf _funcSetIsPdf)
        {
            funcSetIsPdf = _funcSetIsPdf;
        }

        public void SetFuncSetIsOmf(SetIsOmf _funcSetIsOmf)
        {
            funcSetIsOmf = _funcSetIsOmf;
        }

        public void SetFuncSetIsImage(SetIsImage _funcSetIsImage)
        {
            funcSetIsImage = _funcSetIsImage;
        }

        public void GetFuncGetIsTraceZoomMode(GetIsTraceZoomMode _funcGetIsTraceZoomMode)
        {
            funcGetIsTraceZoomMode = _funcGetIsTraceZoomMode;
        }

        /// <summary>
        /// This method has the same name as the delegate type it accepts. It only stores the
        /// handler and does not query anything; the query runs through _HasMouseScroll.
        /// </summary>
        public void HasMouseScroll(HasMouseScroll _funcHasMouseScroll)
        {
            funcHasMouseScroll = _funcHasMouseScroll;
        }

        /// <summary>
        /// This is another setter without the SetFunc prefix. It fills the slot that
        /// _GetAnnotationListTabIsVisible reads.
        /// </summary>
        public void GetAnnotationListTabIsVisible(GetAnnotationListTabIsVisible _funcGetAnnotationListTabIsVisible)
        {
            funcGetAnnotationListTabIsVisible = _funcGetAnnotationListTabIsVisible;
        }


        public void SetFuncCloseMediaPlayUI(CloseMediaPlayUI _funcCloseMediaPlayUI)
        {
            funcCloseMediaPlayUI = _funcCloseMediaPlayUI;
        }

        public void SetFuncSetHistoryBack(SetHistoryBack _funcSetHistoryBack)
        {
            funcSetHistoryBack = _funcSetHistoryBack;
        }

        public void SetFuncSetIsMediaPlaying(SetIsMediaPlaying _funcSetIsMediaPlaying)
        {
            funcSetIsMediaPlaying = _funcSetIsMediaPlaying;
        }

        public void SetFuncSetMediaPlayPosition(SetMediaPlayPosition _funcSetMediaPlayPosition)
        {
            funcSetMediaPlayPosition = _funcSetMediaPlayPosition;
        }

        public void SetFuncSetMediaPlayPaused(SetMediaPlayPaused _funcSetMediaPlayPaused)
        {
            funcSetMediaPlayPaused = _funcSetMediaPlayPaused;
        }

        public void SetFuncRequestFormatOfIbe(RequestFormatOfIbe _funcRequestFormatOfIbe)
        {
            funcRequestFormatOfIbe = _funcRequestFormatOfIbe;
        }

        public void SetFuncRequestIbeInfo(RequestIbeInfo _funcRequestIbeInfo)
        {
            funcRequestIbeInfo = _funcRequestIbeInfo;
        }

        public void SetFuncRequestFontoverrideFlag(RequestFontoverrideFlag _funcRequestFontoverrideFlag)
        {
            funcRequestFontoverrideFlag = _funcRequestFontoverrideFlag;
        }

        public void SetFuncRequestFontdata(RequestFontdata _funcRequestFontdata)
        {
            funcRequestFontdata = _funcRequestFontdata;
        }

        public void SetFuncSetIsSearchHit(SetIsSearchHit _funcSetIsSearchHit)
        {
            funcSetIsSearchHit = _funcSetIsSearchHit;
        }
        public void SetFuncOnMouseMoveFromNative(OnMouseMoveFromNative _funcOnMouseMoveFromNative)
        {
            funcOnMouseMoveFromNative = _funcOnMouseMoveFromNative;
        }
        public void SetFuncOnPageViewForwardOver(OnPageViewForwardOver _funcOnPageViewForwardOver)
        {
            funcOnPageViewForwardOver = _funcOnPageViewForwardOver;
        }
        public void SetFuncOnPageViewRewindOver(OnPageViewRewindOver _funcOnPageViewRewindOver)
        {
            funcOnPageViewRewindOver = _funcOnPageViewRewindOver;
        }


        public void SetFuncSetStopAutoPlayTraceZoom(SetStopAutoPlayTraceZoom _funcSetStopAutoPlayTraceZoom)
        {
            funcSetStopAutoPlayTraceZoom = _funcSetStopAutoPlayTraceZoom;
        }

        public void SetFuncSetLastViewPortInfo(SetLastViewPortInfo _funcSetLastViewPortInfo)
        {
            funcSetLastViewPortInfo = _funcSetLastViewPortInfo;
        }

        public void SetFuncSetCursorHide(SetCursorHide _funcSetCursorHide)
        {
            funcSetCursorHide = _funcSetCursorHide;
        }

        public void SetFuncSetIsWindowActive(SetIsWindowActive _funcSetIsWindowActive)
        {
            funcSetIsWindowActive = _funcSetIsWindowActive;
        }

        public void SetFuncGetWindowPosAndCursorPos(GetWindowPosAndCursorPos _funcGetWindowPosAndCursorPos)
        {
            funcGetWindowPosAndCursorPos = _funcGetWindowPosAndCursorPos;
        }

        public void SetFuncSetIsMaxUpdatePage(SetIsMaxUpdatePage _funcSetIsMaxUpdatePage)
        {
            funcSetIsMaxUpdatePage = _funcSetIsMaxUpdatePage;
        }

        /// <summary>
        /// The method name says PageRender, while the field and the delegate type say RenderPage.
        /// All three refer to the one slot that _OnPageRenderComplete invokes.
        /// </summary>
        public void SetFuncOnPageRenderComplete(OnRenderPageComplete _funcOnPageRenderComplete)
        {
            funcOnRenderPageComplete = _funcOnPageRenderComplete;
        }

        public void SetFuncOnPageRenderCompletePopup(OnRenderPageCompletePopup _funcOnPageRenderCompletePopup)
        {
            funcOnRenderPageCompletePopup = _funcOnPageRenderCompletePopup;
        }

        public void SetFuncOnCoverThumbnailComplete(OnCoverThumbnailComplete _funcOnCoverThumbnailComplete)
        {
            funcOnCoverThumbnailComplete = _funcOnCoverThumbnailComplete;
        }


        public void SetFuncSetIsCocosUseAngle(SetIsCocosUseAngle _funcSetIsCocosUseAngle)
        {
            funcSetIsCocosUseAngle = _funcSetIsCocosUseAngle;
        }

        public void SetFuncCheckGraffitiPossible(CheckGraffitiPossible _funcCheckGraffitiPossible)
        {
            funcCheckGraffitiPossible = _funcCheckGraffitiPossible;
        }

        public void SetFuncSetPageLabels(SetPageLabels _funcSetPageLabels)
        {
            funcSetPageLabels = _funcSetPageLabels;
        }

        /// <summary>
        /// The file-reader setters from here on fill one group of slots. The later file-reader
        /// forwarders identify a reader only by an int reader_id. This class keeps no per-reader
        /// state, so mapping ids to readers is left entirely to the handlers.
        /// </summary>
        public void SetFuncRequestFileReader(RequestFileReader _funcRequestFileReader)
        {
            funcRequestFileReader = _funcRequestFileReader;
        }

        public void SetFuncFileReaderNotifyDestruct(FileReaderNotifyDestruct _funcFileReaderNotifyDestruct)
        {
            funcFileReaderNotifyDestruct = _funcFileReaderNotifyDestruct;
        }

        public void SetFuncFileReaderIsProgressive(FileReaderIsProgressive _funcFileReaderIsProgressive)
        {
            funcFileReaderIsProgressive = _funcFileReaderIsProgressive;
        }

        public void SetFuncFileReaderReadyForRead(FileReaderReadyForRead _funcFileReaderReadyForRead)
        {
            funcFileReaderReadyForRead = _funcFileReaderReadyForRead;
        }

        public void SetFuncFileReaderReadMore(FileReaderReadMore _funcFileReaderReadMore)
        {
            funcFileReaderReadMore = _funcFileReaderReadMore;
        }

        public void SetFuncFileReaderNotifySetEngineType(FileReaderNotifySetEngineType _funcFileReaderNotifySetEngineType)
        {
            funcFileReaderNotifySetEngineType = _funcFileReaderNotifySetEngineType;
        }

        public void SetFuncFileReaderGetEntryCount(FileReaderGetEntryCount _funcFileReaderGetEntryCount)
        {
            funcFileReaderGetEntryCount = _funcFileReaderGetEntryCount;
        }

        public void SetFuncFileReaderGetEntryName(FileReaderGetEntryName _funcFileReaderGetEntryName)
        {
            funcFileReaderGetEntryName = _funcFileReaderGetEntryName;
        }

        public void SetFuncFileReaderGetEntryNameList(FileReaderGetEntryNameList _funcFileReaderGetEntryNameList)
        {
            funcFileReaderGetEntryNameList = _funcFileReaderGetEntryNameList;
        }

        public void SetFuncFileReaderGetEntryStreamDataFromIdx(FileReaderGetEntryStreamDataFromIdx _funcFileReaderGetEntryStreamDataFromIdx)
        {
            funcFileReaderGetEntryStreamDataFromIdx = _funcFileReaderGetEntryStreamDataFromIdx;
        }

        public void SetFuncFileReaderGetEntryStreamDataFromName(FileReaderGetEntryStreamDataFromName _funcFileReaderGetEntryStreamDataFromName)
        {
            funcFileReaderGetEntryStreamDataFromName = _funcFileReaderGetEntryStreamDataFromName;
        }
        #endregion
        #endregion

        #region Call C#
        #region from Cocos

        /// call from Cocos
        public void _ImageRendering(IntPtr hBitmap, int width, int height)
        {

            // The bitmap handle and size go through unchanged. The bridge neither copies nor
            // releases the bitmap, so its lifetime depends only on the native caller and the
            // handler. If the handler throws, the exception leaves through this method to whoever
            // called it.
            funcImageRendering(hBitmap, width, height);
        }

        /// call from Cocos
        public void _SetTopMost([MarshalAs(UnmanagedType.U1)]bool bTopMost)
        {

            // The U1 attribute makes an interop caller pass this bool as a single byte, which
            // matches a C++ bool. Without it, bool would default to the four-byte Win32 BOOL. A
            // plain managed call ignores the attribute. The same applies to every U1 parameter and
            // return value in this region.
            funcSetTopMost(bTopMost);
        }

        /// call from Cocos
        public IntPtr _GetWPFHandle()
        {
            // The handler's IntPtr is returned as is. A zero handle reaches the native side
            // unchanged, because nothing here checks it.
            return funcGetWPFHandle();
        }

        /// call from Cocos
        public void _SetLastErrorCode(int code, [MarshalAs(UnmanagedType.U1)]bool bShowImmediate)
        {
            // code is forwarded as a plain int with no range check, and bShowImmediate travels
            // beside it. What the code value means is left to the handler.
            funcSetLastErrorCode(code, bShowImmediate);
        }

        /// call from Cocos
        public void _ClearLastErrorCode()
        {
            funcClearLastErrorCode();
        }

        /// call from Cocos
        public void _SetReflowing([MarshalAs(UnmanagedType.U1)]bool reflowing)
        {
            funcSetReflowing(reflowing);
        }

        /// call from Cocos
        public void _SetLoading([MarshalAs(UnmanagedType.U1)]bool loading)
        {
            funcSetLoading(loading);
        }

        /// call from Cocos
        public void _SetContextMenuType(int context)
        {
            // context is a bare int. The bridge gives it no meaning and does no validation, so any
            // unknown value reaches the handler.
            funcSetContextMenuType(context);
        }

        /// call from Cocos
        public void _SetIsComicBook([MarshalAs(UnmanagedType.U1)]bool isComic)
        {
            funcSetIsComicBook(isComic);
        }

        /// call from Cocos
        public void _SetCanSearch([MarshalAs(UnmanagedType.U1)]bool canSearch)
        {
            funcSetCanSearch(canSearch);
        }

        /// call from Cocos
        public void _SetCanChangePageTransition([MarshalAs(UnmanagedType.U1)]bool canChange)
        {
            funcSetCanChangePageTransition(canChange);
        }

        /// call from Cocos
        public void _SetUseDefaultContentTextDirection([MarshalAs(UnmanagedType.U1)]bool useDefault)
        {
            funcSetUseDefaultContentTextDirection(useDefault);
        }

        /// call from Cocos
        public void _SetTextDirectionForceHorizontal([MarshalAs(UnmanagedType.U1)]bool forceHori)
        {
            funcSetTextDirectionForceHorizontal(forceHori);
        }

        /// call from Cocos
        public void _SetCanChangePageEffect([MarshalAs(UnmanagedType.U1)]bool canChange)
        {
            funcSetCanChangePageEffect(canChange);
        }

        /// call from Cocos
        public void _SetCurrentPageIndex(int pageIndex)
        {
            // The index is forwarded untouched. It is not clamped against the value last sent
            // through _SetMaxPage, so any range rule has to live in the handler.
            funcCurrentPageIndex(pageIndex);
        }

        /// call from Cocos
        public void _SetPageScale(float pageScale)
        {
            // float is four bytes, so an interop caller must pass a single-precision value. By
            // contrast, _SetPageLayout takes fontScale as an eight-byte double.
            funcSetPageScale(pageScale);
        }

        /// call from Cocos
        public void _SetMaxPage(int maxPage)
        {
            funcSetMaxPage(maxPage);
        }

        /// call from Cocos
        public void _SetTraceZoomMode([MarshalAs(UnmanagedType.U1)]bool mode)
        {
            funcSetTraceZoomMode(mode);
        }

        /// call from Cocos
        public void _SetHasTraceZoom([MarshalAs(UnmanagedType.U1)]bool hasTraceZoom)
        {
            funcSetHasTraceZoom(hasTraceZoom);
        }

        /// call from Cocos
        public void _SetBookIndexList(IntPtr bookIndexList, int count)
        {
            // The list arrives as a raw pointer plus an element count, and the bridge does not
            // read the memory. For a count of 3, the handler receives the same pointer and 3, and
            // must walk the three elements itself. A count of zero or a negative count is
            // forwarded unchanged.
            funcSetBookIndexList(bookIndexList, count);
        }

        /// call from Cocos
        public void _SetBookmarkList(IntPtr bookmarkList, int count, int isUpdateLastPage)
        {
            // isUpdateLastPage is an int, not a U1 bool, so the handler sees the raw integer the
            // caller sent. For example, 2 arrives as 2, not as true.
            funcSetBookmarkList(bookmarkList, count, isUpdateLastPage);
        }

        /// call from Cocos
        public void _RegisterBookmark(IntPtr bookmark, IntPtr newID)
        {
            // Both pointers pass through untouched. The forwarder returns nothing, so any value
            // the native caller reads back must be written by the handler through one of these
            // pointers.
            funcRegisterBookmark(bookmark, newID);
        }

        /// call from Cocos
        public void _RemoveBookmark(IntPtr bookmark)
        {
            funcRemoveBookmark(bookmark);
        }

        /// call from Cocos
        public void _SetAnnotation(IntPtr annotation, IntPtr graffitiData)
        {
            // IntPtr.Zero in either argument gets no special treatment here and reaches the
            // handler as zero.
            funcSetAnnotation(annotation, graffitiData);
        }

        /// call from Cocos
        public void _RegisterAnnotation(IntPtr annotation, IntPtr newID, IntPtr graffitiData)
        {
            // This has the same shape as _SetAnnotation with newID between the other two pointers.
            // Interop callers supply the three values by position, so their order must stay as
            // written.
            funcRegisterAnnotation(annotation, newID, graffitiData);
        }

        /// call from Cocos
        public void _RemoveAnnotations(IntPtr annotationList, int count)
        {
            // Removal is batched: one call carries a list pointer and a count. _RemoveBookmark, by
            // contrast, takes a single pointer per call.
            funcRemoveAnnotations(annotationList, count);
        }

        /// call from Cocos
        public void _SetAnnotationList(IntPtr annotationList, int count, IntPtr graffitiData)
        {
            funcSetAnnotationList(annotationList, count, graffitiData);
        }

        /// call from Cocos
        public void _NoticeGraffitiEdited(int graffitiCount)
        {
            // Edit and save notices use separate handlers. Each carries graffitiCount as a plain
            // int that the bridge does not check.
            funcNoticeGraffitiEdited(graffitiCount);
        }

        /// call from Cocos
        public void _NoticeGraffitiSaved(int graffitiCount)
        {
            funcNoticeGraffitiSaved(graffitiCount);
        }

        /// call from Cocos
        public void _SetUpdateLastPage(IntPtr lastPage)
        {
            funcSetUpdateLastPage(lastPage);
        }

        /// call from Cocos
        public void _SetPageLayout(int direction,
                                   [MarshalAs(UnmanagedType.U1)]bool dirLocked, 
                                   int layout, int transition,
                                   double fontScale, int spacing)
        {
            // An interop caller must pass the six values in this order and width: int, one-byte
            // bool, int, int, eight-byte double, int. The marshaller places the values by
            // position, so a mismatch shifts every value after it.
            funcSetPageLayout(direction, dirLocked, layout, transition, fontScale, spacing);
        }

        /// call from Cocos
        public void _SetTitle(IntPtr title)
        {
            // title is a raw pointer. Nothing here decodes it or assumes a string encoding; that
            // is left to the handler.
            funcSetTitle(title);
        }


        /// call from Cocos
        public void _CheckWindowSizeChange(int width, int height)
        {
            // width and height are forwarded as given. They are not compared with earlier values,
            // so deciding whether the size changed happens in the handler.
            funcCheckWindowSizeChange(width, height);
        }

        /// call from Cocos
        public void _LoadBookMarkList()
        {
            funcLoadBookMarkList();
        }

        /// call from Cocos
        public void _LoadAnnotationList()
        {
            funcLoadAnnotationList();
        }

        /// call from Cocos
        public void _SetIsPdf([MarshalAs(UnmanagedType.U1)]bool isPdf)
        {
            funcSetIsPdf(isPdf);
        }

        /// call from Cocos
        public void _SetIsOmf([MarshalAs(UnmanagedType.U1)]bool isOmf)
        {
            funcSetIsOmf(isOmf);
        }

        /// call from Cocos
        public void _SetIsImage([MarshalAs(UnmanagedType.U1)]bool isImage)
        {
            funcSetIsImage(isImage);
        }

        /// call from Cocos
        public void _GetIsTraceZoomMode()
        {
            funcGetIsTraceZoomMode();
        }

        /// call from Cocos
        public int _HasMouseScroll()
        {
            // The handler's int is returned unchanged, with no mapping to bool. The native caller
            // receives the raw integer.
            return funcHasMouseScroll();
        }

        /// call from Cocos
        public int _GetAnnotationListTabIsVisible()
        {
            // This is the same raw int pass-through as _HasMouseScroll.
            return funcGetAnnotationListTabIsVisible();
        }

        /// call from Cocos
        public void _CloseMediaPlayUI()
        {
            funcCloseMediaPlayUI();
        }

        /// call from Cocos
        public void _SetHistoryBack(long cIndex)
        {
            // cIndex is a C# long, which is always eight bytes. The native side must pass a 64-bit
            // integer, not a C++ long, because a C++ long is four bytes on Windows.
            funcSetHistoryBack(cIndex);
        }

        /// call from Cocos
        public void _SetIsMediaPlaying([MarshalAs(UnmanagedType.U1)]bool isPlaying,
                                       float duration,
                                       [MarshalAs(UnmanagedType.U1)]bool startAsAutoplay)
        {
            // Two U1 bools surround a four-byte float. Interop callers supply these values by
            // position, so the signature order is part of the contract.
            funcSetIsMediaPlaying(isPlaying, duration, startAsAutoplay);
        }

        /// call from Cocos
        public void _SetMediaPlayPosition(float playPos, float duration)
        {
            // Nothing here checks playPos against duration. For playPos 12.5 and duration 10, the
            // handler receives exactly 12.5 and 10.
            funcSetMediaPlayPosition(playPos, duration);
        }

        /// call from Cocos
        public void _SetMediaPlayPaused()
        {
            funcSetMediaPlayPaused();
        }


        /// call from Cocos
        public void _SetIsSearchHit(int searchpAgeIndex)
        {
            funcSetIsSearchHit(searchpAgeIndex);
        }

        /// call from Cocos
        public void _RequestFormatOfIbe(IntPtr path, IntPtr _formatType)
        {
            // Both pointers are passed through unread. The method returns nothing, so any value
            // the native caller expects afterwards must come back through memory the handler
            // writes via one of them.
            funcRequestFormatOfIbe(path, _formatType);
        }

        /// call from Cocos
        public void _RequestIbeInfo(IntPtr path, IntPtr cid,
                                    IntPtr _ivSize, IntPtr _ivData,
                                    IntPtr _keySize, IntPtr _keyData)
        {
            // The six pointers go through in this order without being read or kept here. The
            // lifetime of what they point to is handled by the native caller and the handler.
            funcRequestIbeInfo(path, cid, _ivSize, _ivData, _keySize, _keyData);
        }

        /// call from Cocos
        [return: MarshalAs(UnmanagedType.U1)]
        public bool _RequestFontoverrideFlag()
        {
            // The return attribute marshals the handler's bool back as one byte, matching the U1
            // parameters elsewhere.
            return funcRequestFontoverrideFlag();
        }

        /// call from Cocos
        public void _RequestFontdata(int fontType, IntPtr dataSize, IntPtr dataPtr)
        {
            // fontType is an int that the bridge does not interpret. dataSize and dataPtr are
            // forwarded as raw addresses, and nothing else flows back to the caller from this void
            // call.
            funcRequestFontdata(fontType, dataSize, dataPtr);
        }

        /// call from Cocos
        public void _OnMouseMoveFromNative(int x, int y, int mouseButton)
        {
            // The coordinates and button code are forwarded as ints. No coordinate-space
            // conversion happens in the bridge.
            funcOnMouseMoveFromNative(x, y, mouseButton);
        }

        /// call from Cocos
        public void _SetStopAutoPlayTraceZoom()
        {
            funcSetStopAutoPlayTraceZoom();
        }
        /// call from Cocos
        public void _SetLastViewPortInfo()
        {
            funcSetLastViewPortInfo();
        }

        /// call from Cocos
        public void _SetCursorHide([MarshalAs(UnmanagedType.U1)]bool hide)
        {
            funcSetCursorHide(hide);
        }

        /// call from Cocos
        public void _SetIsWindowActive([MarshalAs(UnmanagedType.U1)]bool isActive)
        {
            funcSetIsWindowActive(isActive);
        }

        /// call from Cocos
        public void _GetWindowPosAndCursorPos()
        {
            funcGetWindowPosAndCursorPos();
        }

        /// call from Cocos
        public void _SetIsMaxUpdatePage([MarshalAs(UnmanagedType.U1)]bool maxUpdate)
        {
            funcSetIsMaxUpdatePage(maxUpdate);
        }

        /// call from Cocos
        public void _OnPageViewForwardOver()
        {
            funcOnPageViewForwardOver();
        }

        /// call from Cocos
        public void _OnPageViewRewindOver()
        {
            funcOnPageViewRewindOver();
        }

        /// call from Cocos
        public void _OnPageRenderComplete(IntPtr pageImage, int pageNum, int width, int height, int type, int annotationId)
        {
            // The arguments keep this order: image pointer, page number, size, type and
            // annotationId. The pointer is not copied here, so whether the pixels stay valid after
            // the handler returns depends on the native caller.
            funcOnRenderPageComplete(pageImage, pageNum, width, height, type, annotationId);
        }

        /// call from Cocos
        public void _OnPageRenderCompletePopup(IntPtr pageImage, int width, int height, [MarshalAs(UnmanagedType.U1)]bool isVertical, int bgcolor, IntPtr json)
        {
            // This is like _OnPageRenderComplete, but without a page number and with isVertical,
            // bgcolor and a json pointer added. bgcolor is a plain int passed through undecoded,
            // and json is a pointer the bridge does not read.
            funcOnRenderPageCompletePopup(pageImage, width, height, isVertical, bgcolor, json);
        }

        /// call from Cocos
        public void _OnCoverThumbnailComplete(IntPtr pageImage, int width, int height)
        {
            // This call carries only the image pointer and size, with no page number or type.
            funcOnCoverThumbnailComplete(pageImage, width, height);
        }


        /// call from Cocos
        public void _SetIsCocosUseAngle([MarshalAs(UnmanagedType.U1)]bool use)
        {
            funcSetIsCocosUseAngle(use);
        }

        /// call from Cocos
        [return: MarshalAs(UnmanagedType.U1)]
        public bool _CheckGraffitiPossible(int bookId)
        {
            // bookId is forwarded, and the handler's answer returns as a one-byte bool. An
            // unregistered handler throws here rather than answering false.
            return funcCheckGraffitiPossible(bookId);
        }

        /// call from Cocos
        public void _SetPageLabels(IntPtr labelList, int count)
        {
            funcSetPageLabels(labelList, count);
        }

        /// call from Cocos
        public void _RequestFileReader(IntPtr path, IntPtr reader_id)
        {
            // reader_id is a pointer here, but an int in every later file-reader forwarder. The
            // bridge does no conversion and keeps no table linking the two.
            funcRequestFileReader(path, reader_id);
        }

        /// call from Cocos
        public void _FileReaderNotifyDestruct(int reader_id)
        {
            // This call is keyed only by reader_id. Because this class stores nothing per reader,
            // any cleanup for that id happens in the handler.
            funcFileReaderNotifyDestruct(reader_id);
        }

        /// call from Cocos
        [return: MarshalAs(UnmanagedType.U1)]
        public bool _FileReaderIsProgressive(int reader_id)
        {
            // The answer comes back as a one-byte bool. Nothing is cached, so each query reaches
            // the handler.
            return funcFileReaderIsProgressive(reader_id);
        }

        /// call from Cocos
        [return: MarshalAs(UnmanagedType.U1)]
        public bool _FileReaderReadyForRead(int reader_id)
        {
            // This is the same uncached, one-byte bool query as _FileReaderIsProgressive, keyed by
            // reader_id.
            return funcFileReaderReadyForRead(reader_id);
        }

        /// call from Cocos
        public void _FileReaderReadMore(int reader_id)
        {
            funcFileReaderReadMore(reader_id);
        }


        /// call from Cocos
        public void _FileReaderNotifySetEngineType(int reader_id, int type)
        {
            funcFileReaderNotifySetEngineType(reader_id, type);
        }

        /// call from Cocos
        public int _FileReaderGetEntryCount(int reader_id)
        {
            // The handler's count is returned as is. Zero or a negative value reaches the native
            // caller unchanged.
            return funcFileReaderGetEntryCount(reader_id);
        }

        /// call from Cocos
        public void _FileReaderGetEntryName(int reader_id, int index, IntPtr _entryName)
        {
            // index is not checked against _FileReaderGetEntryCount. With a count of 4, an index
            // of 4 or -1 still reaches the handler.
            funcFileReaderGetEntryName(reader_id, index, _entryName);
        }

        /// call from Cocos
        public void _FileReaderGetEntryNameList(int reader_id, IntPtr _entryList, IntPtr _count)
        {
            funcFileReaderGetEntryNameList(reader_id, _entryList, _count);
        }

        /// call from Cocos
        public void _FileReaderGetEntryStreamDataFromIdx(int reader_id, int index, IntPtr _entryData, int startPos, IntPtr _dataLen, IntPtr _entryName)
        {
            // index and startPos are forwarded unchecked. startPos is an int, so offsets above
            // Int32.MaxValue cannot be expressed through this call. Any result reaches the caller
            // only through the pointer arguments.
            funcFileReaderGetEntryStreamDataFromIdx(reader_id, index, _entryData, startPos, _dataLen, _entryName);
        }

        /// call from Cocos
        public void _FileReaderGetEntryStreamDataFromName(int reader_id, IntPtr entryName, IntPtr _entryData, IntPtr _dataLen)
        {
            // The entry is looked up by name rather than index. entryName is passed through
            // unread, alongside the data and length pointers.
            funcFileReaderGetEntryStreamDataFromName(reader_id, entryName, _entryData, _dataLen);
        }



        #endregion
        #endregion


        /// <summary>
        /// Dispose() passes true here. The body is empty, so disposing releases nothing and leaves
        /// the static handlers registered for other instances. A derived class can override this
        /// method to release what it owns.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize runs after Dispose(true), so if disposal throws, a finalizer
            // declared in a derived class would still run. On success, the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
