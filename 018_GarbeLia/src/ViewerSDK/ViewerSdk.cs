/*
 * Exposes a static facade between a WPF host and an ebook viewer reached through a
 * CShapeAndCppBridge instance. The host registers factories with Init and callback delegates
 * through the SetFunc methods, then calls Launch or ReLaunch; each creates a fresh bridge, pushes
 * the stored file, lock-folder and window settings into it and starts the viewer. Setting
 * properties keep their value in static fields and forward each change to the bridge only while
 * one exists, so values set before launch stay readable. Font data is copied into unmanaged memory
 * on demand, cached per fontset and font type, and released by FreeFontData when UnLaunch runs.
 * Window helpers record which dimensions ResizeMainWindow changed so OnWindowSizeChanged can hold
 * back the matching notification.
 */
using System;
using System.Linq;
using System.IO;
using GarbeLia.Core.Ebook.Reader;
using ViewerSDK.CppBridge;
using System.Collections.Generic;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Ebook.Engine;
using System.Runtime.InteropServices;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using System.Windows;
using System.Windows.Interop;
using System.Reflection;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.BookInfo;

namespace ViewerSDK
{
    /// <summary>
    /// All state is static, so a process holds one viewer session at a time; each Launch or
    /// ReLaunch replaces the bridge reference kept in cShapeAndCppBridge.
    /// </summary>
    public class ViewerSdk
    {
        /// <summary>
        /// Lock folder path kept across launches. It already carries the suffix appended by
        /// SetGraffitiLockFolder, and Launch and ReLaunch reapply it whenever it is not null or
        /// whitespace.
        /// </summary>
        private static string g_lockFolderPath = null;

        /// <summary>
        /// Current bridge, null until the first Launch or ReLaunch. Most members check it and do
        /// nothing without it, while UnLaunch, TraceZoomMode, GoToTraceZoomAnchor and SaveSetting
        /// dereference it directly and so need a launched viewer.
        /// </summary>
        private static CShapeAndCppBridge cShapeAndCppBridge;

        /// <summary>
        /// Each delegate type below is paired with a static field holding the host's handler. The
        /// field is assigned by the matching SetFunc method and stays null until then, so any code
        /// invoking it has to allow for a missing handler.
        /// </summary>
        public delegate void dlgReflowing(bool reflowing);
        internal static dlgReflowing ReflowingCallback;

        public delegate void dlgLoading(bool loading);
        internal static dlgLoading LoadingCallback;

        public delegate void dlgContextMenuType(ContextMenuType context);
        internal static dlgContextMenuType ContextMenuTypeCallback;

        public delegate void dlgGetIsComic(bool isComic);
        internal static dlgGetIsComic IsComicCallback;

        public delegate void dlgGetCanSearch(bool canSearch);
        internal static dlgGetCanSearch CanSearchCallback;

        public delegate void dlgGetCanChangePageTransition(bool canChange);
        internal static dlgGetCanChangePageTransition CanChangePageTransitionCallback;

        public delegate void dlgGetTextDirectionForceHorizontal(bool useDefault);
        internal static dlgGetTextDirectionForceHorizontal TextDirectionForceHorizontalCallback;

        public delegate void dlgGetCanChangePageEffect(bool canChange);
        internal static dlgGetCanChangePageEffect CanChangePageEffectCallback;

        public delegate void dlgGetCurrentPageIndex(int index);
        internal static dlgGetCurrentPageIndex CurrentPageIndexCallback;

        public delegate void dlgSetMaxPage(int index);
        internal static dlgSetMaxPage MaxPageCallback;

        public delegate void dlgSetBookIndexList(List<BookIndex> bookIndexList);
        internal static dlgSetBookIndexList BookIndexListCallback;

        public delegate void dlgSetBookmarkList(List<Bookmark> bookmarkList);
        internal static dlgSetBookmarkList BookmarkListCallback;

        public delegate void dlgSetAnnotationList(List<Bookmark> annotationList);
        internal static dlgSetAnnotationList AnnotationListCallback;

        public delegate void dlgSetNoticeGraffitiEdited(int graffitiCount);
        internal static dlgSetNoticeGraffitiEdited NoticeGraffitiEditedCallback;

        public delegate void dlgSetNoticeGraffitiSaved(int graffitiCount);
        internal static dlgSetNoticeGraffitiSaved NoticeGraffitiSavedCallback;

        /// <summary>
        /// Unlike most callbacks here, this handler returns a value, so the host answers whether
        /// graffiti is possible for the given book id rather than just being notified.
        /// </summary>
        public delegate bool dlCheckGraffitiPossible(int bookId);
        internal static dlCheckGraffitiPossible CheckGraffitiPossibleCallback;

        public delegate void dlgSetAnnotation(Bookmark annotation);
        internal static dlgSetAnnotation AnnotationCallback;

        public delegate void dlgSetUpdateLastPage(Bookmark bookmark);
        internal static dlgSetUpdateLastPage UpdateLastPageCallback;

        public delegate void dlgSetPageLayout(PageLayout pageLayout);
        internal static dlgSetPageLayout PageLayoutCallback;

        public delegate void dlgSetPageTransition(PageTransition pageTransition);
        internal static dlgSetPageTransition PageTransitionCallback;

        public delegate void dlgSetFontScale(double fontScale);
        internal static dlgSetFontScale FontScaleCallback;

        public delegate void dlgSetPageScale(float pageScale);
        internal static dlgSetPageScale PageScaleCallback;

        public delegate void dlgSetTextDirection(GarbeLia.Core.Ebook.Engine.FlowDirection textDirection, bool directionLocked);
        internal static dlgSetTextDirection TextDirectionCallback;

        public delegate void dlgSetTraceZoomMode(bool mode);
        internal static dlgSetTraceZoomMode TraceZoomModeCallback;

        public delegate void dlgSetHasTraceZoom(bool tracezoom);
        internal static dlgSetHasTraceZoom HasTraceZoomCallback;

        public delegate void dlgSetUsePageShadow(PageEffect shadow);
        internal static dlgSetUsePageShadow UsePageShadowCallback;

        public delegate void dlgSetEnableNombre(bool enable);
        internal static dlgSetEnableNombre EnableNombreCallback;

        public delegate void dlgSetIsDrawGrrafiti(bool enable);
        internal static dlgSetIsDrawGrrafiti IsDrawGraffitiCallback;

        public delegate void dlgSetLineSpacing(SpacingLevel spacingLevel);
        internal static dlgSetLineSpacing LineSpacingCallback;

        public delegate void dlgSetTitle(string title);
        internal static dlgSetTitle TitleCallback;

        public delegate void dlgSetPageLabels(List<string> labelList);
        internal static dlgSetPageLabels PageLabelsCallback;

        public delegate void dlgCheckWindowSizeChange(int width, int height);
        internal static dlgCheckWindowSizeChange WindowSizeChangeCallback;

        public delegate void dlgSetIsPdf(bool isPdf);
        internal static dlgSetIsPdf IsPdfCallback;

        public delegate void dlgSetIsOmf(bool isOmf);
        internal static dlgSetIsOmf IsOmfCallback;

        public delegate void dlgSetIsImage(bool isImage);
        internal static dlgSetIsImage IsImageCallback;

        public delegate void dlgGetIsTraceZoomMode();
        internal static dlgGetIsTraceZoomMode IsTraceZoomModeCallback;

        public delegate void dlgCloseMediaPlayUI();
        internal static dlgCloseMediaPlayUI CloseMediaPlayUiCallback;

        public delegate void dlgSetHistoryBack(long cIndex);
        internal static dlgSetHistoryBack HistoryBackCallback;

        public delegate void dlgSetReflowingList();
        internal static dlgSetReflowingList ReflowingListCallback;

        public delegate void dlgGetIsMediaPlaying(bool isPlaying, float duration, bool startAsAutoplay);
        internal static dlgGetIsMediaPlaying IsMediaPlayingCallback;

