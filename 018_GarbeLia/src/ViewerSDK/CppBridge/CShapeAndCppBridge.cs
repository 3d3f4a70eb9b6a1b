/*
 * Connects the WPF viewer host to the native ViewerCore engine in both directions. The constructor
 * registers managed handlers with a Cocos2dBridge. The engine uses them to report state such as
 * page index, layout, bookmarks, annotations and rendered bitmaps, which are forwarded to
 * ViewerSdk delegates, and to pull data such as the bookmark list and file entries. Public methods
 * turn GUI actions into P/Invoke calls. Per-file state (settings store, bookmark and annotation
 * observers, cached lists, title parts) is built by ApplyFileSettings before launch and written
 * back by SaveReadingState. A static id-keyed table of IReader objects serves the engine's file
 * reads.
 */
using CppBridge;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Models;

namespace ViewerSDK.CppBridge
{
	/// <summary>
	/// Instance methods are handed to native code as callbacks, so the instance fields below are
	/// what those callbacks read and update between calls.
	/// </summary>
	internal sealed class CShapeAndCppBridge
	{
		/// <summary>
		/// Set by the first OnReflowingChanged call, so the window's screen position is pushed to
		/// native only on that first notification.
		/// </summary>
		private bool windowPosReported;
		/// <summary>
		/// Last page index reported by native (0-based, as shown by the +1 in UpdateDisplayText);
		/// reset to 0 when a new file is loaded.
		/// </summary>
		private int currentPageIndex;
		/// <summary>
		/// Last page count reported by native; UpdateDisplayText shows it and SaveReadingState
		/// compares the last-page index against it.
		/// </summary>
		private int maxPage;
		/// <summary>
		/// Set by OnShowPageInfoChanged. When true, the title text includes page numbers, and it is
		/// one condition for replacing the last-page bookmark with a top-page one on save.
		/// </summary>
		public bool showPageInfo;
		/// <summary>
		/// Book id taken from the BookInfoManager in LoadFileSettings and pushed to native by
		/// SyncBookId.
		/// </summary>
		private int bookId;
		/// <summary>
		/// bookTitle, engineTitle and fileName feed UpdateDisplayText, where a non-blank
		/// engineTitle wins over bookTitle, which wins over fileName.
		/// </summary>
		private string bookTitle;
		private string engineTitle;
		private string fileName;
		/// <summary>
		/// Backing field of lastPage. LoadFileSettings seeds it with the first stored bookmark of
		/// Type 1, and UpdateLastPage replaces it with what the engine reports.
		/// </summary>
		private Bookmark _lastPage;
		/// <summary>
		/// These four stores are created per file in LoadFileSettings and are null before that.
		/// Several methods dereference them without a null check, so ApplyFileSettings must run
		/// first.
		/// </summary>
		private ViewerSettingsManager settingsStore;
		private BookmarkStorageObserver bookmarkManager;
		private AnnotationStorageObserver annotationManager;
		private IBookInfoManager bookInfoManager;

		/// <summary>
		/// Page labels from OnPageLabelsLoaded, indexed by currentPageIndex when the title text is
		/// built.
		/// </summary>
		private List<string> pagelabels = new List<string>();
		/// <summary>
		/// Cached bookmark list; SendBookmarkList pushes it to native, OnBookmarkListLoaded
		/// replaces it, and SaveReadingState clears it.
		/// </summary>
		private List<Bookmark> _bookmarkArray = new List<Bookmark>();
		/// <summary>
		/// Cached annotation list, including graffiti line data; SendAnnotationList serialises it
		/// to native and SaveReadingState clears it.
		/// </summary>
		private List<Bookmark> _graffitiArray = new List<Bookmark>();

		/// <summary>
		/// Shared by every instance: maps the integer ids handed to native code to live IReader
		/// objects.
		/// </summary>
		private static Dictionary<int, IReader> kReaderList = new Dictionary<int, IReader>();
		/// <summary>
		/// Next reader id. It only ever increments, so an id is not reused after its reader is
		/// removed.
		/// </summary>
		private static int kReaderIdx = 0;
		/// <summary>
		/// Guards kReaderList and kReaderIdx, because the file reader callbacks read and change
		/// them.
		/// </summary>
		private static object kReaderLock = new object();

		#region ネイティブ関数
		/// <summary>
		/// Each import binds one ViewerCore.dll export. Booleans are mostly passed as int 1/0, and
		/// results are ints whose meaning varies per call, as the wrappers below show.
		/// </summary>
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerLaunch")]
		private static extern int ViewerLaunch(int x, int y, int width, int height, bool isPopup);
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerReLaunch")]
		private static extern void ViewerReLaunch(bool option);
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerUnLaunch")]
		private static extern void ViewerUnLaunch();
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerTraceZoomMode")]
		private static extern void ViewerTraceZoomMode(int isTraceZoomMode);
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerGoToTraceZoomAnchor")]
		private static extern void ViewerGoToTraceZoomAnchor(int isForward);
		[DllImport("ViewerCore.dll", EntryPoint = "DPIScaleFactor")]
		private static extern void DPIScaleFactor(double scaleX, double scaleY);
		[DllImport("ViewerCore.dll", EntryPoint = "InitCommonSetting")]
		private static extern void InitCommonSetting(IntPtr commonSetting);
		[DllImport("ViewerCore.dll", EntryPoint = "InitViewerSetting")]
		private static extern void InitViewerSetting(IntPtr viewerSetting);
		[DllImport("ViewerCore.dll", EntryPoint = "ChangePageLayout")]
		private static extern int ChangePageLayout(int layoutType, int pageLayout, int pageTransition, int pageEffect);
		[DllImport("ViewerCore.dll", EntryPoint = "ChangeOmfPageLayout")]
		private static extern int ChangeOmfPageLayout(int layoutType, int pageLayout, int pageTransition, int pageEffect);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangePageEffect")]
		private static extern int SettingChangePageEffect(int pageEffect);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangePageBright")]
		private static extern int SettingChangePageBright(int pageBright);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeEnableNombre")]
		private static extern int SettingChangeEnableNombre(int enableNombre);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangePageDoubleClick")]
		private static extern int SettingChangePageDoubleClick(int pageDoubleClick);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeMaskTransmission")]
		private static extern int SettingChangeMaskTransmission(int maskTransmission);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeSettingId")]
		private static extern int SettingChangeSettingId(string settingId);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeBookId")]
		private static extern int SettingChangeBookId(string bookId);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeFilePath")]
		private static extern int SettingChangeFilePath(string filePath);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeFont")]
		private static extern int SettingChangeFont(string font);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeFontScale")]
		private static extern int SettingChangeFontScale(double fontScale);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangePageScale")]
		private static extern int SettingChangePageScale(double pageScale);
		[DllImport("ViewerCore.dll", EntryPoint = "SetPinchGestureDetected")]
		private static extern int SetPinchGestureDetected(double pinch);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeTextDirection")]
		private static extern int SettingChangeTextDirection(int textDirection);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeUseDefaultContentTextDirection")]
		private static extern int SettingChangeUseDefaultContentTextDirection(int useDefault);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeLineSpacing")]
		private static extern int SettingChangeLineSpacing(int lineSpacing);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeWindowWidth")]
		private static extern int SettingChangeWindowWidth(double width);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeWindowHeight")]
		private static extern int SettingChangeWindowHeight(double height);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingChangeIsDrawGraffiti")]
		private static extern int SettingChangeIsDrawGraffiti(bool isDrawGraffiti);
		[DllImport("ViewerCore.dll", EntryPoint = "TapToMouseDown")]
		private static extern void TapToMouseDown(int position_x, int position_y);
		[DllImport("ViewerCore.dll", EntryPoint = "PinchEndToMouseUp")]
		private static extern void PinchEndToMouseUp(int position_x, int position_y);
		[DllImport("ViewerCore.dll", EntryPoint = "WindowActivated")]
		private static extern void WindowActivated(int isActive);
		[DllImport("ViewerCore.dll", EntryPoint = "CursorPosChanged")]
		private static extern void CursorPosChanged(int cursorPosX, int cursorPosY);
		[DllImport("ViewerCore.dll", EntryPoint = "WindowStateChanged")]
		private static extern void WindowStateChanged(int windowState);
		[DllImport("ViewerCore.dll", EntryPoint = "WindowSizeChanged")]
		private static extern void WindowSizeChanged(int width, int height);
		[DllImport("ViewerCore.dll", EntryPoint = "KeyboardCtrlPressed")]
		private static extern void KeyboardCtrlPressed(int ctrlPressed);
		[DllImport("ViewerCore.dll", EntryPoint = "KeyboardEventAction")]
		private static extern int KeyboardEventAction(int keyboardAction);
		[DllImport("ViewerCore.dll", EntryPoint = "MouseWheelAction")]
		private static extern int MouseWheelAction(int isHandled);
		/// <summary>
		/// LPWStr marshals the search word as a UTF-16 string, as are the other LPWStr parameters
		/// below.
		/// </summary>
		[DllImport("ViewerCore.dll", EntryPoint = "SearchStart")]
		private static extern int SearchStart([MarshalAs(UnmanagedType.LPWStr)] string searchWord, int searchAction);
		[DllImport("ViewerCore.dll", EntryPoint = "SearchReset")]
		private static extern int SearchReset();
		[DllImport("ViewerCore.dll", EntryPoint = "PageJump")]
		private static extern int PageJump(int pageIndex);
		[DllImport("ViewerCore.dll", EntryPoint = "HistoryBack")]
		private static extern int HistoryBack(long position);
		[DllImport("ViewerCore.dll", EntryPoint = "ContextMenuIsOpen")]
		private static extern void ContextMenuIsOpen(int isOpen);
		/// <summary>
		/// The annotation and bookmark-list calls take a pointer to an unmanaged
		/// NativeExtendedRecord that the wrapper allocates, fills and frees around the call.
		/// </summary>
		[DllImport("ViewerCore.dll", EntryPoint = "AddAnnotation")]
		private static extern int AddAnnotation(IntPtr annotation);
		[DllImport("ViewerCore.dll", EntryPoint = "UpdateAnnotation")]
		private static extern int UpdateAnnotation(IntPtr annotation);
		[DllImport("ViewerCore.dll", EntryPoint = "GraffitiDelete")]
		private static extern void GraffitiDelete();
		[DllImport("ViewerCore.dll", EntryPoint = "GraffitiAllDelete")]
		private static extern void GraffitiAllDelete();
		[DllImport("ViewerCore.dll", EntryPoint = "GraffitiMode")]
		private static extern void GraffitiMode(bool isGraffiti, int themeColor);
		[DllImport("ViewerCore.dll", EntryPoint = "GraffitiUndo")]
		private static extern void GraffitiUndo();
		[DllImport("ViewerCore.dll", EntryPoint = "SetGraffitiInfo")]
		private static extern void SetGraffitiInfo(int lineWidth, int drawingMode);
		[DllImport("ViewerCore.dll", EntryPoint = "PinchManipulator")]
		private static extern void PinchManipulator(int isPinch);
		[DllImport("ViewerCore.dll", EntryPoint = "GetBookFormat")]
		private static extern int GetBookFormat();
		[DllImport("ViewerCore.dll", EntryPoint = "SetBookId")]
		private static extern int SetBookId(int bookId);
		[DllImport("ViewerCore.dll", EntryPoint = "RemoveAnnotation")]
		private static extern int RemoveAnnotation(IntPtr annotation);
		[DllImport("ViewerCore.dll", EntryPoint = "AddBookmark")]
		private static extern int AddBookmark(int pageIndex);
		[DllImport("ViewerCore.dll", EntryPoint = "RemoveBookmark")]
		private static extern int RemoveBookmark(int pageIndex);
		[DllImport("ViewerCore.dll", EntryPoint = "SettingBookmarkList")]
		private static extern int SettingBookmarkList(IntPtr bookmark);
		[DllImport("ViewerCore.dll", EntryPoint = "GetBookmarkList")]
		private static extern int GetBookmarkList();
		[DllImport("ViewerCore.dll", EntryPoint = "SettingAnnotationList")]
		private static extern int SettingAnnotationList(IntPtr annotation);
		[DllImport("ViewerCore.dll", EntryPoint = "GetAnnotationList")]
		private static extern int GetAnnotationList();
		[DllImport("ViewerCore.dll", EntryPoint = "ClearBookmarkAll")]
		private static extern int ClearBookmarkAll();
		[DllImport("ViewerCore.dll", EntryPoint = "ResetLastcontentpath")]
		private static extern int NativeResetLastContentPath();
		[DllImport("ViewerCore.dll", EntryPoint = "MediaPlay_UI_State")]
		private static extern int MediaPlay_UI_State(int isPlaying);
		[DllImport("ViewerCore.dll", EntryPoint = "MediaPlay_Start")]
		private static extern int MediaPlay_Start();
		[DllImport("ViewerCore.dll", EntryPoint = "MediaPlay_Pause")]
		private static extern int MediaPlay_Pause();
		[DllImport("ViewerCore.dll", EntryPoint = "MediaPlay_SetPos")]
		private static extern int MediaPlay_SetPos(float position);
		[DllImport("ViewerCore.dll", EntryPoint = "MediaPlay_SetRate")]
		private static extern void MediaPlay_SetRate(double rate);
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerAutoPlayTraceZoomAnchor")]
		private static extern int ViewerAutoPlayTraceZoomAnchor(int isAutoPlay);
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerAutoPlayInterval")]
		private static extern int ViewerAutoPlayInterval(int interval);
		[DllImport("ViewerCore.dll", EntryPoint = "ViewerSetLastViewPortInfo")]
		private static extern int ViewerSetLastViewPortInfo();
		/// <summary>
		/// Native fills two caller-allocated buffers, one NativeTextRecord and one NativeIntRecord;
		/// getCmdSetting treats a nonzero result as failure.
		/// </summary>
		[DllImport("ViewerCore.dll", EntryPoint = "GetAllSetting")]
		private static extern int GetAllSetting(IntPtr viewerSetting, IntPtr commonSetting);
		[DllImport("ViewerCore.dll", EntryPoint = "RequestPageImage")]
		private static extern int RequestPageImage(int pageIndex, int x, int y, int width, int height);
		[DllImport("ViewerCore.dll", EntryPoint = "RequestCancelPageImage")]
		private static extern int RequestCancelPageImage();
		[DllImport("ViewerCore.dll", EntryPoint = "RequestCoverthumbnail")]
		private static extern int RequestCoverthumbnail(int width, int height);
		[DllImport("ViewerCore.dll", EntryPoint = "InitializeEngineAbilities")]
		private static extern int InitializeEngineAbilities([MarshalAs(UnmanagedType.LPWStr)] string abilities);
		[DllImport("ViewerCore.dll", EntryPoint = "IsTrialEngineAbilities")]
		private static extern int IsTrialEngineAbilities();
		[DllImport("ViewerCore.dll", EntryPoint = "CanIgnoreOMFCapability")]
		private static extern int CanIgnoreOMFCapability();
		[DllImport("ViewerCore.dll", EntryPoint = "CanUseGraffiti")]
		private static extern int CanUseGraffiti();
		[DllImport("ViewerCore.dll", EntryPoint = "SetGraffitiForceDisable")]
		private static extern void SetGraffitiForceDisable(bool forceDisable);
		[DllImport("ViewerCore.dll", EntryPoint = "SetGraffitiLockFolder")]
		private static extern int SetGraffitiLockFolder([MarshalAs(UnmanagedType.LPWStr)] string folderPath);
		/// <summary>
		/// Native writes the version text into the StringBuilder up to the given capacity;
		/// QueryRendererVersion treats a nonzero result as failure.
		/// </summary>
		[DllImport("ViewerCore.dll", EntryPoint = "GetRendererVersion")]
		private static extern int GetRendererVersion([MarshalAs(UnmanagedType.LPWStr)] string rendererName, StringBuilder version, int capacity);
		/// <summary>
		/// Returns -1, 0 on success, or a positive required length; GetMessageString relies on
		/// these three cases to size its buffer.
		/// </summary>
		[DllImport("ViewerCore.dll", EntryPoint = "RequestBookInfo")]
		private static extern int RequestBookInfo([MarshalAs(UnmanagedType.LPWStr)] string messageName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder message, int capacity);
		[DllImport("ViewerCore.dll", EntryPoint = "WindowPosChanged")]
		private static extern void WindowPosChanged(int windowPosX, int windowPosY);
		[DllImport("ViewerCore.dll", EntryPoint = "IsEnergySave")]
		private static extern void IsEnergySave(bool isEnergySave);
		#endregion

