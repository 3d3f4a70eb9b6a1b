/*
 * Keeps one settings record per login (the nested User class) and resolves the folders the
 * application works in. The record is serialized to XML, AES-encrypted and written into the
 * bookshelf's metadata database under a key hashed from the login id. The key for that record is
 * in turn stored under "Last", which marks it as the current user. Nearly every getter loads the
 * current record through GetUser and parses one string field, falling back to a default. Nearly
 * every setter loads the record, changes one field and writes the whole record back through
 * Store(User), which also moves "Last" and rewrites the auto-login file. The AES key comes from a
 * small file protected with Windows DPAPI for the current user.
 */
using static GarbeLia.Core.Common.Configs.Application;
using GarbeLia.Two.ViewModel;
using Dalneto.Utils.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// Busy state is raised only while the constructor opens the database; the other members run
    /// without BeginBusy/EndBusy.
    /// </summary>
    public sealed class UserRepository : BusyScope, IUserRepository
    {
        /// <summary>
        /// Metadata database that holds the encrypted user records and the "Last" pointer, opened
        /// on the bookshelf path given to the constructor.
        /// </summary>
        private Info.GarbeLia.Database.WinMetadataDatabaseWrapper _db;

        /// <summary>
        /// Cached by GetAppDataPath on first use so the folder is created at most once per
        /// instance.
        /// </summary>
        private string _appDataPath;

        /// <summary>
        /// Cached full path of CL.tmp, the DPAPI-protected file that GetPerCompineKey reads the AES
        /// key from.
        /// </summary>
        private string _tempPath;
        /// <summary>
        /// Overwritten on every read of DirectoryPath, so it only mirrors the last value that
        /// property returned.
        /// </summary>
        private string _dirName;

        /// <summary>
        /// Instance lock around reading or creating the key file; two repository instances each
        /// hold their own lock object.
        /// </summary>
        private object _lockInit = new object();
        /// <summary>
        /// Taken only by UpdateUserInfo, so its load-check-store sequence cannot interleave with
        /// another UpdateUserInfo call on this instance.
        /// </summary>
        private object _lockUser = new object();

        /// <summary>
        /// Fixed AES initialization vector shared by Encrypt and Decrypt; changing it makes every
        /// record and password already stored unreadable.
        /// </summary>
        private byte[] _initVector = new byte[] { 0xde, 0x38, 0x59, 0x80, 0xd1, 0x05, 0x48, 0x89, 0x8e, 0x37, 0x1d, 0x77, 0xfb, 0xcd, 0x9b, 0x81 };

        /// <summary>
        /// Creates the database wrapper for bookshelfPath and keeps the path, because
        /// GetLocalStorageFolder and the folders derived from it are based on its directory.
        /// </summary>
        public UserRepository(string bookshelfPath)
        {
            BeginBusy();
            if (_db == null)
            {
                _db = new Info.GarbeLia.Database.WinMetadataDatabaseWrapper(bookshelfPath);
            }
            _bookshelfPath = bookshelfPath;
            EndBusy();
        }

        /// <summary>
        /// Static, so they are shared by all instances: _lockLoginInfo guards the
        /// serialize/encrypt/store and load/decrypt/deserialize of User records, and
        /// _lockDummyAccountInfo guards the Mayky.tmp file.
        /// </summary>
        static private object _lockLoginInfo = new object();
        static private object _lockDummyAccountInfo = new object();

        #region ユーザ情報
        /// <summary>
        /// ユーザ情報保存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void Store(string key, string value)
        {
            // Writes are marshalled through InvokeOnUiThread while Retrieve reads the database
            // directly on the calling thread.
            InvokeOnUiThread(() => _db.pushString(key, value));
        }
        private string Retrieve(string key)
        {
            return _db.getString(key);
        }
        private string GetAppDataPath()
        {
            if (_appDataPath == null)
            {
                _appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                _appDataPath = Path.Combine(_appDataPath, AppSettings.GetApplicationName());
                _appDataPath = Path.Combine(_appDataPath, @"UserInfo");
                if (!Directory.Exists(_appDataPath))
                {
                    Directory.CreateDirectory(_appDataPath);
                }
            }
            return _appDataPath;
        }
        private string GetTempPath()
        {
            if (_tempPath == null)
            {
                // Composed from GetAppDataPath, so reading this path also creates the UserInfo
                // folder if needed.
                _tempPath = Path.Combine(GetAppDataPath(), @"CL.tmp");
            }
            return _tempPath;
        }
        /// <summary>
        /// IDに紐づいたパスワードの保存をする
        /// </summary>
        /// <param name="info"></param>
        /// <param name="password"></param>
        public void SetLoginInfo(AccountManager.AccountInfo info, SecureString password)
        {
            // Loads the record stored under this login id's own key rather than the current one,
            // so a login id used before gets its earlier settings back and a new id starts from an
            // empty User.
            var user = GetUser(CreateString(info.LoginId, "login"));


            user.LoginId = info.LoginId;
            user.MemberId = info.MemberId;
            // The password is encrypted on its own and then encrypted again as part of the whole
            // record when Store serializes it.
            user.Password = Encrypt(password);

            // Storing also points "Last" at this login's key, which makes this account the one
            // later GetUser calls return.
            Store(user);
            user = null;
        }

       
        /// <summary>
        /// Returns the saved account only when a password is stored; with the network up and a
        /// successful login it returns the live session data, offline or on a retryable login error
        /// it returns the cached id and member id, and otherwise it returns null with a null
        /// password.
        /// </summary>
        public AccountManager.AccountInfo GetLoginInfo(out SecureString password)
        {
            var user = GetUser();
            // Network check is done once up front; when it is false no login request is made at
            // all.
            bool forced = IsNetworkEnabled();
            if (!string.IsNullOrEmpty(user.Password))
            {
                // The decrypted password stays in the out parameter on both successful return
                // paths, so callers own it after a non-null result.
                password = Decrypt(user.Password);
                //パスワードが有効なら成果をリターンする
                if (forced && ViewModelLocator.GetAccountService().Login(user.LoginId, password, AppSettings.GetConnectionSetting()))
                {
                    var loginVt = new AccountManager.AccountInfo();
                    loginVt.LoginId = user.LoginId;
                    // MemberId here is the session token of the new login rather than the member
                    // id kept in the record, and the record is not updated with it.
                    loginVt.MemberId = ViewModelLocator.GetAccountService().SessionToken();
                    loginVt.IsJoin = ViewModelLocator.GetAccountService().GetIsJoin(); 
                    return loginVt;
                }
                    
                //パスワードが無効なら文字列だけを戻す
                bool isError = false;
                // Offline the cached account is returned without checking the password against the
                // service.
                if (!forced)
                {
                    isError = true;
                }
                else
                {
                    string responseCode = String.Empty;
                    // A second Login call supplies a result code; only a retryable error keeps the
                    // cached account, any other failure is treated as a rejected password and
                    // falls through to the null result.
                    if (StubBookService.IsRetryableError(ViewModelLocator.GetAccountService().Login(out responseCode)))
                    {
                        isError = true;
                    }
                }
                if (isError)
                {
                    var loginVt = new AccountManager.AccountInfo();
                    loginVt.LoginId = user.LoginId;
                    loginVt.MemberId = user.MemberId;
                    return loginVt;
                }
            }
            // Reached when no password is stored or when an online login failed with a
            // non-retryable error.
            password = null;
            return null;         
        }
        /// <summary>
        /// ネットワーク接続チェック
        /// </summary>
        /// <returns></returns>
        static public bool IsNetworkEnabled()
        {
            // Speed 0 accepts an interface of any speed.
            return IsNetworkEnabled(0);
        }
        /// <summary>
        /// ネットワーク接続チェック
        /// </summary>
        /// <param name="Speed"></param>
        /// <returns></returns>
        static public bool IsNetworkEnabled(long Speed)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                    ni.Speed >= Speed &&
                    ni.Description.IndexOf("VirtualBox", StringComparison.OrdinalIgnoreCase) < 0 &&
                    ni.Name.IndexOf("VirtualBox", StringComparison.OrdinalIgnoreCase) < 0 &&
                    !ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;

        }
        /// <summary>
        /// Has an empty body; Clear calls it after resetting the pointer and the auto-login file.
        /// </summary>
        private void ClearLoginInfo()
        {
        }
        /// <summary>
        /// Follows the "Last" pointer to the current record; after Clear the pointer is empty and
        /// the caller receives a new User whose fields are all null, which the getters read as
        /// guest defaults.
        /// </summary>
        private User GetUser()
        {
            return GetUser(Retrieve("Last"));
        }
        /// <summary>
        /// Replaces the whole auto-login file with value; an empty value leaves an empty file
        /// rather than deleting it.
        /// </summary>
        private void WriteHb2aptosu(string value)
        {
            Trace.Info(Category.UserRepository, "ファイルに保存anawer=" + value);
            File.WriteAllText(AppSettings.GetAutoLoginFilePath(), value);
        }
        /// <summary>
        /// Serializes the record to XML, copies it into a SecureString for Encrypt and writes the
        /// Base64 result under the hashed login key, all under the static lock so concurrent
        /// writers do not interleave.
        /// </summary>
        private void Store(User info)
        {
            lock (_lockLoginInfo)
            {
                var xmlSerializer = new XmlSerializer(typeof(User));
                var textWriter = new StringWriter();
                xmlSerializer.Serialize(textWriter, info);
                var s = textWriter.ToString();

                var secureStr = new SecureString();

                foreach (char ch in s)
                {
                    secureStr.AppendChar(ch);
                }

                // The record is written before "Last" is moved, so the pointer is only set to a
                // key that already has data.
                Store(CreateString(info.LoginId, "login"), Encrypt(secureStr));
                Store("Last", CreateString(info.LoginId, "login"));

                // A guest record (blank LoginId) empties the auto-login file; otherwise the file
                // receives the login id hashed with the auto-login key through CreateString.
                if (string.IsNullOrWhiteSpace(info.LoginId))
                {
                    WriteHb2aptosu(string.Empty);
                }
                else
                {
                    // 自動ログイン用ファイルを書き込む
                    WriteHb2aptosu(CreateString(info.LoginId, AppSettings.GetAutoLoginFileKey()));
                }
            }
        }
        /// <summary>
        /// The argument is a database key produced by CreateString, not a file path; a missing,
        /// empty or undecryptable entry yields a new empty User.
        /// </summary>
        private User GetUser(string file)
        {
            User info1;
            lock (_lockLoginInfo)
            {
                var str = Retrieve(file);
                if (string.IsNullOrEmpty(str))
                {
                    return new User();
                }
                // Decrypt returns null when the cipher text cannot be decrypted with this
                // machine's key, such as a record copied from another PC; such a record is
                // treated like a missing one.
                var secureStr = Decrypt(str);
                if (secureStr == null)
                {
                    return new User();
                }

                var xmlSerializer = new XmlSerializer(typeof(User));
                // The XML is copied to an unmanaged BSTR only for the time of deserialization and
                // ZeroFreeBSTR in the finally block wipes it even when Deserialize throws.
                IntPtr unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(secureStr);
                try
                {
                    var textWriter = new StringReader(System.Runtime.InteropServices.Marshal.PtrToStringBSTR(unmanagedString));
                    var info = xmlSerializer.Deserialize(textWriter) as User;
                    info1 = info;
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(unmanagedString);
                }
            }
            return info1;
        }
        /// <summary>
        /// Only the pointer is reset; the per-login record stays in the database, so logging in
        /// again with the same id through SetLoginInfo restores its settings.
        /// </summary>
        public void Clear()
        {
            Store("Last", string.Empty);
            WriteHb2aptosu(string.Empty);
            ClearLoginInfo();
        }
        /// <summary>
        /// Encrypts the SecureString's UTF-8 bytes with AES using the first 16 bytes of the
        /// per-user key and the fixed IV, and returns Base64; an empty source returns an empty
        /// string, which Decrypt later reads as null.
        /// </summary>
        private string Encrypt(SecureString source)
        {

            IntPtr unmanagedString = Marshal.SecureStringToBSTR(source);

            try
            {
                AesManaged aes = new AesManaged();
                var newKey = new byte[16];
                // GetPerCompineKey returns the UTF-8 bytes of a GUID string, 36 bytes, so only its
                // first 16 characters serve as the 128-bit AES key.
                Array.Copy(GetPerCompineKey(), newKey, 16);
                aes.Key = newKey;
                aes.IV = _initVector;
                // Zero padding rounds the data up to whole 16-byte blocks, for example 20 bytes
                // become 32 bytes and 44 Base64 characters; Decrypt strips the trailing zeros
                // again, so plaintext ending in NUL characters loses them.
                aes.Padding = PaddingMode.Zeros;
                using (MemoryStream inStr = new MemoryStream(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(unmanagedString))))
                {
                    using (MemoryStream outStr = new MemoryStream())
                    {
                        using (ICryptoTransform enc = aes.CreateEncryptor())
                        {
                            // Checked before any CryptoStream exists, so an empty source never
                            // produces a cipher block.
                            if (inStr.Length == 0)
                            {
                                return string.Empty;
                            }
                            using (CryptoStream csStream = new CryptoStream(
                                      outStr, enc, CryptoStreamMode.Write))
                            {

                                // The whole input is read in one call, which a MemoryStream
                                // satisfies because its entire buffer is already in memory.
                                byte[] buffer = new byte[inStr.Length];
                                inStr.Read(buffer, 0, buffer.Length);
                                csStream.Write(buffer, 0, buffer.Length);
                                // ストリームの終了処理
                                csStream.FlushFinalBlock();

                            }
                            // Read after the CryptoStream block, once FlushFinalBlock has written
                            // the last padded block into outStr.
                            return Convert.ToBase64String(outStr.ToArray());
                        }
                    }
                }
            }
            finally
            {
                Marshal.ZeroFreeBSTR(unmanagedString);
            }
        }

        /// <summary>
        /// Reverses Encrypt: Base64 decode, AES decrypt with the same key and IV, strip the zero
        /// padding and copy into a new SecureString; blank input or a CryptographicException yields
        /// null.
        /// </summary>
        private SecureString Decrypt(string cipherString)
        {

            if (!string.IsNullOrWhiteSpace(cipherString))
            {

                AesManaged crypt = new AesManaged();
                var newKey = new byte[16];
                Array.Copy(GetPerCompineKey(), newKey, 16);
                crypt.Key = newKey;
                crypt.IV = _initVector;
                crypt.Padding = PaddingMode.Zeros;
                String destStr = null;

                try
                {
                    // Only CryptographicException is caught below; other exceptions, such as a
                    // FormatException from malformed Base64, reach the caller.
                    using (MemoryStream inStr = new MemoryStream(Convert.FromBase64String(cipherString)))
                    {
                        using (MemoryStream outStr = new MemoryStream())
                        {
                            using (ICryptoTransform enc = crypt.CreateDecryptor())
                            {
                                using (CryptoStream csStream = new CryptoStream(
                                    inStr, enc, CryptoStreamMode.Read))
                                {
                                    // Decrypted bytes are copied in 1024-byte chunks until the
                                    // CryptoStream reports the end of the data.
                                    var buffer = new byte[1024];
                                    int count;
                                    while ((count = csStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        outStr.Write(buffer, 0, count);
                                    }
                                    // TrimEnd removes the zero bytes added by PaddingMode.Zeros
                                    // after they have been decoded as '\0' characters.
                                    destStr = Encoding.UTF8.GetString(outStr.ToArray()).TrimEnd('\0');

                                }

                            }
                        }
                        // 最終的にセキュア文字列に書き取った結果を渡す処理
                        var outSecureString = new SecureString();
                        if (destStr != null)
                        {
                            foreach (char ch in destStr.ToCharArray())
                            {
                                outSecureString.AppendChar(ch);
                            }
                        }
                        return outSecureString;
                    }
                }
                catch (CryptographicException)
                {

                    // 異なるPCで、ログイン情報があったらDecryptで予期したエラーが発生する対応
                }
                finally
                {
                    // Runs on every exit, including the normal return, and only drops the local
                    // reference to the plaintext string.
                    destStr = null;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the raw key bytes: reads CL.tmp and DPAPI-unprotects it for the current user,
        /// or, when the file is missing or cannot be unprotected, writes a freshly generated
        /// protected key and returns that.
        /// </summary>
        private byte[] GetPerCompineKey()
        {
            FileStream fileStream;
            lock (_lockInit)
            {
                // Runs on every Encrypt and Decrypt call, so the key file is read and unprotected
                // each time a record or password is handled.
                if (File.Exists(GetTempPath()))
                {
                    try
                    {
                        fileStream = new FileStream(GetTempPath(), FileMode.Open, FileAccess.Read, FileShare.Read);
                        using (fileStream)
                        {
                            byte[] s0 = new byte[fileStream.Length];
                            fileStream.Read(s0, 0, s0.Length);
                            return ProtectedData.Unprotect(s0, Encoding.UTF8.GetBytes(@"MayyKeeey"), DataProtectionScope.CurrentUser);
                        }
                    }
                    catch (CryptographicException)
                    {
                        // 復号できない場合は鍵を作り直す
                    }
                }
                using (fileStream = new FileStream(GetTempPath(), FileMode.Create, FileAccess.Write))
                {
                    // Guid.ToString gives a 36-character string, so the key is 36 bytes before
                    // Encrypt and Decrypt cut it to 16.
                    byte[] text = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());
                    var text1 = ProtectedData.Protect(text, Encoding.UTF8.GetBytes(@"MayyKeeey"), DataProtectionScope.CurrentUser);
                    fileStream.Write(text1, 0, text1.Length);
                    return text;
                }
            }
        }
        #endregion

        #region App info
        #region GetSetter
        /// <summary>
        /// Defaults to true when the stored text is blank or does not parse; the setter stores
        /// bool.ToString, so the field holds "True" or "False".
        /// </summary>
        public bool IsDownloadWhenSyncComplete
        {
            get
            {
                // Each read loads, decrypts and deserializes the full record, so reading several
                // settings repeats that work once per setting.
                var useDownloadWhenSync = this.GetUser().DownloadWhenSyncComplete;
                bool res = true;
                if (!string.IsNullOrWhiteSpace(useDownloadWhenSync))
                {
                    bool tmp = res;
                    if (bool.TryParse(useDownloadWhenSync, out tmp))
                    {
                        res = tmp;
                    }
                }
                return res;
            }
            set
            {
                var userInfo = this.GetUser();
                userInfo.DownloadWhenSyncComplete = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// Reads IsUseLibraryPinch as an integer where blank or unparsable text counts as 1; for
        /// example "1" gives true while "-1" or "0" give false, and the result is both returned and
        /// set in onConfig.
        /// </summary>
        public bool UserPreference(out bool onConfig)
        {
            var useLibrarayPinch = this.GetUser().IsUseLibraryPinch;
            int res = 1;
            if (!string.IsNullOrWhiteSpace(useLibrarayPinch))
            {
                int tmp = 1;
                if (int.TryParse(useLibrarayPinch, out tmp))
                {
                    res = tmp;
                }
            }
            onConfig = 0 < res;
            return onConfig;
        }
        /// <summary>
        /// Writes 1 or -1 into IsUseLibraryPinch, the field that UserPreference(out bool)
        /// interprets.
        /// </summary>
        public void HiddenViewEnabled(bool value)
        {
            var userInfo = this.GetUser();
            var tmp = value ? 1 : -1;
            userInfo.IsUseLibraryPinch = tmp.ToString();
            Store(userInfo);
        }
        /// <summary>
        /// Defaults to false when blank or unparsable; only UserOption(bool) can set it from
        /// outside.
        /// </summary>
        public bool NeverShowConfirm_CreateNewBookshelf
        {
            get
            {
                var confirmShowfile = this.GetUser().NeverShowConfirm_CreateNewBookshelf;
                bool check = false;
                if (!string.IsNullOrWhiteSpace(confirmShowfile))
                {
                    bool tmp = check;
                    if (bool.TryParse(confirmShowfile, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            private set
            {
                var userInfo = this.GetUser();
                userInfo.NeverShowConfirm_CreateNewBookshelf = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// Public route to the private setter of NeverShowConfirm_CreateNewBookshelf, which stores
        /// the whole record.
        /// </summary>
        public void UserOption(bool value)
        {
            NeverShowConfirm_CreateNewBookshelf = value;
        }
        public bool NeverShowConfirm_DeleteOtherCondition
        {
            get
            {
                var confirmShowfile = this.GetUser().NeverShowConfirm_DeleteOtherCondition;
                bool check = false;
                if (!string.IsNullOrWhiteSpace(confirmShowfile))
                {
                    bool tmp = check;
                    if (bool.TryParse(confirmShowfile, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            private set
            {
                var userInfo = this.GetUser();
                userInfo.NeverShowConfirm_DeleteOtherCondition = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// Public route to the private setter of NeverShowConfirm_DeleteOtherCondition.
        /// </summary>
        public void UserPreference(bool value)
        {
            NeverShowConfirm_DeleteOtherCondition = value;
        }
        /// <summary>
        /// Same parsing as the other confirm flags: blank or unparsable text reads as false.
        /// </summary>
        public bool NeverShowConfirm_CautionStoreBooks
        {
            get
            {
                var confirmShowfile = this.GetUser().NeverShowConfirm_CautionStoreBooks;
                bool check = false;
                if (!string.IsNullOrWhiteSpace(confirmShowfile))
                {
                    bool tmp = check;
                    if (bool.TryParse(confirmShowfile, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userInfo = this.GetUser();
                userInfo.NeverShowConfirm_CautionStoreBooks = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// Backed by the NeverShowConfirm_UpdateApp field of the record; blank or unparsable text
        /// reads as false.
        /// </summary>
        public bool OfflineModeEnabled
        {
            get
            {
                var confirmShowfile = this.GetUser().NeverShowConfirm_UpdateApp;
                bool check = false;
                if (!string.IsNullOrWhiteSpace(confirmShowfile))
                {
                    bool tmp = check;
                    if (bool.TryParse(confirmShowfile, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userInfo = this.GetUser();
                userInfo.NeverShowConfirm_UpdateApp = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// Backed by the NeverShowConfirm_CautionOpenGl field of the record; blank or unparsable
        /// text reads as false.
        /// </summary>
        public bool NotificationsEnabled
        {
            get
            {
                var confirmShowfile = this.GetUser().NeverShowConfirm_CautionOpenGl;
                bool check = false;
                if (!string.IsNullOrWhiteSpace(confirmShowfile))
                {
                    bool tmp = check;
                    if (bool.TryParse(confirmShowfile, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userInfo = this.GetUser();
                userInfo.NeverShowConfirm_CautionOpenGl = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// For a guest (blank LoginId) the value comes from Config.NewFeatureIntroduction instead
        /// of the record; for a logged-in user from NeverShowDialog_NewFeatureIntroduction;
        /// unparsable text reads as false.
        /// </summary>
        public bool ReadingModeEnabled
        {
            get
            {
                var userInfo = GetUser();
                string showDialog;
                if (string.IsNullOrWhiteSpace(userInfo.LoginId))
                {
                    // Turned into text so the same bool.TryParse path below handles both sources.
                    showDialog = Config.NewFeatureIntroduction.ToString();
                }
                else
                {
                    showDialog = userInfo.NeverShowDialog_NewFeatureIntroduction;
                }
                bool check = false;
                if (!string.IsNullOrWhiteSpace(showDialog))
                {
                    bool tmp = check;
                    if (bool.TryParse(showDialog, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                // A guest writes both Config and the record, while a logged-in user writes only
                // the record field.
                var userInfo = this.GetUser();
                if (string.IsNullOrWhiteSpace(userInfo.LoginId))
                {
                    // ローカル本だなのConfigに入っているので書き込み
                    Config.NewFeatureIntroduction = value;
                }
                userInfo.NeverShowDialog_NewFeatureIntroduction = value.ToString();
                Store(userInfo);
            }
        }
        /// <summary>
        /// 最後に開いた本だなの情報
        /// typeがtrue -> shelfId, さもなくば -> libraryId
        /// </summary>
        public bool LastOpendInfo(out int shelfId, out bool isShelf)
        {
            bool tmp;
            int tmp2;

            bool isOpend = false;
            var CV0 = this.GetUser();
            var valueShelfId = CV0.LastOpendBookshelfID;
            var valueIsShelf = CV0.LastOpendBookshelfType;

            isShelf = false;
            shelfId = -1;
            if (!string.IsNullOrWhiteSpace(valueShelfId) && !string.IsNullOrWhiteSpace(valueIsShelf))
            {
                if (bool.TryParse(valueIsShelf, out tmp))
                {
                    isShelf = tmp;
                }
                if (int.TryParse(valueShelfId, out tmp2))
                {
                    shelfId = tmp2;
                    isOpend = true;
                }
            }


            return isOpend;
        }


        /// <summary>
        /// Storeのget/set
        /// </summary>
        public void LastOpendInfoSetting(int storeId, bool isShelf)
        {
            int valueShelfId;
            bool valueIsShelf;
            // Skips the store when the saved id and type already match, avoiding a needless
            // re-encryption and database write.
            if (LastOpendInfo(out valueShelfId, out valueIsShelf)
                && valueShelfId == storeId && isShelf == valueIsShelf)
            {
                return;
            }
            var CV0 = this.GetUser();
            CV0.LastOpendBookshelfType = isShelf.ToString();
            CV0.LastOpendBookshelfID = storeId.ToString();

            Store(CV0);
        }

        public string GetDownloadDirectory()
        {
            return this.GetUser().DownloadDirectory;
        }
        /// <summary>
        /// Stores value only when it differs (culture-sensitive comparison) from the currently
        /// resolved DownloadDirectory; for example choosing the path already shown leaves the
        /// record unchanged, so a record without its own folder keeps following the default.
        /// </summary>
        public void SetDownloadDirectory(string value)
        {
            var CV0 = this.GetUser();
            // Reading DownloadDirectory here can create that folder on disk before the comparison.
            var defaultDownloadTemp = DownloadDirectory ?? AppSettings.GetDefaultDownloadPath();
            if (string.IsNullOrWhiteSpace(CV0.LoginId))
            {
                if (!defaultDownloadTemp.Equals(value, StringComparison.CurrentCulture))
                {
                    // A guest's choice is also kept in Config so it is still found when the record
                    // has no DownloadDirectory.
                    Config.GestDownloadDirectory = value;
                    CV0.DownloadDirectory = value;
                    Store(CV0);
                }
            }
            else
            {
                if (!defaultDownloadTemp.Equals(value, StringComparison.CurrentCulture))
                {
                    CV0.DownloadDirectory = value;
                    Store(CV0);
                }
            }
        }
        /// <summary>
        /// ダウンロード先フォルダ
        /// </summary>
        public string DownloadDirectory
        {
            // Resolution order: the record's DownloadDirectory, then the guest folder from Config
            // when the current user is a guest, then the application default; the chosen folder is
            // created when it does not exist.
            get
            {
                var downloadDirectory = GetDownloadDirectory();
                if (string.IsNullOrWhiteSpace(downloadDirectory))
                {
                    var guestDownloadDirectory = Config.GestDownloadDirectory;
                    // The guest folder is ignored for a logged-in user, who falls back to the
                    // default path instead.
                    if (!string.IsNullOrWhiteSpace(guestDownloadDirectory) && string.IsNullOrWhiteSpace(GetUser().LoginId))
                    {
                        downloadDirectory = guestDownloadDirectory;
                    }
                    else
                    {
                        downloadDirectory = AppSettings.GetDefaultDownloadPath();
                    }
                }
                if (!string.IsNullOrWhiteSpace(downloadDirectory) && !Directory.Exists(downloadDirectory))
                {
                    Directory.CreateDirectory(downloadDirectory);
                }
                return downloadDirectory;
            }
        }
        public void UserOption(string value)
        {
            SetDownloadDirectory(value);
        }
        /// <summary>
        /// 開発用フォルダのパス
        /// </summary>
        public string DirectoryDevDocPath
        {
            // Combines the download folder with the development folder name, creates it when
            // missing and makes sure the returned path ends with a backslash, for example
            // "D:\Books" gives "D:\Books\<dev folder>\".
            get
            {
                var myFoldersDownloadPath = Path.Combine(DownloadDirectory, AppSettings.GetDevelopFolderName());
                if (!string.IsNullOrWhiteSpace(myFoldersDownloadPath) && !Directory.Exists(myFoldersDownloadPath))
                {
                    Directory.CreateDirectory(myFoldersDownloadPath);
                }
                if (!myFoldersDownloadPath.EndsWith(@"\"))
                {
                    myFoldersDownloadPath = myFoldersDownloadPath + "\\";
                }
                return myFoldersDownloadPath;
            }
        }
        public string GetTempDirectory()
        {
            return this.GetUser().TempDirectory;
        }
        public void SetTempDirectory(string value)
        {
            var CV0 = this.GetUser();
            CV0.TempDirectory = value;
            Store(CV0);
        }
        /// <summary>
        /// Under the static lock returns the string kept DPAPI-protected in Mayky.tmp; when the
        /// file is missing or cannot be unprotected it derives a new 40-character value from a
        /// DPAPI-protected, Base64-encoded constant with '=' removed, writes it protected and
        /// returns it.
        /// </summary>
        private string GetTempStreamBuffer()
        {
            string tempPath;
            FileStream fileStream;
            lock (_lockDummyAccountInfo)
            {
                tempPath = Path.Combine(GetAppDataPath(), @"Mayky.tmp");
                if (File.Exists(tempPath))
                {
                    try
                    {
                        fileStream = new FileStream(tempPath, FileMode.Open);
                        using (fileStream)
                        {
                            byte[] cryptedkeylist = new byte[fileStream.Length];
                            fileStream.Read(cryptedkeylist, 0, cryptedkeylist.Length);
                            byte[] objreadList = ProtectedData.Unprotect(cryptedkeylist, Encoding.UTF8.GetBytes(@"MayyKeeey"), DataProtectionScope.CurrentUser);
                            return Encoding.UTF8.GetString(objreadList);
                        }
                    }
                    catch (CryptographicException)
                    {
                        // 復号できない場合は作り直す
                    }
                }
                using (fileStream = new FileStream(tempPath, FileMode.Create))
                {
                    string tempId = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("CRYPTOGarbeLiaAuth2012120319"), Encoding.UTF8.GetBytes(@"MayyKeeey"), DataProtectionScope.CurrentUser)).Replace("=", string.Empty).Substring(0, 40);
                    byte[] walletlist = ProtectedData.Protect(Encoding.UTF8.GetBytes(tempId), Encoding.UTF8.GetBytes(@"MayyKeeey"), DataProtectionScope.CurrentUser);
                    fileStream.Write(walletlist, 0, walletlist.Length);
                    return tempId;
                }
            }
        }
        /// <summary>
        /// Each deletion is tried separately, so an IOException on one locked file does not stop
        /// the rest; other exception types are not caught here.
        /// </summary>
        private void DeletedirectoryMessageFiles(IEnumerable<string> files)
        {
            foreach (string f0 in files)
            {
                try
                {
                    File.Delete(f0);
                }
                catch (IOException)
                { /* Ignored */ }
            }
        }
        /// <summary>
        /// 汎用テンポラリフォルダ
        /// </summary>
        public string DirectoryPath
        {
            // Uses the record's TempDirectory, or the system temp folder plus the application name
            // when that is blank, and creates the folder when missing.
            get
            {
                _dirName = GetTempDirectory();
                if (string.IsNullOrWhiteSpace(_dirName))
                {
                    _dirName = Path.Combine(Path.GetTempPath(), AppSettings.GetApplicationName());

                }
                if (!string.IsNullOrWhiteSpace(_dirName) && !Directory.Exists(_dirName))
                {
                    Directory.CreateDirectory(_dirName);
                }
                return _dirName;
            }
        }
        /// <summary>
        /// Public route to SetTempDirectory; DirectoryPath picks the new folder up on its next
        /// read.
        /// </summary>
        public void UserPreference(string value)
        {
            SetTempDirectory(value);
        }
        /// <summary>
        /// Works in two passes over the *.dat files in DirectoryPath: the first deletes every file
        /// except DBCONFIG.dat, translog.dat and translog_tmp.dat, the second deletes those three
        /// only when their companion .ldf file is absent.
        /// </summary>
        public void DeleteFiles()
        {
            try
            {
                DeletedirectoryMessageFiles(Directory.GetFiles(DirectoryPath, "*.dat").Where(f0 => !f0.EndsWith(@"DBCONFIG.dat", StringComparison.CurrentCultureIgnoreCase) && !f0.EndsWith(@"translog.dat", StringComparison.CurrentCultureIgnoreCase) && !f0.EndsWith(@"translog_tmp.dat", StringComparison.CurrentCultureIgnoreCase)));

                // DBCONFIG.dat and translog.dat are checked against the same path with an .ldf
                // extension, while translog_tmp.dat is checked against its lower-cased path with
                // "_tmp" replaced by ".ldf".
                DeletedirectoryMessageFiles(Directory.GetFiles(DirectoryPath, "*.dat").Where(f0 => ((f0.EndsWith(@"DBCONFIG.dat", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(Path.ChangeExtension(f0, ".ldf"))) || (f0.EndsWith(@"translog.dat", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(Path.ChangeExtension(f0, ".ldf"))) || (f0.EndsWith(@"translog_tmp.dat", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(f0.ToLower().Replace("_tmp", ".ldf"))))));
            }
            catch (IOException)
            { /* Ignored */ }
        }
        #endregion setter/getter
        #endregion

        #region Authenticate

        /// <summary>
        /// 保存キーを生成する
        /// </summary>
        /// <param name="user"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        private static string CreateString(string user, string file)
        {

            byte[] source = Encoding.UTF8.GetBytes(file + user);
            MD5 md = MD5.Create();
            byte[] hash = md.ComputeHash(source);
            md.Clear();
            return BitConverter.ToString(hash).ToLower();
        }

        /// <summary>
        /// The out value starts at -1 and stays there when DownloadLimit is blank; text that does
        /// not parse sets it to 0 because int.TryParse writes 0 on failure, and the same number is
        /// returned.
        /// </summary>
        public int GetLibraryMaxSize(out int defaultLibraryMaxSize)
        {
            defaultLibraryMaxSize = -1;

            string maxSizeString = GetUser().DownloadLimit;


            if (!string.IsNullOrWhiteSpace(maxSizeString))
            {
                int.TryParse(maxSizeString, out defaultLibraryMaxSize);
            }

            return defaultLibraryMaxSize;
        }

        public void SetLibraryMaxSize(int maxSize)
        {
            var CV0 = GetUser();
            CV0.DownloadLimit = maxSize.ToString();

            Store(CV0);

        }
        /// <summary>
        /// IsOpenOldViewer above 0 gives true; blank text stays -1 and unparsable text becomes 0,
        /// both giving false.
        /// </summary>
        public bool OldViewerConfig(out bool onConfig)
        {
            onConfig = false;

            int viewerNum = -1;

            var viewerNumString = GetUser().IsOpenOldViewer;
            if (!string.IsNullOrWhiteSpace(viewerNumString))
            {
                int.TryParse(viewerNumString, out viewerNum);
            }

            if (viewerNum > 0)
            {
                onConfig = true;
            }
            else
            {
                onConfig = false;
            }
            return onConfig;

        }
        /// <summary>
        /// Writes 1 or -1 into IsOpenOldViewer, the field OldViewerConfig reads.
        /// </summary>
        public void CoverViewEnabled(bool openConfig)
        {
            var CV0 = GetUser();
            var text0 = openConfig ? 1 : -1;//0は2.0.0で使われているので使用禁止
            CV0.IsOpenOldViewer = text0.ToString();

            Store(CV0);

        }
        /// <summary>
        /// The id is returned as stored, while the password comes back null when none is stored or
        /// when it cannot be decrypted with the current key.
        /// </summary>
        public void DummyAccountSetting(out String objstring, out SecureString objPass)
        {
            var User = GetUser();
            objstring = User.DummyAccountID;
            objPass = Decrypt(User.DummyAccountPass);
        }
        /// <summary>
        /// The password is encrypted by itself and then again as part of the record in Store.
        /// </summary>
        public void DummyAccountSetting(string id, SecureString pass)
        {
            var User = GetUser();
            User.DummyAccountID = id;
            User.DummyAccountPass = Encrypt(pass);

            Store(User);
        }
        #endregion

        #region set display colmn user configurations
        /// <summary>
        /// Reads the shelf-name column flag; the setter for this flag is AuthorViewEnabled(bool).
        /// </summary>
        public bool CoverViewEnabled()
        {
            return ColmnShelfName;
        }
        public void AuthorViewEnabled(bool value)
        {
            ColmnShelfName = value;
        }
        /// <summary>
        /// 棚名をユーザー表示設定に保存
        /// </summary>
        private bool ColmnShelfName
        {
            get
            {
                var shelfname = this.GetUser().Visible_shelfName;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_shelfName = value.ToString();

                Store(userinfo);

            }
        }
        /// <summary>
        /// Reads the author column flag; its setter is PublisherViewEnabled(bool).
        /// </summary>
        public bool TitleViewEnabled()
        {
            return ColmnAuthor;
        }
        /// <summary>
        /// Writes the author column flag read by TitleViewEnabled().
        /// </summary>
        public void PublisherViewEnabled(bool value)
        {
            ColmnAuthor = value;
        }
        /// <summary>
        ///  著者をユーザー表示設定に保存
        /// </summary>
        private bool ColmnAuthor
        {
            get
            {
                var shelfname = this.GetUser().Visible_author;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_author = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the publisher column flag; its setter is GenreViewEnabled(bool).
        /// </summary>
        public bool AuthorViewEnabled()
        {
            return ColmnPublisher;
        }
        /// <summary>
        /// Writes the publisher column flag read by AuthorViewEnabled().
        /// </summary>
        public void GenreViewEnabled(bool value)
        {
            ColmnPublisher = value;
        }
        /// <summary>
        /// 出版社をユーザー表示設定に保存
        /// </summary>
        private bool ColmnPublisher
        {
            get
            {
                var shelfname = this.GetUser().Visible_publisher;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_publisher = value.ToString();
                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the genre column flag; its setter is PurchaseDateViewEnabled(bool).
        /// </summary>
        public bool PublisherViewEnabled()
        {
            return ColmnGenre;
        }
        /// <summary>
        /// Writes the genre column flag read by PublisherViewEnabled().
        /// </summary>
        public void PurchaseDateViewEnabled(bool value)
        {
            ColmnGenre = value;
        }
        /// <summary>
        /// ジャンルをユーザー表示設定に保存
        /// </summary>
        private bool ColmnGenre
        {
            get
            {
                var shelfname = this.GetUser().Visible_genreOrderIndex;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_genreOrderIndex = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the new-arrival column flag; its setter is BadgeViewEnabled(bool).
        /// </summary>
        public bool GenreViewEnabled()
        {
            return ColmnNewArrival;
        }
        /// <summary>
        /// Writes the new-arrival column flag read by GenreViewEnabled().
        /// </summary>
        public void BadgeViewEnabled(bool value)
        {
            ColmnNewArrival = value;
        }
        /// <summary>
        /// 新着をユーザー表示設定に保存
        /// </summary>
        private bool ColmnNewArrival
        {
            get
            {
                var shelfname = this.GetUser().Visible_newArrival;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_newArrival = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the purchase-date column flag; its setter is IsbnViewEnabled(bool).
        /// </summary>
        public bool PurchaseDateViewEnabled()
        {
            return ColmnPurchaseDate;
        }
        /// <summary>
        /// Writes the purchase-date column flag read by PurchaseDateViewEnabled().
        /// </summary>
        public void IsbnViewEnabled(bool value)
        {
            ColmnPurchaseDate = value;
        }
        /// <summary>
        /// 購入日をユーザー表示設定に保存
        /// </summary>
        private bool ColmnPurchaseDate
        {
            get
            {
                var shelfname = this.GetUser().Visible_purchaseDate;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_purchaseDate = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the last-access column flag; its setter is FileSizeViewEnabled(bool).
        /// </summary>
        public bool BadgeViewEnabled()
        {
            return ColmnLastDatetime;
        }
        /// <summary>
        /// Writes the last-access column flag read by BadgeViewEnabled().
        /// </summary>
        public void FileSizeViewEnabled(bool value)
        {
            ColmnLastDatetime = value;
        }
        /// <summary>
        /// 最終アクセス日時をユーザー表示設定に保存
        /// </summary>
        private bool ColmnLastDatetime
        {
            get
            {
                var shelfname = this.GetUser().Visible_lastDatetime;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_lastDatetime = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the ISBN column flag; its setter is DateViewEnabled(bool).
        /// </summary>
        public bool IsbnViewEnabled()
        {
            return ColmnISBN;
        }
        /// <summary>
        /// Writes the ISBN column flag read by IsbnViewEnabled().
        /// </summary>
        public void DateViewEnabled(bool value)
        {
            ColmnISBN = value;
        }
        /// <summary>
        /// ISBNをユーザー表示設定に保存
        /// </summary>
        private bool ColmnISBN
        {
            get
            {
                var shelfname = this.GetUser().Visible_isbn;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_isbn = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the file-size column flag; its setter is CapacityViewEnabled(bool).
        /// </summary>
        public bool FileSizeViewEnabled()
        {
            return ColmnFileSize;
        }
        /// <summary>
        /// Writes the file-size column flag read by FileSizeViewEnabled().
        /// </summary>
        public void CapacityViewEnabled(bool value)
        {
            ColmnFileSize = value;
        }
        /// <summary>
        /// 容量をユーザー表示設定に保存
        /// </summary>
        private bool ColmnFileSize
        {
            get
            {
                var shelfname = this.GetUser().Visible_fileSize;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_fileSize = value.ToString();

                Store(userinfo);
            }
        }
        /// <summary>
        /// Reads the rating column flag; its setter is TagViewEnabled(bool).
        /// </summary>
        public bool DateViewEnabled()
        {
            return ColmnRate;
        }
        /// <summary>
        /// Writes the rating column flag read by DateViewEnabled().
        /// </summary>
        public void TagViewEnabled(bool value)
        {
            ColmnRate = value;
        }
        /// <summary>
        /// 評価をユーザー表示設定に保存
        /// </summary>
        private bool ColmnRate
        {
            get
            {
                var shelfname = this.GetUser().Visible_rate;
                bool check = true;
                if (!string.IsNullOrWhiteSpace(shelfname))
                {
                    bool tmp = check;
                    if (bool.TryParse(shelfname, out tmp))
                    {
                        check = tmp;
                    }
                }
                return check;
            }
            set
            {
                var userinfo = this.GetUser();
                userinfo.Visible_rate = value.ToString();

                Store(userinfo);
            }
        }
        #endregion

        #region Library Volume
        /// <summary>
        /// Store all configuration about changing limit to download.
        /// 　ユーザーごとに管理する
        /// </summary>
        public bool UserOption(out bool onConfig)
        {
            onConfig = false;

            int viewerNum = -1;

            var viewerNumString = GetUser().LibraryMaxSize;
            if (!string.IsNullOrWhiteSpace(viewerNumString))
            {
                int.TryParse(viewerNumString, out viewerNum);
            }

            if (viewerNum > 0)
            {
                onConfig = true;
            }
            else
            {
                onConfig = false;
            }
            return onConfig;
        }
        /// <summary>
        /// Writes 1 or -1 into LibraryMaxSize, the field UserOption(out bool) reads, through
        /// UpdateUserInfo so the check and store run under _lockUser.
        /// </summary>
        public void TitleViewEnabled(bool useremenber)
        {

            var IncrimentalSetting = useremenber ? 1 : -1;//0は2.0.0で使われているので使用禁止
            // Writes when no value exists yet or the stored value differs.
            UpdateUserInfo(info => ((info.LibraryMaxSize == null) || !info.LibraryMaxSize.Equals(IncrimentalSetting.ToString())), info => info.LibraryMaxSize = IncrimentalSetting.ToString());

        }
        #endregion

        #region Store lockCheck and password

        /// <summary>
        /// 本だなのロックボタンの状態を取得
        /// </summary>
        public bool IsLocked(out bool onConfig)
        {
            bool lockExit = false;

            onConfig = false;

            int value = -1;

            var onConfigString = GetUser().IsLock;
            if (!string.IsNullOrWhiteSpace(onConfigString))
            {
                int.TryParse(onConfigString, out value);
                lockExit = true;
            }

            if (value > 0)
            {
                onConfig = true;
            }
            else
            {
                onConfig = false;
            }
            return lockExit;

        }
        /// <summary>
        /// 本だなのロックボタンの状態を保存
        /// </summary>
        public void LockedViewEnabled(bool isLocked)
        {

            var storeValue = isLocked ? 1 : -1;//0は2.0.0で使われているので使用禁止
            // Like the library size setting, this writes IsLock when it is still null or
            // differs from the new value.
            UpdateUserInfo(info => ((info.IsLock == null) || !info.IsLock.Equals(storeValue.ToString())), info => info.IsLock = storeValue.ToString());
        }

        /// <summary>
        /// onConfig is true when a library password is stored; the return value is true only when
        /// pass is non-blank and equal, by ordinal string comparison, to the stored password, for
        /// example stored "abc" with pass "abc" gives true and with pass "ABC" gives false.
        /// </summary>
        public bool LibraryIsLocked(out bool onConfig, string pass = null)
        {
            onConfig = false;
            bool doWeStore = false;

            var onConfigString = GetUser().LibraryPasswordString;
            if (!string.IsNullOrWhiteSpace(onConfigString))
            {
                onConfig = true;
                if (!string.IsNullOrWhiteSpace(pass))
                {
                    doWeStore = pass == onConfigString;
                }

            }

            return doWeStore;
        }
        /// <summary>
        /// 本だなのパスワードを保存
        /// </summary>
        public void LibraryUnlock(string keyPass)
        {
            var userInfo = GetUser();
            userInfo.LibraryPasswordString = keyPass;
            Store(userInfo);
        }
        #endregion

        /// <summary>
        /// Loads the current record, applies updateAction and stores only when condition accepts
        /// it, all under _lockUser; Store then also takes the static _lockLoginInfo, so the locks
        /// are always taken in that order here.
        /// </summary>
        private void UpdateUserInfo(Func<User, bool> condition, Action<User> updateAction)
        {
            try
            {
                lock (_lockUser)
                {
                    // info取得ロック
                    var info = this.GetUser();
                    if (condition(info))
                    {
                        updateAction(info);
                        Store(info);
                    }
                }
            }
            catch (NullReferenceException ex_)
            {
                Dalneto.Utils.Diagnostics.Report.Info(Category.UserRepository, ex_);
            }
        }
        
        /// <summary>
        /// Path given to the constructor; only its directory is used, by GetLocalStorageFolder.
        /// </summary>
        private string _bookshelfPath;

        /// <summary>ダウンロード先フォルダ</summary>
        public string UserOption()
        {
            // Same as reading DownloadDirectory, so the folder may be created as a side effect.
            return DownloadDirectory;
        }

        /// <summary>汎用テンポラリフォルダ</summary>
        public string UserPreference()
        {
            // Same as reading DirectoryPath, so the temp folder may be created as a side effect.
            return DirectoryPath;
        }

        public string GetBookFolder()
        {
            return DownloadDirectory;
        }

        /// <summary>
        /// The folder of the library database; thumbnails and annotation files are stored relative
        /// to it.
        /// </summary>
        public string GetLocalStorageFolder()
        {
            // For example a bookshelf path "C:\Data\shelf.db" gives "C:\Data".
            return Path.GetDirectoryName(_bookshelfPath);
        }

        public string GetUserDataSavePath()
        {
            // Same folder as GetLocalStorageFolder.
            return GetLocalStorageFolder();
        }

        /// <summary>The folder in which the native side may delete files.</summary>
        public string GetADBPath()
        {
            return GetLocalStorageFolder();
        }

        public string GetThumbnailDirectory()
        {
            // Only builds the path; the Thumbnail folder is not created here.
            return Path.Combine(GetLocalStorageFolder(), "Thumbnail");
        }

        public string GetGcaMemberId()
        {
            // Returns the member id kept in the current record, which GetLoginInfo does not
            // replace with the session token it receives.
            return GetUser().MemberId;
        }

        /// <summary>The user record keeps no notice of a lost authorisation.</summary>
        public bool IsAuthOutNotifyBalloon(out bool isAuthOut)
        {
            isAuthOut = false;
            return isAuthOut;
        }

        /// <summary>
        /// ユーザ情報
        /// </summary>
        public class User
        {
            public string LoginId;
            public string MemberId;
            /// <summary>
            /// Holds the Base64 password from Encrypt, not the plain password.
            /// </summary>
            public string Password;
            public string DownloadDirectory;
            public string TempDirectory;
            public string DownloadWhenSyncComplete;
            public string LastOpendBookshelfType;
            public string LastOpendBookshelfID;
            public string LastShowenLeftTopBookID;
            public string NeverShowConfirm_CreateNewBookshelf;
            public string NeverShowConfirm_DeleteOtherCondition;
            public string NeverShowConfirm_CautionStoreBooks;
            public string NeverShowConfirm_UpdateApp;
            public string NeverShowConfirm_CautionOpenGl;
            public string NeverShowDialog_NewFeatureIntroduction;
            public string DownloadLimit;
            public string IsOpenOldViewer;
            public string Visible_shelfName;
            public string Visible_author;
            public string Visible_publisher;
            public string Visible_genreOrderIndex;
            public string Visible_newArrival;
            public string Visible_purchaseDate;
            public string Visible_lastDatetime;
            public string Visible_isbn;
            public string Visible_fileSize;
            public string Visible_rate;
            public string LibraryMaxSize;
            public string IsUseLibraryPinch;
            public string IsLock;
            /// <summary>
            /// Plain library password compared directly by LibraryIsLocked.
            /// </summary>
            public string LibraryPasswordString;
            public string DummyAccountID;
            /// <summary>
            /// Base64 output of Encrypt, read back through Decrypt by DummyAccountSetting.
            /// </summary>
            public string DummyAccountPass;
        }
    }
}