        public delegate void dlgGetMediaPlayPosition(float playPos, float duration);
        internal static dlgGetMediaPlayPosition MediaPlayPositionCallback;

        public delegate void dlgGetMediaPlayPaused();
        internal static dlgGetMediaPlayPaused MediaPlayPausedCallback;

        public delegate void dlgSetPageBright(PageBright bright);
        internal static dlgSetPageBright PageBrightCallback;

        public delegate void dlgSetPageDoubleClick(bool doubleclick);
        internal static dlgSetPageDoubleClick PageDoubleClickCallback;

        public delegate void dlgSetMaskTransmission(bool transmission);
        internal static dlgSetMaskTransmission MaskTransmissionCallback;

        public delegate void dlgSetPinchOperation(bool pinchOperation);
        internal static dlgSetPinchOperation PinchOperationCallback;

        public delegate void dlgSetIsEnergySave(bool isEnergySave);
        internal static dlgSetIsEnergySave IsEnergySaveCallback;

        public delegate void dlgRequestFormatOfIbe(string path, IntPtr _formatType);
        internal static dlgRequestFormatOfIbe RequestFormatOfIbeCallback;

        public delegate void dlgRequestIbeInfo(string path, string cid, IntPtr _ivSize, IntPtr _ivData, IntPtr _keySize, IntPtr _keyData);
        internal static dlgRequestIbeInfo RequestIbeInfoCallback;

        public delegate void dlgSetIsSearchHit(int searchPageIndex);
        internal static dlgSetIsSearchHit IsSearchHitCallback;

        public delegate void dlgGetCanSetBoomkark(bool can);
        internal static dlgGetCanSetBoomkark CanSetBookmarkCallback;

        public delegate void dlgGetCanSetAnnotation(bool can);
        internal static dlgGetCanSetAnnotation CanSetAnnotationCallback;

        public delegate void dlgSetStopAutoPlayTraceZoom();
        internal static dlgSetStopAutoPlayTraceZoom StopAutoPlayTraceZoomCallback;

        public delegate void dlgSetCursorHide(bool hide);
        internal static dlgSetCursorHide CursorHideCallback;

        public delegate void dlgSetIsWindowActive(bool isActive);
        internal static dlgSetIsWindowActive IsWindowActiveCallback;

        public delegate void dlgSetIsMaxUpdatePage(bool maxUpdate);
        internal static dlgSetIsMaxUpdatePage IsMaxUpdatePageCallback;

        public delegate void dlgOnPageViewForwardOver();
        internal static dlgOnPageViewForwardOver PageViewForwardOverCallback;

        public delegate void dlgOnPageViewRewindOver();
        internal static dlgOnPageViewRewindOver PageViewRewindOverCallback;

        /// <summary>
        /// Render results arrive as WPF BitmapSource objects; the page number, size, type and
        /// annotation id parameters mirror those accepted by SendRequestPageImage.
        /// </summary>
        public delegate void dlgOnPageRendrerComplete(System.Windows.Media.Imaging.BitmapSource pageImage, int pageNum, int width, int height, int type, int annotationId);
        internal static dlgOnPageRendrerComplete PageRenderCompleteCallback;

        public delegate void dlgOnPageRendrerCompletePopup(System.Windows.Media.Imaging.BitmapSource pageImage, bool isVertical, int bgcolor, IntPtr json);
        /// <summary>
        /// Unlike the other handler fields this one is public, so it can be read or replaced
        /// directly as well as through SetFuncOnPageRendrerCompletePopup.
        /// </summary>
        public static dlgOnPageRendrerCompletePopup OnPageRendrerCompletePopup;

        /// <summary>
        /// Width and height mirror the arguments accepted by SendRequestCoverthumbnail.
        /// </summary>
        public delegate void dlgOnCoverThumbnailComplete(System.Windows.Media.Imaging.BitmapSource pageImage, int width, int height);
        internal static dlgOnCoverThumbnailComplete CoverThumbnailCompleteCallback;

        public delegate void dlgSetIsCocosUseAngle(bool use);
        internal static dlgSetIsCocosUseAngle IsCocosUseAngleCallback;

        public delegate void dlgSetViewerFont(string font);
        internal static dlgSetViewerFont ViewerFontCallback;

        public delegate void dlgSetMaxWindow(bool isMaxWindow, bool isFullScreen);
        internal static dlgSetMaxWindow MaxWindowCallback;

        public delegate void dlgSetFullScreen(bool isFullScreen);
        internal static dlgSetFullScreen FullScreenCallback;

        public delegate bool dlgGetAnnotationListTabIsVisible();
        internal static dlgGetAnnotationListTabIsVisible AnnotationListTabIsVisibleCallback;

        /// <summary>
        /// Registers all nine factories with their provider classes. Call it before Launch, since
        /// LoadFontData, FreeFontData, IsEpubFontOverridden and the error methods read
        /// FontListProvider, FontManagerProvider and ErrorHandlerProvider.
        /// </summary>
        public static void Init(IFontListFactory fontListFactory, IFontManagerFactory fontManagerFactory, IReaderFactory readerFactory, IBookInfoStorageFactory bookInfoStorageFactory, IBookmarkStorageFactory bookmarkStorageFactory, IAnnotationStorageFactory annotationStorageFactory, ISettingStorageFactory settingStorageFactory, ITextFunctionFactory textFunctionFactory, IErrorHandlerFactory errorHandlerFactory)
        {
            FontListProvider.SetFactory(fontListFactory);
            FontManagerProvider.SetFactory(fontManagerFactory);
            ReaderFactoryProvider.SetFactory(readerFactory);
            BookInfoStorageProvider.SetFactory(bookInfoStorageFactory);
            BookmarkStorageProvider.SetFactory(bookmarkStorageFactory);
            AnnotationStorageProvider.SetFactory(annotationStorageFactory);
            SettingStorageProvider.SetFactory(settingStorageFactory);
            TextFunctionProvider.SetFactory(textFunctionFactory);
            ErrorHandlerProvider.SetFactory(errorHandlerFactory);
        }

        /// <summary>
        /// Shorter overload sets only the font list, font manager and reader factories; the other
        /// six providers keep whatever factories they already had.
        /// </summary>
        public static void Init(IFontListFactory fontListFactory, IFontManagerFactory fontManagerFactory, IReaderFactory readerFactory)
        {
            FontListProvider.SetFactory(fontListFactory);
            FontManagerProvider.SetFactory(fontManagerFactory);
            ReaderFactoryProvider.SetFactory(readerFactory);
        }

        /// <summary>
        /// Makes the path end with a suffix loaded from the embedded resource table, stores it for
        /// later launches and applies it at once if a viewer is running. A null path throws at
        /// EndsWith.
        /// </summary>
        public static void SetGraffitiLockFolder(string lockFolderPath)
        {
            // Appending only when the suffix is missing keeps repeated calls with the same path
            // from stacking it twice.
            if (!lockFolderPath.EndsWith(EmbeddedResourceDecoder.LoadString(1296871287)))
            {
                lockFolderPath += EmbeddedResourceDecoder.LoadString(1296871287);
            }
            g_lockFolderPath = lockFolderPath;
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.ApplyGraffitiLockFolder(lockFolderPath);
            }
        }

        /// <summary>
        /// Starts a fresh viewer session. The bridge is recreated, file settings are applied only
        /// for a non-null path, the stored lock folder is applied when set, and window info is
        /// applied, all before LaunchViewer so they are in place when the viewer starts.
        /// </summary>
        public static bool Launch(string bookFilepath, int width, int height, bool openTop)
        {
            cShapeAndCppBridge = new CShapeAndCppBridge();
            if (bookFilepath != null)
            {
                cShapeAndCppBridge.ApplyFileSettings(bookFilepath);
            }
            if (!string.IsNullOrWhiteSpace(g_lockFolderPath))
            {
                cShapeAndCppBridge.ApplyGraffitiLockFolder(g_lockFolderPath);
            }
            cShapeAndCppBridge.ApplyWindowInfo();
            // The requested size is widened by the differences remembered by ResizeMainWindow; for
            // example width 800 with an extra width of 20 asks for 820. The bridge's launch result
            // is returned as is.
            return cShapeAndCppBridge.LaunchViewer(width + GetExtraWidth(), height + GetExtraHeight(), openTop);
        }