		/**
		 * クライアント座標をスクリーン座標に変換する
		 * @param	hWnd    ウィンドウ
		 * @param	lpPoint 座標
		 * @return	True:成功/False:失敗
		 */
		[DllImport("user32.dll", EntryPoint = "ClientToScreen")]
		public static extern bool ClientToScreen(IntPtr hWnd, out POINT lpPoint);
		/// <summary>
		/// Win32 screen-to-client point conversion for hWnd, using the POINT struct declared at the
		/// end of this class.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "ScreenToClient")]
		public static extern bool ScreenToClient(IntPtr hWnd, out POINT lpPoint);

		#region デリゲートセット
		/// <summary>
		/// Registers this instance's handlers with a new Cocos2dBridge so native code can call back
		/// into it. The bridge object itself is not kept in a field.
		/// </summary>
		public CShapeAndCppBridge()
		{
			var c2cB = new Cocos2dBridge();
			// Native obtains the host window handle through ViewerSdk rather than through this
			// class.
			c2cB.SetFuncGetWPFHandle(ViewerSdk.GetMainWindowHandle);
			c2cB.SetFuncSetLastErrorCode(SetViewerState);
			c2cB.SetFuncClearLastErrorCode(ClearLastError);
			c2cB.SetFuncSetReflowing(OnReflowingChanged);
			c2cB.SetFuncSetLoading(OnLoadingChanged);
			c2cB.SetFuncSetContextMenuType(OnContextMenuTypeChanged);
			c2cB.SetFuncSetIsComicBook(OnComicBookChanged);
			c2cB.SetFuncSetCanSearch(OnCanSearchChanged);
			c2cB.SetFuncSetCanChangePageTransition(OnCanChangePageTransitionChanged);
			c2cB.SetFuncSetUseDefaultContentTextDirection(OnUseDefaultTextDirectionChanged);
			c2cB.SetFuncSetCanChangePageEffect(OnCanChangePageEffectChanged);
			c2cB.SetFuncSetTextDirectionForceHorizontal(OnTextDirectionForceHorizontalChanged);
			c2cB.SetFuncSetCurrentPageIndex(OnCurrentPageIndexChanged);
			c2cB.SetFuncSetPageScale(OnPageScaleChanged);
			c2cB.SetFuncSetMaxPage(OnMaxPageChanged);
			c2cB.SetFuncSetTraceZoomMode(OnTraceZoomModeChanged);
			c2cB.SetFuncSetHasTraceZoom(OnHasTraceZoomChanged);
			c2cB.SetFuncSetBookIndexList(OnBookIndexListLoaded);
			c2cB.SetFuncSetBookmarkList(OnBookmarkListLoaded);
			c2cB.SetFuncRegisterBookmark(RegisterBookmarkFromNative);
			c2cB.SetFuncRemoveBookmark(RemoveBookmarkFromNative);
			c2cB.SetFuncSetAnnotationList(OnAnnotationListLoaded);
			c2cB.SetFuncNoticeGraffitiEdited(OnGraffitiEdited);
			c2cB.SetFuncNoticeGraffitiSaved(OnGraffitiSaved);
			c2cB.SetFuncCheckGraffitiPossible(IsGraffitiPossible);
			c2cB.SetFuncSetAnnotation(OnAnnotationLoaded);
			c2cB.SetFuncRegisterAnnotation(UpdateAnnotationFromNative);
			c2cB.SetFuncRemoveAnnotations(RemoveAnnotationsFromNative);
			c2cB.SetFuncSetUpdateLastPage(UpdateLastPage);
			c2cB.SetFuncSetPageLayout(NotifyPageLayoutChanged);
			c2cB.SetFuncSetTitle(OnTitleChanged);
			c2cB.SetFuncCheckWindowSizeChange(OnWindowSizeChecked);
			// LoadBookMarkList and LoadAnnotationList let native request the cached lists; each
			// pushes the cache and then asks native for the list back.
			c2cB.GetFuncLoadBookMarkList(LoadBookMarkList);
			c2cB.GetFuncLoadAnnotationList(LoadAnnotationList);
			c2cB.SetFuncSetIsPdf(OnIsPdfChanged);
			c2cB.SetFuncSetIsOmf(OnIsOmfChanged);
			c2cB.SetFuncSetIsImage(OnIsImageChanged);
			c2cB.GetFuncGetIsTraceZoomMode(QueryTraceZoomMode);
			c2cB.HasMouseScroll(HasMouseScroll);
			c2cB.SetFuncCloseMediaPlayUI(OnMediaPlayUIClosed);
			c2cB.SetFuncSetHistoryBack(OnHistoryBack);
			c2cB.SetFuncSetIsMediaPlaying(NotifyMediaPlayState);
			c2cB.SetFuncSetMediaPlayPosition(NotifyMediaPlayPosition);
			c2cB.SetFuncSetMediaPlayPaused(OnMediaPlayPaused);
			c2cB.SetFuncSetIsSearchHit(OnSearchHit);
			c2cB.SetFuncRequestFormatOfIbe(RequestFormatOfIbe);
			c2cB.SetFuncRequestIbeInfo(RequestIbeInfo);
			c2cB.SetFuncRequestFontoverrideFlag(RequestFontoverrideFlag);
			c2cB.SetFuncRequestFontdata(RequestFontdata);
			c2cB.SetFuncOnMouseMoveFromNative(OnMouseMoveFromNative);
			c2cB.SetFuncSetStopAutoPlayTraceZoom(OnStopAutoPlay);
			c2cB.SetFuncSetLastViewPortInfo(SetLastViewPortInfo);
			c2cB.SetFuncSetIsMaxUpdatePage(OnShowPageInfoChanged);
			c2cB.SetFuncSetCursorHide(OnCursorHideChanged);
			c2cB.SetFuncGetWindowPosAndCursorPos(ReportWindowPosAndCursor);
			c2cB.SetFuncSetIsWindowActive(OnWindowActiveChanged);
			c2cB.SetFuncOnPageViewForwardOver(RaisePageViewForwardOver);
			c2cB.SetFuncOnPageViewRewindOver(RaisePageViewRewindOver);
			c2cB.SetFuncOnPageRenderComplete(OnPageImageReady);
			c2cB.SetFuncOnPageRenderCompletePopup(RaisePopupPageRendered);
			c2cB.SetFuncSetIsCocosUseAngle(OnCocosUseAngleChanged);
			c2cB.GetAnnotationListTabIsVisible(GetAnnotationListTabVisible);
			c2cB.SetFuncOnCoverThumbnailComplete(OnCoverImageReady);
			c2cB.SetFuncSetPageLabels(OnPageLabelsLoaded);
			// The FileReader handlers below serve native file access through the static
			// kReaderList, keyed by the id that RequestFileReader hands out.
			c2cB.SetFuncRequestFileReader(RequestFileReader);
			c2cB.SetFuncFileReaderNotifyDestruct(FileReaderNotifyDestruct);
			c2cB.SetFuncFileReaderIsProgressive(FileReaderIsProgressive);
			c2cB.SetFuncFileReaderReadyForRead(FileReaderReadyForRead);
			c2cB.SetFuncFileReaderReadMore(FileReaderReadMore);
			c2cB.SetFuncFileReaderNotifySetEngineType(FileReaderNotifySetEngineType);
			c2cB.SetFuncFileReaderGetEntryCount(FileReaderGetEntryCount);
			c2cB.SetFuncFileReaderGetEntryName(FileReaderGetEntryName);
			c2cB.SetFuncFileReaderGetEntryStreamDataFromIdx(FileReaderGetEntryStreamDataFromIdx);
			c2cB.SetFuncFileReaderGetEntryStreamDataFromName(FileReaderGetEntryStreamDataFromName);
		}

		/// <summary>
		/// Reports whether a ViewerSdk callback is assigned. On null it writes a trace line naming
		/// msg, unless msg is blank, and returns false; most callers then skip the forward.
		/// </summary>
		private bool existDelegate(Delegate delegateName, string msg)
		{
			if (delegateName != null)
			{
				return true;
			}
			if (!String.IsNullOrWhiteSpace(msg))
			{
				Trace.WriteLine("resync#78100: " + msg + " is null.");
			}
			return false;
		}
		#endregion

		#region 起動処理
		/// <summary>
		/// Passes the abilities text to native, then copies two capability flags into ViewerSdk,
		/// treating any positive native value as true. The flags are read whether or not
		/// initialisation succeeded, and the method returns true only when native returns 0.
		/// </summary>
		internal static bool InitializeEngine(string abilities)
		{
			int result = InitializeEngineAbilities(abilities);
			ViewerSdk.SetCanIgnoreOmfCapability(CanIgnoreOMFCapability() > 0);
			ViewerSdk.SetCanUseGraffitiAnnotation(CanUseGraffiti() > 0);
			return result == 0;
		}

