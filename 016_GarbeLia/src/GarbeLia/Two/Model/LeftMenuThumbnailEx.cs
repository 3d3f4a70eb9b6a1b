/*
 * Presents one left-menu thumbnail record for binding: its formatted title and path, its book id,
 * and a thumbnail image loaded in the background. When the image getter finds no image, no load
 * running and an existing thumbnail file, it starts a thread-pool task. That task reads the file
 * through ImageFactory.CreateUnlockedLocalThumbnail and raises ThumbnailImgSrc's change when it
 * gets an image. The file path is the local storage folder combined with the record's path, unless
 * a path has been assigned through ThumbnailFullPath; assigning one resets the image and the
 * existence check.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Dalneto.Utils.Media.Imaging;

namespace GarbeLia.Two.Model
{
    #region LeftMenuThumbnailEx
    public class LeftMenuThumbnailEx : GalaSoft.MvvmLight.ObservableObject
    {
        private Info.GarbeLia.Database.LeftMenuThumbnailWrapper _thumbnail;

        #region コンストラクター
        public LeftMenuThumbnailEx(Info.GarbeLia.Database.LeftMenuThumbnailWrapper srcVal)
        {
            _thumbnail = srcVal;
        }
        #endregion
        #region 本の名前。
        public string Title
        {
            get
            {
                // A null title gives empty; otherwise the title is placed into a format string
                // from StringDecoder.
                if (_thumbnail.title == null)
                {
                    return string.Empty;
                }
                return string.Format(StringDecoder.GetString(-905215040), _thumbnail.title);
            }
        }
        #endregion
        #region FilePath
        /// <summary>
        /// フルパス。
        /// </summary>
        public string FilePath
        {
            get
            {
                // Uses the same format string as Title, and likewise returns empty for null.
                if (_thumbnail.filePath == null)
                {
                    return string.Empty;
                }
                return string.Format(StringDecoder.GetString(-905215040), _thumbnail.filePath);
            }
        }
        #endregion
        #region 本ID。
        public int bookId
        {
            get
            {
                return _thumbnail.bookId;
            }
        }
        #endregion
        #region 本情報。
        OneBookInfo _bookInfo;
        public OneBookInfo BookInfo
        {
            get
            {
                return _bookInfo;
            }
            set
            {
                _bookInfo = value;
            }
        }
        #endregion

        #region サムネイル情報。
        /// <summary>
        /// State for the lazy existence check and the background load. _hasOrgThumnailChecked
        /// guards the check, _thumbnailImgThreadLock marks a load in progress, and
        /// _thumbnailFullPath holds either an assigned path or the record-derived one.
        /// </summary>
        private bool _hasOrgThumnail = false;
        private bool _hasOrgThumnailChecked = false;
        private ImageSource _thumbnailImgSrc;
        private bool _thumbnailImgThreadLock = false;
        private string _thumbnailFullPath = string.Empty;
        #endregion

        #region 初期サムネイルが作製可能かどうか見ましょう。
        private void SetHasOrgThumnailChecked()
        {
            // thunbnailPath is resolved against the local storage folder; an absolute
            // thunbnailPath replaces the folder, as Path.Combine does.
            var fullPath = System.IO.Path.Combine(ViewModel.ViewModelLocator.GetUserRepository().GetLocalStorageFolder(), _thumbnail.thunbnailPath);

            _hasOrgThumnail = System.IO.File.Exists(string.IsNullOrEmpty(_thumbnailFullPath) ? fullPath : _thumbnailFullPath);
            // A path assigned through ThumbnailFullPath is kept, and the existence check tests
            // that path instead of the DB-derived one.
            if (string.IsNullOrEmpty(_thumbnailFullPath))
            {
                _thumbnailFullPath = fullPath;
            }
            _hasOrgThumnailChecked = true;
        }
        #endregion
        #region サムネイルが存在するかどうかの確認。
        public bool HasOrgThumnail
        {
            get
            {
                // The file check runs once. Later reads return the stored result until
                // ThumbnailFullPath is assigned or a load succeeds.
                if (!_hasOrgThumnailChecked)
                {
                    SetHasOrgThumnailChecked();
                }
                return _hasOrgThumnail;
            }
            set
            {
                // Assigning a value before the first read does not mark the check done, so that
                // first read still replaces the value with the result of the file check.
                if (Set(() => HasOrgThumnail, ref _hasOrgThumnail, value))
                {
                    this.RaisePropertyChanged(() => HasOrgThumnail);
                }
            }
        }
        #endregion
        #region サムネイルパスです。
        public string ThumbnailPathOnDB
        {
            get
            {
                return _thumbnail.thunbnailPath;
            }
        }

        public string ThumbnailFullPath
        {
            get
            {
                if (!_hasOrgThumnailChecked)
                {
                    SetHasOrgThumnailChecked();
                }

                return _thumbnailFullPath;
            }
            set
            {
                // Assigning a path clears the cached image and rechecks existence against the new
                // path at once. The change notice makes bindings read ThumbnailImgSrc again, which
                // starts a load if the file exists.
                _thumbnailFullPath = value;

                _hasOrgThumnail = false;
                _thumbnailImgSrc = null;
                _hasOrgThumnailChecked = false;
                SetHasOrgThumnailChecked();
                this.RaisePropertyChanged(() => ThumbnailImgSrc);
            }
        }
        #endregion
        #region サムネイル画像。
        public ImageSource ThumbnailImgSrc
        {
            get
            {
                // Every read may start a load, so the first binding read returns null and the
                // image arrives later through the change notice.
                SetThumbnaiImgSrc();
                return _thumbnailImgSrc;
            }
            set
            {
                _thumbnailImgSrc = value;
            }
        }

        private void SetThumbnaiImgSrc()
        {
            // Starts a load only when none is running, no image is cached and the thumbnail file
            // exists.
            if (!_thumbnailImgThreadLock && _thumbnailImgSrc == null && HasOrgThumnail)
            {
                _thumbnailImgThreadLock = true;
                // TaskScheduler.Default runs the read on the thread pool, off the calling thread.
                Task.Factory.StartNew(ReadThumbnailImage, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            }
        }

        private void ReadThumbnailImage()
        {
            // The path is captured before loading. If ThumbnailFullPath was reassigned in the
            // meantime, the result is dropped and a new load is tried for the current path.
            var path = ThumbnailFullPath;
            var img = ImageFactory.CreateUnlockedLocalThumbnail(path, 160);
            if (path != _thumbnailFullPath)
            {
                _thumbnailImgThreadLock = false;
                SetThumbnaiImgSrc();
                return;
            }
            _thumbnailImgSrc = img;

            // A null result raises no notice and leaves _thumbnailImgSrc null, so the next read of
            // ThumbnailImgSrc tries again.
            if (_thumbnailImgSrc != null)
            {
                _hasOrgThumnail = true;
                this.RaisePropertyChanged(() => ThumbnailImgSrc);
            }
            _thumbnailImgThreadLock = false;
        }
        #endregion


    }
    #endregion
}