        /// <summary>
        /// Restarts with another book: a new bridge is created and its last content path cleared
        /// before file settings are applied. Here ApplyWindowInfo runs after ReLaunchViewer, the
        /// path is passed without a null check, and no extra window size is added.
        /// </summary>
        public static void ReLaunch(string bookFilepath, bool openTop)
        {
            cShapeAndCppBridge = new CShapeAndCppBridge();
            cShapeAndCppBridge.ResetLastContentPath();
            cShapeAndCppBridge.ApplyFileSettings(bookFilepath);
            if (!string.IsNullOrWhiteSpace(g_lockFolderPath))
            {
                cShapeAndCppBridge.ApplyGraffitiLockFolder(g_lockFolderPath);
            }
            cShapeAndCppBridge.ReLaunchViewer(openTop);
            cShapeAndCppBridge.ApplyWindowInfo();
        }

        /// <summary>
        /// Ends the session. Reading state is saved while the viewer is still live, then the viewer
        /// is shut down and the unmanaged font buffers are freed. Throws if no Launch or ReLaunch
        /// has run, because the bridge is not null-checked.
        /// </summary>
        public static void UnLaunch()
        {
            cShapeAndCppBridge.SaveReadingState();
            cShapeAndCppBridge.UnLaunchViewer();
            FreeFontData();
        }

        /// <summary>
        /// Forwards directly to the bridge with no null check, so a viewer must have been launched
        /// first; the same holds for GoToTraceZoomAnchor.
        /// </summary>
        public static void TraceZoomMode(bool isTraceZoom)
        {
            cShapeAndCppBridge.SetTraceZoomMode(isTraceZoom);
        }

        public static void GoToTraceZoomAnchor(bool isNext)
        {
            cShapeAndCppBridge.GoToTraceZoomAnchor(isNext);
        }

        /// <summary>
        /// Saves reading state without closing the viewer; like UnLaunch it requires a launched
        /// bridge.
        /// </summary>
        public static void SaveSetting()
        {
            cShapeAndCppBridge.SaveReadingState();
        }

        /// <summary>
        /// Each SetFunc method below simply replaces the stored handler: passing null clears it,
        /// and a later call overwrites the earlier handler instead of adding to it.
        /// </summary>
        public static void SetFuncGetReflowing(dlgReflowing func)
        {
            ReflowingCallback = func;
        }

        public static void SetFuncGetLoading(dlgLoading func)
        {
            LoadingCallback = func;
        }

        public static void SetFuncGetContextMenuType(dlgContextMenuType func)
        {
            ContextMenuTypeCallback = func;
        }

        public static void SetFuncGetIsComic(dlgGetIsComic func)
        {
            IsComicCallback = func;
        }

        public static void SetFuncGetCanSearch(dlgGetCanSearch func)
        {
            CanSearchCallback = func;
        }

        public static void SetFuncGetCanChangePageTransition(dlgGetCanChangePageTransition func)
        {
            CanChangePageTransitionCallback = func;
        }

        public static void SetFuncGetTextDirectionForceHorizontal(dlgGetTextDirectionForceHorizontal func)
        {
            TextDirectionForceHorizontalCallback = func;
        }

        public static void SetFuncGetCanChangePageEffect(dlgGetCanChangePageEffect func)
        {
            CanChangePageEffectCallback = func;
        }

        public static void SetFuncGetCurrentPageIndex(dlgGetCurrentPageIndex func)
        {
            CurrentPageIndexCallback = func;
        }

        public static void SetFuncGetMaxPage(dlgSetMaxPage func)
        {
            MaxPageCallback = func;
        }

        public static void SetFuncGetBookIndexList(dlgSetBookIndexList func)
        {
            BookIndexListCallback = func;
        }

        public static void SetFuncGetBookmarkList(dlgSetBookmarkList func)
        {
            BookmarkListCallback = func;
        }

        public static void SetFuncGetAnnotationList(dlgSetAnnotationList func)
        {
            AnnotationListCallback = func;
        }

        public static void SetFuncNoticeGraffitiEdited(dlgSetNoticeGraffitiEdited func)
        {
            NoticeGraffitiEditedCallback = func;
        }

        public static void SetFuncNoticeGraffitiSaved(dlgSetNoticeGraffitiSaved func)
        {
            NoticeGraffitiSavedCallback = func;
        }

        public static void SetFuncCheckGraffitiPossible(dlCheckGraffitiPossible func)
        {
            CheckGraffitiPossibleCallback = func;
        }

        public static void SetFuncGetAnnotation(dlgSetAnnotation func)
        {
            AnnotationCallback = func;
        }

        public static void SetFuncGetUpdateLastPage(dlgSetUpdateLastPage func)
        {
            UpdateLastPageCallback = func;
        }

        public static void SetFuncGetPageLayout(dlgSetPageLayout func)
        {
            PageLayoutCallback = func;
        }

        public static void SetFuncGetPageTransition(dlgSetPageTransition func)
        {
            PageTransitionCallback = func;
        }

        public static void SetFuncGetFontScale(dlgSetFontScale func)
        {
            FontScaleCallback = func;
        }

        public static void SetFuncGetPageScale(dlgSetPageScale func)
        {
            PageScaleCallback = func;
        }

        public static void SetFuncGetTextDirection(dlgSetTextDirection func)
        {
            TextDirectionCallback = func;
        }

        public static void SetFuncGetTraceZoomMode(dlgSetTraceZoomMode func)
        {
            TraceZoomModeCallback = func;
        }

        public static void SetFuncGetHasTraceZoom(dlgSetHasTraceZoom func)
        {
            HasTraceZoomCallback = func;
        }

        public static void SetFuncGetUsePageShadow(dlgSetUsePageShadow func)
        {
            UsePageShadowCallback = func;
        }

        public static void SetFuncGetEnableNombre(dlgSetEnableNombre func)
        {
            EnableNombreCallback = func;
        }

        public static void SetFuncIsDrawGrrafiti(dlgSetIsDrawGrrafiti func)
        {
            IsDrawGraffitiCallback = func;
        }

        public static void SetFuncGetLineSpacing(dlgSetLineSpacing func)
        {
            LineSpacingCallback = func;
        }

        public static void SetFuncSetTitle(dlgSetTitle func)
        {
            TitleCallback = func;
        }

        public static void SetFuncGetPageLabels(dlgSetPageLabels func)
        {
            PageLabelsCallback = func;
        }

        public static void SetFuncCheckWindowSizeChange(dlgCheckWindowSizeChange func)
        {
            WindowSizeChangeCallback = func;
        }

        public static void SetFuncGetIsPdf(dlgSetIsPdf func)
        {
            IsPdfCallback = func;
        }

        public static void SetFuncGetIsOmf(dlgSetIsOmf func)
        {
            IsOmfCallback = func;
        }

        public static void SetFuncGetIsImage(dlgSetIsImage func)
        {
            IsImageCallback = func;
        }

        public static void SetFuncGetIsTraceZoomMode(dlgGetIsTraceZoomMode func)
        {
            IsTraceZoomModeCallback = func;
        }

        public static void SetFuncCloseMediaPlayUI(dlgCloseMediaPlayUI func)
        {
            CloseMediaPlayUiCallback = func;
        }

        public static void SetFuncGetHistoryBack(dlgSetHistoryBack func)
        {
            HistoryBackCallback = func;
        }

        public static void SetFuncGetReflowingList(dlgSetReflowingList func)
        {
            ReflowingListCallback = func;
        }

        public static void SetFuncGetIsMediaPlaying(dlgGetIsMediaPlaying func)
        {
            IsMediaPlayingCallback = func;
        }