		/// <summary>
		/// Any positive native value means a trial engine; zero or negative returns false.
		/// </summary>
		internal static bool IsTrialEngine()
		{
			if (IsTrialEngineAbilities() <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Converts the requested size from device-independent units to pixels for native. Example:
		/// 800 x 600 at DPI scale 1.25 gives 1000 x 750. The window origin is fixed at 0,0.
		/// </summary>
		public bool LaunchViewer(int windowWidth, int windowHeight, bool isPopup)
		{
			int x = 0;
			int y = 0;
			Point currentDpiScale = ViewerSdk.GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);

			int wWidth = (int)Math.Round(windowWidth * currentDpiScale.X);
			int wHeight = (int)Math.Round(windowHeight * currentDpiScale.Y);
			// The scale factor is sent before launch, and the cached bookmarks are pushed so the
			// engine holds them when it starts.
			DPIScaleFactor(currentDpiScale.X, currentDpiScale.Y);
			SendBookmarkList();

			// Unlike InitializeEngine, here a native result of 0 means failure and any other value
			// means success.
			int ret = ViewerLaunch(x, y, wWidth, wHeight, isPopup);
			if (ret == 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Repeats the DPI and bookmark push from LaunchViewer without sending a window size, then
		/// asks native to relaunch with option.
		/// </summary>
		public void ReLaunchViewer(bool option)
		{
			Point currentDpiScale = ViewerSdk.GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);
			DPIScaleFactor(currentDpiScale.X, currentDpiScale.Y);
			SendBookmarkList();
			ViewerReLaunch(option);
		}

		public void UnLaunchViewer()
		{
			ViewerUnLaunch();
		}
		#endregion

		/**
		 * Native側から、MouseWheelActionが実装されているかを取得するための関数
		 */
		public int HasMouseScroll()
		{
			// Native calls this to learn whether MouseWheelAction is supported; ViewerSdk's flag
			// becomes 1 or 0.
			if (ViewerSdk.HasMouseScrollBridge)
			{
				return 1;
			}
			return 0;
		}

		#region お好みページ領域表示状態の問合せ
		public int GetAnnotationListTabVisible()
		{
			// Returns 0 when no callback is assigned or when the callback reports the tab as
			// hidden, and 1 otherwise.
			if (!existDelegate(ViewerSdk.AnnotationListTabIsVisibleCallback, "AnnotationListTabIsVisible"))
			{
				return 0;
			}
			if (!ViewerSdk.AnnotationListTabIsVisibleCallback())
			{
				return 0;
			}
			return 1;
		}
		#endregion

		#region ビューワエンジンへトレースズーム状態を設定
		/// <summary>
		/// These trace-zoom wrappers turn their booleans into the 1/0 ints the native functions
		/// expect.
		/// </summary>
		public void SetTraceZoomMode(bool isTraceZoomMode)
		{
			ViewerTraceZoomMode(isTraceZoomMode ? 1 : 0);
		}

		public void GoToTraceZoomAnchor(bool isForward)
		{
			ViewerGoToTraceZoomAnchor(isForward ? 1 : 0);
		}

		public void SetAutoPlayTraceZoomAnchor(bool isAutoPlay)
		{
			ViewerAutoPlayTraceZoomAnchor(isAutoPlay ? 1 : 0);
		}

		public void SetAutoPlayInterval(int interval)
		{
			ViewerAutoPlayInterval(interval);
		}
		#endregion

		public void OnWindowActivated(bool isActive)
		{
			WindowActivated(isActive ? 1 : 0);
		}

		public void OnWindowStateChanged(int windowState)
		{
			WindowStateChanged(windowState);
		}

		#region ビューアに渡すタッチ情報
		public void NotifyTapToMouseDown(int position_x, int position_y)
		{
			TapToMouseDown(position_x, position_y);
		}
		#endregion

		#region ピンチズーム終了ビューアに渡すタッチ情報
		public void NotifyPinchEndToMouseUp(int position_x, int position_y)
		{
			PinchEndToMouseUp(position_x, position_y);
		}
		#endregion

		public void ApplyGraffitiForceDisable(bool forceDisable)
		{
			SetGraffitiForceDisable(forceDisable);
		}

		public void SetLastViewPortInfo()
		{
			ViewerSetLastViewPortInfo();
		}

		public void SetEnergySave(bool isEnergySave)
		{
			IsEnergySave(isEnergySave);
		}

		/// <summary>
		/// Converts the new size to pixels the same way as LaunchViewer. Example: 1024 x 768 at
		/// scale 1.5 gives 1536 x 1152.
		/// </summary>
		public void NotifyWindowSizeChanged(int width, int height, bool isPopup)
		{
			Point currentDpiScale = ViewerSdk.GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);
			int wWidth = (int)Math.Round(width * currentDpiScale.X);
			int wHeight = (int)Math.Round(height * currentDpiScale.Y);
			// Before native learns of the resize, the cached bookmark list gets the current last
			// page and the GUI is told to stop trace-zoom auto play.
			ReplaceLastPageBookmark();
			OnStopAutoPlay();
			WindowSizeChanged(wWidth, wHeight);
		}

		public void ClearLastError()
		{
			ViewerSdk.ClearLastError();
		}

		/// <summary>
		/// Registered as the native error-code setter; it only forwards the code and notify flag to
		/// ViewerSdk.
		/// </summary>
		public void SetViewerState(int errorCode, bool notify)
		{
			ViewerSdk.ReportErrorCode(errorCode, notify);
		}

		/// <summary>
		/// ビューワエンジンから整形変更中状態を取得
		/// </summary>
		public void OnReflowingChanged(bool isReflowing)
		{
			// On the first reflow notification the window's screen position is sent to native;
			// later notifications skip this.
			if (!windowPosReported)
			{
				windowPosReported = true;
				int windowPosX = 0;
				int windowPosY = 0;
				ViewerSdk.GetWindowPosScreen(ref windowPosX, ref windowPosY);
				WindowPosChanged(windowPosX, windowPosY);
			}
			if (existDelegate(ViewerSdk.ReflowingCallback, "SetReflowing"))
			{
				ViewerSdk.ReflowingCallback(isReflowing);
			}
		}

		/// <summary>
		/// This and the similar handlers below pass native notifications straight to the matching
		/// ViewerSdk delegate. The string argument is only the trace label used when the delegate
		/// is null.
		/// </summary>
		public void OnLoadingChanged(bool isLoading)
		{
			if (!existDelegate(ViewerSdk.LoadingCallback, EmbeddedResourceDecoder.LoadString(1296868549)))
			{
				return;
			}
			ViewerSdk.LoadingCallback(isLoading);
		}

		/// <summary>
		/// Maps native menu codes 0 to 8 onto ContextMenuType. Any other code falls back to None,
		/// the same as code 3.
		/// </summary>
		public void OnContextMenuTypeChanged(int menuType)
		{
			ContextMenuType contextMenuType;
			switch (menuType)
			{
				case 0:
					contextMenuType = ContextMenuType.HBPageRectsTypeMenu;
					break;
				case 1:
					contextMenuType = ContextMenuType.HBPageRectsTypeSelection;
					break;
				case 2:
					contextMenuType = ContextMenuType.HBPageRectsTypeAnnotation;
					break;
				case 3:
					contextMenuType = ContextMenuType.HBPageRectsTypeNone;
					break;
				case 4:
					contextMenuType = ContextMenuType.HBPageRectsTypeCreateGriffti;
					break;
				case 5:
					contextMenuType = ContextMenuType.HBPageRectsTypeUpdateGriffti;
					break;
				case 6:
					contextMenuType = ContextMenuType.HBPageRectsTypeSyncingGriffti;
					break;
				case 7:
					contextMenuType = ContextMenuType.HBPageRectsTypeSyncStartGriffti;
					break;
				case 8:
					contextMenuType = ContextMenuType.HBPageRectsTypeSyncEndGriffti;
					break;
				default:
					contextMenuType = ContextMenuType.HBPageRectsTypeNone;
					break;
			}
			if (!existDelegate(ViewerSdk.ContextMenuTypeCallback, EmbeddedResourceDecoder.LoadString(1296868647)))
			{
				return;
			}
			ViewerSdk.ContextMenuTypeCallback(contextMenuType);
		}

		public void OnComicBookChanged(bool isComic)
		{
			if (!existDelegate(ViewerSdk.IsComicCallback, EmbeddedResourceDecoder.LoadString(1296868617)))
			{
				return;
			}
			ViewerSdk.IsComicCallback(isComic);
		}

		public void OnCanSearchChanged(bool canSearch)
		{
			if (!existDelegate(ViewerSdk.CanSearchCallback, EmbeddedResourceDecoder.LoadString(1296868715)))
			{
				return;
			}
			ViewerSdk.CanSearchCallback(canSearch);
		}

		public void OnCanChangePageTransitionChanged(bool canChange)
		{
			if (!existDelegate(ViewerSdk.CanChangePageTransitionCallback, EmbeddedResourceDecoder.LoadString(1296868791)))
			{
				return;
			}
			ViewerSdk.CanChangePageTransitionCallback(canChange);
		}

		public void OnUseDefaultTextDirectionChanged(bool useDefault)
		{
			Debugger.Break();
		}

		public void OnTextDirectionForceHorizontalChanged(bool forceHorizontal)
		{
			if (!existDelegate(ViewerSdk.TextDirectionForceHorizontalCallback, EmbeddedResourceDecoder.LoadString(1296868737)))
			{
				return;
			}
			ViewerSdk.TextDirectionForceHorizontalCallback(forceHorizontal);
		}

		public void OnCanChangePageEffectChanged(bool canChange)
		{
			if (!existDelegate(ViewerSdk.CanChangePageEffectCallback, EmbeddedResourceDecoder.LoadString(1296868824)))
			{
				return;
			}
			ViewerSdk.CanChangePageEffectCallback(canChange);
		}

		/// <summary>
		/// 現在表示頁番号をビューワエンジンから取得
		/// </summary>
		public void OnCurrentPageIndexChanged(int index)
		{
			// The stored index and title text are updated only when CurrentPageIndexCallback is
			// assigned, because the early return comes first.
			if (!existDelegate(ViewerSdk.CurrentPageIndexCallback, "PageIndex"))
			{
				return;
			}
			ViewerSdk.CurrentPageIndexCallback(index);
			currentPageIndex = index;
			UpdateDisplayText();
		}

		public void OnPageScaleChanged(float scale)
		{
			// The scale is stored on ViewerSdk before the delegate check, so it is kept even when
			// no callback is assigned.
			ViewerSdk.PageScale = scale;
			if (!existDelegate(ViewerSdk.PageScaleCallback, "PageScale"))
			{
				return;
			}
			ViewerSdk.PageScaleCallback(scale);
		}

		/// <summary>
		/// 最大ページ数をビューワエンジンから取得
		/// </summary>
		public void OnMaxPageChanged(int index)
		{
			// As with the page index, maxPage and the title change only when MaxPageCallback is
			// assigned.
			if (!existDelegate(ViewerSdk.MaxPageCallback, "MaxPageIndex"))
			{
				return;
			}
			ViewerSdk.MaxPageCallback(index);
			maxPage = index;
			UpdateDisplayText();
		}

		#region GUIへのトレースズーム状態設定
		public void OnTraceZoomModeChanged(bool isTraceZoomMode)
		{
			if (!existDelegate(ViewerSdk.TraceZoomModeCallback, "IsTraceZoomMode"))
			{
				return;
			}
			ViewerSdk.TraceZoomModeCallback(isTraceZoomMode);
		}

		public void OnHasTraceZoomChanged(bool isHasTraceZoom)
		{
			if (!existDelegate(ViewerSdk.HasTraceZoomCallback, "HasTraceZoom"))
			{
				return;
			}
			ViewerSdk.HasTraceZoomCallback(isHasTraceZoom);
		}
		#endregion

		/// <summary>
		/// Besides callbacks from native, copyComSett calls this and the next two handlers to push
		/// loaded settings to the GUI.
		/// </summary>
		public void OnPageEffectChanged(PageEffect pageEffect)
		{
			if (!existDelegate(ViewerSdk.UsePageShadowCallback, EmbeddedResourceDecoder.LoadString(1296869102)))
			{
				return;
			}
			ViewerSdk.UsePageShadowCallback(pageEffect);
		}

		public void OnEnableNombreChanged(bool enableNombre)
		{
			if (!existDelegate(ViewerSdk.EnableNombreCallback, EmbeddedResourceDecoder.LoadString(1296869174)))
			{
				return;
			}
			ViewerSdk.EnableNombreCallback(enableNombre);
		}

		public void OnDrawGraffitiChanged(bool isDrawGraffiti)
		{
			if (!existDelegate(ViewerSdk.IsDrawGraffitiCallback, EmbeddedResourceDecoder.LoadString(1296869149)))
			{
				return;
			}
			ViewerSdk.IsDrawGraffitiCallback(isDrawGraffiti);
		}

		#region GUIへのフレーム準備状況通知 サーチ条件
		public void OnIsPdfChanged(bool isPdf)
		{
			if (!existDelegate(ViewerSdk.IsPdfCallback, "IsPdf"))
			{
				return;
			}
			ViewerSdk.IsPdfCallback(isPdf);
		}

		public void OnIsOmfChanged(bool isOmf)
		{
			// IsOmfCallback is invoked here without an existDelegate check.
			ViewerSdk.IsOmfCallback(isOmf);
			// For OMF content, when the engine cannot ignore OMF capability, the stored layout is
			// forced to Spread with Slide transition and native gets the same choice.
			if (isOmf && !ViewerSdk.CanIgnoreOMFCapabilityBridge)
			{
				if (GetSettingsStore() != null)
				{
					GetSettingsStore().GetCommonSetting().PageLayout = PageLayout.Spread;
					GetSettingsStore().GetCommonSetting().PageTransition = PageTransition.Slide;
				}
				else
				{
					// Without a settings store nothing is changed and native is not told.
					return;
				}
				// Fixed values sent for the OMF layout: layout type 0, page layout 0, transition 1
				// and effect 0.
				int layoutType = 0;
				int pageLayout = 0;
				int pageTransition = 1;
				int pageEffect = 0;
				ChangeOmfPageLayout(layoutType, pageLayout, pageTransition, pageEffect);
			}
		}

		public void OnIsImageChanged(bool isImage)
		{
			if (!existDelegate(ViewerSdk.IsImageCallback, "IsImage"))
			{
				return;
			}
			ViewerSdk.IsImageCallback(isImage);
		}
		#endregion

		/**
		 * ビューワエンジンからトレースズーム状態取得
		 */
		public void QueryTraceZoomMode()
		{
			// Native calls this as a query. The callback is invoked but nothing is returned to
			// native here.
			if (!existDelegate(ViewerSdk.IsTraceZoomModeCallback, "GetIsTraceZoomMode"))
			{
				return;
			}
			ViewerSdk.IsTraceZoomModeCallback();
		}

		public void OnMediaPlayUIClosed()
		{
			if (!existDelegate(ViewerSdk.CloseMediaPlayUiCallback, "CloseMediaPlayUI"))
			{
				return;
			}
			ViewerSdk.CloseMediaPlayUiCallback();
		}

		public void OnHistoryBack(long position)
		{
			if (!existDelegate(ViewerSdk.HistoryBackCallback, "HistoryBack"))
			{
				return;
			}
			ViewerSdk.HistoryBackCallback(position);
		}

		public void NotifyMediaPlayState(bool isPlaying, float value, bool option)
		{
			if (!existDelegate(ViewerSdk.IsMediaPlayingCallback, EmbeddedResourceDecoder.LoadString(1296867389)))
			{
				return;
			}
			ViewerSdk.IsMediaPlayingCallback(isPlaying, value, option);
		}

		public void NotifyMediaPlayPosition(float _right, float _remain)
		{
			if (!existDelegate(ViewerSdk.MediaPlayPositionCallback, "SetMediaPlayPosition"))
			{
				return;
			}
			ViewerSdk.MediaPlayPositionCallback(_right, _remain);
		}

		public void OnMediaPlayPaused()
		{
			if (!existDelegate(ViewerSdk.MediaPlayPausedCallback, "SetMediaPlayPaused"))
			{
				return;
			}
			ViewerSdk.MediaPlayPausedCallback();
		}

		public void OnPageBrightChanged(PageBright pageBright)
		{
			if (!existDelegate(ViewerSdk.PageBrightCallback, EmbeddedResourceDecoder.LoadString(1296867509)))
			{
				return;
			}
			ViewerSdk.PageBrightCallback(pageBright);
		}

		public void OnPageDoubleClickChanged(bool pageDoubleClick)
		{
			if (!existDelegate(ViewerSdk.PageDoubleClickCallback, EmbeddedResourceDecoder.LoadString(1296867474)))
			{
				return;
			}
			ViewerSdk.PageDoubleClickCallback(pageDoubleClick);
		}

		public void OnMaskTransmissionChanged(bool maskTransmission)
		{
			if (!existDelegate(ViewerSdk.MaskTransmissionCallback, EmbeddedResourceDecoder.LoadString(1296867556)))
			{
				return;
			}
			ViewerSdk.MaskTransmissionCallback(maskTransmission);
		}

		public void OnPinchOperationChanged(bool pinchOperation)
		{
			if (!existDelegate(ViewerSdk.PinchOperationCallback, EmbeddedResourceDecoder.LoadString(1296867535)))
			{
				return;
			}
			ViewerSdk.PinchOperationCallback(pinchOperation);
		}

		public void OnEnergySaveChanged(bool isEnergySave)
		{
			if (!existDelegate(ViewerSdk.IsEnergySaveCallback, EmbeddedResourceDecoder.LoadString(1296867600)))
			{
				return;
			}
			ViewerSdk.IsEnergySaveCallback(isEnergySave);
		}

		/// <summary>
		/// The source path pointer is read as a string with PtrToStringAuto, which reads UTF-16 on
		/// Windows. The second pointer is passed through unchanged for the callback to fill.
		/// </summary>
		private void RequestFormatOfIbe(IntPtr pdf_file_path, IntPtr decrypted_file_path)
		{
			if (!existDelegate(ViewerSdk.RequestFormatOfIbeCallback, "FormatOfIbe"))
			{
				return;
			}
			ViewerSdk.RequestFormatOfIbeCallback(Marshal.PtrToStringAuto(pdf_file_path), decrypted_file_path);
		}

		/// <summary>
		/// Only the first two pointers are converted to strings; the rest are handed to the
		/// callback as raw pointers for it to read or write.
		/// </summary>
		private void RequestIbeInfo(IntPtr designCmd, IntPtr headspace, IntPtr bodyspace, IntPtr tailspace, IntPtr errorcode, IntPtr result)
		{
			if (!existDelegate(ViewerSdk.RequestIbeInfoCallback, "IbeInfo"))
			{
				return;
			}
			ViewerSdk.RequestIbeInfoCallback(Marshal.PtrToStringAuto(designCmd), Marshal.PtrToStringAuto(headspace), bodyspace, tailspace, errorcode, result);
		}

		private bool RequestFontoverrideFlag()
		{
			return ViewerSdk.IsEpubFontOverridden();
		}

		/// <summary>
		/// available and datasize are native pointers passed through to ViewerSdk.LoadFontData
		/// together with the access code.
		/// </summary>
		private void RequestFontdata(int AccessCode, IntPtr available, IntPtr datasize)
		{
			ViewerSdk.LoadFontData(AccessCode, available, datasize);
		}

		public void OnSearchHit(int isHit)
		{
			if (!existDelegate(ViewerSdk.IsSearchHitCallback, "IsSearchHit"))
			{
				return;
			}
			ViewerSdk.IsSearchHitCallback(isHit);
		}

		#region GUIへのトレースズーム中止
		public void OnStopAutoPlay()
		{
			if (!existDelegate(ViewerSdk.StopAutoPlayTraceZoomCallback, "StopAutoPlayTraceZoom"))
			{
				return;
			}
			ViewerSdk.StopAutoPlayTraceZoomCallback();
		}
		#endregion

		#region マウスカーソル表示/非表示
		public void OnCursorHideChanged(bool isHide)
		{
			if (!existDelegate(ViewerSdk.CursorHideCallback, "SetCursorHide"))
			{
				return;
			}
			ViewerSdk.CursorHideCallback(isHide);
		}
		#endregion

		public void SetPinchManipulator(bool isPinch)
		{
			PinchManipulator(isPinch ? 1 : 0);
		}

		public int QueryBookFormat()
		{
			return GetBookFormat();
		}

		#region ビューワエンジンに最上面ウィンドウ座標/カーソル座標の取得を要求
		public void ReportWindowPosAndCursor()
		{
			//ネイティブからネイティブをDLLImportでコールすると、
			//コール依存関係のためか、起動時にネイティブからコールできない問題があるため、
			//C#側で取得し、ネイティブに設定するように変更する。
			System.Drawing.Point p = System.Windows.Forms.Cursor.Position;
			// The cursor position comes from WinForms in screen coordinates and is sent before the
			// window position and active state.
			int cursorPosX = p.X;
			int cursorPosY = p.Y;
			CursorPosChanged(cursorPosX, cursorPosY);

			int windowPosX = 0;
			int windowPosY = 0;
			// The window position is taken in screen coordinates through ViewerSdk, as in
			// OnReflowingChanged.
			ViewerSdk.GetWindowPosScreen(ref windowPosX, ref windowPosY);
			WindowPosChanged(windowPosX, windowPosY);

			WindowActivated(ViewerSdk.IsActive ? 1 : 0);
		}
		#endregion

		#region 表示中ウィンドウであることを設定
		public void OnWindowActiveChanged(bool isActive)
		{
			if (!existDelegate(ViewerSdk.IsWindowActiveCallback, "IsWindowActive"))
			{
				return;
			}
			ViewerSdk.IsWindowActiveCallback(isActive);
		}
		#endregion

		#region ビューワエンジンから順送り完了通知
		public void RaisePageViewForwardOver()
		{
			if (!existDelegate(ViewerSdk.PageViewForwardOverCallback, "OnPageViewRewindOver"))
			{
				return;
			}
			ViewerSdk.PageViewForwardOverCallback();
		}
		#endregion

		#region ビューワエンジンから逆送り完了通知
		public void RaisePageViewRewindOver()
		{
			if (!existDelegate(ViewerSdk.PageViewRewindOverCallback, "OnPageViewRewindOver"))
			{
				return;
			}
			ViewerSdk.PageViewRewindOverCallback();
		}
		#endregion

		public void OnFontChanged(string font)
		{
			if (!existDelegate(ViewerSdk.ViewerFontCallback, EmbeddedResourceDecoder.LoadString(1296868005)))
			{
				return;
			}
			ViewerSdk.ViewerFontCallback(font);
		}

		#region ビューワエンジンからページロード完了通知
		public void OnPageImageReady(IntPtr resImage, int imageIndex, int width, int height, int delaytime, int gentime)
		{
			if (!existDelegate(ViewerSdk.PageRenderCompleteCallback, "OnPageImage"))
			{
				return;
			}
			// Bgr32 gives 4 bytes per pixel, so the stride is width x 4. Example: width 100 and
			// height 50 give a stride of 400 and 20000 bytes copied. The native buffer is assumed
			// to hold rows with no padding.
			PixelFormat pixelFormat = PixelFormats.Bgr32;
			int pixelSize = (width * pixelFormat.BitsPerPixel + 7) / 8;
			int imageBytes = pixelSize * height;
			byte[] imageData = new byte[imageBytes];
			// The pixels are copied into a managed array, so the resulting BitmapSource does not
			// refer to native memory after this handler returns.
			Marshal.Copy(resImage, imageData, 0, imageBytes);
			BitmapSource bitmapSource = BitmapSource.Create(width, height, 96.0, 96.0, pixelFormat, null, imageData, pixelSize);
			ViewerSdk.PageRenderCompleteCallback(bitmapSource, imageIndex, width, height, delaytime, gentime);
		}

		/// <summary>
		/// Builds the bitmap the same way as OnPageImageReady. The page path pointer is passed on
		/// unread.
		/// </summary>
		public void RaisePopupPageRendered(IntPtr resImage, int width, int height, bool _pageChanged, int _delaytime, IntPtr _pagepath)
		{
			if (!existDelegate(ViewerSdk.OnPageRendrerCompletePopup, "OnPageRendrerCompletePopup"))
			{
				return;
			}
			PixelFormat pixelFormat = PixelFormats.Bgr32;
			int pixelSize = (width * pixelFormat.BitsPerPixel + 7) / 8;
			int imageBytes = pixelSize * height;
			byte[] imageData = new byte[imageBytes];
			Marshal.Copy(resImage, imageData, 0, imageBytes);
			BitmapSource bitmapSource = BitmapSource.Create(width, height, 96.0, 96.0, pixelFormat, null, imageData, pixelSize);
			ViewerSdk.OnPageRendrerCompletePopup(bitmapSource, _pageChanged, _delaytime, _pagepath);
		}

		/// <summary>
		/// The guard checks PageRenderCompleteCallback, while the result goes to
		/// CoverThumbnailCompleteCallback.
		/// </summary>
		public void OnCoverImageReady(IntPtr resImage, int width, int height)
		{
			if (!existDelegate(ViewerSdk.PageRenderCompleteCallback, "OnPageImage"))
			{
				return;
			}
			// A zero width or height is reported as a null image of size 0,0 without reading the
			// native buffer.
			if (width == 0 || height == 0)
			{
				ViewerSdk.CoverThumbnailCompleteCallback(null, 0, 0);
				return;
			}
			PixelFormat pixelFormat = PixelFormats.Bgr32;
			int pixelSize = (width * pixelFormat.BitsPerPixel + 7) / 8;
			int imageBytes = pixelSize * height;
			byte[] imageData = new byte[imageBytes];
			Marshal.Copy(resImage, imageData, 0, imageBytes);
			BitmapSource bitmapSource = BitmapSource.Create(width, height, 96.0, 96.0, pixelFormat, null, imageData, pixelSize);
			ViewerSdk.CoverThumbnailCompleteCallback(bitmapSource, width, height);
		}
		#endregion

		#region GUIへの上向き/下向き矢印 お好みページ領域表示通知
		public void OnCocosUseAngleChanged(bool isActive)
		{
			if (!existDelegate(ViewerSdk.IsCocosUseAngleCallback, "SetIsCocosUseAngle"))
			{
				return;
			}
			ViewerSdk.IsCocosUseAngleCallback(isActive);
		}
		#endregion

		/// <summary>
		/// ビューワエンジンから目次項目を取得
		/// </summary>
		public void OnBookIndexListLoaded(IntPtr resBookIndex, int dataSize)
		{
			// Reads dataSize consecutive NativeRecord structs, each Marshal.SizeOf bytes after the
			// previous one. A dataSize of 0 forwards an empty list.
			List<NativeRecord> ctBookIndexes = new List<NativeRecord>();
			List<BookIndex> bookIndexList;
			for (int i = 0; i < dataSize; i++)
			{
				IntPtr intPtr = new IntPtr(resBookIndex.ToInt32() + Marshal.SizeOf(typeof(NativeRecord)) * i);
				ctBookIndexes.Add((NativeRecord)Marshal.PtrToStructure(intPtr, typeof(NativeRecord)));
			}

			bookIndexList = new List<BookIndex>();
			foreach (NativeRecord ctBookIndex in ctBookIndexes)
			{
				BookIndex bookIndex = new BookIndex();
				bookIndex.SetCharacterIndex(ctBookIndex.Identifier);
				bookIndex.SetTitle(ctBookIndex.Path);
				// Native page indexes are 0-based, and the managed BookIndex stores them plus one.
				bookIndex.SetPageIndex(ctBookIndex.PathFlags + 1);
				bookIndex.SetPageLabel(ctBookIndex.Description);
				bookIndex.SetParentIndex(ctBookIndex.DescriptionFlags);
				bookIndexList.Add(bookIndex);
			}
			// The list is built before the delegate check, so the native data is read even when no
			// callback consumes it.
			if (!existDelegate(ViewerSdk.BookIndexListCallback, "BookIndexList"))
			{
				return;
			}
			ViewerSdk.BookIndexListCallback(bookIndexList);
		}

		#region ブックマーク
		/// <summary>
		/// ビューワエンジンからブックマークリストを取得
		/// </summary>
		public void OnBookmarkListLoaded(IntPtr resBookmark, int dataSize, int reserved)
		{
			// Bookmarks arrive as consecutive NativeExtendedRecord structs. Size holds the id,
			// CreationTime the character index, Attributes the type, FileName the title and Width
			// the 0-based page.
			List<NativeExtendedRecord> ctBookmarks = new List<NativeExtendedRecord>();
			List<Bookmark> bookmarks;
			for (int i = 0; i < dataSize; i++)
			{
				IntPtr intPtr = new IntPtr(resBookmark.ToInt32() + Marshal.SizeOf(typeof(NativeExtendedRecord)) * i);
				ctBookmarks.Add((NativeExtendedRecord)Marshal.PtrToStructure(intPtr, typeof(NativeExtendedRecord)));
			}

			bookmarks = new List<Bookmark>();
			foreach (NativeExtendedRecord ctBookmark in ctBookmarks)
			{
				bookmarks.Add(new Bookmark()
				{
					BookmarkId = ctBookmark.Size,
					CharacterIndex = ctBookmark.CreationTime,
					Type = ctBookmark.Attributes,
					Title = ctBookmark.FileName,
					PageIndex = ctBookmark.Width + 1
				});
			}
			// The cache is replaced before the delegate check, so the next SendBookmarkList
			// resends exactly what native reported.
			this.bookmarkArray = bookmarks;
			if (!existDelegate(ViewerSdk.BookmarkListCallback, "BookmarkList"))
			{
				return;
			}
			ViewerSdk.BookmarkListCallback(bookmarks);
		}

		public void RegisterBookmarkFromNative(IntPtr resBookmark, IntPtr resId)
		{
			// Native registers a single bookmark. Type is forced to 0 and the page becomes
			// 1-based, as in the list handler.
			NativeExtendedRecord ctBookmark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resBookmark.ToInt32()), typeof(NativeExtendedRecord));
			Bookmark bookmark = new Bookmark()
			{
				BookmarkId = ctBookmark.Size,
				CharacterIndex = ctBookmark.CreationTime,
				Type = 0,
				Title = ctBookmark.FileName,
				MarkType = ctBookmark.Stride,
				PageIndex = ctBookmark.Width + 1
			};
			// Needs the bookmark manager from LoadFileSettings. The bookmark is passed by ref, and
			// whatever BookmarkId it holds afterwards is written to resId as a 64-bit value for
			// native.
			GetBookmarkManager().Add(ref bookmark);
			Marshal.WriteInt64(resId, (long)bookmark.BookmarkId);
		}

