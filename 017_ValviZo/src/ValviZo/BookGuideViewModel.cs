/*
 * Runs a guide dialog that leads the reader from the open book to another title. The constructor
 * checks the purchase type and, when it is allowed, starts a background lookup that fills the
 * titles, message, thumbnail and primary-button text from a next-title check. The primary command
 * then acts on that check's status: it opens the book, polls a download, registers the book and
 * waits for it, or closes the dialog and goes to the store. Background polls use the tokenSource
 * field as a one-at-a-time guard and write back into the shared _cnt result. CloseView undoes what
 * the constructor set up.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Info.GarbeLia.Database;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GarbeLia.Two.ViewModel;
using ViewerSDK;
using GarbeLia.Core.App.DataAccess.Service;

namespace ValviZo
{
	public class BookGuideViewModel : ViewModelBase
	{
		public ViewerWindow.ViewerWindowViewModel vwvm;
		private Dispatcher _dispatcher = null;

		private int _bookId = -1;
		private BookRatingViewModel _praivm = null;
		private BookGuideReadPositionViewModel _bgrpvm = null;
		private BitmapImage _img = null;
		private string _contentFilePath = null;
		/// <summary>
		/// Result of the next-title check, assigned by GetBookInfo; the registration and download
		/// polls later write bookIdNext and nextTitlePath back into it.
		/// </summary>
		private CheckNextTitleDataWrapper _cnt = null; //Check Next Title

		private bool _hasBookInfo = false;
		private bool _bGuideForNext = false;
		private bool _bShowBookGuide = false;
		private bool _bBookGuideLoading = false;
		private System.Windows.Media.ImageSource _tumbnailImgSrc = null;
		private string _bookTitleStr = null;
		private string _guideTitleStr = null;
		private string _guideMessageStr = null;
		private string _bookOpenButtonStr = null;
		private ICommand _closeCommand;
		private ICommand _bookOpenCommand;

		private int _downloadProgressPercentage = 0;
		private bool _downloading = false;

		/// <summary>
		/// Non-null while a registration or download poll owns the guide; both poll starters return
		/// at once when it is set, and each poll sets it back to null when its loop ends.
		/// </summary>
		CancellationTokenSource tokenSource = null;

		/// <summary>
		/// Backs the can-execute state of BookOpenCommand: true once the lookup starts, false
		/// during a download, and true again when the download reports a readable path.
		/// </summary>
		private bool _bExecutableBookAction = false;

		public BookGuideViewModel(string contentFilePath, int bookId,
								   bool bNext, ViewerWindow.ViewerWindowViewModel vwvm,
								   Dispatcher dispatcher)
		{
			this.vwvm = vwvm;
			_dispatcher = dispatcher;

			// Assigned through the property so GuideTitleStr gets the next-or-preview text before
			// InitGuide runs.
			GuideForNext = bNext;

			// Graffiti stays forced off while the guide is open; CloseView turns it back on.
			ViewerSdk.SetGraffitiForceDisable(true);

			_contentFilePath = contentFilePath;
			_bookId = bookId;

			// InitGuide reads _bookId, so the fields above must be assigned first.
			InitGuide();

			// The rating and read-position models exist only for the next-title guide; in preview
			// mode GuideReadModel and ReadPositionViewModel return null.
			if (GuideForNext == true)
			{
				_praivm = new BookRatingViewModel(_bookId, true);
				_bgrpvm = new BookGuideReadPositionViewModel();
			}
		}

		public BookRatingViewModel GuideReadModel
		{
			get
			{
				return _praivm;
			}
		}

		public BookGuideReadPositionViewModel ReadPositionViewModel
		{
			get
			{
				return _bgrpvm;
			}
		}

		~BookGuideViewModel()
		{
		}

		/// <summary>
		/// Static gate for callers to check before building the guide. Offline it returns false
		/// with bookId -1. A negative library id returns false and leaves that id in bookId. The
		/// purchase types NONE_SAMPLE, ALREADY_EXPIRED and ALREADY_TIMEOVER also give false.
		/// </summary>
		static public bool AllowToShowBookGuide(string contentFilePath, bool bNext, out int bookId)
		{
			bool bAllow = false;

			if(false == SessionHost.GetInstance().IsConnected()) 
			{
				bookId = -1;
				return false;
			}

			bookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(contentFilePath);
			if (bookId < 0)
			{
				return false;
			}

			CLI_LOCAL_PURCHASE_TYPE purchaseType = (CLI_LOCAL_PURCHASE_TYPE)ViewModelLocator.GetViewerLibraryRepository().GetPurchaseDeviceType(bookId);
			if (
				purchaseType == CLI_LOCAL_PURCHASE_TYPE.NONE_SAMPLE
				|| purchaseType == CLI_LOCAL_PURCHASE_TYPE.ALREADY_EXPIRED
				|| purchaseType == CLI_LOCAL_PURCHASE_TYPE.ALREADY_TIMEOVER
				)
			{
				//error
				bAllow = false;
			}
			else
			{
				bAllow = true;
			}

			return bAllow;
		}

		/// <summary>
		/// Detaches the dialog from the window model first, then stops any poll guard, resets the
		/// download display, re-enables graffiti, and submits the rating before dropping the child
		/// models.
		/// </summary>
		private void CloseView()
		{
			vwvm.BookGuideDialog = null;
			vwvm._parent.ChangeActiveWindow(false);

			if (tokenSource != null)
			{
				tokenSource.Cancel();
				tokenSource = new CancellationTokenSource();
			}

			Downloading = false;
			DownloadProgressPercentage = 0;

			ViewerSdk.SetGraffitiForceDisable(false);

			if(_praivm != null)
			{
				_praivm.SubmitRating();
				_praivm = null;
			}

			if (_bgrpvm != null)
			{
				_bgrpvm = null;
			}
		}

		/// <summary>
		/// Applies the same purchase-type test as AllowToShowBookGuide. Blocked types hide the
		/// guide without loading. Otherwise the guide shows its loading state and GetBookInfo runs
		/// on a thread-pool task, so its property updates come from that thread.
		/// </summary>
		private void InitGuide()
		{
			Downloading = false;
			DownloadProgressPercentage = 0;

			CLI_LOCAL_PURCHASE_TYPE purchaseType = (CLI_LOCAL_PURCHASE_TYPE)ViewModelLocator.GetViewerLibraryRepository().GetPurchaseDeviceType(_bookId);
			if (
				purchaseType == CLI_LOCAL_PURCHASE_TYPE.NONE_SAMPLE
				|| purchaseType == CLI_LOCAL_PURCHASE_TYPE.ALREADY_EXPIRED
				|| purchaseType == CLI_LOCAL_PURCHASE_TYPE.ALREADY_TIMEOVER
				)
			{
				//error
				ShowBookGuide = false;
				ShowBookGuideLoading = false;
			}
			else
			{
				ShowBookGuide = true;
				ShowBookGuideLoading = true;

				Task task = Task.Factory.StartNew(() => GetBookInfo());

				// Enables BookOpenCommand before GetBookInfo has set _cnt; until then
				// OnBookPrimaryAction returns at once because _cnt is null.
				_bExecutableBookAction = true;
			}
		}

		/// <summary>
		/// Logs in again and writes the protocol-error text, filled with the numeric login status,
		/// into Error; it returns false for every status.
		/// </summary>
		private bool GetErrorMessageByStatus()
		{
			bool bOnline = true;
            #region Local Member
            //no network connected??
            if (false == SessionHost.GetInstance().IsConnected())
            {
                bOnline = false;
            }

			string strErrCommon = string.Empty;
			CLI_API_ERRORCODE status = ViewModelLocator.GetShellViewModel().Login(out strErrCommon);
            #endregion

            switch (status)
			{
				case CLI_API_ERRORCODE.SERVER_ERROR :
					break;

				case CLI_API_ERRORCODE.TERMINAL_ACCOUNT_INVALID :
					break;

				case CLI_API_ERRORCODE.ACCOUNT_AUTHORIZATION_ERROR :
					break;

				case CLI_API_ERRORCODE.USER_CANCEL_DOWNLOAD :
					break;

				case CLI_API_ERRORCODE.PROTOCOL_ERROR :
					break;

				case CLI_API_ERRORCODE.CONTENT_SERVER_IIS_ERROR :
					break;

				case CLI_API_ERRORCODE.CONTENT_SERVER_TIMEOUT :
					break;

				case CLI_API_ERRORCODE.INSERT_BINARY_DOWNLOAD_INFO_FAIL :
					break;

				case CLI_API_ERRORCODE.NOT_FREE_CONTENT :
					break;

				default :
					break;
			}

			Error = string.Format(GarbeLia.Properties.Resources.WebErrorProtocolError, (int)status);
			bOnline = false;

			return bOnline;

		}
        
		/// <summary>
		/// A check result counts as available unless it is null, has the raw status -1, or reports
		/// NOT_EXIST or ERROR_SERVER; every other status, including NOT_BOUGHT, passes.
		/// </summary>
		private bool IsAvailable(CheckNextTitleDataWrapper cnt)
		{
			if ((null == cnt) ||
				(-1 == (int)cnt.status) ||
				(CLI_CHECK_NEXT_TITLE.NOT_EXIST == cnt.status) ||
				(CLI_CHECK_NEXT_TITLE.ERROR_SERVER == cnt.status))
			{ 
				return false; 
			}

			return true;
		}

		#region PROPERTY

		public bool HasBookInfo
		{
			get
			{
				return _hasBookInfo;
			}
			set
			{
				_hasBookInfo = value;
				this.RaisePropertyChanged(() => this.HasBookInfo);
			}
		}

		public bool GuideForNext
		{
			get
			{
				return _bGuideForNext;
			}
			set
			{
				_bGuideForNext = value;
				this.RaisePropertyChanged(() => this.GuideForNext);

				// Each assignment, even of an unchanged value, resets the guide title to the next
				// or the preview resource.
				GuideTitleStr = (_bGuideForNext) ? GarbeLia.Properties.Resources.BookGuideTitleNext :
													GarbeLia.Properties.Resources.BookGuideTitlePreview;
			}
		}

		public bool ShowBookGuide
		{
			get
			{
				return _bShowBookGuide;
			}
			set
			{
				_bShowBookGuide = value;
				this.RaisePropertyChanged(() => this.ShowBookGuide);
			}
		}
		public bool ShowBookGuideLoading
		{
			get
			{
				return _bBookGuideLoading;
			}
			set
			{
				_bBookGuideLoading = value;
				this.RaisePropertyChanged(() => this.ShowBookGuideLoading);
			}
		}

		public System.Windows.Media.ImageSource ThumbnailImgSrc
		{
			get
			{
				return _tumbnailImgSrc;
			}
			set
			{
				_tumbnailImgSrc = value;
				this.RaisePropertyChanged(() => this.ThumbnailImgSrc);
			}
		}

		public string BookTitleStr
		{
			get
			{
				return _bookTitleStr;
			}
			set
			{
				_bookTitleStr = value;
				this.RaisePropertyChanged(() => this.BookTitleStr);
			}
		}

		public string GuideTitleStr
		{
			get
			{
				return _guideTitleStr;
			}
			set
			{
				_guideTitleStr = value;
				this.RaisePropertyChanged(() => this.GuideTitleStr);
			}
		}

		public string GuideMessageStr
		{
			get
			{
				return _guideMessageStr;
			}
			set
			{
				_guideMessageStr = value;
				this.RaisePropertyChanged(() => this.GuideMessageStr);
			}
		}

		public string BookOpenButtonStr
		{
			get
			{
				return _bookOpenButtonStr;
			}
			set
			{
				_bookOpenButtonStr = value;
				this.RaisePropertyChanged(() => this.BookOpenButtonStr);
			}
		}


		public ICommand CloseCommand
		{
			get
			{
				// Created on first read and cached, so every binding gets the same command
				// instance.
				return _closeCommand ?? (_closeCommand = new RelayCommand3(() => HandleBtnClose()));
			}
		}

		public ICommand BookOpenCommand
		{
			get
			{
				// Can-execute reads _bExecutableBookAction through AllowExecutableBookAction.
				return _bookOpenCommand ??
					(_bookOpenCommand = new RelayCommand3(() => HandleBtnPrimary(), () => (AllowExecutableBookAction())));
			}
		}

		/// <summary>
		/// Fixed maximum for a progress bar bound to DownloadProgressPercentage, which receives
		/// only non-negative values from QueryDownloadProgress, or 0 on reset.
		/// </summary>
		public int DownloadProgressMax
		{
			get
			{
				return 100;
			}
		}

		public int DownloadProgressPercentage
		{
			get
			{
				return _downloadProgressPercentage;
			}
			set
			{
				_downloadProgressPercentage = value;
				this.RaisePropertyChanged(() => this.DownloadProgressPercentage);
			}
		}

		public bool Downloading
		{
			get
			{
				return _downloading;
			}
			set
			{
				_downloading = value;
				this.RaisePropertyChanged(() => this.Downloading);
			}
		}

		/// <summary>
		/// While no local path is known, it acts on the check status: EXIST opens, NOT_DOWNLOADED
		/// downloads, JUST_REGIST registers and then downloads, and NOT_BOUGHT goes to the store;
		/// other statuses do nothing. Once a finished download has stored a path, it releases the
		/// poll guard and opens that path.
		/// </summary>
		private void OnBookPrimaryAction()
		{
			if (_cnt == null)
			{
				return;
			}

			if(true == string.IsNullOrWhiteSpace(_cnt.nextTitlePath))
			{
				CLI_CHECK_NEXT_TITLE status = _cnt.status;
				switch (status)
				{
					case CLI_CHECK_NEXT_TITLE.EXIST:
						{
							OnBookOpen(_cnt.nextTitlePath);
						}
						break;

					case CLI_CHECK_NEXT_TITLE.NOT_DOWNLOADED:
						{
							OnRegistDownload();
						}
						break;

					case CLI_CHECK_NEXT_TITLE.JUST_REGIST:
						{
							OnRegistFindFile();
						}
						break;

					case CLI_CHECK_NEXT_TITLE.NOT_BOUGHT:
						{
							OnShowStoreDetail();
						}
						break;


				}
			}
			else
			{
				if (tokenSource != null)
				{
					tokenSource.Cancel();
					tokenSource = null;
				}

				OnBookOpen(_cnt.nextTitlePath);
			}
		}

		private bool AllowExecutableBookAction()
		{
			return _bExecutableBookAction;
		}

		public bool ExecutableBookAction
		{
			get
			{
				return _bExecutableBookAction;
			}
			set
			{
				_bExecutableBookAction = value;
				this.RaisePropertyChanged(() => this.ExecutableBookAction);
			}
		}


		/// <summary>
		/// Registers the cloud book, then every 500 ms for 20 s (40 polls) asks for the registered
		/// id and, if there is none, reruns the next-title check. A bookIdNext other than -1 also
		/// ends the loop, but only a positive id counts as found.
		/// </summary>
		private void OnRegistFindFile()
		{
			if (tokenSource != null) return;

			tokenSource = new CancellationTokenSource();

			CancellationToken ct = tokenSource.Token;


			Task.Factory.StartNew(() =>
			{
				ViewerBookguideClient client = new ViewerBookguideClient();
				client.RegisterCloudBook(_cnt.itemId);
				int whereFound = -1;

				int nTime = 0;
				while (nTime < 20000)
				{
					Thread.Sleep(500);
					nTime += 500;

					whereFound = client.GetRegisteredBookId(_cnt.itemId);
					if (0 < whereFound)
					{
						break;
					}

					CheckNextTitleDataWrapper cnt = ViewModelLocator.GetViewerRepository().CheckNextTitle(_bookId, GuideForNext, true);

					if (IsAvailable(cnt))
					{
						if (cnt.bookIdNext != -1)
						{
							whereFound = cnt.bookIdNext;
							break;
						}
					}
				}

				// Cleared before OnRegistDownload is called, because that method's guard would
				// otherwise return at once.
				tokenSource = null;

				// A found id goes into _cnt.bookIdNext for the download; no id leaves an error
				// message instead.
				if (0 < whereFound)
				{
					_cnt.bookIdNext = whereFound;

					OnRegistDownload();
				}
				else
				{
					GetErrorMessageByStatus();
				}
			}
			, ct
			, TaskCreationOptions.None
			, TaskScheduler.Default);
			return;
		}

		/// <summary>
		/// Polls the download every 500 ms on a pool thread and copies non-negative progress into
		/// DownloadProgressPercentage. The loop ends on Completed, on Error, on the sixth Canceled
		/// report (these are counted in total, not in a row), or when progress stalls.
		/// </summary>
		private void OnRegistDownload()
		{
			if (tokenSource != null) return;

			tokenSource = new CancellationTokenSource();

			CancellationToken ct = tokenSource.Token;

			Task.Factory.StartNew(() =>
			{
				Downloading = true;
				ExecutableBookAction = false;
				DownloadProgressPercentage = 0;

				ViewerBookguideClient client = new ViewerBookguideClient();
				client.RequestDownload(_cnt.bookIdNext);
				// Overwritten at the top of each poll with the progress from before that poll, so
				// each comparison below is between consecutive polls.
				int lastProgress = DownloadProgressPercentage;
				int errorProgress = 0;
				int nTime = 0;
				string lastNextTitlePath = string.Empty;
				Dalneto.Utils.Net.DownloadTask.DownloadState state = Dalneto.Utils.Net.DownloadTask.DownloadState.Ready;

				bool bCompleteCheck = true;

				while (bCompleteCheck)
				{
					Thread.Sleep(500);
					nTime += 500;

					int nThisProgress = client.QueryDownloadProgress(_cnt.bookIdNext, out state, out lastNextTitlePath);
					lastProgress = DownloadProgressPercentage;
					if (0 <= nThisProgress)
					{
						DownloadProgressPercentage = nThisProgress;
					}

					switch (state)
					{
						case Dalneto.Utils.Net.DownloadTask.DownloadState.Completed:
							bCompleteCheck = false;
							break;

						case Dalneto.Utils.Net.DownloadTask.DownloadState.Canceled:
							{
								++errorProgress;
								if(5 < errorProgress)
								{
									bCompleteCheck = false;
								}
							}
							break;

						case Dalneto.Utils.Net.DownloadTask.DownloadState.Error:
							{					
								bCompleteCheck = false;
							}
							break;

						default:
							break;
						}

					// The first non-empty path the client reports is stored in _cnt, switches the
					// UI to ready-to-read and re-enables the command. Later paths are ignored
					// because nextTitlePath is no longer blank, and the next primary action opens
					// this path.
					if (false == string.IsNullOrWhiteSpace(lastNextTitlePath) && 
						true == string.IsNullOrWhiteSpace(_cnt.nextTitlePath))
					{
						_cnt.nextTitlePath = lastNextTitlePath;
                        BookOpenButtonStr = GarbeLia.Properties.Resources.BookGuideButtonRead;
						GuideMessageStr = GarbeLia.Properties.Resources.BookGuideMessageReadyToRead;
						ExecutableBookAction = true;
						Error = string.Empty;
					}

                    // The 10 s are counted from the last poll that moved the progress. Example:
                    // progress still 40 for 10500 ms stops the loop as failed (errorProgress 5).
                    if (lastProgress < DownloadProgressPercentage)
                    {
                        nTime = 0;
                    }
                    if (nTime > 10000 && lastProgress >= DownloadProgressPercentage)
                    {
                        bCompleteCheck = false;
                        errorProgress = 5;
                    }
                }

                // errorProgress reaches 5 only through the stall timeout or six Canceled reports.
                // A plain Error state ends the loop without a message here, and a download that
                // already produced a readable path shows no error.
                if(5 <= errorProgress)
				{
					if(false == ExecutableBookAction)
					{
						GetErrorMessageByStatus();
					}
				}

				Downloading = false;

				// Releases the guard so another primary action can start a new poll.
				tokenSource = null;

			}
			, ct
			, TaskCreationOptions.None
			, TaskScheduler.Default);
			return;
		}

		/// <summary>
		/// Hands the path to the viewer window before tearing the dialog down.
		/// </summary>
		private void OnBookOpen(string nextTitlePath)
		{
			vwvm.OpenBookFromGuide(nextTitlePath);
			CloseView();
		}

		/// <summary>
		/// The dialog closes first; _cnt is read inside the task, and CloseView leaves _cnt in
		/// place.
		/// </summary>
		private void OnShowStoreDetail()
		{
			CloseView();

			Task.Factory.StartNew(() =>
			{
				string programId = _cnt.programId;
				WindowHelper.GoToStoreWithNextTitle(programId, true);
			});
		}

		#endregion // PROPERTY

		#region Common Methods
		/// <summary>
		/// Runs on the pool thread started by InitGuide. A BookServiceException ends loading with
		/// its message in Error. Any other exception leaves _cnt unchanged (null on the first run),
		/// which leads to the not-found message below.
		/// </summary>
		private void GetBookInfo()
		{
			bool bOnline = SessionHost.GetInstance().IsConnected();

			string strErrCommon = string.Empty;
			CLI_API_ERRORCODE status = ViewModelLocator.GetShellViewModel().Login(out strErrCommon);

			try
			{
				_cnt = ViewModelLocator.GetViewerRepository().CheckNextTitle(_bookId, GuideForNext, false);
			}
			catch(BookServiceException bse)
			{
				Error = bse.Message;
				ShowBookGuideLoading = false;
				return;
			}
			catch(Exception ex)
			{
			}

			HasBookInfo = IsAvailable(_cnt);

			bool bGetErrorStatus = false;

			// No usable result picks a message: null, raw -1 or NOT_EXIST give not-found,
			// ERROR_SERVER gives the protocol-error text, and anything else gives unknown. Loading
			// then ends.
			if (HasBookInfo == false)
			{
				if (_cnt == null || -1 == (int)_cnt.status)
				{
					GuideMessageStr = GarbeLia.Properties.Resources.BookGuideNotFound;
				}
				else
				{
					CLI_CHECK_NEXT_TITLE status2 = _cnt.status;
					switch (status2)
					{
						case CLI_CHECK_NEXT_TITLE.NOT_EXIST:
							GuideMessageStr = GarbeLia.Properties.Resources.BookGuideNotFound;
							break;

						case CLI_CHECK_NEXT_TITLE.ERROR_SERVER:
							GuideMessageStr = GarbeLia.Properties.Resources.WebErrorProtocolError;
							break;

						default:
							GuideMessageStr = GarbeLia.Properties.Resources.BookGuideErrorUnKnown;
							break;
					}
				}

				ShowBookGuideLoading = false;
				return;
			}

			BookTitleStr = _cnt.titleNext;

			// A local thumbnail is built right here at size 160. A URL thumbnail is queued on the
			// UI dispatcher at ContextIdle, because a BitmapImage is a DispatcherObject tied to
			// the thread that creates it.
			string packagePath = _cnt.nextTitleThumbnailPath;
			if (false == string.IsNullOrWhiteSpace(packagePath))
			{
                System.Windows.Media.ImageSource srcBuff = Dalneto.Utils.Media.Imaging.ImageFactory.CreateUnlockedLocalThumbnail(packagePath, 160);
                ThumbnailImgSrc = srcBuff;
            }
            else if (false == string.IsNullOrWhiteSpace(_cnt.nextTitleThumbnailUrl))
			{
				_dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (System.Action)(() =>
				{
					LoadImageFromUrl();
				}));
			}

			bool bTryDownload = false;

			// Sets the button and message for each status. NOT_DOWNLOADED and JUST_REGIST mark a
			// coming download, so offline use then shows a may-not-download error with the login
			// status code. NOT_BOUGHT offline shows the protocol error with -1.
			CLI_CHECK_NEXT_TITLE status3 = _cnt.status;
			switch (status3)
			{
				case CLI_CHECK_NEXT_TITLE.EXIST:
					{
						BookOpenButtonStr = GarbeLia.Properties.Resources.BookGuideButtonRead;
						GuideMessageStr = GarbeLia.Properties.Resources.BookGuideMessageReadyToRead;
					}
					break;

				case CLI_CHECK_NEXT_TITLE.NOT_DOWNLOADED:
					{
						BookOpenButtonStr = GarbeLia.Properties.Resources.BookGuideButtonDownload;
						GuideMessageStr = GarbeLia.Properties.Resources.BookGuideMessageNotDownloaded;
						bTryDownload = true;
					}
					break;

				case CLI_CHECK_NEXT_TITLE.JUST_REGIST:
					{
						BookOpenButtonStr = GarbeLia.Properties.Resources.BookGuideButtonRegister;
						GuideMessageStr = GarbeLia.Properties.Resources.BookGuideMessageAlreadyBought;
						bTryDownload = true;
					}
					break;

				case CLI_CHECK_NEXT_TITLE.NOT_BOUGHT:
					BookOpenButtonStr = GarbeLia.Properties.Resources.BookGuideButtonShowDetailAtStore;
					GuideMessageStr = GarbeLia.Properties.Resources.BookGuideMessageNotBought;

					if (!bOnline)
					{
						Error = string.Format(GarbeLia.Properties.Resources.WebErrorProtocolError, -1 );
					}

					break;


			}

			if(bTryDownload)
			{
				if (false == bOnline)
				{
					Error = string.Format(GarbeLia.Properties.Resources.WebErrorMaynotDownload, (int)status);
				}
			}

			ShowBookGuideLoading = false;
		}

		/// <summary>
		/// The Uri constructor throws on a relative or malformed URL; GetBookInfo queues this only
		/// when the URL is not blank.
		/// </summary>
		private void LoadImageFromUrl()
		{
			_img = new BitmapImage(new Uri(_cnt.nextTitleThumbnailUrl));
			ThumbnailImgSrc = _img;
		}

		#endregion

		#region Action Handling Methods
		private void HandleBtnClose()
		{
			CloseView();
		}

		private void HandleBtnPrimary()
		{
			OnBookPrimaryAction();
		}
		#endregion
	}
}