        public static void SetFuncGetMediaPlayPosition(dlgGetMediaPlayPosition func)
        {
            MediaPlayPositionCallback = func;
        }

        public static void SetFuncGetMediaPlayPaused(dlgGetMediaPlayPaused func)
        {
            MediaPlayPausedCallback = func;
        }

        public static void SetFuncGetPageBright(dlgSetPageBright func)
        {
            PageBrightCallback = func;
        }

        public static void SetFuncGetPageDoubleClick(dlgSetPageDoubleClick func)
        {
            PageDoubleClickCallback = func;
        }

        public static void SetFuncGetMaskTransmission(dlgSetMaskTransmission func)
        {
            MaskTransmissionCallback = func;
        }

        public static void SetFuncGetPinchOperation(dlgSetPinchOperation func)
        {
            PinchOperationCallback = func;
        }

        public static void SetFuncIsEnergySave(dlgSetIsEnergySave func)
        {
            IsEnergySaveCallback = func;
        }

        public static void SetFuncRequestFormatOfIbe(dlgRequestFormatOfIbe func)
        {
            RequestFormatOfIbeCallback = func;
        }

        public static void SetFuncRequestIbeInfo(dlgRequestIbeInfo func)
        {
            RequestIbeInfoCallback = func;
        }

        public static void SetFuncGetIsSearchHit(dlgSetIsSearchHit func)
        {
            IsSearchHitCallback = func;
        }

        public static void SetFuncGetCanSetBoomkark(dlgGetCanSetBoomkark func)
        {
            CanSetBookmarkCallback = func;
        }

        public static void SetFuncGetCanSetAnnotation(dlgGetCanSetAnnotation func)
        {
            CanSetAnnotationCallback = func;
        }

        public static void SetFuncGetStopAutoPlayTraceZoom(dlgSetStopAutoPlayTraceZoom func)
        {
            StopAutoPlayTraceZoomCallback = func;
        }

        public static void SetFuncSetCursorHide(dlgSetCursorHide func)
        {
            CursorHideCallback = func;
        }

        public static void SetFuncGetIsWindowActive(dlgSetIsWindowActive func)
        {
            IsWindowActiveCallback = func;
        }

        public static void SetFuncSetIsMaxUpdatePage(dlgSetIsMaxUpdatePage func)
        {
            IsMaxUpdatePageCallback = func;
        }

        public static void SetFuncOnPageViewForwardOver(dlgOnPageViewForwardOver func)
        {
            PageViewForwardOverCallback = func;
        }

        public static void SetFuncOnPageViewRewindOver(dlgOnPageViewRewindOver func)
        {
            PageViewRewindOverCallback = func;
        }

        public static void SetFuncOnPageRendrerComplete(dlgOnPageRendrerComplete func)
        {
            PageRenderCompleteCallback = func;
        }

        public static void SetFuncOnPageRendrerCompletePopup(dlgOnPageRendrerCompletePopup func)
        {
            OnPageRendrerCompletePopup = func;
        }

        public static void SetFuncOnCoverThumbnailComplete(dlgOnCoverThumbnailComplete func)
        {
            CoverThumbnailCompleteCallback = func;
        }

        public static void SetFuncGetIsCocosUseAngel(dlgSetIsCocosUseAngle func)
        {
            IsCocosUseAngleCallback = func;
        }

        public static void SetFuncGetViewerFont(dlgSetViewerFont func)
        {
            ViewerFontCallback = func;
        }

        public static void SetFuncSetMaxWindow(dlgSetMaxWindow func)
        {
            MaxWindowCallback = func;
        }

        public static void SetFuncSetFullScreen(dlgSetFullScreen func)
        {
            FullScreenCallback = func;
        }

        public static void SetFuncGetAnnotationListTabIsVisible(dlgGetAnnotationListTabIsVisible func)
        {
            AnnotationListTabIsVisibleCallback = func;
        }

        /// <summary>
        /// EPUBのオリジナルフォントを使用しないか
        /// </summary>
        /// <returns>オリジナルフォントを使用しない場合trueを返す</returns>
        internal static bool IsEpubFontOverridden()
        {
            // Reads the current fontset on each call, so the answer follows font changes without
            // caching anything.
            return !FontListProvider.Factory.Get().GetCurrentFontset().EpubUseOriginal;
        }

        /// <summary>
        /// Lazily creates the caches used by LoadFontData: a handle table and a size table with one
        /// row per fontset and four columns for font types 1 to 4, plus a map from fontset id to
        /// row. Each piece is built once, sized from the fontset count at that first call.
        /// </summary>
        private static void InitFontInfo()
        {
            int nCount = FontListProvider.Factory.Get().GetFontsetList().Count();

            if (fontHandleList == null)
            {
                fontHandleList = new IntPtr[nCount, 4];
            }
            if (fontSizeList == null)
            {
                fontSizeList = new int[nCount, 4];
            }
            // Rows follow the enumeration order of GetFontsetList, so the third fontset listed
            // maps to row 2. Dictionary.Add throws if two fontsets share a setID.
            if (dicFontsetIdToIndex == null)
            {
                var temp = FontListProvider.Factory.Get().GetFontsetList();
                dicFontsetIdToIndex = new Dictionary<string, int>();

                int i = 0;
                foreach (var fontset in temp)
                {
                    dicFontsetIdToIndex.Add(fontset.setID, i);
                    i++;
                }
            }
        }

        /// <summary>
        /// Gives the native side a font buffer for fontType 1 to 4, writing its byte length and
        /// address through the caller's two pointers; either pointer may be zero to skip that
        /// output. Buffers are cached per fontset row and font type and stay owned here until
        /// FreeFontData releases them.
        /// </summary>
        internal static void LoadFontData(int fontType, IntPtr ptr_fontSize, IntPtr ptr_fontHandle)
        {
            InitFontInfo();

            // A null or empty MainFontId falls back to the id of the first listed fontset.
            var targetFontSetID = MainFontId;
            if ((MainFontId == null) || (MainFontId == string.Empty))
            {
                targetFontSetID = FontListProvider.Factory.Get().GetFontsetList().FirstOrDefault().setID;
            }

            // When the id is not in the map, TryGetValue leaves the index at 0, so the first row
            // is used.
            int targetFontsIndex = 0;
            dicFontsetIdToIndex.TryGetValue(targetFontSetID, out targetFontsIndex);

            // Cache hit: the buffer was loaded earlier, so only the stored size and address are
            // written back and nothing is reallocated. Column fontType - 1 maps type 1 to column 0
            // and type 4 to column 3; values outside 1 to 4 index past the table.
            if (fontHandleList[targetFontsIndex, fontType - 1] != IntPtr.Zero)
            {
                if (IntPtr.Zero != ptr_fontSize)
                {
                    // WriteInt64 writes eight bytes, so the size slot behind ptr_fontSize must be
                    // 64 bits wide; this holds on both the cached and the freshly loaded path.
                    System.Runtime.InteropServices.Marshal.WriteInt64(ptr_fontSize, fontSizeList[targetFontsIndex, fontType - 1]);
                }
                if (IntPtr.Zero != ptr_fontHandle)
                {
                    System.Runtime.InteropServices.Marshal.WriteIntPtr(ptr_fontHandle, fontHandleList[targetFontsIndex, fontType - 1]);
                }
                return;
            }

            // Cache miss: the font comes from the current fontset. Type 2 picks Gothic, 3 Gaiji, 4
            // the alternative font, and type 1 keeps the Mincho default set before the switch.
            var fontset = FontListProvider.Factory.Get().GetCurrentFontset();

            FontCollection.FontWithStyle targetFont = fontset.Mincho;
            switch (fontType)
            {
                case 2:
                    targetFont = fontset.Gothic;
                    break;
                case 3:
                    targetFont = fontset.Gaiji;
                    break;
                case 4:
                    targetFont = fontset.AlternativeFont;
                    break;
                default:
                    break;
            }

            // The stream is cast to MemoryStream so its buffer can be read directly; any other
            // stream type makes the cast throw. The using block disposes the stream once the bytes
            // are copied out.
            using (var stream = (MemoryStream)FontManagerProvider.Factory.Get().GetFontStream(targetFont))
            {
                fontSizeList[targetFontsIndex, fontType - 1] = (int)stream.Length;
                // The AllocHGlobal block is recorded in the table before the copy, so FreeFontData
                // can release it later; the native side only receives its address.
                fontHandleList[targetFontsIndex, fontType - 1] = Marshal.AllocHGlobal((int)stream.Length);

                if (IntPtr.Zero != ptr_fontSize)
                {
                    Marshal.WriteInt64(ptr_fontSize, stream.Length);
                }
                // GetBuffer may return an array longer than the data, so exactly Length bytes are
                // copied; a 120000-byte font copies 120000 bytes even if the underlying array
                // holds 131072.
                Marshal.Copy(stream.GetBuffer(), 0, fontHandleList[targetFontsIndex, fontType - 1], (int)stream.Length);
                if (IntPtr.Zero != ptr_fontHandle)
                {
                    Marshal.WriteIntPtr(ptr_fontHandle, fontHandleList[targetFontsIndex, fontType - 1]);
                }
            }
        }