		public void RemoveBookmarkFromNative(IntPtr resBookmark)
		{
			// Rebuilds the bookmark from the record, including start and end character indexes,
			// and removes it from the manager by value.
			NativeExtendedRecord ctBookmark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resBookmark.ToInt32()), typeof(NativeExtendedRecord));
			Bookmark bookmark = new Bookmark()
			{
				BookmarkId = ctBookmark.Size,
				CharacterIndex = ctBookmark.CreationTime,
				StartCharacterIndex = ctBookmark.CreationTime,
				EndCharacterIndex = ctBookmark.LastWriteTime,
				Type = 0,
				Title = ctBookmark.FileName,
				PageIndex = ctBookmark.Width + 1
			};
			GetBookmarkManager().Remove(bookmark);
		}

		public void OnGraffitiEdited(int graffitiEdited)
		{
			if (!existDelegate(ViewerSdk.NoticeGraffitiEditedCallback, "GraffitiEdited"))
			{
				return;
			}
			ViewerSdk.NoticeGraffitiEditedCallback(graffitiEdited);
		}

		public void OnGraffitiSaved(int graffitiSaved)
		{
			if (!existDelegate(ViewerSdk.NoticeGraffitiSavedCallback, "GraffitiSaved"))
			{
				return;
			}
			ViewerSdk.NoticeGraffitiSavedCallback(graffitiSaved);
		}

		public void OnAnnotationListLoaded(IntPtr resBookmark, int dataSize, IntPtr graffitiPointerBase)
		{
			// Annotation records are read from resBookmark. Their graffiti line data lies in a
			// separate buffer at graffitiPointerBase.
			List<Bookmark> bookmarks = new List<Bookmark>();

			// iwork is shared across all records. Each record's lines are read right after the
			// previous record's lines, so records must be decoded in order.
			int iwork = 0;
			for (int i = 0; i < dataSize; i++)
			{
				NativeExtendedRecord ctBookmark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resBookmark.ToInt32() + Marshal.SizeOf(typeof(NativeExtendedRecord)) * i), typeof(NativeExtendedRecord));
				// Type 2 marks these bookmarks as annotations, matching the Attributes value used
				// when annotations are sent to native.
				GraffitiAnnotation graffitiAnnotation = CtBookmarkConvertGraffitiAnnotation(ctBookmark, ref iwork, graffitiPointerBase);
				bookmarks.Add(new Bookmark()
				{
					AnnotationIndex = ctBookmark.Size,
					StartCharacterIndex = ctBookmark.CreationTime,
					EndCharacterIndex = ctBookmark.LastWriteTime,
					Type = 2,
					Title = ctBookmark.FileName,
					Comment = ctBookmark.AlternateName,
					Color = ctBookmark.Height,
					ColorType = ctBookmark.Depth,
					MarkType = ctBookmark.Stride,
					PageIndex = ctBookmark.Width + 1,
					GraffitiAnnotation = graffitiAnnotation
				});
			}

			// As with bookmarks, the annotation cache becomes exactly what native reported, before
			// the delegate check.
			this.graffitiArray = bookmarks;
			if (!existDelegate(ViewerSdk.AnnotationListCallback, "AnnotationList"))
			{
				return;
			}
			ViewerSdk.AnnotationListCallback(bookmarks);
		}

		private GraffitiAnnotation CtBookmarkConvertGraffitiAnnotation(NativeExtendedRecord ctBookmark, ref int iwork, IntPtr graffitiPointerBase)
		{
			// Decodes one record's graffiti fields. Summary holds the id, Offset the date, Ratio
			// the version, Count the line width, Format whether line data exists, and Index the
			// line count.
			var graffitiAnnotation = new GraffitiAnnotation();
			graffitiAnnotation.graffitiId = ctBookmark.Summary;
			graffitiAnnotation.lastDate = ctBookmark.Offset;
			graffitiAnnotation.jsonVersion = ctBookmark.Ratio;
			graffitiAnnotation.lineWidth = (GraffitiLineWidth)ctBookmark.Count;
			graffitiAnnotation.graffitiLineArray = new List<GraffitiLine>();

			// When Format is 0 no line data is read and iwork stays where it was.
			if (ctBookmark.Format != 0)
			{
				for (int lineIndex = 0; lineIndex < ctBookmark.Index; lineIndex++)
				{
					GraffitiLine graffitiLine = new GraffitiLine();
					graffitiLine.pointArray = new List<Point>();

					//line
					double[] lineTemp = new double[4];
					// Each line starts with four doubles: start x and y, then end x and y, taking
					// 32 bytes.
					Marshal.Copy(graffitiPointerBase + iwork, lineTemp, 0, 4);
					var startPoint = new Point();
					var endPoint = new Point();
					startPoint.X = lineTemp[0];
					startPoint.Y = lineTemp[1];
					endPoint.X = lineTemp[2];
					endPoint.Y = lineTemp[3];
					graffitiLine.startPoint = startPoint;
					graffitiLine.endPoint = endPoint;
					iwork += 32;

					//pointCount
					int[] valueTemp = new int[1];
					// A 4-byte point count follows the line header.
					Marshal.Copy(graffitiPointerBase + iwork, valueTemp, 0, 1);
					iwork += 0x04;

					//point
					for (int i = 0; i < valueTemp[0]; i++)
					{
						// Each point is two doubles, 16 bytes. Example: a line with 3 points takes
						// 32 + 4 + 48 = 84 bytes, and iwork advances by 84.
						double[] pointTemp = new double[2];
						Marshal.Copy(graffitiPointerBase + iwork, pointTemp, 0, 2);
						var point = new Point();
						point.X = pointTemp[0];
						point.Y = pointTemp[1];
						iwork += (0x8) * 2;
						graffitiLine.pointArray.Add(point);
					}
					graffitiAnnotation.graffitiLineArray.Add(graffitiLine);
				}
			}
			// SendAnnotationList writes the same layout, so a change to one side must be matched
			// on the other.
			return graffitiAnnotation;
		}

		public void OnAnnotationLoaded(IntPtr resBookmark, IntPtr graffitiPointerBase)
		{
			// A single annotation whose line data starts at the beginning of graffitiPointerBase,
			// so iwork starts at 0.
			NativeExtendedRecord ctBookmark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resBookmark.ToInt32()), typeof(NativeExtendedRecord));
			int iwork = 0;
			GraffitiAnnotation graffitiAnnotation = CtBookmarkConvertGraffitiAnnotation(ctBookmark, ref iwork, graffitiPointerBase);
			Bookmark bookmark = new Bookmark()
			{
				AnnotationIndex = ctBookmark.Size,
				StartCharacterIndex = ctBookmark.CreationTime,
				EndCharacterIndex = ctBookmark.LastWriteTime,
				Type = 2,
				Title = ctBookmark.FileName,
				Comment = ctBookmark.AlternateName,
				Color = ctBookmark.Height,
				ColorType = ctBookmark.Depth,
				MarkType = ctBookmark.Stride,
				PageIndex = ctBookmark.Width + 1,
				GraffitiAnnotation = graffitiAnnotation
			};
			if (!existDelegate(ViewerSdk.AnnotationCallback, "Bookmark(SetAnnotation)"))
			{
				return;
			}
			ViewerSdk.AnnotationCallback(bookmark);
		}

		public void UpdateAnnotationFromNative(IntPtr resBookmark, IntPtr resId, IntPtr graffitiPointerBase)
		{
			NativeExtendedRecord ctBookmark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resBookmark.ToInt32()), typeof(NativeExtendedRecord));
			int iwork = 0;
			GraffitiAnnotation graffitiAnnotation = CtBookmarkConvertGraffitiAnnotation(ctBookmark, ref iwork, graffitiPointerBase);
			var managedBookmark = new Bookmark()
			{
				AnnotationIndex = ctBookmark.Size,
				StartCharacterIndex = ctBookmark.CreationTime,
				EndCharacterIndex = ctBookmark.LastWriteTime,
				Type = 2,
				Title = ctBookmark.FileName,
				Comment = ctBookmark.AlternateName,
				Color = ctBookmark.Height,
				ColorType = ctBookmark.Depth,
				MarkType = ctBookmark.Stride,
				PageIndex = ctBookmark.Width + 1,
				GraffitiAnnotation = graffitiAnnotation
			};
			// Needs the annotation manager from LoadFileSettings. The bookmark is passed by ref,
			// and its AnnotationIndex afterwards is written to resId as 64-bit for native.
			GetAnnotationManager().Add(ref managedBookmark);
			Marshal.WriteInt64(resId, (long)managedBookmark.AnnotationIndex);
		}

		public void RemoveAnnotationsFromNative(IntPtr resBookmark, int dataSize)
		{
			List<Bookmark> bookmarks = new List<Bookmark>();
			// Graffiti line data is not decoded for removal; each annotation is matched by its
			// record fields and removed by value.
			for (int i = 0; i < dataSize; i++)
			{
				NativeExtendedRecord ctBookmark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resBookmark.ToInt32() + Marshal.SizeOf(typeof(NativeExtendedRecord)) * i), typeof(NativeExtendedRecord));
				bookmarks.Add(new Bookmark()
				{
					AnnotationIndex = ctBookmark.Size,
					StartCharacterIndex = ctBookmark.CreationTime,
					EndCharacterIndex = ctBookmark.LastWriteTime,
					Type = 2,
					Title = ctBookmark.FileName,
					Comment = ctBookmark.AlternateName,
					Color = ctBookmark.Height,
					ColorType = ctBookmark.Depth,
					MarkType = ctBookmark.Stride,
					PageIndex = ctBookmark.Width + 1
				});
			}
			foreach (Bookmark bookmark in bookmarks)
			{
				GetAnnotationManager().Remove(bookmark);
			}
		}
		#endregion

		/// <summary>
		/// ビューワエンジンから最終ページを取得
		/// </summary>
		public void UpdateLastPage(IntPtr resLastPage)
		{
			// The native last-page record becomes lastPage, which SaveReadingState and
			// ReplaceLastPageBookmark later use.
			NativeExtendedRecord mark = new NativeExtendedRecord();
			mark = (NativeExtendedRecord)Marshal.PtrToStructure(new IntPtr(resLastPage.ToInt32()), typeof(NativeExtendedRecord));

			Bookmark bookmark = new Bookmark()
			{
				CharacterIndex = mark.CreationTime,
				Type = mark.Attributes,
				Title = mark.FileName,
				PageIndex = mark.Width + 1
			};
			this.lastPage = bookmark;
			if (!existDelegate(ViewerSdk.UpdateLastPageCallback, "LastPage"))
			{
				return;
			}
			ViewerSdk.UpdateLastPageCallback(bookmark);
		}

		/// <summary>
		/// ビューワエンジンからページレイアウトを取得
		/// </summary>
		public void NotifyPageLayoutChanged(int flowDirection, bool isComic, int layout, int transition, double zoomRate, int spaceLevel)
		{
			PageLayout pLayout;
			// Maps the native layout type to the GUI layout. Single and double variants of each
			// scroll direction collapse to one scroll layout, and unknown values fall back to
			// Spread.
			switch ((HBPageLayoutType)layout)
			{
				case HBPageLayoutType.Double:
					pLayout = PageLayout.Spread;
					break;
				case HBPageLayoutType.Single:
					pLayout = PageLayout.Single;
					break;
				case HBPageLayoutType.DoublePageHorizontalScroll:
				case HBPageLayoutType.SinglePageHorizontalScroll:
					pLayout = PageLayout.HScroll;
					break;
				case HBPageLayoutType.DoublePageVerticalScroll:
				case HBPageLayoutType.SinglePageVerticalScroll:
					pLayout = PageLayout.VScroll;
					break;
				default:
					pLayout = PageLayout.Spread;
					break;
			}

			// Each check only writes a trace line when its delegate is null; the result is not
			// used.
			this.existDelegate(ViewerSdk.ReflowingListCallback, "CleaningReleatedMemory");
			this.existDelegate(ViewerSdk.TextDirectionCallback, "FlowDirection");
			this.existDelegate(ViewerSdk.PageTransitionCallback, "PageTransition");
			this.existDelegate(ViewerSdk.FontScaleCallback, "ZoomRate");
			this.existDelegate(ViewerSdk.LineSpacingCallback, "SpaceLevel");

			// PageLayoutCallback is called without a check. The layout and transition are also
			// stored on ViewerSdk.
			ViewerSdk.ReflowingListCallback();
			ViewerSdk.TextDirectionCallback((GarbeLia.Core.Ebook.Engine.FlowDirection)flowDirection, isComic);
			ViewerSdk.PageLayoutCallback(pLayout);
			ViewerSdk.PageLayout = pLayout;
			ViewerSdk.PageTransitionCallback((PageTransition)transition);
			ViewerSdk.PageTransition = (PageTransition)transition;
			// The zoom rate is rounded to one decimal with default midpoint-to-even rounding.
			// Example: 1.25 becomes 1.2.
			ViewerSdk.FontScaleCallback(Math.Round(zoomRate, 1));
			ViewerSdk.LineSpacingCallback((SpacingLevel)spaceLevel);
		}

		#region GUIへのフレーム準備状況通知
		public void OnShowPageInfoChanged(bool isMaxUpdatePage)
		{
			// The flag is stored before the delegate check; the title is refreshed only when the
			// callback exists.
			this.showPageInfo = isMaxUpdatePage;

			if (!existDelegate(ViewerSdk.IsMaxUpdatePageCallback, "IsMaxUpdatePage"))
			{
				return;
			}
			ViewerSdk.IsMaxUpdatePageCallback(isMaxUpdatePage);
			UpdateDisplayText();
		}
		#endregion

		/// <summary>
		/// ビューワエンジンからタイトル情報を取得
		/// </summary>
		public void OnTitleChanged(IntPtr resTitle)
		{
			// A non-blank engine title takes precedence over the book and file names in
			// UpdateDisplayText.
			this.engineTitle = Marshal.PtrToStringAuto(resTitle);
			UpdateDisplayText();
		}

		/// <summary>
		/// ビューワエンジンから物理ページ番号のリストを取得
		/// </summary>
		/// <param name="resPagelabel">物理ページ番号リスト</param>
		/// <param name="dataSize">物理ページ番号数</param>
		public void OnPageLabelsLoaded(IntPtr resPagelabel, int dataSize)
		{
			// The label list is rebuilt from scratch on each notification. PageLabelsCallback is
			// called without an existDelegate check.
			this.pagelabels.Clear();
			for (int i = 0; i < dataSize; i++)
			{
				NativeStringHolder item = (NativeStringHolder)Marshal.PtrToStructure(new IntPtr(resPagelabel.ToInt32() + Marshal.SizeOf(typeof(NativeStringHolder)) * i), typeof(NativeStringHolder));
				pagelabels.Add(item.Value);
			}

			// The same list instance is passed each time, so the callback sees later refills.
			ViewerSdk.PageLabelsCallback(this.pagelabels);
		}

		public void UpdateDisplayText()
		{
			// Title precedence: engineTitle, then bookTitle, then fileName; blank or whitespace
			// values are skipped.
			string title = fileName;
			if (!string.IsNullOrWhiteSpace(bookTitle))
			{
				title = bookTitle;
			}
			if (!string.IsNullOrWhiteSpace(engineTitle))
			{
				title = engineTitle;
			}
			string displayText;
			// With page info on, the page number shown is 1-based. Example: currentPageIndex 4 and
			// maxPage 120 show 5 and 120.
			if (showPageInfo)
			{
				if (pagelabels != null && pagelabels.Count > 0)
				{
					// Requires currentPageIndex to be within the label list's range.
					displayText = string.Format(EmbeddedResourceDecoder.LoadString(1296870781), new object[] { pagelabels[currentPageIndex], currentPageIndex + 1, maxPage, title });
				}
				else
				{
					// Without labels the format takes three arguments: page number, page count and
					// title.
					displayText = string.Format(EmbeddedResourceDecoder.LoadString(1296870736), currentPageIndex + 1, maxPage, title);
				}
			}
			else
			{
				displayText = title;
			}
			if (!existDelegate(ViewerSdk.TitleCallback, EmbeddedResourceDecoder.LoadString(1296870733)))
			{
				return;
			}
			ViewerSdk.TitleCallback(displayText);
		}

		/// <summary>
		/// Pushes the id loaded by LoadFileSettings; it is 0 until a file has been loaded.
		/// </summary>
		public void SyncBookId()
		{
			SetBookId(this.bookId);
		}

		/// <summary>
		/// ビューワエンジンからウィンドウ情報を取得
		/// </summary>
		public void OnWindowSizeChecked(int width, int height)
		{
			// Forwards the size native reports, in whatever units native uses; no DPI conversion
			// is done here.
			if (!existDelegate(ViewerSdk.WindowSizeChangeCallback, "WindowSizeChange"))
			{
				return;
			}
			ViewerSdk.WindowSizeChangeCallback(width, height);
		}

		#region 設定変更をビューワエンジンに通知
		public void ApplyPageSettings(HBPageLayoutType layoutType, PageLayout layout, PageTransition transition, PageEffect? effect)
		{
			// Without a settings store the method returns before telling native.
			if (GetSettingsStore() != null)
			{
				GetSettingsStore().GetCommonSetting().PageLayout = layout;
				GetSettingsStore().GetCommonSetting().PageTransition = transition;
				if (effect.HasValue)
				{
					GetSettingsStore().GetCommonSetting().PageEffect = effect.Value;
				}
			}
			else
			{
				return;
			}
			int pageLayout = (int)layout;
			int pageTransition = (int)transition;
			// When no effect is given, -1 is passed to native and the stored effect is left
			// unchanged.
			int pageEffect = effect.HasValue ? (int)effect.Value : -1;
			ChangePageLayout((int)layoutType, pageLayout, pageTransition, pageEffect);
		}

		public void SetPageEffect(PageEffect pageEffect)
		{
			SettingChangePageEffect((int)pageEffect);
		}

		public void SetPageBright(PageBright pageBright)
		{
			SettingChangePageBright((int)pageBright);
		}

		public void SetEnableNombre(bool enableNombre)
		{
			SettingChangeEnableNombre(enableNombre ? 1 : 0);
		}

		public void SetPageDoubleClick(bool pageDoubleClick)
		{
			SettingChangePageDoubleClick(pageDoubleClick ? 1 : 0);
		}

		public void SetMaskTransmission(bool maskTransmission)
		{
			SettingChangeMaskTransmission(maskTransmission ? 1 : 0);
		}

		public void SetSettingId(string settingId)
		{
			SettingChangeSettingId(settingId);
		}

		public void SetBookIdValue(string bookId)
		{
			SettingChangeBookId(bookId);
		}

		public void SetFilePath(string filePath)
		{
			SettingChangeFilePath(filePath);
		}

		public void SetFont(string font)
		{
			SettingChangeFont(font);
		}

		public void SetFontScale(double fontScale)
		{
			SettingChangeFontScale(fontScale);
		}

		public void SetPageScaleValue(double pageScale)
		{
			SettingChangePageScale(pageScale);
		}

		public void SetPinchGesture(double pinch)
		{
			SetPinchGestureDetected(pinch);
		}

		public void SetTextDirection(short textDirection)
		{
			SettingChangeTextDirection((int)textDirection);
		}

		public void SetUseDefaultContentTextDirection(bool useDefault)
		{
			SettingChangeUseDefaultContentTextDirection(useDefault ? 1 : 0);
		}

		public void SetLineSpacing(SpacingLevel lineSpacing)
		{
			SettingChangeLineSpacing((int)lineSpacing);
		}

		/// <summary>
		/// Scales without rounding, unlike LaunchViewer. Example: 800 at scale 1.5 sends 1200.0.
		/// </summary>
		public void SetWindowWidth(double width)
		{
			Point currentDpiScale = ViewerSdk.GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);
			SettingChangeWindowWidth(width * currentDpiScale.X);
		}

		public void SetWindowHeight(double height)
		{
			Point currentDpiScale = ViewerSdk.GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);
			SettingChangeWindowHeight(height * currentDpiScale.Y);
		}

		public void SetIsDrawGraffiti(bool isDrawGraffiti)
		{
			SettingChangeIsDrawGraffiti(isDrawGraffiti);
		}
		#endregion

		public void ResetLastContentPath()
		{
			NativeResetLastContentPath();
		}

		public void ApplyFileSettings(string filePath)
		{
			// Order matters: LoadFileSettings creates the stores that copyComSett and
			// copyViewerSetting read, and both then push initial settings to native.
			this.LoadFileSettings(filePath);
			copyComSett();
			copyViewerSetting();
		}

		public void SaveReadingState()
		{
			if (GetSettingsStore() != null)
			{
				// Engine settings are written back and saved before the bookmarks are handled.
				getCmdSetting();
			}
			if (GetBookmarkManager() != null)
			{
				// The last page is handled only while a bookmark manager exists and a last page is
				// known.
				Bookmark currentLastPage = this.lastPage;
				if (_lastPage != null)
				{
					PageLayout layout = PageLayout.Spread;
					double windowWidth = 0d;
					double windowHeight = 0d;
					bool isLastScrollPage, isLastPortraitPage, isLastSpreadPage;
					if (GetSettingsStore() != null)
					{
						CommonSetting commonSetting = GetSettingsStore().GetCommonSetting();
						ViewerSetting viewerSetting = GetSettingsStore().GetViewerSetting();
						layout = commonSetting.PageLayout;
						windowWidth = viewerSetting.WindowWidth;
						windowHeight = viewerSetting.WindowHeight;
					}
					// The last page counts as the end in vertical scroll when its 1-based index
					// reaches maxPage. Example: maxPage 120 and PageIndex 120.
					isLastScrollPage = layout == PageLayout.VScroll && !(currentLastPage.PageIndex < maxPage);
					// A window taller than wide also counts as the end at PageIndex >= maxPage.
					isLastPortraitPage = windowHeight > windowWidth && !(currentLastPage.PageIndex < maxPage);
					// In non-scroll layouts with a window at least as wide as tall, the end is
					// reached one page earlier. Example: maxPage 120 and PageIndex 119. Without a
					// settings store the size is 0 x 0, which takes this landscape branch.
					isLastSpreadPage = layout != PageLayout.VScroll && windowWidth >= windowHeight && !(currentLastPage.PageIndex < maxPage - 1);
					// When the read-last-open-top option is on, page info is shown and the book is
					// at its end, the saved last page is replaced by a top-of-book bookmark.
					if (ViewerSdk._readLastOpenTop && showPageInfo && (isLastScrollPage | isLastPortraitPage | isLastSpreadPage))
					{
						// Type 1 marks a last-page bookmark, the type LoadFileSettings looks for;
						// PageIndex 0 points to the start.
						Bookmark topPage = new Bookmark()
						{
							AnnotationIndex = 0,
							BookmarkId = 0,
							CharacterIndex = 0L,
							Color = 0,
							ColorType = 0,
							Comment = null,
							EndCharacterIndex = 0L,
							GraffitiAnnotation = null,
							Type = 1,
							Title = EmbeddedResourceDecoder.LoadString(1296870898),
							MarkType = 0,
							PageIndex = 0
						};
						GetBookmarkManager().Remove(currentLastPage);
						GetBookmarkManager().Add(ref topPage);
					}
					else
					{
						// Otherwise the current last page is added, passed by ref.
						GetBookmarkManager().Add(ref currentLastPage);
					}
				}
				// The cached lists are cleared after saving, so a later SendBookmarkList or
				// SendAnnotationList has nothing to send until a file is loaded again.
				GetBookmarkManager().Save();
				bookmarkArray.Clear();
			}
			if (GetAnnotationManager() != null)
			{
				GetAnnotationManager().Save();
				graffitiArray.Clear();
			}
		}

		/// <summary>
		/// These three properties are plain accessors over the underscore fields; the code uses
		/// both forms interchangeably.
		/// </summary>
		private List<Bookmark> bookmarkArray
		{
			get { return _bookmarkArray; }
			set { _bookmarkArray = value; }
		}

		private List<Bookmark> graffitiArray
		{
			get { return _graffitiArray; }
			set { _graffitiArray = value; }
		}

		private Bookmark lastPage
		{
			get { return _lastPage; }
			set { _lastPage = value; }
		}

		/// <summary>
		/// キーボードCtrlキー押下通知(ブックマーク登録用)
		/// </summary>
		public void SetCtrlPressed(bool _ctrlPressed)
		{
			// Ctrl state goes to native as 1/0. The enum-based wrappers below pass the enum's
			// integer value.
			KeyboardCtrlPressed(_ctrlPressed ? 1 : 0);
		}

		public void SendKeyboardAction(KeyboardAction keyboardEventAction)
		{
			KeyboardEventAction((int)keyboardEventAction);
		}

		public void SetMouseWheelAction(bool isHandled)
		{
			MouseWheelAction(isHandled ? 1 : 0);
		}

		public void StartSearch(string searchWord, SearchAction searchAction)
		{
			SearchStart(searchWord, (int)searchAction);
		}

		public void ResetSearch()
		{
			SearchReset();
		}

		public void JumpToPage(int pageIndex)
		{
			PageJump(pageIndex);
		}

		public void GoBackInHistory(long position)
		{
			HistoryBack(position);
		}

		public void SetMediaPlayUiState(bool isplaying)
		{
			MediaPlay_UI_State(isplaying ? 1 : 0);
		}

		public void StartMediaPlay()
		{
			MediaPlay_Start();
		}

		public void PauseMediaPlay()
		{
			MediaPlay_Pause();
		}

		public void SetMediaPlayPosition(float _position)
		{
			MediaPlay_SetPos(_position);
		}

		public void SetMediaPlayRate(double _rate)
		{
			MediaPlay_SetRate(_rate);
		}

		#region ビューワUI状態変更通知
		public void SetContextMenuOpen(bool isOpen)
		{
			ContextMenuIsOpen(isOpen ? 1 : 0);
		}
		#endregion

		#region アノテーション登録
		/// <summary>
		/// ビューワエンジンにアノテーションを登録
		/// </summary>
		public void AddAnnotationRecord(int color, int colorType, int markType, string comment)
		{
			// Only style and comment are filled in. Indexes and page are zero, and Attributes 2
			// marks an annotation.
			NativeExtendedRecord bookmarkInfo = new NativeExtendedRecord();
			bookmarkInfo.Size = 0;
			bookmarkInfo.CreationTime = 0L;
			bookmarkInfo.LastWriteTime = 0L;
			bookmarkInfo.Attributes = 2;
			bookmarkInfo.FileName = String.Empty;
			bookmarkInfo.AlternateName = comment;
			bookmarkInfo.Width = 0;
			bookmarkInfo.Height = color;
			bookmarkInfo.Depth = colorType;
			bookmarkInfo.Stride = markType;

			// The unmanaged copy exists only for the duration of the native call and is freed
			// right after.
			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeExtendedRecord)));
			Marshal.StructureToPtr(bookmarkInfo, intPtr, false);
			AddAnnotation(intPtr);
			Marshal.FreeHGlobal(intPtr);
		}
		#endregion

		#region コメント変更
		/// <summary>
		/// ビューワエンジンのアノテーションを更新
		/// </summary>
		public void UpdateGraffitiAnnotation(Bookmark bookmark)
		{
			// The managed store is updated first, then native receives the record.
			GetAnnotationManager().Update(bookmark);
			NativeExtendedRecord bookmarkInfo = new NativeExtendedRecord();
			bookmarkInfo.Size = bookmark.AnnotationIndex;
			bookmarkInfo.CreationTime = bookmark.StartCharacterIndex;
			bookmarkInfo.LastWriteTime = bookmark.EndCharacterIndex;
			bookmarkInfo.Attributes = bookmark.Type;
			bookmarkInfo.FileName = bookmark.Title;
			bookmarkInfo.AlternateName = bookmark.Comment;
			bookmarkInfo.Width = bookmark.PageIndex;
			bookmarkInfo.Height = bookmark.Color;
			bookmarkInfo.Depth = bookmark.ColorType;
			bookmarkInfo.Stride = bookmark.MarkType;
			bool hasGraffitiData = bookmark.GraffitiAnnotation != null;
			// Format is 1 only when graffiti data exists and has at least one line. Only header
			// fields are sent here; line coordinates are not appended after the record.
			bookmarkInfo.Format = hasGraffitiData && bookmark.GraffitiAnnotation.graffitiLineArray.Count() > 0 ? 1 : 0;
			bookmarkInfo.Summary = hasGraffitiData ? bookmark.GraffitiAnnotation.graffitiId : string.Empty;
			bookmarkInfo.Offset = hasGraffitiData ? bookmark.GraffitiAnnotation.lastDate : 0L;
			bookmarkInfo.Count = hasGraffitiData ? (int)bookmark.GraffitiAnnotation.lineWidth : 0;
			bookmarkInfo.Ratio = hasGraffitiData ? bookmark.GraffitiAnnotation.jsonVersion : 0d;
			bookmarkInfo.Index = hasGraffitiData ? bookmark.GraffitiAnnotation.graffitiLineArray.Count() : 0;

			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeExtendedRecord)));
			Marshal.StructureToPtr(bookmarkInfo, intPtr, false);
			UpdateAnnotation(intPtr);
			Marshal.FreeHGlobal(intPtr);
		}
		#endregion

		#region Offスイッチ
		public void DeleteGraffiti()
		{
			GraffitiDelete();
		}
		#endregion

		#region 全消去スイッチ
		public void DeleteAllGraffiti()
		{
			GraffitiAllDelete();
		}
		#endregion

		public void SetGraffitiMode(bool isGraffiti, int themeColor)
		{
			GraffitiMode(isGraffiti, themeColor);
		}

		#region 引数無しのUndo
		public void UndoGraffiti()
		{
			GraffitiUndo();
		}
		#endregion

		public void ApplyGraffitiInfo(int lineWidth, int drawingMode)
		{
			SetGraffitiInfo(lineWidth, drawingMode);
		}

		#region アノテーション削除
		public void RemoveAnnotationRecord(Bookmark bookmark)
		{
			// Removes from the managed store first, then sends native a record without graffiti
			// fields.
			GetAnnotationManager().Remove(bookmark);
			NativeExtendedRecord ctBookmark = new NativeExtendedRecord();
			ctBookmark.Size = bookmark.AnnotationIndex;
			ctBookmark.CreationTime = bookmark.StartCharacterIndex;
			ctBookmark.LastWriteTime = bookmark.EndCharacterIndex;
			ctBookmark.Attributes = bookmark.Type;
			ctBookmark.FileName = bookmark.Title;
			ctBookmark.AlternateName = bookmark.Comment;
			ctBookmark.Width = bookmark.PageIndex;
			ctBookmark.Height = bookmark.Color;
			ctBookmark.Depth = bookmark.ColorType;
			ctBookmark.Stride = bookmark.MarkType;

			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeExtendedRecord)));
			Marshal.StructureToPtr(ctBookmark, intPtr, false);
			RemoveAnnotation(intPtr);
			Marshal.FreeHGlobal(intPtr);
		}
		#endregion

		public void AddBookmarkAt(int pageIndex)
		{
			AddBookmark(pageIndex);
		}

		public void RemoveBookmarkAt(int pageIndex)
		{
			RemoveBookmark(pageIndex);
		}

		public ViewerSettingsManager GetSettingsStore()
		{
			// Each getter returns whatever LoadFileSettings or a setter last stored, which is null
			// before any file is loaded.
			return settingsStore;
		}

		public void SetSettingsStore(ViewerSettingsManager store)
		{
			settingsStore = store;
		}

		public BookmarkStorageObserver GetBookmarkManager()
		{
			return bookmarkManager;
		}

		public void SetBookmarkManager(BookmarkStorageObserver manager)
		{
			bookmarkManager = manager;
		}

		public AnnotationStorageObserver GetAnnotationManager()
		{
			return annotationManager;
		}

		public void SetAnnotationManager(AnnotationStorageObserver manager)
		{
			annotationManager = manager;
		}

		public IBookInfoManager GetBookInfoManager()
		{
			return bookInfoManager;
		}

		public void SetBookInfoManager(IBookInfoManager manager)
		{
			bookInfoManager = manager;
		}

		private void LoadFileSettings(string filePath)
		{
			// The settings store is created and set before the try block, so copyComSett and
			// copyViewerSetting can use it afterwards.
			SetSettingsStore(new ViewerSettingsManager(filePath));
			GetSettingsStore().LoadDefaultSettings();
			SetBookmarkManager(new BookmarkStorageObserver(filePath));
			// The cache is a copy of the stored bookmarks. The first one of Type 1 becomes the
			// last page, and later ones of that type are ignored.
			this.bookmarkArray = new List<Bookmark>(GetBookmarkManager().GetAll());
			foreach (Bookmark bookmark in bookmarkArray)
			{
				if (bookmark.Type == 1)
				{
					_lastPage = bookmark;
					break;
				}
			}
			SetAnnotationManager(new AnnotationStorageObserver(filePath));
			// Stored annotations become the cache that SendAnnotationList later pushes to native.
			this.graffitiArray = new List<Bookmark>(GetAnnotationManager().GetAll());
			GetSettingsStore().GetViewerSetting().FilePath = filePath;
			try
			{
				string extension = Path.GetExtension(filePath);
				// For two specific extensions, compared case-insensitively, no file name is used
				// as a title fallback; otherwise the name with extension is used.
				if (!string.IsNullOrEmpty(extension)
					&& (string.Compare(extension, EmbeddedResourceDecoder.LoadString(1296870882), true) == 0
						|| string.Compare(extension, EmbeddedResourceDecoder.LoadString(1296870869), true) == 0))
				{
					fileName = string.Empty;
				}
				else
				{
					fileName = Path.GetFileName(filePath);
				}
				SetBookInfoManager(new BookInfoManager(filePath, null));
				bookId = GetBookInfoManager().GetBookId();
				bookTitle = GetBookInfoManager().GetTitle();
				// Per-file display state is reset, so the title shows only book or file name until
				// the engine reports its own title and page counts.
				engineTitle = string.Empty;
				maxPage = currentPageIndex = 0;
				UpdateDisplayText();
				// The same permission flag drives both the bookmark and the annotation callbacks.
				// Any exception in this block is caught and ignored.
				bool canSetBookmark = GetBookInfoManager().CanSetBookmark();
				this.existDelegate(ViewerSdk.CanSetBookmarkCallback, EmbeddedResourceDecoder.LoadString(1296870872));
				ViewerSdk.CanSetBookmarkCallback(canSetBookmark);
				this.existDelegate(ViewerSdk.CanSetAnnotationCallback, EmbeddedResourceDecoder.LoadString(1296870945));
				ViewerSdk.CanSetAnnotationCallback(canSetBookmark);
			}
			catch (Exception)
			{
			}
		}

		#region ビューワ側から設定へアクセスできるように値をコピー
		private void copyComSett()
		{
			// Copies common settings into ViewerSdk, packs eight of them as ints with booleans as
			// 1/0 for InitCommonSetting, then notifies the GUI of each.
			CommonSetting commonSetting = GetSettingsStore().GetCommonSetting();
			ViewerSdk.PageLayout = commonSetting.PageLayout;
			ViewerSdk.PageTransition = commonSetting.PageTransition;
			ViewerSdk.PageEffect = commonSetting.PageEffect;
			ViewerSdk.PageBright = commonSetting.PageBright;
			ViewerSdk.EnableNombre = commonSetting.EnableNombre;
			ViewerSdk.PageDoubleClick = commonSetting.PageDoubleClick;
			ViewerSdk.MaskTransmission = commonSetting.MaskTransmission;
			ViewerSdk.IsDrawGraffiti = commonSetting.IsDrawGraffiti;
			ViewerSdk._readLastOpenTop = commonSetting.ReadLastOpenTop;
			ViewerSdk.PinchOperationFlag = commonSetting.PinchOperation;
			NativeIntRecord initialCommonSetting = new NativeIntRecord()
			{
				Value1 = (int)ViewerSdk.PageLayout,
				Value2 = (int)ViewerSdk.PageTransition,
				Value3 = (int)ViewerSdk.PageEffect,
				Value4 = (int)ViewerSdk.PageBright,
				Value5 = ViewerSdk.EnableNombre ? 1 : 0,
				Value6 = ViewerSdk.PageDoubleClick ? 1 : 0,
				Value7 = ViewerSdk.MaskTransmission ? 1 : 0,
				Value8 = ViewerSdk.IsDrawGraffiti ? 1 : 0
			};
			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeIntRecord)));
			Marshal.StructureToPtr(initialCommonSetting, intPtr, false);
			InitCommonSetting(intPtr);
			Marshal.FreeHGlobal(intPtr);

			this.OnPageEffectChanged(commonSetting.PageEffect);
			this.OnEnableNombreChanged(commonSetting.EnableNombre);
			this.OnPageBrightChanged(commonSetting.PageBright);
			OnPageDoubleClickChanged(commonSetting.PageDoubleClick);
			OnMaskTransmissionChanged(commonSetting.MaskTransmission);
			this.OnDrawGraffitiChanged(commonSetting.IsDrawGraffiti);
			OnPinchOperationChanged(commonSetting.PinchOperation);
			OnEnergySaveChanged(commonSetting.IsEnergySave);
			// Graffiti colour and line width are only stored on ViewerSdk; native does not receive
			// them here.
			ViewerSdk.GraffitiColorType = commonSetting.GraffitiColorType;
			ViewerSdk.GraffitiLineWidth = commonSetting.GraffitiLineWidth;
		}

		private void copyViewerSetting()
		{
			// Copies viewer settings into ViewerSdk under the names used there, then sends them to
			// native as one NativeTextRecord.
			ViewerSetting viewerSetting = GetSettingsStore().GetViewerSetting();
			ViewerSdk.PrimaryFontId = viewerSetting.SettingId;
			ViewerSdk.SecondaryFontId = viewerSetting.BookId;
			ViewerSdk.TertiaryFontId = viewerSetting.FilePath;
			ViewerSdk.MainFontId = viewerSetting.Font;
			ViewerSdk.FontScale = viewerSetting.FontScale;
			ViewerSdk.PageScale = viewerSetting.PageScale;
			ViewerSdk.TextDirection = viewerSetting.TextDirection;
			ViewerSdk.IsReflowingEnabled = viewerSetting.UseDefaultContentTextDirection;
			// A stored spacing value that is not a defined SpacingLevel falls back to Medium.
			if (Enum.IsDefined(typeof(SpacingLevel), viewerSetting.LineSpacing))
			{
				ViewerSdk.LineSpacing = viewerSetting.LineSpacing;
			}
			else
			{
				ViewerSdk.LineSpacing = SpacingLevel.Medium;
			}

			Point site = ViewerSdk.GetDpiScaleFactor(System.Windows.Application.Current.MainWindow);
			// Stored window sizes are divided by the DPI scale for ViewerSdk. Example: stored 1500
			// at scale 1.5 gives 1000.
			ViewerSdk.WindowWidth = (int)Math.Round(viewerSetting.WindowWidth / site.X);
			ViewerSdk.WindowHeight = (int)Math.Round(viewerSetting.WindowHeight / site.Y);
			ViewerSdk.MaxWindowFlag = viewerSetting.MaxWindow;
			ViewerSdk.FullScreenWindowFlag = viewerSetting.FullScreenWindow;

			// Size2 and Size3 both come from IsReflowingEnabled.
			NativeTextRecord initialViewerSetting = new NativeTextRecord()
			{
				Text1 = ViewerSdk.PrimaryFontId,
				Text2 = ViewerSdk.SecondaryFontId,
				Text3 = ViewerSdk.TertiaryFontId,
				Text4 = fontList(),
				Number1 = ViewerSdk.FontScale,
				Number2 = ViewerSdk.PageScale,
				Size1 = ViewerSdk.TextDirection,
				Size2 = ViewerSdk.IsReflowingEnabled ? 1 : 0,
				Size3 = ViewerSdk.IsReflowingEnabled ? 1 : 0,
				Size4 = (int)ViewerSdk.LineSpacing,
				Number3 = ViewerSdk.WindowWidth,
				Number4 = ViewerSdk.WindowHeight,
				Count1 = ViewerSdk.MaxWindowFlag ? 1 : 0,
				Count2 = ViewerSdk.FullScreenWindowFlag ? 1 : 0
			};
			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeTextRecord)));
			Marshal.StructureToPtr(initialViewerSetting, intPtr, false);
			InitViewerSetting(intPtr);
			Marshal.FreeHGlobal(intPtr);

			OnFontChanged(ViewerSdk.MainFontId);
		}

		public void ApplyWindowInfo()
		{
			// SkipLoadWindowInfo is one-shot: it is cleared and this call does nothing, and the
			// next call applies the stored window info.
			if (ViewerSdk.SkipLoadWindowInfo)
			{
				ViewerSdk.SkipLoadWindowInfo = false;
				return;
			}

			// Resizes first, then applies full screen, then maximised state. The two existDelegate
			// calls only log; the callbacks are invoked regardless.
			ViewerSdk.ResizeMainWindow((int)ViewerSdk.WindowWidth, (int)ViewerSdk.WindowHeight);

			this.existDelegate(ViewerSdk.FullScreenCallback, "MaxWindow");
			ViewerSdk.FullScreenCallback(ViewerSdk.FullScreenWindowBridge);

			this.existDelegate(ViewerSdk.MaxWindowCallback, "FittingWindow");
			ViewerSdk.MaxWindowCallback(ViewerSdk.MaxWindowBridge, ViewerSdk.FullScreenWindowBridge);
		}
		#endregion

		#region ビューワエンジンの設定を設定エディタに書き戻す
		private void getCmdSetting()
		{
			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeTextRecord)));
			IntPtr intPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeIntRecord)));
			// On a nonzero result both buffers are freed and the stored settings stay untouched.
			if (GetAllSetting(intPtr, intPtr2) != 0)
			{
				if (intPtr != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(intPtr);
				}
				if (intPtr2 != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(intPtr2);
				}
				return;
			}
			NativeTextRecord viewerSettingBridge = default(NativeTextRecord);
			NativeIntRecord commonSettingBridge = default(NativeIntRecord);
			// Both structs are copied to managed memory before the buffers are freed.
			viewerSettingBridge = (NativeTextRecord)Marshal.PtrToStructure(intPtr, typeof(NativeTextRecord));
			commonSettingBridge = (NativeIntRecord)Marshal.PtrToStructure(intPtr2, typeof(NativeIntRecord));
			if (intPtr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(intPtr);
			}
			if (intPtr2 != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(intPtr2);
			}
			ViewerSetting viewerSetting = GetSettingsStore().GetViewerSetting();
			// Fonts, ids, window state, graffiti style, read-last-open-top, pinch and energy-save
			// values come from ViewerSdk; layout, scale, direction, spacing and window size come
			// from native.
			viewerSetting.SettingId = ViewerSdk.PrimaryFontId;
			viewerSetting.BookId = ViewerSdk.SecondaryFontId;
			viewerSetting.FilePath = ViewerSdk.TertiaryFontId;
			viewerSetting.Font = ViewerSdk.MainFontId;
			viewerSetting.MaxWindow = ViewerSdk.MaxWindowBridge;
			viewerSetting.FullScreenWindow = ViewerSdk.FullScreenWindowBridge;
			viewerSetting.FontScale = viewerSettingBridge.Number1;
			viewerSetting.PageScale = (float)viewerSettingBridge.Number2;
			viewerSetting.TextDirection = (short)viewerSettingBridge.Size1;
			viewerSetting.UseDefaultContentTextDirection = viewerSettingBridge.Size2 == 1;
			// An undefined spacing value from native falls back to Medium, as on load.
			if (Enum.IsDefined(typeof(SpacingLevel), viewerSettingBridge.Size4))
			{
				viewerSetting.LineSpacing = (SpacingLevel)viewerSettingBridge.Size4;
			}
			else
			{
				viewerSetting.LineSpacing = SpacingLevel.Medium;
			}
			// Window size is stored exactly as native reports it; copyViewerSetting divides by the
			// DPI scale when it loads the value again.
			viewerSetting.WindowWidth = viewerSettingBridge.Number3;
			viewerSetting.WindowHeight = viewerSettingBridge.Number4;
			CommonSetting commonSetting = GetSettingsStore().GetCommonSetting();
			commonSetting.PageLayout = (PageLayout)commonSettingBridge.Value1;
			commonSetting.PageTransition = (PageTransition)commonSettingBridge.Value2;
			commonSetting.PageEffect = (PageEffect)commonSettingBridge.Value3;
			commonSetting.PageBright = (PageBright)commonSettingBridge.Value4;
			commonSetting.EnableNombre = commonSettingBridge.Value5 == 1;
			commonSetting.PageDoubleClick = commonSettingBridge.Value6 == 1;
			commonSetting.MaskTransmission = commonSettingBridge.Value7 == 1;
			commonSetting.IsDrawGraffiti = ViewerSdk.IsDrawGraffitiBridge;
			commonSetting.GraffitiColorType = ViewerSdk.GraffitiColorType;
			commonSetting.GraffitiLineWidth = ViewerSdk.GraffitiLineWidth;
			commonSetting.ReadLastOpenTop = ViewerSdk.ReadLastOpenTop;
			commonSetting.PinchOperation = ViewerSdk.PinchOperationBridge;
			//  デバイス省エネ対応
			commonSetting.IsEnergySave = ViewerSdk.IsEnergySaveBridge;

			GetSettingsStore().SaveSettings();
		}
		#endregion

		private void LoadBookMarkList()
		{
			// Native pulls the bookmarks through this: the cache is pushed, native is asked for
			// its list, and the book id is synchronised.
			SendBookmarkList();
			GetBookmarkList();
			SyncBookId();
		}

		/// <summary>
		/// ビューワエンジンに現在のブックマークリストを設定
		/// </summary>
		private void SendBookmarkList()
		{
			// With an empty cache nothing is sent and the native list is not cleared. Otherwise
			// native is cleared first and then receives one record per bookmark.
			if (bookmarkArray.Count > 0)
			{
				ClearBookmarkAll();
				foreach (Bookmark bookmark in bookmarkArray)
				{
					NativeExtendedRecord bookmarkInfo = new NativeExtendedRecord();
					bookmarkInfo.Size = bookmark.BookmarkId;
					bookmarkInfo.CreationTime = bookmark.CharacterIndex;
					// Bookmarks carry one character index, so it fills both the start and end
					// fields.
					bookmarkInfo.LastWriteTime = bookmark.CharacterIndex;
					bookmarkInfo.Attributes = bookmark.Type;
					bookmarkInfo.FileName = bookmark.Title;
					bookmarkInfo.AlternateName = bookmark.Comment;
					bookmarkInfo.Width = bookmark.PageIndex;
					bookmarkInfo.Height = bookmark.Color;
					bookmarkInfo.Depth = bookmark.ColorType;
					bookmarkInfo.Stride = bookmark.MarkType;

					IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeExtendedRecord)));
					Marshal.StructureToPtr(bookmarkInfo, intPtr, false);
					SettingBookmarkList(intPtr);
					Marshal.FreeHGlobal(intPtr);
				}
			}
		}

		/// <summary>
		/// Sets the font collection type for MainFontId as a side effect; the returned value, which
		/// fills Text4 of the viewer setting record, is null.
		/// </summary>
		private string fontList()
		{
			FontListProvider.Factory.Get().SetFontCollectionType(ViewerSdk.MainFontId);
			return null;
		}

		private void LoadAnnotationList()
		{
			SendAnnotationList();
			GetAnnotationList();
		}

		private void SendAnnotationList()
		{
			// Each annotation goes to native in its own buffer: the record, followed by its line
			// data in the layout that CtBookmarkConvertGraffitiAnnotation reads.
			if (graffitiArray.Count > 0)
			{
				foreach (Bookmark annotation in graffitiArray)
				{
					GraffitiAnnotation graffiti = annotation.GraffitiAnnotation;
					bool hasGraffiti = graffiti != null && graffiti.graffitiLineArray.Count() != 0;
					NativeExtendedRecord annotationInfo = new NativeExtendedRecord()
					{
						Size = annotation.AnnotationIndex,
						CreationTime = annotation.StartCharacterIndex,
						LastWriteTime = annotation.EndCharacterIndex,
						Attributes = annotation.Type,
						FileName = annotation.Title,
						AlternateName = annotation.Comment,
						Width = annotation.PageIndex,
						Height = annotation.Color,
						Depth = annotation.ColorType,
						Stride = annotation.MarkType,
						Format = hasGraffiti ? 1 : 0,
						Summary = hasGraffiti ? graffiti.graffitiId : string.Empty,
						Offset = hasGraffiti ? graffiti.lastDate : 0L,
						Count = hasGraffiti ? (int)graffiti.lineWidth : 0,
						Ratio = hasGraffiti ? graffiti.jsonVersion : 0d,
						Index = hasGraffiti ? graffiti.graffitiLineArray.Count() : 0
					};

					// 線データ領域のサイズ
					int graffitiSize = 0;
					// Bytes per line are 32 for the endpoints, 4 for the count and 16 per point.
					// Example: lines with 3 and 5 points need 84 + 116 = 200 bytes.
					if (annotationInfo.Index != 0)
					{
						foreach (GraffitiLine graffitiLine in graffiti.graffitiLineArray)
						{
							graffitiSize += 32;
							graffitiSize += 4;
							graffitiSize += graffitiLine.pointArray.Count() * 8 * 2;
						}
					}

					IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeExtendedRecord)) + graffitiSize);
					Marshal.StructureToPtr(annotationInfo, intPtr, false);
					// Line data is written directly after the struct, so iwork starts at the
					// struct size.
					int iwork = Marshal.SizeOf(typeof(NativeExtendedRecord));
					if (annotationInfo.Index != 0)
					{
						foreach (GraffitiLine graffitiLine in graffiti.graffitiLineArray)
						{
							//line
							double[] valueTemp = new double[4];
							valueTemp[0] = graffitiLine.startPoint.X;
							valueTemp[1] = graffitiLine.startPoint.Y;
							valueTemp[2] = graffitiLine.endPoint.X;
							valueTemp[3] = graffitiLine.endPoint.Y;
							Marshal.Copy(valueTemp, 0, intPtr + iwork, 4);
							iwork += 32;

							//pointCount
							Marshal.Copy(new int[] { graffitiLine.pointArray.Count() }, 0, intPtr + iwork, 1);
							iwork += 4;

							//point
							int pointValueCount = 2 * graffitiLine.pointArray.Count();
							valueTemp = new double[pointValueCount];
							int valueIndex = 0;
							foreach (Point point in graffitiLine.pointArray)
							{
								valueTemp[valueIndex++] = point.X;
								valueTemp[valueIndex++] = point.Y;
							}
							Marshal.Copy(valueTemp, 0, intPtr + iwork, pointValueCount);
							iwork += pointValueCount * 8;
						}
					}
					SettingAnnotationList(intPtr);
					Marshal.FreeHGlobal(intPtr);
				}
			}
		}

		private void ReplaceLastPageBookmark()
		{
			// Replaces the first Type 1 bookmark in the cache that is not the current lastPage
			// object with lastPage. It returns right after the change, so the enumeration never
			// continues over the modified list.
			if (lastPage != null)
			{
				foreach (Bookmark bookmark in bookmarkArray)
				{
					// The object casts force a reference comparison, so an overloaded equality
					// operator on Bookmark cannot affect the match.
					if (bookmark.Type == 1 && (object)bookmark != (object)lastPage)
					{
						bookmarkArray.Remove(bookmark);
						bookmarkArray.Add(lastPage);
						return;
					}
				}
			}
		}

		private void OnMouseMoveFromNative(int x, int y, int state)
		{
		}

		public void RequestCoverThumbnail(int width, int height)
		{
			RequestCoverthumbnail(width, height);
		}

		public void RequestPageImageAt(int pageIndex, int x, int y, int width, int height)
		{
			RequestPageImage(pageIndex, x, y, width, height);
		}

		public void CancelPageImageRequest()
		{
			RequestCancelPageImage();
		}

		public void ApplyGraffitiLockFolder(string folderPath)
		{
			SetGraffitiLockFolder(folderPath);
		}

		public bool IsGraffitiPossible(int pageIndex)
		{
			// Without a callback, graffiti is reported as not possible for the page.
			if (!existDelegate(ViewerSdk.CheckGraffitiPossibleCallback, EmbeddedResourceDecoder.LoadString(1296871101)))
			{
				return false;
			}
			return ViewerSdk.CheckGraffitiPossibleCallback(pageIndex);
		}

		public static string QueryRendererVersion(string rendererName)
		{
			// A 40-character buffer; a nonzero native result yields an empty string.
			StringBuilder stringBuilder = new StringBuilder(40);
			if (GetRendererVersion(rendererName, stringBuilder, stringBuilder.Capacity) != 0)
			{
				return string.Empty;
			}
			return stringBuilder.ToString();
		}

		private static string GetMessageString(string messageName)
		{
			// Starts with a 1024-character buffer. Example: if native reports 1500 needed, the
			// retry uses capacity 1501 to leave room for a terminator. Looping ends on 0 (success)
			// or -1 (empty result).
			int num = 1024;
			string result = String.Empty;
			while (true)
			{
				StringBuilder stringBuilder = new StringBuilder(num);
				int bookInfo = RequestBookInfo(messageName, stringBuilder, stringBuilder.Capacity);
				if (-1 == bookInfo)
				{
					break;
				}
				if (bookInfo == 0)
				{
					result = stringBuilder.ToString();
					break;
				}
				num = bookInfo + 1;
			}
			return result;
		}

		public static void GetBookInfo(out int version, out string build, out string platform, out string arch)
		{
			build = GetMessageString(EmbeddedResourceDecoder.LoadString(1296871042));
			platform = GetMessageString(EmbeddedResourceDecoder.LoadString(1296871158));
			arch = GetMessageString(EmbeddedResourceDecoder.LoadString(1296871163));
			StringBuilder stringBuilder = new StringBuilder(1);
			// The version is the raw integer returned by RequestBookInfo; the one-character buffer
			// is not read.
			version = RequestBookInfo(EmbeddedResourceDecoder.LoadString(1296871147), stringBuilder, stringBuilder.Capacity);
		}

		#region Mobi flowable
		private void RequestFileReader(IntPtr _pFilePath, IntPtr _pRet)
		{
			// Creates a reader for the path and registers it under the next id. Example: the first
			// reader gets 0 and the next gets 1. The id, or -1 when the factory is null or
			// creation throws, is written to _pRet.
			string sPath = Marshal.PtrToStringAuto(_pFilePath);
			int id = -1;
			try
			{
				var factory = ReaderFactoryProvider.Factory;
				if (factory == null)
				{
					Trace.WriteLine("CShapeAndCppBridge.cs - ERR - Factory is null");
				}
				else
				{
					lock (kReaderLock)
					{
						var reader = factory.Create(sPath);
						id = kReaderIdx;
						kReaderList.Add(id, reader);
						kReaderIdx++;
					}
				}
			}
			catch (Exception)
			{
				id = -1;
			}

			Marshal.WriteInt32(_pRet, id);
		}

		private void FileReaderNotifyDestruct(int _id)
		{
			// Removes the id's table entry; an unknown id is ignored.
			lock (kReaderLock)
			{
				IReader doomedReader;
				if (kReaderList.TryGetValue(_id, out doomedReader))
				{
					kReaderList.Remove(_id);
				}
			}
		}

		private IReader GetReader(int _id)
		{
			// Returns null for an unknown id; the lookup is done under the lock.
			IReader instance;
			lock (kReaderLock)
			{
				if (!kReaderList.TryGetValue(_id, out instance))
				{
					instance = null;
				}
			}
			return instance;
		}

		private bool FileReaderReadyForRead(int _id)
		{
			// For an unknown id this reports ready; FileReaderIsProgressive reports false and
			// FileReaderGetEntryCount returns -1.
			var instance = GetReader(_id);
			if (instance == null)
			{
				return true;
			}
			return instance.ReadyForRead;
		}

		private bool FileReaderIsProgressive(int _id)
		{
			var instance = GetReader(_id);
			if (instance == null)
			{
				return false;
			}
			return instance.Progressive;
		}

		private void FileReaderReadMore(int _id)
		{
			var instance = GetReader(_id);
			if (instance == null)
			{
				return;
			}
			instance.ReadMore();
		}

		private void FileReaderNotifySetEngineType(int _id, int _et)
		{
			var instance = GetReader(_id);
			if (instance == null)
			{
				return;
			}
			// Maps native engine codes 0 to 5 onto EngineType; any other code becomes Unknown.
			switch (_et)
			{
				case 0:     // EngineType::Unknown
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.Unknown;
					break;
				case 1:     // EngineType::HyC
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.HyC;
					break;
				case 2:     // EngineType::DotBook
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.DotBook;
					break;
				case 3:     // EngineType::Xmdf
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.Xmdf;
					break;
				case 4:     // EngineType::Epub
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.Epub;
					break;
				case 5:     // EngineType::Pdf
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.Pdf;
					break;
				default:
					instance.EngineType = GarbeLia.Core.Ebook.Reader.EngineType.Unknown;
					break;
			}
		}

		private int FileReaderGetEntryCount(int _id)
		{
			var instance = GetReader(_id);
			if (instance != null)
			{
				return instance.Count;
			}
			return -1;
		}

		private void FileReaderGetEntryName(int _id, int _entryIdx, IntPtr _pRet)
		{
			// An unknown id leaves _pRet untouched.
			var instance = GetReader(_id);
			if (instance == null)
			{
				return;
			}
			string retStr = string.Empty;
			// An entry index past the end still returns a string, an empty one.
			if (_entryIdx < instance.Entries.Count())
			{
				retStr = instance.Entries.ElementAt(_entryIdx).FileName;
			}

			// nativeのUnicode配列にコピー
			IntPtr pRet = Marshal.StringToCoTaskMemUni(retStr);
			Marshal.WriteIntPtr(_pRet, pRet);
		}

		private void FileReaderGetEntryStreamDataFromIdx(int _id, int _entryIdx, IntPtr pBuf, int _offset, IntPtr _pSz, IntPtr _pName)
		{
			var instance = GetReader(_id);
			if (instance == null)
			{
				return;
			}

			// An entry index past the end is reported as size -1.
			if (_entryIdx >= instance.Entries.Count())
			{
				Marshal.WriteInt64(_pSz, -1);
				return;
			}

			// The entry name is written only when native supplies a pointer for it, again as a
			// CoTaskMem string.
			if (IntPtr.Zero != _pName)
			{
				IntPtr pTempName = Marshal.StringToCoTaskMemUni(instance.Entries.ElementAt(_entryIdx).FileName);
				Marshal.WriteIntPtr(_pName, pTempName);
			}
			using (var stream = instance.Entries.ElementAt(_entryIdx).OpenStream())
			{
				long size = stream.Length;
				// With no buffer the call only reports the full entry size. With a buffer, one
				// chunk of at most 5242880 bytes (5 MiB) is read from _offset. Example: a 12 MiB
				// entry at offset 10 MiB gives a 2 MiB chunk.
				if (IntPtr.Zero != pBuf)
				{
					long chunkSize = size - _offset > 5242880L ? 5242880L : size - _offset;

					byte[] buffer = new byte[chunkSize];
					stream.Seek(_offset, SeekOrigin.Begin);
					// A single Read may return fewer bytes than requested, and the size written
					// back is the count actually read, so a caller reading the whole entry must
					// advance _offset by it.
					int loadedSize = stream.Read(buffer, 0, (int)chunkSize);
					Marshal.Copy(buffer, 0, pBuf, loadedSize);
					Marshal.WriteInt64(_pSz, loadedSize);
					buffer = null;
				}
				else
				{
					Marshal.WriteInt64(_pSz, size);
				}
			}
		}

		private void FileReaderGetEntryStreamDataFromName(int _id, IntPtr _pName, IntPtr _pBuf, IntPtr _pSz)
		{
			var instance = GetReader(_id);
			if (instance == null)
			{
				return;
			}

			try
			{
				// Exactly one entry must have this name; zero or several matches give size -1.
				string converted = Marshal.PtrToStringAuto(_pName);

				IEnumerable<IReaderEntry> entry = null;
				entry = instance.Entries.Where(val => val.FileName == converted);
				if (entry == null || 1 != entry.Count())
				{
					Marshal.WriteInt64(_pSz, -1);
					return;
				}
				using (var stream = entry.First().OpenStream())
				{
					long size = stream.Length;
					// The full size is written before any data, so native can call with a null
					// buffer to get the size first.
					Marshal.WriteInt64(_pSz, size);
					if (IntPtr.Zero != _pBuf)
					{
						byte[] buffer = new byte[size];
						int totalRead = 0;
						int readCount;
						// Reads repeatedly until the buffer is full or the stream ends, then
						// copies only the bytes actually read. Exceptions from this block are
						// caught here.
						while (totalRead < buffer.Length && (readCount = stream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
						{
							totalRead += readCount;
						}
						Marshal.Copy(buffer, 0, _pBuf, totalRead);
						buffer = null;
					}
				}
			}
			catch (Exception)
			{
				Debugger.Break();
			}
		}
		#endregion

		/// <summary>
		/// Two ints matching the Win32 POINT layout used by ClientToScreen and ScreenToClient.
		/// </summary>
		[Serializable]
		public struct POINT
		{
			public int X;
			public int Y;
			public POINT(int x, int y)
			{
				this.X = x;
				this.Y = y;
			}
		}
	}
}
