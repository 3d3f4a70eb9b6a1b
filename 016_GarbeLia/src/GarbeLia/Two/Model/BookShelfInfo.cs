/*
 * Wraps one shelf record, either an ordinary shelf or a smart shelf, and exposes one set of
 * properties over both kinds. Most properties read or write straight through to whichever wrapper
 * is present, with fallback values for fields that only one kind has; BookCount, Name and
 * BackgroundData are instead copied or cached in this object. Equality checks the kind and shelf
 * id first and then compares the public properties of the underlying records. The static wallpaper
 * helpers build a per-account, per-shelf file path under the local storage folder, and delete that
 * file only when it lies inside the wallpaper folder.
 */
using Dalneto.Utils.Data;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GarbeLia.Two.Model
{
    /// <summary>
    /// 本棚1段。
    /// </summary>
    public class BookShelfInfo : GalaSoft.MvvmLight.ObservableObject
    {
        #region コンストラクター
        /// <summary>
        /// 本棚1段。
        /// </summary>
        /// <param name="srcVal"></param>
        public BookShelfInfo(Info.GarbeLia.Database.BookShelfWrapper srcVal)
        {
            // Each of the first two constructors sets one record and the kind flag that matches
            // it. The book count is copied once, so later changes to the record's bookCount are
            // not seen through BookCount.
            _shelf = srcVal;
            _bookCount = _shelf.bookCount;
            _isSmartBookshelf = false;
            _name = null;
        }
        /// <summary>
        /// 本棚1段。
        /// </summary>
        /// <param name="srcVal"></param>
        public BookShelfInfo(Info.GarbeLia.Database.SmartBookShelfWrapper srcVal)
        {
            _smartShelf = srcVal;
            _bookCount = _smartShelf.bookCount;
            _isSmartBookshelf = true;
            _name = null;
        }
        /// <summary>
        /// 本棚1段。
        /// </summary>
        /// <param name="srcVal"></param>
        public BookShelfInfo(BookShelfInfo srcVal)
        {
            // A copy shares the same underlying records, so writes made through one copy's
            // pass-through properties show in the other. The cached name and background data are
            // not copied; they are rebuilt from the record.
            _shelf = srcVal._shelf;
            _smartShelf = srcVal._smartShelf;
            _isSmartBookshelf = srcVal._isSmartBookshelf;

            // The count is reread from the record rather than taken from srcVal, so a BookCount
            // set on the source is not carried over.
            if (_shelf != null) _bookCount = _shelf.bookCount;
            else if (_smartShelf != null) _bookCount = _smartShelf.bookCount;
            _name = null;

        }
        #endregion

        #region 本棚のスマ本棚フラグ処理
        /// <summary>
        /// Set by the constructor. The setter changes only this flag, not which record is held, and
        /// the flag takes part in both equality and the hash.
        /// </summary>
        private bool _isSmartBookshelf;
        #region
        public bool IsSmartBookshelf
        {
            get
            {
                return _isSmartBookshelf;
            }
            set
            {
                _isSmartBookshelf = value;
            }
        }
        #endregion
        #endregion
        #region 本棚の冊数処理
        /// <summary>
        /// -1 is the initial value. Each constructor overwrites it with the record's count, except
        /// the copy constructor when srcVal holds neither record.
        /// </summary>
        private int _bookCount = -1;
        #region
        public int BookCount
        {
            get
            {
                return _bookCount;
            }
            set
            {
                if (Set(() => BookCount, ref _bookCount, value))
                {
                    this.RaisePropertyChanged(() => BookCount);
                }
            }
        }
        #endregion
        #endregion

        #region 本棚の現物処理
        /// <summary>
        /// Only one of these is set by the first two constructors. Getters that fall through to
        /// _smartShelf when _shelf is null assume the smart record is present.
        /// </summary>
        private Info.GarbeLia.Database.BookShelfWrapper _shelf;
        private Info.GarbeLia.Database.SmartBookShelfWrapper _smartShelf;
        #endregion

        #region 本棚の各種情報
        #region 比較
        /// <summary>
        /// Hashes the kind marker plus the shelf id. For example, a smart shelf with id 12 hashes
        /// the string "S12" and an ordinary shelf with id 12 hashes "12". Instances that Equals
        /// accepts share kind and id, so they hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            string key = string.Empty;

            if (this.IsSmartBookshelf)
            {
                key += "S";
            }

            if (_shelf != null)
            {
                key += _shelf.bookShelfId;
            }
            else
            {
                key += _smartShelf.bookShelfId;
            }

            return key.GetHashCode();
        }
        public virtual bool Equals(BookShelfInfo other)
        {
            if ((object)other == null) return false;
            // Checks kind first, then id, then the records' public properties. Two instances
            // holding no record at all are equal.
            if (_isSmartBookshelf != other._isSmartBookshelf) return false;

            if (_shelf != null)
            {
                if (_shelf.bookShelfId != other._shelf.bookShelfId) return false;
            }
            else if (_smartShelf != null && _smartShelf.bookShelfId != other._smartShelf.bookShelfId) return false;

            if (_shelf == null && other._shelf == null && _smartShelf == null && other._smartShelf == null) return true;

            if (_shelf != null && other._shelf != null)
            {
                // Matching ids are not enough: the two records must also pass
                // ObjectUtil.PublicInstancePropertiesEqual.
                return ObjectUtil.PublicInstancePropertiesEqual(_shelf, other._shelf);
            }

            // If one side holds an ordinary record and the other a smart one, this returns false.
            return (_smartShelf != null && other._smartShelf != null && ObjectUtil.PublicInstancePropertiesEqual(_smartShelf, other._smartShelf));
        }

        public override bool Equals(object obj)
        {
            // Anything that is not a BookShelfInfo becomes null and compares unequal.
            return Equals(obj as BookShelfInfo);
        }

        /// <summary>
        /// Uses the same null rules as BookShelfBackgroundData.IsEqual, but compares the records
        /// through ObjectUtil.PublicInstancePropertiesEqual instead of by type-specific key fields.
        /// </summary>
        public static bool BackgroundDataEquals(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper oneBGData, Info.GarbeLia.Database.BookShelfBackgroundDataWrapper otherBGData)
        {
            if (oneBGData == null && otherBGData == null) return true;
            if (oneBGData == null) return false;
            if (otherBGData == null) return false;
            return ObjectUtil.PublicInstancePropertiesEqual(oneBGData, otherBGData);
        }
        #endregion
        #region 本棚ID。
        public int BookShelfId
        {
            get
            {
                if (_shelf != null) return _shelf.bookShelfId;
                else return _smartShelf.bookShelfId;
            }
        }
        #endregion
        #region 本棚の名前処理
        private string _name = null;

        public string Name
        {
            get
            {
                // An empty cached name is treated like no name and reloaded, so "" assigned
                // through the setter is replaced by the record's name on the next read. A smart
                // shelf whose name is null reads as an empty string.
                if (_name == null || 0 >= _name.Length)
                {
                    if (_shelf != null) _name = _shelf.name;
                    else if (_smartShelf.name != null) _name = _smartShelf.name;
                    else _name = string.Empty;
                }
                return _name;
            }
            set
            {
                if (Set(() => Name, ref _name, value))
                {
                    this.RaisePropertyChanged(() => Name);
                }
            }
        }
        #endregion
        #region 本棚のロック処理
        public bool LockFlag
        {
            get
            {
                // Only ordinary shelves can be locked; smart shelves always read false.
                return (
                    _shelf != null
                    &&
                    _shelf.lockFlag
                    );
            }
        }
        #endregion
        #region 本棚の表示順番処理
        public int DisplayOrder
        {
            get
            {
                if (_shelf != null) return _shelf.displayOrder;
                else return _smartShelf.displayOrder;
            }
        }
        #endregion
        #region デフォルト本棚フラグ。
        public bool DefaultFlag
        {
            get
            {
                // Smart shelves always read false here. IsDefaultBookshelf below computes the same
                // value.
                return (
                    _shelf != null
                    &&
                    _shelf.defaultFlag
                    );
            }
        }
        #endregion

        #region 本棚の背景を変更する。
        public void ModifyBackground(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper backgroundData)
        {
            // Goes through the BackgroundData setter, so the stored value is a new wrapper built
            // from backgroundData rather than the caller's object.
            this.BackgroundData = backgroundData;
        }
        #endregion
        #region 本棚の背景情報。
        Info.GarbeLia.Database.BookShelfBackgroundDataWrapper _backgroundData = null;
        #endregion
        #region
        /// <summary>
        /// 本棚の背景情報。
        /// </summary>
        public Info.GarbeLia.Database.BookShelfBackgroundDataWrapper BackgroundData
        {
            get
            {
                // Taken from the record on first read and then cached. Once it is set, whether
                // here or through ModifyBackground, this class no longer reads the record's own
                // backgroundData and does not update it.
                if (_backgroundData == null)
                {
                    if (_shelf != null)
                    {
                        _backgroundData = _shelf.backgroundData;
                    }
                    else if (_smartShelf != null)
                    {
                        _backgroundData = _smartShelf.backgroundData;
                    }
                }
                return _backgroundData;
            }
            set
            {
                _backgroundData = new Info.GarbeLia.Database.BookShelfBackgroundDataWrapper(value);
            }
        }
        #endregion
        #region 本棚・スマ本棚の表示情報。
        /// <summary>
        /// 本棚の表示種別
        /// </summary>
        public Info.GarbeLia.Database.CLI_BOOKSHELF_DISPLAY_TYPE DisplayType
        {
            get
            {
                if (_shelf != null)
                {
                    return _shelf.displayType;
                }
                else
                {
                    return _smartShelf.displayType;
                }

            }
            set
            {
                // Writes to whichever records are present. Both checks run, unlike the index
                // setters below, which stop at the first record found.
                if (_shelf != null)
                {
                    _shelf.displayType = value;
                }
                if (_smartShelf != null)
                {
                    _smartShelf.displayType = value;
                }
            }
        }
        /// <summary>
        /// 最後に存在した本棚番号
        /// </summary>
        public int lastSIndex
        {
            get
            {
                // Ordinary shelves report shelf index and book position, and smart shelves report
                // section index and section order, under the same two properties.
                if (_shelf != null)
                {
                    return _shelf.lastShelfIndex;
                }
                else
                {
                    return _smartShelf.lastSectionIndex;
                }

            }
            set
            {
                // With neither record present, the setter does nothing.
                if (_shelf != null)
                {
                    _shelf.lastShelfIndex = value;
                    return;
                }
                if (_smartShelf != null)
                {
                    _smartShelf.lastSectionIndex = value;
                    return;
                }
            }
        }
        /// <summary>
        /// 最後に存在した棚の順番。
        /// </summary>
        public int lastPosition
        {
            get
            {
                if (_shelf != null)
                {
                    return _shelf.lastBookPosition;
                }
                else
                {
                    return _smartShelf.lastSectionOrder;
                }
            }
            set
            {
                if (_shelf != null)
                {
                    _shelf.lastBookPosition = value;
                    return;
                }
                if (_smartShelf != null)
                {
                    _smartShelf.lastSectionOrder = value;
                    return;
                }
            }
        }
        /// <summary>
        /// ご参考までに本IDを保持（スマ本棚は除く）
        /// </summary>
        public int LastBookId
        {
            get
            {
                // -1 for smart shelves, which keep no book id; setting a value on a smart shelf is
                // ignored.
                if (_shelf != null)
                {
                    return _shelf.lastBookId;
                }
                return -1;
            }
            set
            {
                if (_shelf != null)
                {
                    _shelf.lastBookId = value;
                }
            }
        }
        public int? LastSectionType
        {
            get
            {
                // Null for ordinary shelves, which have no section type. The setter writes only to
                // a smart shelf.
                if (_smartShelf != null)
                {
                    return _smartShelf.lastSectionType;
                }
                return null;
            }
            set
            {
                if (_smartShelf != null)
                {
                    _smartShelf.lastSectionType = value.Value;
                }
            }
        }
        /// <summary>
        /// 検索条件。
        /// </summary>
        public string SearchCondition
        {
            get
            {
                // Ordinary shelves have no search condition and return empty.
                if (_shelf != null)
                {
                    return string.Empty;
                }
                else
                {
                    return _smartShelf.searchCondition;
                }
            }
        }
        #endregion
        #region 本棚容量。
        /// <summary>
        /// 本棚容量。
        /// </summary>
        public int shelfCount
        {
            get
            {
                // Capacity exists only on ordinary shelves; smart shelves read 0 and ignore
                // writes.
                if (_shelf != null)
                {
                    return _shelf.shelfCount;
                }
                return 0;
            }
            set
            {
                if (_shelf == null) return;
                _shelf.shelfCount = value;
            }
        }
        #endregion

        #region デフォルト本棚についての話です。
        public bool IsDefaultBookshelf
        {
            get
            {
                return (
                    _shelf != null
                    &&
                    _shelf.defaultFlag
                    );
            }
        }
        #endregion

        #region
        /// <summary>
        /// Deletes the wallpaper file for a shelf of the given kind and id under the current
        /// account, subject to the folder check in DeleteWallpaperFile.
        /// </summary>
        public static void DeleteWallpaper(int bookShelfID, bool isSmartBookshelf)
        {
            DeleteWallpaperFile(GetWallpaperPath(bookShelfID, isSmartBookshelf));
        }
        #endregion

        #region
        /// <summary>
        /// The full path is the wallpaper folder, then the account-hash file name, then a fixed
        /// suffix. It therefore depends on the account that is signed in at call time.
        /// </summary>
        internal static string GetWallpaperPath(int bookShelfID, bool isSmartBookshelf)
        {
            //アカウントIDのハッシュを先頭にしたファイル名を生成する
            string targetStorageFolderPath = ComputeWallpaperFileName(bookShelfID, isSmartBookshelf);

            //末尾にファイル名を付けて返す
            targetStorageFolderPath += StringDecoder.GetString(-905215004);
            return Path.Combine(GetWallpaperFolder(), targetStorageFolderPath);
        }

        /// <summary>
        /// The SHA-256 of the UTF-8 account id is written as 64 upper-case hex characters. A fixed
        /// string, a second string chosen by shelf kind, and the decimal shelf id follow it. A null
        /// account id is hashed as empty text, so all such calls share one name prefix.
        /// </summary>
        internal static string ComputeWallpaperFileName(int bookShelfID, bool isSmartBookshelf)
        {
            //アカウントIDのハッシュを生成する
            string pathWallpaperImageHash = "";
            using (SHA256CryptoServiceProvider sha256 = new SHA256CryptoServiceProvider())
            {
                var text = AccountManager.GetInstance().GetAccountId() ?? string.Empty;
                byte[] passwordBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in passwordBytes)
                {
                    sb.Append(b.ToString("X2"));
                }
                pathWallpaperImageHash = sb.ToString();
            }

            var targetStorageFolderPath = pathWallpaperImageHash + StringDecoder.GetString(-905200068)
                                            + (isSmartBookshelf ? StringDecoder.GetString(-905212694) : StringDecoder.GetString(-905212158))
                                            + bookShelfID;
            return targetStorageFolderPath;
        }
        #endregion

        #region
        internal static string GetWallpaperFolder()
        {
            // A subfolder of the user's local storage folder. The repository is queried on each
            // call, so nothing is cached.
            return Path.Combine(ViewModel.ViewModelLocator.GetUserRepository().GetLocalStorageFolder(), StringDecoder.GetString(-905215024));
        }
        #endregion

        #region 背景ファイルの削除。
        internal static void DeleteWallpaperFile(string localFileName)
        {
            // Blank names and any path outside the wallpaper folder are ignored, and a failing
            // delete is swallowed. The call therefore neither throws from the delete nor reports
            // whether the file was removed.
            if (string.IsNullOrEmpty(localFileName)) return;
            if (string.IsNullOrWhiteSpace(localFileName)) return;
            if (!IsInWallpaperFolder(localFileName)) return;

            try
            {
                System.IO.File.Delete(localFileName);
            }
            catch (Exception) { }
        }
        #endregion
        internal static bool IsInWallpaperFolder(string localFileName)
        {
            if (string.IsNullOrEmpty(localFileName)) return false;
            if (string.IsNullOrWhiteSpace(localFileName)) return false;

            var basePath = GetWallpaperFolder();
            // The path must start with the folder path exactly as GetWallpaperFolder builds it.
            // The match is case-sensitive, so a path that differs only in letter case counts as
            // outside.
            return localFileName.IndexOf(basePath) == 0;
        }
        #endregion
    }
}