        /// <summary>
        /// Releases every cached font buffer and zeroes its handle and size, so the next
        /// LoadFontData for that slot reloads from the font manager. Returns at once if the tables
        /// were never created; the id-to-row map is kept.
        /// </summary>
        internal static void FreeFontData()
        {
            int fontsetCount = FontListProvider.Factory.Get().GetFontsetList().Count();

            if (fontHandleList == null)
            {
                return;
            }

            for (int i = 0; i < fontsetCount; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (fontHandleList[i, j] != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(fontHandleList[i, j]);
                        fontHandleList[i, j] = IntPtr.Zero;
                        fontSizeList[i, j] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Tables shared by InitFontInfo, LoadFontData and FreeFontData, indexed by fontset row and
        /// font type minus one; a zero handle marks an empty slot.
        /// </summary>
        private static IntPtr[,] fontHandleList = null;
        private static int[,] fontSizeList = null;
        private static Dictionary<string, int> dicFontsetIdToIndex;

        /// <summary>
        /// Same effect as SetMainFontId: the id is stored for LoadFontData's fontset lookup and
        /// forwarded to a running viewer.
        /// </summary>
        public static void MainFontChanged(string fontIDenumToStr)
        {
            MainFontId = fontIDenumToStr;

            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetFont(fontIDenumToStr);
            }
        }

        /// <summary>
        /// Capability flags are read-only to the host and can be changed only from inside this
        /// assembly.
        /// </summary>
        private static bool _canIgnoreOMFCapabilityBridge = false;
        public static bool CanIgnoreOMFCapabilityBridge { get => _canIgnoreOMFCapabilityBridge; }
        internal static void SetCanIgnoreOmfCapability(bool isCanIgnore)
        {
            _canIgnoreOMFCapabilityBridge = isCanIgnore;
        }

        private static bool _canUseGraffitiAnnotationBridge = false;
        public static bool CanUseGraffitiAnnotationBridge { get => _canUseGraffitiAnnotationBridge; }
        internal static void SetCanUseGraffitiAnnotation(bool isCanUse)
        {
            _canUseGraffitiAnnotationBridge = isCanUse;
        }

        /// <summary>
        /// Last layout and transition passed to ChangePageLayout, kept even when no viewer is
        /// running.
        /// </summary>
        internal static PageLayout PageLayout;
        internal static PageTransition PageTransition;

        /// <summary>
        /// Always stores layout and transition, but stores the effect only when one is given. The
        /// bridge still receives the effect argument exactly as passed, null included.
        /// </summary>
        public static void ChangePageLayout(HBPageLayoutType hbLayoutType, PageLayout layout, PageTransition transition, PageEffect? effect = default(PageEffect?))
        {
            PageLayout     = layout;
            PageTransition = transition;
            if (effect != default(PageEffect?))
                PageEffect = (PageEffect)effect;

            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.ApplyPageSettings(hbLayoutType, layout, transition, effect);
            }
        }

        /// <summary>
        /// Setting properties from here on share one pattern: the backing field holds the value,
        /// and the setter forwards it to the bridge only when one exists, so values set before
        /// launch are stored but not sent by the setter.
        /// </summary>
        internal static PageEffect PageEffect;
        public static PageEffect PageEffectBridge
        {
            get
            {
                return PageEffect;
            }
            set
            {
                PageEffect = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetPageEffect(PageEffect);
                }
            }
        }

