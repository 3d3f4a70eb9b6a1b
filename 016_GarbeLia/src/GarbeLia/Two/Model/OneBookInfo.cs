/*
 * Wraps one book record (a BookWrapper, and when given one a LibraryProgramDetailWrapper with
 * extra package fields) as an MVVM Light observable object for views to bind to. Most properties
 * read or write straight through to the wrapped record, while download state (downloaded_,
 * readyToRead_, DownloadProgress) and thumbnail state live in fields and raise change
 * notifications when they move. Thumbnails load lazily through the shared ThumbnailCache: a miss
 * queues the path, and the cache's change event, received through a WeakEventHandler the
 * constructors register, clears the held image so bindings read it again. Download status arrives
 * through DownloadStatusChanged, which also maintains a static dictionary of book IDs, shared by
 * all instances, for waiting preget downloads. Whether a book counts as downloadable combines
 * purchase-device codes, the reservation flag and, for device code 11, repository and disk
 * lookups.
 */
using GalaSoft.MvvmLight;
using GarbeLia.Core.Library.Models;
using GarbeLia.Two.Business;
using GarbeLia.Two.ViewModel;
using Dalneto.Utils.Data;
using Info.GarbeLia.Database;
using CommonServiceLocator;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GarbeLia.Two.Model
{
    /// <summary>
    /// ObservableObject's Set helper updates the backing field and returns true only when the value
    /// actually changed, which is what the setters below test before raising notifications.
    /// </summary>
    public class OneBookInfo : ObservableObject
    {
        #region Variables

        /// <summary>
        /// CheckOrgThumbnail fills this only while it is empty, so the first resolved path stays;
        /// the ThumbnailFullPath setter is the other writer.
        /// </summary>
        private string thumbnail_fullpath_ = string.Empty;
        private BookWrapper bookWrapper_;
        /// <summary>
        /// Null when built from a plain BookWrapper or by the parameterless constructor;
        /// PurchaseDate, ISBN and similar getters then return 0 or empty, but ReadingLimitDateTime,
        /// ReDownloadLimitDateTime and ReadingLimit read it without a check and need it set.
        /// </summary>
        private LibraryProgramDetailWrapper PackageWrapper_;
        /// <summary>
        /// Kept in a field as well as handed to ThumbnailCache.AddChangeListener, so this instance
        /// holds its own reference to the handler object.
        /// </summary>
        private WeakEventHandler thumbnailEventHandlerWeakEvent_;
        /// <summary>
        /// Becomes true once CheckOrgThumbnail finds a non-blank path; while false, HasOrgThumnail
        /// and ThumbnailFullPath rerun the check on every read.
        /// </summary>
        private bool isChacheThumbnailPath_;
        private bool thumbnail_Exist_;
        /// <summary>
        /// Set when a ThumbnailCache lookup has been made and not yet reset by AutoFreeProcess, so
        /// repeated reads of ThumbnailImgSrc do not queue the same path again.
        /// </summary>
        private bool isThumbnailLoading_;
        private ImageSource imgThumbnail_;
        private bool hideThumbnail_;
        private long downloadedByteSize_;
        /// <summary>
        /// Null until DownloadedByteSize first changes while the book is not readable; from then on
        /// it holds this instance's CanProgressiveDownload result.
        /// </summary>
        private bool? hasProgressiveDownload_;
        private long totalByteSize_;
        private double downloadProgress_;
        private bool _isSelected;
        private string _belongShelfName;
        /// <summary>
        /// Sort index for the table view; starts at 1 and is changed only through TableViewIndex,
        /// which raises no notification.
        /// </summary>
        private int index_ = 1;
        private bool viewerCalling_;
        private bool downloaded_;
        private bool readyToRead_;
        /// <summary>
        /// Starts as a 0 by 0 size until DispSize is set.
        /// </summary>
        private Size dispSize_ = new Size(0.0, 0.0);
        /// <summary>
        /// Static, so every instance and thread shares it; keys are BookId values and each value is
        /// the status integer read when the entry was added. DownloadStatusChanged adds on
        /// WaitToDownloadPreget and removes on Downloaded, PartStop, Downloading, WaitToDownload
        /// and StorageFree.
        /// </summary>
        private static readonly ConcurrentDictionary<int, int> pendingActionDict_ = new ConcurrentDictionary<int, int>();
        /// <summary>
        /// For these nullable flags, the matching getter returns the field when it holds a value
        /// and otherwise recomputes the answer on every read.
        /// </summary>
        private bool? isSideloaded_;
        private bool? isPreinstalled_;
        private bool? isFromDropbox_;
        private bool? isFromReadOnKinoppy_;
        /// <summary>
        /// While null, IsDownloadable runs NotCheckBeforeDownloadingBook on each read, which for
        /// device code 11 can query the repository and the file system.
        /// </summary>
        private bool? isDownloadable_;
        private bool boughtFlag_;
        /// <summary>
        /// Starts at -1 and changes only through the ItemSize setter.
        /// </summary>
        private long itemSize_ = -1;

        #endregion

        #region Initialize

        /// <summary>
        /// Stores the package record in both fields so BookWrapper-level and package-only getters
        /// read from it; PackageWrapper_ must be set before IsDownloadable is read, because
        /// NotCheckBeforeDownloadingBook tests PackageWrapper_.dataType.
        /// </summary>
        public OneBookInfo(LibraryProgramDetailWrapper srcVal)
        {
            this.PackageWrapper_ = srcVal;
            bookWrapper_ = PackageWrapper_;

            // A record flagged downloaded still starts as not downloaded when IsDownloadable is
            // false, for example a reserved book; readyToRead_ then copies the adjusted value.
            downloaded_ = bookWrapper_.downloaded;
            if (!IsDownloadable)
            {
                downloaded_ = false;
            }
            readyToRead_ = downloaded_;

            // The thumbnail path is resolved first, then progress is derived from the package
            // record, and only then is the cache listener registered.
            CheckOrgThumbnail();
            // With a package record, progress starts at 1.0 only when the record is downloaded and
            // NotCheckBeforeDownloadingBook still passes; otherwise 0.0.
            InitializeDownloadProgess();
            thumbnailEventHandlerWeakEvent_ = new WeakEventHandler(thumb_OnNameFileListChanged);
            ThumbnailCache.AddChangeListener(thumbnailEventHandlerWeakEvent_);
        }

        /// <summary>
        /// Without a package record the dataType check in NotCheckBeforeDownloadingBook is skipped
        /// and InitializeDownloadProgess sets DownloadProgress to 1.0.
        /// </summary>
        public OneBookInfo(BookWrapper srcVal)
        {
            bookWrapper_ = srcVal;

            downloaded_ = bookWrapper_.downloaded;
            if (!IsDownloadable)
            {
                downloaded_ = false;
            }
            readyToRead_ = downloaded_;

            CheckOrgThumbnail();
            InitializeDownloadProgess();
            thumbnailEventHandlerWeakEvent_ = new WeakEventHandler(thumb_OnNameFileListChanged);
            ThumbnailCache.AddChangeListener(thumbnailEventHandlerWeakEvent_);
        }

        /// <summary>
        /// Copies only the two wrapper references and the shelf name; selection, byte counts, the
        /// loaded image and the cached flags start fresh, and downloaded state and thumbnail path
        /// are recomputed from the wrapper.
        /// </summary>
        public OneBookInfo(OneBookInfo srcVal)
        {
            // A null source yields an object with no wrapper and no ThumbnailCache listener,
            // because this returns before registration.
            if (srcVal == null)
            {
                return;
            }

            PackageWrapper_ = srcVal.PackageWrapper_;
            bookWrapper_ = srcVal.bookWrapper_;

            // Falls back to the package record when the source held only that, so the
            // BookWrapper-based getters still have a record to read.
            if (bookWrapper_ == null && PackageWrapper_ != null)
            {
                bookWrapper_ = PackageWrapper_;
            }

            if (bookWrapper_ != null)
            {
                downloaded_ = bookWrapper_.downloaded;
                if (!IsDownloadable)
                {
                    downloaded_ = false;
                }

                readyToRead_ = downloaded_;
            }
            _belongShelfName = srcVal._belongShelfName;

            CheckOrgThumbnail();
            InitializeDownloadProgess();
            thumbnailEventHandlerWeakEvent_ = new WeakEventHandler(thumb_OnNameFileListChanged);
            ThumbnailCache.AddChangeListener(thumbnailEventHandlerWeakEvent_);
        }

        /// <summary>
        /// Leaves both wrappers null, so InitializeDownloadProgess sets DownloadProgress to 1.0;
        /// getters that read bookWrapper_ without a check, such as Title or BookId, need a record
        /// before they are used.
        /// </summary>
        public OneBookInfo()
        {
            InitializeDownloadProgess();
            thumbnailEventHandlerWeakEvent_ = new WeakEventHandler(thumb_OnNameFileListChanged);
            ThumbnailCache.AddChangeListener(thumbnailEventHandlerWeakEvent_);
        }
        #endregion

        #region Equality

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a plain
        /// OneBookInfo here; the cast result then goes through operator ==, which ends in
        /// Equals(OneBookInfo).
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !GetType().Equals(obj.GetType()))
                return false;
            else
            {
                OneBookInfo temp = (OneBookInfo)obj;
                return this == temp;
            }
        }

        /// <summary>
        /// The null test uses operator ==, which returns false for a non-null left side and a null
        /// right side without calling back into this method; then the records and shelf names are
        /// compared.
        /// </summary>
        public virtual bool Equals(OneBookInfo obj)
        {
            //Can't compare with null
            if (obj == (OneBookInfo)null)
            {
                return false;
            }

            // Either side without a bookWrapper_ makes the result false.
            if (bookWrapper_ == null || obj.bookWrapper_ == null)
            {
                return false;
            }

            //Compare by properties
            if (PackageWrapper_ != null && obj.PackageWrapper_ != null)
            {
                // Package records take priority: when both sides have one, only their public
                // properties are compared and the BookWrapper comparison below is skipped.
                if (!ObjectUtil.PublicInstancePropertiesEqual(PackageWrapper_, obj.PackageWrapper_))
                {
                    return false;
                }
            }
            else if (bookWrapper_ != null && obj.bookWrapper_ != null && !ObjectUtil.PublicInstancePropertiesEqual(bookWrapper_, obj.bookWrapper_))
            {
                // Reached only when at least one side lacks a package record; then the BookWrapper
                // public properties decide.
                return false;
            }

            //Compare property of OneBookInfo class
            if (_belongShelfName != null && obj._belongShelfName != null)
            {
                // Shelf names count only when both are set: "A" against null passes, "A" against
                // "B" fails.
                if (_belongShelfName != obj._belongShelfName)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Casting to Object makes these null tests reference comparisons, so they do not re-enter
        /// this operator.
        /// </summary>
        public static bool operator ==(OneBookInfo c1, OneBookInfo c2)
        {
            if ((Object)c1 == null && (Object)c2 == null)
            {
                return true;
            }
            if ((Object)c1 == null || (Object)c2 == null)
            {
                return false;
            }

            // c1 is non-null here, so Equals(OneBookInfo) runs on it.
            return c1.Equals(c2);
        }

        public static bool operator !=(OneBookInfo c1, OneBookInfo c2)
        {
            return !(c1 == c2);
        }

        /// <summary>
        /// The hash is the book ID alone and is read from bookWrapper_ directly, so it needs a
        /// record.
        /// </summary>
        public override int GetHashCode()
        {
            return bookWrapper_.bookId;
        }

        /// <summary>
        /// Needs package records on both sides; without them the answer is false even for the same
        /// book.
        /// </summary>
        public bool EqualsQuick(OneBookInfo obj)
        {
            //Can't compare with null
            if (obj == (OneBookInfo)null)
            {
                return false;
            }

            if (bookWrapper_ == null || obj.bookWrapper_ == null)
            {
                return false;
            }
            if (PackageWrapper_ == null || obj.PackageWrapper_ == null)
            {
                return false;
            }

            var right = obj.PackageWrapper_;

            // Forwards to the package overload, so shelf names play no part on this path.
            return EqualsQuick(right);
        }

        /// <summary>
        /// Compares a fixed list of fifteen package fields with Equals and stops at the first
        /// mismatch; fields outside the list, such as title or author, are not looked at. Two
        /// records that differ only in rate return false at the rate check.
        /// </summary>
        public bool EqualsQuick(LibraryProgramDetailWrapper param)
        {
            //Can't compare with null
            if (PackageWrapper_ == null || param == null)
            {
                return false;
            }

            var obj = PackageWrapper_;

            if (!obj.bookId.Equals(param.bookId))
            {
                return false;
            }
            if (!obj.bookShelfId.Equals(param.bookShelfId))
            {
                return false;
            }
            if (!obj.genreOrderIndex.Equals(param.genreOrderIndex))
            {
                return false;
            }
            if (!obj.rate.Equals(param.rate))
            {
                return false;
            }
            if (!obj.readingOrderIndex.Equals(param.readingOrderIndex))
            {
                return false;
            }
            if (!obj.newArrival.Equals(param.newArrival))
            {
                return false;
            }
            if (!obj.reservationFlag.Equals(param.reservationFlag))
            {
                return false;
            }
            if (!obj.shelfId.Equals(param.shelfId))
            {
                return false;
            }
            if (!obj.shelfIndex.Equals(param.shelfIndex))
            {
                return false;
            }
            if (!obj.shelfPosition.Equals(param.shelfPosition))
            {
                return false;
            }
            if (!obj.downloaded.Equals(param.downloaded))
            {
                return false;
            }
            if (!obj.downloadStatus.Equals(param.downloadStatus))
            {
                return false;
            }
            if (!obj.fileSize.Equals(param.fileSize))
            {
                return false;
            }
            if (!obj.lastDatetime.Equals(param.lastDatetime))
            {
                return false;
            }
            if (!obj.displayMode.Equals(param.displayMode))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Thumbnail

        /// <summary>
        /// Resolves the thumbnail path once and caches the result. Paths without "GarbeLia/" are
        /// treated as relative to the user data folder; paths with it are used unchanged. Only the
        /// first resolved path is kept in thumbnail_fullpath_. An empty or whitespace path leaves
        /// the cache flag unset, so the check runs again on the next read.
        /// </summary>
        private void CheckOrgThumbnail()
        {
            if (bookWrapper_ != null)
            {
                if (!string.IsNullOrWhiteSpace(bookWrapper_.thumbnailPath))
                {
                    string result;
                    if (bookWrapper_.thumbnailPath.IndexOf("GarbeLia/") < 0)
                    {
                        // Paths without the marker are joined to the user data folder taken from
                        // IUserRepository through the service locator on each call.
                        result = System.IO.Path.Combine(ServiceLocator.Current.GetInstance<IUserRepository>().GetUserDataSavePath(), bookWrapper_.thumbnailPath);
                    }
                    else
                    {
                        result = bookWrapper_.thumbnailPath;
                    }
                    // Existence is tested on the path resolved in this call, even when
                    // thumbnail_fullpath_ already holds an earlier value that is kept.
                    thumbnail_Exist_ = System.IO.File.Exists(result);
                    if (string.IsNullOrEmpty(thumbnail_fullpath_))
                    {
                        thumbnail_fullpath_ = result;
                    }
                    isChacheThumbnailPath_ = true;
                }
            }
        }

        /// <summary>
        /// サムネイル画像の存在確認結果
        /// </summary>
        public bool HasOrgThumnail
        {
            get
            {
                // The first read resolves the path lazily if no non-blank path has been found yet.
                if (!isChacheThumbnailPath_)
                {
                    CheckOrgThumbnail();
                }
                return thumbnail_Exist_;
            }
            set
            {
                // If no path has been resolved yet, the next read reruns CheckOrgThumbnail and
                // overwrites the value set here.
                if (Set(() => HasOrgThumnail, ref thumbnail_Exist_, value))
                {
                    RaisePropertyChanged(() => HasOrgThumnail);
                }
            }
        }

        /// <summary>
        /// サムネイル画像パス
        /// </summary>
        public string ThumbnailPathOnDB
        {
            get
            {
                // Returns the path as stored in the record, without joining it to the user data
                // folder; reads bookWrapper_ without a null check.
                return bookWrapper_.thumbnailPath;
            }
        }

        /// <summary>
        /// サムネイル画像パス
        /// </summary>
        public string ThumbnailFullPath
        {
            get
            {
                if (!isChacheThumbnailPath_)
                {
                    CheckOrgThumbnail();
                }
                return thumbnail_fullpath_;
            }
            set
            {
                // The new path is queued before the current image is dropped, then written to this
                // object and to the record; since thumbnail_fullpath_ is already non-empty when
                // CheckOrgThumbnail runs, the value is kept as given while existence is tested on
                // the path that method resolves.
                ThumbnailCache.QueueThumbnail(value);
                AutoFreeProcess();
                this.thumbnail_fullpath_ = value;
                bookWrapper_.thumbnailPath = value;
                this.thumbnail_Exist_ = false;
                this.imgThumbnail_ = null;
                // Clearing the flag before the check means a blank value leaves it false, so later
                // reads try to resolve again.
                isChacheThumbnailPath_ = false;
                CheckOrgThumbnail();
                RaisePropertyChanged(() => ThumbnailImgSrc);
            }
        }

        /// <summary>
        /// 表示用画像ファイル
        /// </summary>
        public ImageSource ThumbnailImgSrc
        {
            get
            {
                // A hidden thumbnail reads as null without touching the cache or the loading flag.
                if (this.HideThumbnail)
                {
                    return null;
                }
                // The lookup runs at most once until AutoFreeProcess resets isThumbnailLoading_: a
                // hit keeps the image, a miss queues the path and returns null. For example, a
                // first read misses and queues, and further reads return null without queueing
                // until the cache's change event triggers a reset.
                if (!isThumbnailLoading_ && imgThumbnail_ == null && HasOrgThumnail)
                {
                    isThumbnailLoading_ = true;
                    ImageSource tmp = ThumbnailCache.GetThumbnail(this.ThumbnailFullPath);
                    if (tmp == null)
                    {
                        ThumbnailCache.QueueThumbnail(this.ThumbnailFullPath);
                    }
                    else
                    {
                        imgThumbnail_ = tmp;
                    }
                }
                return imgThumbnail_;
            }
            set
            {
                // Reference comparison; assigning the same image object raises nothing.
                if (imgThumbnail_ == value)
                {
                    return;
                }
                imgThumbnail_ = value;
                RaisePropertyChanged(() => ThumbnailImgSrc);
            }
        }

        /// <summary>
        /// Cache change handler: arguments that are not ItemsChangedArgs, including null, always
        /// reset the image; otherwise only a change listing this instance's path that is not a
        /// clear request resets it. It returns true in every case.
        /// </summary>
        private bool thumb_OnNameFileListChanged(object sender, EventArgs args)
        {
            ItemsChangedArgs e = args as ItemsChangedArgs;
            if (e == null || (e.GetItems().Contains(ThumbnailFullPath) && !e.IsClearRequested()))
            {
                AutoFreeProcess();
            }
            return true;
        }

        /// <summary>
        /// Clears the one-shot loading flag and the held image, then raises ThumbnailImgSrc so
        /// bindings read again and the getter retries the cache.
        /// </summary>
        private void AutoFreeProcess()
        {
            isThumbnailLoading_ = false;
            imgThumbnail_ = null;
            RaisePropertyChanged(() => ThumbnailImgSrc);
        }

        /// <summary>
        /// Every assignment raises ThumbnailImgSrc, even an unchanged value; switching back to
        /// false lets the next read load from the cache.
        /// </summary>
        public bool HideThumbnail
        {
            get
            {
                return hideThumbnail_;
            }
            set
            {
                hideThumbnail_ = value;
                RaisePropertyChanged(() => ThumbnailImgSrc);
            }
        }
        #endregion

        #region Download Progress

        /// <summary>
        /// ダウンロード済みのバイト数
        /// </summary>
        public long DownloadedByteSize
        {
            get
            {
                return downloadedByteSize_;
            }
            set
            {
                // Byte counts only matter while the book is not yet readable: a book that allows
                // progressive download becomes readable once the count exceeds
                // AppSettings.GetThresholdSize(). With a threshold of 1,000,000, a count of
                // 1,000,001 sets ReadyToRead and exactly 1,000,000 does not.
                if (Set(() => DownloadedByteSize, ref downloadedByteSize_, value))
                {
                    RaisePropertyChanged(() => DownloadedByteSize);
                    if (!ReadyToRead)
                    {
                        if (!hasProgressiveDownload_.HasValue)
                        {
                            // Evaluated once per instance, so setting changes after this point do
                            // not affect this instance.
                            hasProgressiveDownload_ = CanProgressiveDownload(this);
                        }
                        if (hasProgressiveDownload_ == true && downloadedByteSize_ > AppSettings.GetThresholdSize())
                        {
                            ReadyToRead = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every condition must hold: IsVCS enabled, no auth-out notice, IsFromStoreBought true,
        /// the thumbnail-load setting on, and format 6, 4 or 3 (PHR720, iPUB or REFLOW in
        /// DataFormat); a missing record gives false.
        /// </summary>
        public static bool CanProgressiveDownload(OneBookInfo obi)
        {
            if (!AppSettings.IsVCS())
            {
                return false;
            }

            bool isAuthOut = false;
            // The repository fills the out flag; when it is true the book is not treated as
            // progressive.
            ViewModelLocator.GetUserRepository().IsAuthOutNotifyBalloon(out isAuthOut);
            if (obi.bookWrapper_ != null && obi.IsFromStoreBought && !isAuthOut && AppSettings.IsThumnailLoadAcquisition())
            {
                if (6 == obi.bookWrapper_.format ||
                    4 == obi.bookWrapper_.format ||
                    3 == obi.bookWrapper_.format)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 合計のバイト数
        /// </summary>
        public long TotalByteSize
        {
            get
            {
                return totalByteSize_;
            }
            set
            {
                if (Set(() => TotalByteSize, ref totalByteSize_, value))
                {
                    RaisePropertyChanged(() => TotalByteSize);
                }
            }
        }

        /// <summary>
        /// ダウンロード進捗
        /// </summary>
        public double DownloadProgress
        {
            get
            {
                return downloadProgress_;
            }
            set
            {
                if (Set(() => DownloadProgress, ref downloadProgress_, value))
                {
                    // DownloadProgressRemain is computed from DownloadProgress, so it is announced
                    // with it.
                    RaisePropertyChanged(() => DownloadProgress);
                    RaisePropertyChanged(() => DownloadProgressRemain);
                }
            }
        }

        /// <summary>
        /// ダウンロード進捗残り
        /// </summary>
        public double DownloadProgressRemain
        {
            get
            {
                // Computed on read: progress 0.25 gives 0.75, and a finished book gives 0.
                return 1.0 - DownloadProgress;
            }
        }

        private void InitializeDownloadProgess()
        {
            ReCalculateDownloadProgess();
        }

        /// <summary>
        /// Produces only 0.0 or 1.0; partial values come only through the DownloadProgress setter.
        /// Without a package record the book counts as complete, and a downloaded record counts as
        /// complete only while NotCheckBeforeDownloadingBook passes.
        /// </summary>
        private void ReCalculateDownloadProgess()
        {
            if (PackageWrapper_ == null)
            {
                DownloadProgress = 1.0;
                return;
            }

            if (PackageWrapper_.downloaded && NotCheckBeforeDownloadingBook())
            {
                DownloadProgress = 1.0;
            }
            else
            {
                DownloadProgress = 0.0;
            }
        }

        /// <summary>
        /// ダウンロード状況の変更通知
        /// </summary>
        /// <param name="status">ダウンロード状況</param>
        public void DownloadStatusChanged(CLI_DOWNLOAD_STATUS status)
        {
            // Without a package record the call does nothing, so instances built from a plain
            // BookWrapper do not track download status here.
            if (PackageWrapper_ == null)
            {
                return;
            }

            int removed;
            // WaitToDownloadPreget adds this book to the shared dictionary, the five statuses
            // listed remove it, and any other status leaves it alone.
            switch (status)
            {
                case CLI_DOWNLOAD_STATUS.Downloaded:
                    {
                        // Goes through the Downloaded setter, which writes back to the record,
                        // recalculates progress and marks the book readable.
                        Downloaded = true;
                        pendingActionDict_.TryRemove(BookId, out removed);
                        break;
                    }
                case CLI_DOWNLOAD_STATUS.PartStop:
                    {
                        // Progress drops to zero, while Downloaded and ReadyToRead keep their
                        // values.
                        DownloadProgress = 0.0;
                        pendingActionDict_.TryRemove(BookId, out removed);
                        break;
                    }
                case CLI_DOWNLOAD_STATUS.Downloading:
                case CLI_DOWNLOAD_STATUS.WaitToDownload:
                case CLI_DOWNLOAD_STATUS.StorageFree:
                    pendingActionDict_.TryRemove(BookId, out removed);
                    break;
                case CLI_DOWNLOAD_STATUS.WaitToDownloadPreget:
                    // DownloadStatusInt still returns the previous status at this point, because
                    // the record is updated after the switch; TryAdd leaves an existing entry for
                    // the same BookId unchanged.
                    pendingActionDict_.TryAdd(BookId, DownloadStatusInt);
                    break;
            }

            // Status notifications fire only when the stored integer really changes;
            // IsDownloadWaiting is raised on every call because the shared dictionary may have
            // changed.
            if (PackageWrapper_.downloadStatus != (int)status)
            {
                PackageWrapper_.downloadStatus = (int)status;
                RaisePropertyChanged(() => DownloadStatus);
                RaisePropertyChanged(() => DownloadStatusInt);
            }
            RaisePropertyChanged(() => IsDownloadWaiting);
        }

        public bool IsDownloadWaiting
        {
            get
            {
                // True only when the stored status is WaitToDownloadPreget and this BookId is
                // still in the shared dictionary, so another instance with the same BookId can
                // change the answer.
                return DownloadStatusInt != (int)CLI_DOWNLOAD_STATUS.WaitToDownloadPreget ? false : pendingActionDict_.ContainsKey(BookId);
            }
        }

        public bool ViewerCalling
        {
            get
            {
                return viewerCalling_;
            }
            set
            {
                if (Set(() => ViewerCalling, ref viewerCalling_, value))
                {
                    RaisePropertyChanged(() => ViewerCalling);
                }
            }
        }

        public bool IsSelectedM
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (Set(() => IsSelectedM, ref _isSelected, value))
                {
                    RaisePropertyChanged(() => IsSelectedM);
                }
            }
        }

        /// <summary>
        /// Equals also reads this name, where null on either side matches any name; the copy
        /// constructor copies it.
        /// </summary>
        public string BelongShelfName
        {
            get
            {
                return _belongShelfName;
            }
            set
            {
                if (Set(() => BelongShelfName, ref _belongShelfName, value))
                {
                    RaisePropertyChanged(() => BelongShelfName);
                }
            }
        }

        #endregion

        #region Database

        /// <summary>
        /// Mirror of bookWrapper_.shelfId; the getter refreshes it on every read, so the record
        /// stays the source of truth.
        /// </summary>
        private int shelfId_;
        public int ShelfId
        {
            get
            {
                shelfId_ = bookWrapper_.shelfId;
                return shelfId_;
            }
            set
            {
                // Writes the record directly and raises no notification.
                bookWrapper_.shelfId = value;
                shelfId_ = value;
            }
        }

        public int BookShelfId
        {
            get
            {
                return bookWrapper_.bookShelfId;
            }
        }

        /// <summary>
        /// テーブルビュー：テーブルソート用
        /// </summary>
        public int TableViewIndex
        {
            get
            {
                return index_;
            }
            set
            {
                index_ = value;
            }
        }

        public int ShelfIndex
        {
            get
            {
                return bookWrapper_.shelfIndex;
            }
            set
            {
                // Writes straight to the record without a change notification.
                bookWrapper_.shelfIndex = value;
            }
        }

        /// <summary>
        /// テーブルビュー：書名 Comp.Main.3500.2(5)
        /// </summary>
        public int BookId
        {
            get
            {
                return bookWrapper_.bookId;
            }
        }

        /// <summary>
        /// テーブルビュー：書名 Comp.Main.3500.2(5)
        /// テーブルビュー：書名(よみ) Comp.Main.3500.2(15)
        /// テーブルビュー：著者 Comp.Main.3500.2(5)
        /// テーブルビュー：著者(よみ) Comp.Main.3500.2(15)
        /// テーブルビュー：出版社 Comp.Main.3500.2(5)
        /// テーブルビュー：出版社(よみ) Comp.Main.3500.2(15)
        /// </summary>
        public string Title
        {
            get
            {
                return bookWrapper_.title;
            }
        }

        /// <summary>
        /// テーブルビュー：書名 Comp.Main.3500.2(5)
        /// テーブルビュー：書名(よみ) Comp.Main.3500.2(15)
        /// テーブルビュー：著者 Comp.Main.3500.2(5)
        /// テーブルビュー：著者(よみ) Comp.Main.3500.2(15)
        /// テーブルビュー：出版社 Comp.Main.3500.2(5)
        /// テーブルビュー：出版社(よみ) Comp.Main.3500.2(15)
        /// </summary>
        public string TitleKana
        {
            get
            {
                return bookWrapper_.titleKana;
            }
        }

        /// <summary>
        /// テーブルビューー：著者 Comp.Main.3500.2(5)
        /// テーブルビュー：著者(よみ) Comp.Main.3500.2(15)
        /// テーブルビュー：出版社 Comp.Main.3500.2(5)
        /// テーブルビュー：出版社(よみ) Comp.Main.3500.2(15)
        /// </summary>
        public string Author
        {
            get
            {
                return bookWrapper_.author;
            }
        }

        /// <summary>
        /// テーブルビューー：著者 Comp.Main.3500.2(5)
        /// テーブルビュー：著者(よみ) Comp.Main.3500.2(15)
        /// テーブルビュー：出版社 Comp.Main.3500.2(5)
        /// テーブルビュー：出版社(よみ) Comp.Main.3500.2(15)
        /// </summary>
        public string AuthorKana
        {
            get
            {
                return bookWrapper_.authorKana;
            }
        }

        /// <summary>
        /// テーブルビュー：出版社 Comp.Main.3500.2(5)
        /// テーブルビュー：出版社(よみ) Comp.Main.3500.2(15)
        /// </summary>
        public string Publisher
        {
            get
            {
                return bookWrapper_.publisher;
            }
        }

        /// <summary>
        /// テーブルビュー：出版社 Comp.Main.3500.2(5)
        /// テーブルビュー：出版社(よみ) Comp.Main.3500.2(15)
        /// </summary>
        public string PublisherKana
        {
            get
            {
                return bookWrapper_.publisherKana;
            }
        }

        /// <summary>
        /// テーブルビュー：レート Comp.Main.3500.2(5)
        /// </summary>
        public int rate
        {
            get
            {
                return bookWrapper_.rate;
            }
            set
            {
                // Only DisplayRate is announced, since it is derived from this value.
                bookWrapper_.rate = value;
                RaisePropertyChanged(() => DisplayRate);
            }
        }

        public int DisplayRate
        {
            get
            {
                // Integer division halves the stored rate: 7 gives 3 and 10 gives 5.
                return bookWrapper_.rate / 2;
            }
        }

        /// <summary>
        /// Zero while the reading-period setting is off; otherwise the package record's
        /// readingLimit, which requires PackageWrapper_.
        /// </summary>
        public long ReadingLimitDateTime
        {
            get
            {
                if (!AppSettings.IsReadingEreaderPeriod())
                {
                    return 0;
                }

                return PackageWrapper_.readingLimit;
            }
        }

        /// <summary>
        /// Same rule as ReadingLimitDateTime, returning the package record's redownloadLimit.
        /// </summary>
        public long ReDownloadLimitDateTime
        {
            get
            {
                if (!AppSettings.IsReadingEreaderPeriod())
                {
                    return 0;
                }

                return PackageWrapper_.redownloadLimit;
            }
        }

        public int OrgThumbnailHeight
        {
            get
            {
                return bookWrapper_.thumbnailHeight;
            }
        }

        public int OrgThumbnailWidth
        {
            get
            {
                return bookWrapper_.thumbnailWidth;
            }
        }

        /// <summary>
        /// ダウンロード済みフラグ Comp.Shelf.3700.2(7)
        /// ReadingViewController.mm:2851:- (BOOL)isDownloaded:
        /// HyBookadvanced > テーブルビュー
        /// </summary>
        public bool Downloaded
        {
            get
            {
                return downloaded_;
            }
            set
            {
                // Only a real change writes back to the record and recalculates progress; setting
                // true also sets ReadyToRead, while setting false leaves ReadyToRead as it was.
                if (Set(() => Downloaded, ref downloaded_, value))
                {
                    RaisePropertyChanged(() => Downloaded);
                    bookWrapper_.downloaded = downloaded_;
                    ReCalculateDownloadProgess();
                    if (downloaded_)
                    {
                        ReadyToRead = true;
                    }
                }
            }
        }

        /// <summary>
        /// Comp.Main.3500.4(3ー３)コンテンツのアイコン
        /// COdBookLibraryViewController.m:1289 bookDownloadStatusViewForBookInfo
        /// </summary>
        public bool ReadFromContinued
        {
            get
            {
                // Uses the raw readyToRead_ field rather than ReadyToRead, so the reservation flag
                // does not affect it: newArrival false with readyToRead_ true gives true.
                return (bookWrapper_.newArrival == false) && (readyToRead_ == true);
            }
        }

        /// <summary>
        /// 閲覧可フラグ Comp.Shelf.3700.3(8)
        /// ReadingViewController.mm:2843:- (BOOL)isPossibleToread
        /// HyBookadvanced > テーブルビュー
        /// </summary>
        public bool ReadyToRead
        {
            get
            {
                // A reserved book reads as not ready even when readyToRead_ is true.
                return readyToRead_ && !Reservation;
            }
            set
            {
                // The change test compares the raw field; ReadFromContinued and NoReadyToRead are
                // announced because both derive from it.
                if (Set(() => ReadyToRead, ref readyToRead_, value))
                {
                    RaisePropertyChanged(() => ReadyToRead);
                    RaisePropertyChanged(() => ReadFromContinued);
                    RaisePropertyChanged(() => NoReadyToRead);
                }
            }
        }

        public bool NoReadyToRead
        {
            get
            {
                // Reads IsDownloadable, so without an explicit value this can run the repository
                // and disk checks of NotCheckBeforeDownloadingBook.
                return IsDownloadable && !ReadyToRead;
            }
        }

        /// <summary>
        /// 新着フラグ Comp.Shelf.3700.2(13)
        /// OdBookShelf.m:614:propertyvalueForPlist:
        /// HyBookadvanced > テーブルビュー > 新着
        /// Comp.Main.3500.2(13)
        /// </summary>
        public bool NewArrival
        {
            get
            {
                return bookWrapper_.newArrival;
            }
        }

        /// <summary>
        /// 文庫への追加順 Comp.Shelf.3700.2(15)
        /// Comp.Main.3500.2(15)
        /// OdBookShelf.m:614:propertyvalueForPlist:
        /// CIdfProtocol.h:76:@property (nonatomic,retain) NSDate *addOrderIndex;
        /// HyBookdvanced > テーブルビュー > 登録日
        /// </summary>
        public long AddOrderIndex
        {
            get
            {
                return bookWrapper_.addOrderIndex;
            }
        }

        /// <summary>
        /// 最終閲覧日 Comp.Shelf.3700.2(12)
        /// OdBookShelf.m:614:propertyvalueForPlist:
        /// CIdfProtocol.h:79:@property (nonatomic,retain) NSDate *readingOrderIndex/最終閲覧日
        /// HyBookadvanced > テーブルビュー > 最終閲覧日
        /// </summary>
        public long ReadingOrderIndex
        {
            get
            {
                return bookWrapper_.readingOrderIndex;
            }
        }

        /// <summary>
        /// ジャンル並び順 Comp.Main.3500.2(10)
        /// </summary>
        public string GenreOrderIndex
        {
            get
            {
                return bookWrapper_.genreOrderIndex;
            }
        }

        /// <summary>
        /// 並び順 Comp.Main.3500.2(2)
        /// </summary>
        public int ShelfPosition
        {
            get
            {
                return bookWrapper_.shelfPosition;
            }
            set
            {
                bookWrapper_.shelfPosition = value;
            }
        }

        /// <summary>
        /// サムネイル表示モード
        /// </summary>
        public CLI_THUMBNAIL_DISPLAY_MODE ThumbnailDisplayMode
        {
            get
            {
                return bookWrapper_.displayMode;
            }
            set
            {
                // Writes the record and notifies only when the mode differs.
                if (value != bookWrapper_.displayMode)
                {
                    bookWrapper_.displayMode = value;
                    RaisePropertyChanged(() => ThumbnailDisplayMode);
                }
            }
        }

        /// <summary>
        /// 表示サイズ
        /// </summary>
        public Size DispSize
        {
            get
            {
                return dispSize_;
            }
            set
            {
                if (Set(() => DispSize, ref dispSize_, value))
                {
                    RaisePropertyChanged(() => DispSize);
                }
            }
        }

        /// <summary>
        /// ダウンロード状況(文字列表示)
        /// </summary>
        public string DownloadStatus
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    return string.Empty;
                }
                // The status integer as decimal text, for example 4 gives "4"; a missing record
                // gives an empty string.
                return string.Format("{0}", bookWrapper_.downloadStatus);
            }
        }

        public int DownloadStatusInt
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    // A missing record is reported as -1 instead of a stored status.
                    return -1;
                }
                else
                {
                    return bookWrapper_.downloadStatus;
                }
            }
        }

        public int PurchaseDevice
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    return -1;
                }
                else
                {
                    return bookWrapper_.purchaseDevice;
                }
            }
        }

        /// <summary>
        /// データ形式 Comp.Main.3500.2(4)
        /// </summary>
        public string DataFormat
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    return "";
                }

                var value = bookWrapper_.format;
                var result = "";

                // Codes 1 to 7 map to fixed labels; any other value, including 0, gives an empty
                // string.
                switch (value)
                {
                    case 1:
                        result = "TEXT";
                        break;
                    case 2:
                        result = "FIXED";
                        break;
                    case 3:
                        result = "REFLOW";
                        break;
                    case 4:
                        result = "iPUB";
                        break;
                    case 5:
                        result = "PHR358";
                        break;
                    case 6:
                        result = "PHR720";
                        break;
                    case 7:
                        result = "EZWEB";
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// 購入日 Comp.Main.3500.2(15)
        /// </summary>
        public long PurchaseDate
        {
            get
            {
                if (PackageWrapper_ == null)
                {
                    return 0;
                }
                return PackageWrapper_.purchaseDate;
            }
        }

        /// <summary>
        /// 最終DL日時
        /// </summary>
        public long LastDatetime
        {
            get
            {
                if (PackageWrapper_ == null)
                {
                    return 0;
                }
                return PackageWrapper_.lastDatetime;
            }
        }

        /// <summary>
        /// 閲覧期限有無 Comp.Shelf.3700.2(15)
        /// </summary>
        public bool ReadingLimit
        {
            get
            {
                // True only when the setting is on, the package record has a non-zero notification
                // date or limit, and the current time is in neither the notify window nor past the
                // limit; with notification 1000, limit 2000 and now 500 it is true. The zero test
                // reads PackageWrapper_ while the two window checks read bookWrapper_.
                if (AppSettings.IsReadingEreaderPeriod())
                {
                    if (PackageWrapper_.readingNotificationDate == 0
                    && PackageWrapper_.readingLimit == 0)
                    {
                        return false;
                    }
                    if (ReadingLimitNotify)
                    {
                        return false;
                    }
                    if (ReadingLimitOver)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 閲覧期限通知 Comp.Shelf.3700.2(15)
        /// </summary>
        public bool ReadingLimitNotify
        {
            get
            {
                if (AppSettings.IsReadingEreaderPeriod())
                {
                    if (bookWrapper_.readingNotificationDate == 0)
                    {
                        return false;
                    }
                    // Current UTC time as seconds since the Unix epoch, compared with the stored
                    // dates as numbers on that same scale.
                    var diff = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // The notify window is notification date ≤ now < limit: with notification 1000
                    // and limit 2000, now 1500 gives true and now 2000 gives false; a zero limit
                    // makes the window empty, since now is never below 0.
                    if (diff.TotalSeconds < bookWrapper_.readingLimit && diff.TotalSeconds >= bookWrapper_.readingNotificationDate)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 閲覧期限オーバー Comp.Shelf.3700.2(15)
        /// </summary>
        public bool ReadingLimitOver
        {
            get
            {
                if (AppSettings.IsReadingEreaderPeriod())
                {
                    if (bookWrapper_.readingLimit == 0)
                    {
                        return false;
                    }
                    var diff = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // The bound is inclusive: a time equal to the limit already counts as over.
                    if (diff.TotalSeconds >= bookWrapper_.readingLimit)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// ISBN Comp.Main.3500.2(14)
        /// </summary>
        public string ISBN
        {
            get
            {
                if (PackageWrapper_ == null)
                {
                    return string.Empty;
                }
                return PackageWrapper_.isbn;
            }
        }

        /// <summary>
        /// ジャンル Comp.Main.3500.2(10)
        /// </summary>
        public string Genre
        {
            get
            {
                string result = string.Empty;

                if (PackageWrapper_ == null)
                {
                    return result;
                }

                // Names are joined with single spaces, so "A" and "B" give "A B"; an empty genre
                // list gives an empty string.
                foreach (GenreWrapper item in PackageWrapper_.genreArray)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += " ";
                    }
                    result += item.name;
                }
                return result;
            }
        }

        /// <summary>
        /// 内容紹介 Comp.Shelf.3700.2(14)
        /// </summary>
        public string Description
        {
            get
            {
                if (PackageWrapper_ == null)
                {
                    return string.Empty;
                }
                return PackageWrapper_.description;
            }
        }

        /// <summary>
        /// 再DL期限有無 Comp.Shelf.3700.2(14)
        /// </summary>
        public bool ReDownloadLimit
        {
            get
            {
                // Same rule as ReadingLimit, with every date read from bookWrapper_.
                if (AppSettings.IsReadingEreaderPeriod())
                {
                    if (bookWrapper_.redownloadNotificationDate == 0
                    && bookWrapper_.redownloadLimit == 0)
                    {
                        return false;
                    }
                    if (ReDownloadLimitNotify)
                    {
                        return false;
                    }
                    if (ReDownloadLimitLimitOver)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 再DL期限通知 Comp.Shelf.3700.2(14)
        /// Comp.Shelf.3700.3.(2-4)
        /// </summary>
        public bool ReDownloadLimitNotify
        {
            get
            {
                if (AppSettings.IsReadingEreaderPeriod())
                {
                    if (bookWrapper_.redownloadNotificationDate == 0)
                    {
                        return false;
                    }
                    var diff = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // Same window rule as ReadingLimitNotify, using the redownload notification
                    // date and limit.
                    if (diff.TotalSeconds < bookWrapper_.redownloadLimit && diff.TotalSeconds >= bookWrapper_.redownloadNotificationDate)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 再DL期限オーバー Comp.Shelf.3700.2(14)
        /// </summary>
        public bool ReDownloadLimitLimitOver
        {
            get
            {
                if (AppSettings.IsReadingEreaderPeriod())
                {
                    if (bookWrapper_.redownloadLimit == 0)
                    {
                        return false;
                    }
                    var diff = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // Inclusive like ReadingLimitOver: a time equal to redownloadLimit counts as
                    // over.
                    if (diff.TotalSeconds >= bookWrapper_.redownloadLimit)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// ファイルサイズ Comp.Shelf.3700.2(12)
        /// </summary>
        public long FileSize
        {
            get
            {
                if (PackageWrapper_ == null)
                {
                    return 0;
                }
                return PackageWrapper_.fileSize;
            }
        }

        /// <summary>
        /// 予約フラグ Comp.Shelf.5300.2(5.2)
        /// ReadingViewController.mm:2843:- (BOOL)isPossibleToread:
        /// My Bookshelf > テーブルビュー
        /// </summary>
        public bool Reservation
        {
            get
            {
                // A missing record counts as not reserved.
                if (bookWrapper_ == null)
                {
                    return false;
                }
                return bookWrapper_.reservationFlag;
            }
        }

        /// <summary>
        /// 配信日時 Comp.Shelf.3700.2(12)
        /// </summary>
        public long DeliveryDate
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    return 0;
                }
                return bookWrapper_.deliveryDate;
            }
        }

        #endregion

        #region Release

        /// <summary>
        /// ダウンロードURL
        /// </summary>
        public string DownloadUrl
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    return string.Empty;
                }
                return bookWrapper_.download_url;
            }
        }

        /// <summary>
        /// 自端末で購入したかどうか
        /// </summary>
        public bool IsFromStoreBought
        {
            get
            {
                if (bookWrapper_ == null)
                {
                    return false;
                }
                // Codes 11, 10 and 12 are the only ones treated as not bought from the store; any
                // other code, for example 1, gives true. Each of the three has its own getter
                // below.
                if (11 == PurchaseDevice)
                {
                    return false;
                }
                else if (10 == PurchaseDevice)
                {
                    return false;
                }
                else if (12 == PurchaseDevice)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// sideloadされた本かどうか
        /// </summary>
        public bool IsSideloaded
        {
            get
            {
                // A stored value wins; otherwise Calc_Delegate1 runs on every read.
                return isSideloaded_ ?? Calc_Delegate1();
            }
        }
        /// <summary>
        /// True only for purchase device code 11.
        /// </summary>
        private bool Calc_Delegate1()
        {
            if (bookWrapper_ == null)
            {
                return false;
            }
            if (11 == PurchaseDevice)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// preinstall belongs to one of store
        /// </summary>
        public bool IsPreinstalled
        {
            get
            {
                return isPreinstalled_ ?? Calc_Delegate2();
            }
        }
        /// <summary>
        /// True only for purchase device code 10.
        /// </summary>
        private bool Calc_Delegate2()
        {
            if (bookWrapper_ == null)
            {
                return false;
            }
            if (10 == PurchaseDevice)
            {
                return true;
            }
            return false;
        }

        public bool IsFromDropbox
        {
            get
            {
                return isFromDropbox_ ?? Calc_Delegate3();
            }
        }
        /// <summary>
        /// Needs code 11 and a download URL that begins with a fixed prefix, since IndexOf must
        /// return 0; a URL containing the prefix further in does not count.
        /// </summary>
        private bool Calc_Delegate3()
        {
            if (bookWrapper_ == null)
            {
                return false;
            }
            if (11 != PurchaseDevice)
            {
                return false;
            }
            if (0 == bookWrapper_.download_url.IndexOf("https://dropbox.com"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 30135 本棚でサンプル本の購入表示を修正
        /// </summary>
        public bool IsFromReadOnKinoppy
        {
            get
            {
                return isFromReadOnKinoppy_ ?? Calc_Delegate4();
            }
        }
        /// <summary>
        /// Same rule as Calc_Delegate3, with code 12 and a different fixed prefix.
        /// </summary>
        private bool Calc_Delegate4()
        {
            if (bookWrapper_ == null)
            {
                return false;
            }
            if (12 != PurchaseDevice)
            {
                return false;
            }
            if (0 == bookWrapper_.download_url.IndexOf("https://www.kinokuniya.co.jp"))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// ダウンロード可否
        /// </summary>
        public bool IsDownloadable
        {
            get
            {
                // An explicit value wins; assigning null restores the computed result.
                return isDownloadable_ ?? NotCheckBeforeDownloadingBook();
            }
            set
            {
                if (Set<bool?>(() => IsDownloadable, ref isDownloadable_, value))
                {
                    RaisePropertyChanged(() => IsDownloadable);
                }
            }
        }

        /// <summary>
        /// False when the book is neither downloaded nor readable; otherwise true for any device
        /// code other than 0x0b, which is 11, and for 11 only when IsFromDropbox holds.
        /// </summary>
        public bool CanExecuteDeleteFileonly
        {
            get
            {
                if (!Downloaded && !ReadyToRead)
                {
                    return false;
                }

                if (0x0b != PurchaseDevice)
                {
                    return true;
                }

                if (IsFromDropbox)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true when the book may be downloaded or opened. A record with dataType 1 from a
        /// device other than 11 or 12 and a reserved book fail; every other code except 11 then
        /// passes; code 11 passes through the IsFromDropbox prefix or when a file for it exists on
        /// disk.
        /// </summary>
        private bool NotCheckBeforeDownloadingBook()
        {
            if (bookWrapper_ == null)
            {
                return false;
            }
            // 利用制限ダウンロード制限check
            if (PackageWrapper_ != null && 1 == PackageWrapper_.dataType
                &&
                11 != PurchaseDevice
                &&
                12 != PurchaseDevice
                )
            {
                return false;
            }

            // Reservation blocks every device code, including 11 and 12.
            if (this.Reservation)
            {
                return false;
            }

            // Every code except 11 passes once the dataType and reservation checks are cleared.
            if (11 != PurchaseDevice)
            {
                return true;
            }

            if (IsFromDropbox)
            {
                return true;
            }

            // check existence of file in disk
            string[] thePathsInDisk;

            // For code 11 without that prefix, the book must exist in the common repository, which
            // also returns its known disk paths.
            var theBook = ViewModelLocator.GetCommonRepository().GetLibraryBook(BookId, out thePathsInDisk);
            if (theBook == null)
            {
                return false;
            }

            // Only the first disk path is checked; the remaining entries are ignored.
            if (thePathsInDisk != null && 0 < thePathsInDisk.Count())
            {
                if (!string.IsNullOrWhiteSpace(thePathsInDisk[0]) && System.IO.File.Exists(thePathsInDisk[0]))
                {
                    return true;
                }
            }
            string preDir = string.Empty;
            // Fallback: ArrayHelper.joinPath joins the record's download URL parts into a path
            // treated as relative to the user data folder.
            if (theBook != null && theBook.downloadUrlArray != null)
            {
                if (0 < theBook.downloadUrlArray.Count())
                {
                    preDir = ArrayHelper.joinPath<string>(theBook.downloadUrlArray);
                }
            }
            if (string.IsNullOrWhiteSpace(preDir))
            {
                return false;
            }
            // Only an existing file at the combined path counts; a blank join result has already
            // returned false.
            string curFulP = System.IO.Path.Combine(ViewModelLocator.GetUserRepository().GetUserDataSavePath(), preDir);
            if (!string.IsNullOrWhiteSpace(curFulP) && System.IO.File.Exists(curFulP))
            {
                return true;
            }
            return false;
        }

        public int TitleNo
        {
            get
            {
                return bookWrapper_.titleNo;
            }
        }
        /// <summary>
        /// Read from the record's productId field.
        /// </summary>
        public string ProgramId
        {
            get
            {
                return bookWrapper_.productId;
            }
        }
        /// <summary>
        /// Read from the record's salesId field.
        /// </summary>
        public string ItemId
        {
            get
            {
                return bookWrapper_.salesId;
            }
        }

        /// <summary>
        /// Plain field with no notification; it is separate from IsFromStoreBought and the
        /// purchase-device checks.
        /// </summary>
        public bool BoughtFlag
        {
            get
            {
                return boughtFlag_;
            }
            set
            {
                boughtFlag_ = value;
            }
        }

        /// <summary>
        /// 一時保存クリーンアップ要に利用
        /// </summary>
        public long ItemSize
        {
            get
            {
                return itemSize_;
            }
            // Plain field with no notification; it holds -1 until assigned.
            set
            {
                itemSize_ = value;
            }
        }
    }
}