        internal static PageBright PageBright;
        public static PageBright PageBrightBridge
        {
            get
            {
                return PageBright;
            }
            set
            {
                PageBright = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetPageBright(PageBright);
                }
            }
        }

        internal static bool EnableNombre;
        public static bool EnableNombreBridge
        {
            get { return EnableNombre; }
            set
            {
                EnableNombre = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetEnableNombre(EnableNombre);
                }
            }
        }

        internal static bool PageDoubleClick;
        public static bool PageDoubleClickBridge
        {
            get { return PageDoubleClick; }
            set
            {
                PageDoubleClick = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetPageDoubleClick(PageDoubleClick);
                }
            }
        }

        internal static bool MaskTransmission;
        public static bool MaskTransmissionBridge
        {
            get { return MaskTransmission; }
            set
            {
                MaskTransmission = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetMaskTransmission(MaskTransmission);
                }
            }
        }

        internal static bool IsDrawGraffiti;
        public static bool IsDrawGraffitiBridge
        {
            get { return IsDrawGraffiti; }
            set
            {
                IsDrawGraffiti = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetIsDrawGraffiti(IsDrawGraffiti);
                }
            }
        }

        /// <summary>
        /// Colour type and line width are only stored; these setters send nothing to the bridge,
        /// unlike SetGraffitiInfo.
        /// </summary>
        private static int _GraffitiColorType;
        public static int GraffitiColorType
        {
            get { return _GraffitiColorType; }
            set
            {
                _GraffitiColorType = value;
            }
        }

        private static int _GraffitiLineWidth;
        public static int GraffitiLineWidth
        {
            get { return _GraffitiLineWidth; }
            set
            {
                _GraffitiLineWidth = value;
            }
        }

        /// <summary>
        /// The primary, secondary and tertiary ids are each stored and, on set, forwarded through a
        /// differently named bridge method: SetSettingId, SetBookIdValue and SetFilePath
        /// respectively.
        /// </summary>
        internal static string PrimaryFontId;
        internal static string GetPrimaryFontId()
        {
            return PrimaryFontId;
        }

        internal static void SetPrimaryFontId(string id)
        {
            PrimaryFontId = id;
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetSettingId(PrimaryFontId);
            }
        }

        internal static string SecondaryFontId;
        internal static string GetSecondaryFontId()
        {
            return SecondaryFontId;
        }

        internal static void SetSecondaryFontId(string id)
        {
            SecondaryFontId = id;
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetBookIdValue(SecondaryFontId);
            }
        }

        internal static string TertiaryFontId;
        internal static string GetTertiaryFontId()
        {
            return TertiaryFontId;
        }

        internal static void SetTertiaryFontId(string id)
        {
            TertiaryFontId = id;
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetFilePath(TertiaryFontId);
            }
        }

        /// <summary>
        /// Read by LoadFontData to pick the fontset row; null or empty means the first listed
        /// fontset.
        /// </summary>
        internal static string MainFontId;
        internal static string GetMainFontId()
        {
            return MainFontId;
        }

        internal static void SetMainFontId(string fontIDenumToStr)
        {
            MainFontId = fontIDenumToStr;

            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetFont(MainFontId);
            }
        }

        internal static double FontScale;

        public static double FontScaleBridge
        {
            get
            {
                //fontScaleのブリッジ
                return FontScale;
            }
            set
            {
                //fontScaleへ設定のブリッジ
                FontScale = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetFontScale(FontScale);
                }
            }
        }

        internal static float PageScale;
        public static float PageScaleBridge
        {
            get {
                //pagescaleのブリッジ
                return PageScale;
            }
            set {
                PageScale = value;
                if (cShapeAndCppBridge != null)
                {
                    // Widened from float to double for the bridge call; the stored value stays a
                    // float.
                    cShapeAndCppBridge.SetPageScaleValue((double)PageScale);
                }
            }
        }

        internal static short TextDirection;
        public static short TextDirectionBridge {
            get {
                //readingDirectionのブリッジ
                return TextDirection;
            }
            set {
                TextDirection = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetTextDirection(TextDirection);
                }
            }
        }

        internal static bool IsReflowingEnabled;
        internal static bool GetIsReflowingEnabled()
        {
            return IsReflowingEnabled;
        }

        /// <summary>
        /// The reflowing flag is forwarded as the bridge's use-default-content-text-direction
        /// setting.
        /// </summary>
        internal static void SetReflowingEnabled(bool isEnabled)
        {
            IsReflowingEnabled = isEnabled;
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetUseDefaultContentTextDirection(IsReflowingEnabled);
            }
        }

        internal static SpacingLevel LineSpacing;
        public static SpacingLevel LineSpacingBridge{
            get {
                //Spacingのブリッジ
                return LineSpacing;
            }
            set {
                LineSpacing = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetLineSpacing(LineSpacing);
                }
            }
        }

        /// <summary>
        /// Also set by ResizeMainWindow from stored settings divided by the DPI scale when the
        /// window is maximized but not full screen.
        /// </summary>
        internal static double WindowWidth;

        public static double WindowWidthBridge
        {
            get { return WindowWidth; }
            set
            {
                WindowWidth = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetWindowWidth(WindowWidth);
                }
            }
        }

        internal static double WindowHeight;

        public static double WindowHeightBridge
        {
            get { return WindowHeight; }
            set
            {
                WindowHeight = value;
                if (cShapeAndCppBridge != null)
                {
                    cShapeAndCppBridge.SetWindowHeight(WindowHeight);
                }
            }
        }

        /// <summary>
        /// The window flags below are plain stored values whose setters make no bridge call;
        /// FullScreenWindowBridge is read by ResizeMainWindow.
        /// </summary>
        internal static bool SkipWindowInfoLoad;

        public static bool SkipLoadWindowInfo
        {
            get { return SkipWindowInfoLoad; }
            set { SkipWindowInfoLoad = value; }
        }

        internal static bool MaxWindowFlag;

        public static bool MaxWindowBridge
        {
            get { return MaxWindowFlag; }
            set { MaxWindowFlag = value; }
        }
        internal static bool FullScreenWindowFlag;

        public static bool FullScreenWindowBridge
        {
            get { return FullScreenWindowFlag; }
            set { FullScreenWindowFlag = value; }
        }


        internal static bool HasMouseScroll;

        public static bool HasMouseScrollBridge
        {
            get { return HasMouseScroll; }
            set { HasMouseScroll = value; }
        }


        /// <summary>
        /// Public field as well as property; both give access to the same value.
        /// </summary>
        public static bool _readLastOpenTop;
        public static bool ReadLastOpenTop
        {
            get { return _readLastOpenTop; }
            set { _readLastOpenTop = value; }
        }

        internal static bool PinchOperationFlag;
        public static bool PinchOperationBridge
        {
            get { return PinchOperationFlag; }
            set {
                PinchOperationFlag = value;
            }
        }

        internal static bool EnergySaveFlag;
        public static bool IsEnergySaveBridge
        {
            get { return EnergySaveFlag; }
            set {
                EnergySaveFlag = value;
                // The null-conditional call skips forwarding when no bridge exists, matching the
                // explicit null checks used elsewhere.
                cShapeAndCppBridge?.SetEnergySave(EnergySaveFlag);
            }
        }

        /// <summary>
        /// ブリッジ:Ctrlキーが押されているか、記憶キーがあれば押している設定。
        /// </summary>
        /// <param name="isPress">Ctrlキーが押されているときはTrue,離されたときはFalseとして設定する。</param>
        public static void KeyboardCtrlPressed(bool isPress)
        {
            // The keyboard, mouse, search, media and annotation methods below all forward to the
            // bridge and do nothing when no viewer has been launched.
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetCtrlPressed(isPress);
            }
        }

        /// <summary>
        /// ブリッジ:ソフト側のキーを押したときにブリッジで連動して反応するか、trueで反応する。
        /// </summary>
        public static void KeyboardEventAction(KeyboardAction action)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SendKeyboardAction(action);
            }
        }

        /// <summary>
        /// ブリッジ:マウスホイールで反応するか、trueで反応する。
        /// </summary>
        public static void MouseWheelAction(bool isNext)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetMouseWheelAction(isNext);
            }
        }

        /// <summary>
        /// ブリッジ:検索開始をブリッジで行う。
        /// </summary>
        /// <param name="text">検索するテキスト。</param>
        /// <param name="searchDirection">検索する方向</param>
        public static void SearchStart(string text, SearchAction searchDirection)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.StartSearch(text, searchDirection);
            }
        }

        /// <summary>
        /// ブリッジ:検索結果をリセットする
        /// </summary>
        public static void SearchReset()
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.ResetSearch();
            }
        }

        /// <summary>
        /// ブリッジ:画面指定のページへ強制的に飛ばす
        /// </summary>
        public static void PageJump(int pageIndex)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.JumpToPage(pageIndex);
            }
        }

        /// <summary>
        /// ブリッジ:履歴から戻るを指定で履歴を記録しているページへ戻る
        /// </summary>
        public static void HistoryBack(long cIndex)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.GoBackInHistory(cIndex);
            }
        }

        /// <summary>
        /// ブリッジ:MediePlayerUIを表示しているかどうかを設定
        /// </summary>
        public static void MediaPlay_UI_State(bool isOpen)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetMediaPlayUiState(isOpen);
            }
        }

        /// <summary>
        /// ブリッジ:読み上げを開始する
        /// </summary>
        public static void MediaPlay_Start()
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.StartMediaPlay();
            }
        }

        /// <summary>
        /// ブリッジ:読み上げを一時停止する
        /// </summary>
        public static void MediaPlay_Pause()
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.PauseMediaPlay();
            }
        }

        /// <summary>
        /// ブリッジ:読み上げ先頭状態から指定時間後をseekする
        /// </summary>
        public static void MediaPlay_SetPos(float newPos)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetMediaPlayPosition(newPos);
            }
        }

        /// <summary>
        /// ブリッジ:読み上げの速度を設定する
        /// </summary>
        public static void MediaPlay_SetRate(double newRate)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetMediaPlayRate(newRate);
            }
        }

        /// <summary>
        /// ブリッジ:オートズーム時にアンカー画像でオートプレイをするならtrueを設定する
        /// </summary>
        public static void AutoPlayTraceZoomAnchor(bool isAuto)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetAutoPlayTraceZoomAnchor(isAuto);
            }
        }

        /// <summary>
        /// ブリッジ:オートプレイ時にアンカー画像の間隔
        /// </summary>
        public static void AutoPlayInterval(int interval)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetAutoPlayInterval(interval);
            }
        }

        /// <summary>
        /// ブリッジ:ソフト側で開いているメニュー情報を渡して反応を切り替える.
        /// </summary>
        public static void ContextMenuIsOpen(bool isOpen)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetContextMenuOpen(isOpen);
            }
        }

        /// <summary>
        /// ブリッジ:ハイライトを色と線の種別で作成。
        /// </summary>
        public static void AddAnnotation(int colorARGB, int colorType, int annotateType, string comment = "")
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.AddAnnotationRecord(colorARGB, colorType, annotateType, comment);
            }
        }

        /// <summary>
        /// ブリッジ:註釈の内容を更新。色と線の種別をWindows側で編集したものを適応する。
        /// </summary>
        public static void UpdateAnnotation(Bookmark annotation)
        {
            if(cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.UpdateGraffitiAnnotation(annotation);
            }
        }

        /// <summary>
        /// ブリッジ:落書きを削除する
        /// </summary>
        public static void GraffitiDelete()
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.DeleteGraffiti();
            }
        }

        /// <summary>
        /// ブリッジ:すべての落書きを削除する
        /// </summary>
        public static void GraffitiAllDelete()
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.DeleteAllGraffiti();
            }
        }

        /// <summary>
        /// ブリッジ:落書きモードを切り替える
        /// </summary>
        /// <param name="annotationId">Graffitiを開始する註釈Id</param>
        public static void GraffitiMode(bool mode, int annotationId = -1)
        {
            if(cShapeAndCppBridge != null)
            {
                // annotationId defaults to -1 when omitted and is passed on unchanged.
                cShapeAndCppBridge.SetGraffitiMode(mode, annotationId);
            }
        }

        /// <summary>
        /// ブリッジ:落書きを戻す
        /// </summary>
        public static void GraffitiUndo()
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.UndoGraffiti();
            }
        }

        /// <summary>
        /// ブリッジ:落書きの色と線の太さを設定する
        /// </summary>
        public static void SetGraffitiInfo(int colorARGB, int lineWidth)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.ApplyGraffitiInfo(colorARGB, lineWidth);
            }
        }
        /// <summary>
        /// ブリッジ:表示している選択中の註釈の消去モードに入り、註釈を消したことをCocosへ通知する。
        /// </summary>
        /// <param name="annotation">削除する註釈</param>
         public static void RemoveAnnotation(Bookmark annotation)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.RemoveAnnotationRecord(annotation);
            }
        }

        /// <summary>
        /// ブリッジ:指定のページに始端のページ栞を挟む
        /// </summary>
        public static void AddBookmark(int pageIndex)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.AddBookmarkAt(pageIndex);
            }
        }

        /// <summary>
        /// ブリッジ:指定のページにある始端または終端のページ栞を削除する
        /// </summary>
        public static void RemoveBookmark(int pageIndex)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.RemoveBookmarkAt(pageIndex);
            }
        }

        /// <summary>
        /// Records activation locally before notifying the bridge, so IsActive already holds the
        /// new value when the bridge is told.
        /// </summary>
        public static void SendToWindowActivated(bool isActive)
        {
            SetWindowActive(isActive);

            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.OnWindowActivated(IsActive);
            }
        }

        /// <summary>
        /// Activation state is kept even without a viewer, since SetWindowActive runs before the
        /// bridge check.
        /// </summary>
        private static bool isActive = false;
        public static bool IsActive { get => isActive; }
        internal static void SetWindowActive(bool active)
        {
            isActive = active;
        }

        public static void OnWindowStateChanged(int state)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.OnWindowStateChanged(state);
            }
        }

        /// <summary>
        /// ブリッジ:画面タップでのflick処理
        /// </summary>
        public static void OnTapToMouseDown(int x, int y)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.NotifyTapToMouseDown(x, y);
            }
        }

        public static void OnPinchEndToMouseUp(int x, int y)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.NotifyPinchEndToMouseUp(x, y);
            }
        }

        /// <summary>
        /// ブリッジ:ピンチ拡大時にscaleの値をブリッジで連携する
        /// </summary>
        public static void ChangePinchPageScaleBridge(float pScale)
        {
            if (cShapeAndCppBridge != null)
            {
                // Widened from float to double for the bridge.
                cShapeAndCppBridge.SetPinchGesture((double)pScale);
            }
        }

        /// <summary>
        /// ブリッジ: ピンチ拡大されているかどうかを指定
        /// </summary>
        public static void PinchManipulator(bool isPinch)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.SetPinchManipulator(isPinch);
            }
        }

        public static void SetGraffitiForceDisable(bool isDisable)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.ApplyGraffitiForceDisable(isDisable);
            }
        }

        /// <summary>
        /// 開いてる書籍のフォーマット(配信バージョン)取得
        /// </summary>
        public static int GetBookFormat()
        {
            // Without a viewer the format is reported as 0.
            if (cShapeAndCppBridge != null)
            {
                return cShapeAndCppBridge.QueryBookFormat();
            }
            else
            {
                //初期値
                return 0;
            }
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="force">即時表示するか</param>
        internal static void ReportErrorCode(int code, bool force)
        {
            // When the handler from the factory is null the code is dropped. Otherwise it is
            // always recorded, and force decides whether it is also shown at once.
            var handler = ErrorHandlerProvider.Factory.Get();
            if (handler != null)
            {
                handler.SetLastErrorCode(code);
                if (force)
                {
                    handler.ShowErrorImmediately();
                }
            }
        }

        /// <summary>
        /// エラー消去処理
        /// </summary>
        internal static void ClearLastError()
        {
            var handler = ErrorHandlerProvider.Factory.Get();
            if (handler != null)
            {
                handler.ClearLastError();
            }
        }

        internal static bool IsFullScreenWindow;

        /// <summary>
        /// Forwards host window size changes, except the first notification after ResizeMainWindow
        /// changed both dimensions, which is absorbed and clears both flags. When only one flag is
        /// set, both are cleared and the size is still forwarded. Without a bridge nothing happens,
        /// flags included.
        /// </summary>
        public static void OnWindowSizeChanged(int width, int height, bool isFullScreen)
        {
            if (cShapeAndCppBridge != null)
            {
                if (GetWidthChanged() && GetHeightChanged())
                {
                    bool result = false;
                    SetHeightChanged(result);
                    SetWidthChanged(result);
                    return;
                }
                else if (GetWidthChanged() || GetHeightChanged())
                {
                    bool result = false;
                    SetHeightChanged(result);
                    SetWidthChanged(result);
                }

                // Full-screen state is recorded only for notifications that reach the bridge.
                IsFullScreenWindow = isFullScreen;
                cShapeAndCppBridge.NotifyWindowSizeChanged(width, height, isFullScreen);
            }
        }

        /// <summary>
        /// サムネイル表示依頼
        /// </summary>
        public static void SendRequestCoverthumbnail(int width, int height)
        {
            if (cShapeAndCppBridge != null)
            {
                cShapeAndCppBridge.RequestCoverThumbnail(width, height);
            }
        }

        /// <summary>
        /// ページ画像表示依頼
        /// </summary>
        public static void SendRequestPageImage(int pageNum, int width, int height, int type = 0, int annotationId = 0)
        {
            if (cShapeAndCppBridge != null)
            {
                // type and annotationId default to 0 when omitted.
                cShapeAndCppBridge.RequestPageImageAt(pageNum, width, height, type, annotationId);
            }
        }

        public static void SendRequestCancelPageImage()
        {
            if (cShapeAndCppBridge != null)
            {
                // Cancels pending page image requests on the bridge; a no-op without a viewer.
                cShapeAndCppBridge.CancelPageImageRequest();
            }
        }

        /// <summary>
        /// Finds the native handle of the application's main window through its HwndSource; returns
        /// zero when there is no application, no main window or no presentation source yet.
        /// </summary>
        internal static IntPtr GetMainWindowHandle()
        {
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                var source = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow) as HwndSource;
                if (source != null)
                {
                    return source.Handle;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads the device transform of the visual's presentation source. M11 and M22 are the
        /// horizontal and vertical scale, 1 at 96 DPI and 1.5 at 144 DPI. Falls back to (1, 1) when
        /// the visual has no source or composition target.
        /// </summary>
        public static System.Windows.Point GetDpiScaleFactor(System.Windows.Media.Visual visual)
        {
            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source != null)
            {
                if (source.CompositionTarget != null)
                {
                    return new System.Windows.Point(
                        source.CompositionTarget.TransformToDevice.M11,
                        source.CompositionTarget.TransformToDevice.M22
                        );
                }
            }
            return new System.Windows.Point(1, 1);
        }

        /// <summary>
        /// Win32 ClientToScreen converts a point from a window's client area to screen coordinates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        internal static extern bool ClientToScreen(IntPtr hwnd, out POINT lpPoint);
        /// <summary>
        /// Converts x and y in place from main-window client coordinates to screen coordinates;
        /// when no window handle is available they are left unchanged.
        /// </summary>
        public static void GetWindowPosScreen(ref int x, ref int y)
        {

            IntPtr hwnd = GetMainWindowHandle();
            if (hwnd == IntPtr.Zero)
            {
                return;
            }

            POINT wndPoint = new POINT(x, y);
            ClientToScreen(hwnd, out wndPoint);
            x = wndPoint.X;
            y = wndPoint.Y;
        }

        /// <summary>
        /// Sequential layout matches the Win32 POINT structure of two 32-bit integers, so it can be
        /// passed to user32 directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), Serializable]
        internal struct POINT
        {
            public Int32 X;
            public Int32 Y;

            public POINT(Int32 x, Int32 y)
            {
                this.X = x;
                this.Y = y;
            }
        }

        /// <summary>
        /// Sequential layout matches the Win32 RECT structure of four 32-bit integers in left, top,
        /// right, bottom order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), Serializable]
        internal struct RECT
        {
            public Int32 Left;       // x position of upper-left corner  
            public Int32 Top;        // y position of upper-left corner  
            public Int32 Right;      // x position of lower-right corner 
            public Int32 Bottom;     // y position of lower-right corner 

            public RECT(Int32 leftValue, Int32 topValue, Int32 rightValue, Int32 bottomValue)
            {
                this.Left = leftValue;
                this.Top = topValue;
                this.Right = rightValue;
                this.Bottom = bottomValue;
            }
        }

        /// <summary>
        /// Values match the Win32 show-window commands and serve as the showCmd field of
        /// WINDOWPLACEMENT.
        /// </summary>
        internal enum SW :int
        {
            HIDE = 0,
            SHOWNORMAL = 1,
            SHOWMINIMIZED = 2,
            SHOWMAXIMIZED = 3,
            SHOWNOACTIVATE = 4,
            SHOW = 5,
            MINIMIZE = 6,
            SHOWMINNOACTIVE = 7,
            SHOWNA = 8,
            RESTORE = 9,
            SHOWDEFAULT = 10
        };

        /// <summary>
        /// Field order and sizes mirror the Win32 WINDOWPLACEMENT structure; Win32 expects length
        /// to hold the structure size before GetWindowPlacement is called.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), Serializable]
        internal struct WINDOWPLACEMENT
        {
            public Int32 length;
            public Int32 flags;
            public SW showCmd;
            public POINT minPosition;
            public POINT maxPosition;
            public RECT normalPosition;
        }



        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
        internal static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// The literal target ViewerSDK returns this assembly's version; any other target is
        /// answered by a static bridge method that does not use the current bridge instance.
        /// </summary>
        public static string GetRendererVersion(string target)
        {
            if (target == "ViewerSDK")
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            else
            {
                return CShapeAndCppBridge.QueryRendererVersion(target);
            }
        }

        public static void RequestBookInfo(out int format, out string title, out string author, out string publisher)
        {
            // Calls a static bridge method, so the current bridge instance is not involved.
            CShapeAndCppBridge.GetBookInfo(out format, out title, out author, out publisher);
        }

        /// <summary>
        /// ソフト側でウインドウのサイズをセットした値との差分保持領域
        /// </summary>
        private static int _radditionalWindowWidth;
        /// <summary>
        /// Extra width is the requested width minus the window width measured by ResizeMainWindow
        /// before resizing; Launch adds it to the viewer width it asks for.
        /// </summary>
        internal static int GetExtraWidth()
        {
            return _radditionalWindowWidth;
        }

        internal static void SetExtraWidth(int width)
        {
            _radditionalWindowWidth = width;
        }

        /// <summary>
        /// ソフト側でウインドウのサイズをセットした値との差分保持領域(高さ)
        /// </summary>
        private static int _radditionalWindowHeight;
        /// <summary>
        /// Extra height follows the same rule as extra width and is added to the launch height.
        /// </summary>
        internal static int GetExtraHeight()
        {
            return _radditionalWindowHeight;
        }

        internal static void SetExtraHeight(int height)
        {
            _radditionalWindowHeight = height;
        }

        /// <summary>
        /// Refreshed from Application.Current.MainWindow each time ResizeMainWindow runs.
        /// </summary>
        private static Window _mainWindow;
        internal static Window GetMainWindow()
        {
            return _mainWindow;
        }
        internal static void SetMainWindow(Window window)
        {
            _mainWindow = window;
        }

        /// <summary>
        /// Set by ResizeMainWindow when it changes that dimension, and cleared by
        /// OnWindowSizeChanged or by a resize that changes nothing.
        /// </summary>
        private static bool _widthChagned = false;
        internal static bool GetWidthChanged()
        {
            return _widthChagned;
        }
        internal static void SetWidthChanged(bool changed)
        {
            _widthChagned = changed;
        }
        private static bool _heightChagned = false;
        internal static bool GetHeightChanged()
        {
            return _heightChagned;
        }
        internal static void SetHeightChanged(bool changed)
        {
            _heightChagned = changed;
        }

        /// <summary>
        /// Resizes the main window, first recording in the width and height flags which requested
        /// dimensions are positive and differ from the current size; OnWindowSizeChanged consumes
        /// those flags. When neither dimension changes, both flags are cleared and nothing else
        /// happens.
        /// </summary>
        internal static void ResizeMainWindow(int width, int height)
        {
            SetMainWindow(System.Windows.Application.Current.MainWindow);
            // On an 800x600 window, a request of 820x600 sets only the width flag, 820x640 sets
            // both, and 0x600 sets neither, since zero or negative sizes never count as changes.
            if (width != GetMainWindow().Width && width > 0 && height != GetMainWindow().Height && height > 0)
            {
                bool result = true;
                SetHeightChanged(result);
                SetWidthChanged(result);
            }
            else if (width != GetMainWindow().Width && width > 0)
            {
                SetWidthChanged(true);
            }
            else if (height != GetMainWindow().Height && height > 0)
            {
                SetHeightChanged(true);
            }
            else
            {
                bool result = false;
                SetHeightChanged(result);
                SetWidthChanged(result);
                return;
            }

            // A maximized window that is not full screen is not resized. Instead the stored viewer
            // width and height from the settings store are divided by the DPI scale, rounded and
            // pushed through the bridge properties, so 1920 at scale 1.5 becomes 1280. The flags
            // stay set.
            if (GetMainWindow().WindowState == WindowState.Maximized && FullScreenWindowBridge == false)
            {
                if (cShapeAndCppBridge != null)
                {
                    Point val = GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);
                    ViewerSetting sv = cShapeAndCppBridge.GetSettingsStore().Viewer;
                    WindowWidthBridge = Math.Round(sv.WindowWidth / val.X);
                    WindowHeightBridge = Math.Round(sv.WindowHeight / val.Y);
                }

                return;
            }

            // The differences are measured before resizing, so they are relative to the old size;
            // a request of 820 on an 800-wide window stores 20. The int cast truncates a
            // fractional window size.
            SetExtraWidth(width - (int)GetMainWindow().Width);
            SetExtraHeight(height - (int)GetMainWindow().Height);

            // Only dimensions whose flag is set are assigned. The both-changed branch runs to the
            // end of the method, and the single-dimension branches return early with the same
            // effect.
            if (GetWidthChanged() && GetHeightChanged())
            {
                GetMainWindow().Width = width;
                GetMainWindow().Height = height;
            }
            else if (GetWidthChanged())
            {
                GetMainWindow().Width = width;
                return;
            }
            else if (GetHeightChanged())
            {
                GetMainWindow().Height = height;
                return;
            }
        }
    }
}
