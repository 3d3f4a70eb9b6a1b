/*
 * Stores one encrypted settings record per login ID and offers each setting through typed getters
 * and setters. A record is a User object serialized to XML, encrypted with AES, Base64-encoded and
 * written to the metadata database. The encryption key comes from a file protected with DPAPI, and
 * the database key is hashed from the login ID. A separate USER_LAST entry names the key of the
 * record saved most recently. Every getter and setter goes through GetUserWithLegacy, which
 * follows USER_LAST, so all settings apply to that last saved user. Credential lookup can also log
 * in through the main view model and fall back to stored values when offline; other members create
 * download and temp folders on demand and delete stale temp files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Dalneto.Utils.Diagnostics;
using ns = GarbeLia.Core.Common.Configs.Application;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Info.GarbeLia.Database;
using GarbeLia.Two.ViewModel;

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// Implements IUserRepository on top of AppInitializerBase and keeps no User in memory, so each
    /// getter decrypts and deserializes the stored record again.
    /// </summary>
    public sealed class UserRepository : AppInitializerBase, IUserRepository
    {
        /// <summary>
        /// Taken only by setUser, so read-compare-write updates made through it do not interleave;
        /// inside it GetUser and SetUser take _writeLock, always in that order.
        /// </summary>
        private object _lockLoginUserName = new object();
        /// <summary>
        /// Serializes GetMyEncode so two threads cannot both find the key file missing and each
        /// write a different key.
        /// </summary>
        private object _lockMachineId = new object();
        /// <summary>
        /// Initialization vector shared by encryption and decryption of every stored value; data
        /// encrypted under one IV decrypts correctly only with the same bytes, so changing this
        /// array makes existing records unreadable.
        /// </summary>
        private byte[] _iv = new byte[] { 0xDE, 0x38, 0x59, 0x80, 0xD1, 0x05, 0x48, 0x89, 0x8E, 0x37, 0x1D, 0x77, 0xFB, 0xCD, 0x9B, 0x81 };
        /// <summary>
        /// Created in the constructor; ReadSetting and WriteSetting use it for every user record
        /// and for USER_LAST.
        /// </summary>
        private WinMetadataDatabaseWrapper _database;
        /// <summary>
        /// Cached result of UserDataDir, filled on first access.
        /// </summary>
        private string _userDataFileDir;
        /// <summary>
        /// Cached path of the key file, filled by MachineIDFileDir.
        /// </summary>
        private string _machineIDFileDir;
        /// <summary>
        /// Overwritten on every TempDirectoryForApp read, so it holds only the most recently
        /// computed path.
        /// </summary>
        private string _tempDirectoryForApp;
        /// <summary>
        /// Static, so all instances share it and reading or writing encrypted records is serialized
        /// across the process, not per repository.
        /// </summary>
        private static object _writeLock = new object();

        /// <summary>
        /// Setting keys: USER_LAST holds the key of the last stored user, whose record lies under
        /// USER_PREFIX plus the hashed login ID.
        /// </summary>
        private const string USER_LAST = "UserLast";
        private const string USER_PREFIX = "User";

        /// <summary>
        /// Builds the settings store by passing This to the database wrapper; the base constructor
        /// runs first.
        /// </summary>
        public UserRepository(string This)
            : base()
        {
            if (_database == null)
            {
                _database = new WinMetadataDatabaseWrapper(This);
            }
        }

        /// <summary>
        /// Queues the write on the thread pool and returns at once, so the value may not be stored
        /// yet when this method returns; the task is not awaited here.
        /// </summary>
        private void WriteSetting(string userName, string json)
        {
            Task.Factory.StartNew(() =>
            {
                _database.writeString(userName, json);
            });
        }

        /// <summary>
        /// Synchronous read of whatever text the database holds under the key; for user records
        /// that is the Base64 ciphertext made by ToSecureStringWithAES.
        /// </summary>
        private string ReadSetting(string userName)
        {
            return _database.getString(userName);
        }

        /// <summary>
        /// Resolves the roaming application data folder, then appends AppInfo.Application and
        /// CommonString.BOOKSHELF_DIR and creates the folder if missing; only the first call
        /// touches the disk, later calls reuse the cached path.
        /// </summary>
        private string UserDataDir
        {
            get
            {
                if (_userDataFileDir == null)
                {
                    _userDataFileDir
                        = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    _userDataFileDir = Path.Combine(_userDataFileDir, AppInfo.Application);
                    _userDataFileDir = Path.Combine(_userDataFileDir, CommonString.BOOKSHELF_DIR);
                    if (!Directory.Exists(_userDataFileDir))
                    {
                        Directory.CreateDirectory(_userDataFileDir);
                    }
                }

                return _userDataFileDir;
            }
        }

        /// <summary>
        /// Full path of a file named .dat inside UserDataDir that holds the protected key; reading
        /// it also creates UserDataDir.
        /// </summary>
        private string MachineIDFileDir
        {
            get
            {
                if (_machineIDFileDir == null)
                {
                    _machineIDFileDir = Path.Combine(UserDataDir, ".dat");
                }

                return _machineIDFileDir;
            }
        }

        /// <summary>
        /// Loads the record stored for this login ID, or a fresh User if none exists, and sets the
        /// login ID, the member ID from DeviceId and the encrypted password. It then saves the
        /// record, and SetUser also makes it the USER_LAST record, so later getters act on this
        /// user.
        /// </summary>
        public void SetCredential(AccountSession.AccountCredentials loginData, System.Security.SecureString securePassword)
        {
            User user = GetUser(ToHashValue(loginData.UserName, USER_PREFIX));
            user.LoginId = loginData.UserName;
            user.MemberId = loginData.DeviceId;
            user.Password = ToSecureStringWithAES(securePassword);
            SetUser(user);
            user = null;
        }

        /// <summary>
        /// Returns credentials for the last stored user and picks one of three outcomes. With a
        /// stored password and a network it tries LoginWithIndex; on success the device ID and
        /// session key come from the view model. When offline, or online with a retryable last
        /// error, it returns the stored login and member IDs. Otherwise, or when no password is
        /// stored, both the result and securePassword are null.
        /// </summary>
        public AccountSession.AccountCredentials GetCredential(out System.Security.SecureString securePassword)
        {
            User user = GetUserWithLegacy();
            // Checked once up front so the login attempt and the fallback decision see the same
            // answer.
            bool isOnline = IsOnline();

            if (!string.IsNullOrEmpty(user.Password))
            {
                // Decrypts the stored Base64 password; this out value is handed back on both the
                // online and the offline return.
                securePassword = ToSecureStringWithAES(user.Password);
                if (isOnline
                    && ViewModelLocator.GetMainViewModel().LoginWithIndex(user.LoginId, securePassword, AppInfo.ManagerId))
                {
                    AccountSession.AccountCredentials ret = new AccountSession.AccountCredentials();
                    ret.UserName = user.LoginId;
                    ret.DeviceId = ViewModelLocator.GetMainViewModel().GetUserName();
                    ret.SessionKey = ViewModelLocator.GetMainViewModel().GetAssertionId();
                    return ret;
                }
                else
                {
                    // Only offline or retryable failures keep the stored credentials; a
                    // non-retryable login failure falls through to the null return.
                    bool isRetError = false;
                    if(!isOnline)
                    {
                        isRetError=true;
                    }
                    else
                    {
                        string errMsg = String.Empty;
                        // The message from GetLastError lands in errMsg, but only the returned
                        // error value is classified.
                        if (LoginService.IsRetryableError(ViewModelLocator.GetMainViewModel().GetLastError(out errMsg)))
                        {
                            isRetError = true;
                        }
                    }
                    if (isRetError)
                    {
                        // SessionKey is left unset on this path; the device ID comes from the
                        // stored MemberId, not from the view model.
                        AccountSession.AccountCredentials ret = new AccountSession.AccountCredentials();
                        ret.UserName = user.LoginId;
                        ret.DeviceId = user.MemberId;
                        return ret;
                    }
                }
            }

            // Reached with no stored password or after a non-retryable failure; the out value is
            // reset to null even if it was set above.
            securePassword = null;
            return null;
        }

        /// <summary>
        /// A limit of 0 accepts an interface of any reported speed.
        /// </summary>
        public static bool IsOnline()
        {
            return HasUsableNetworkInterface(0);
        }

        /// <summary>
        /// True when the OS reports a network and at least one interface is up and is neither
        /// loopback nor tunnel. That interface must also report a Speed of at least limitedBps and
        /// must not look like a Teredo or DisplayLink adapter. Example: with limitedBps 10000000,
        /// an up Ethernet adapter at 1000000000 bps qualifies and one at 1000000 does not.
        /// </summary>
        public static bool HasUsableNetworkInterface(long limitedBps)
        {
            // Cheap global check first; when it is false no interface is examined.
            if (!NetworkInterface.GetIsNetworkAvailable())
                return false;

            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                // All conditions must hold, and the first interface meeting them ends the loop.
                // Teredo is matched as a case-insensitive substring of name or description, while
                // DisplayLink must equal the whole description.
                if (n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && n.Speed >= limitedBps
                    && n.Description.IndexOf("Teredo: ", StringComparison.OrdinalIgnoreCase) < 0
                    && n.Name.IndexOf("Teredo: ", StringComparison.OrdinalIgnoreCase) < 0
                    && !n.Description.Equals("DisplayLink", StringComparison.OrdinalIgnoreCase)
                    )
                    return true;
            }

            return false;
        }

        private void TryMigrationUserData()
        {
        }

        /// <summary>
        /// Reads the key name stored under USER_LAST, then loads the record under that key; this
        /// indirection is how every setting reaches the user saved last by SetUser.
        /// </summary>
        private User GetUserWithLegacy()
        {
            return GetUser(ReadSetting(USER_LAST));
        }

        /// <summary>
        /// Logs the text and overwrites the file at AppInfo.User.DB with it. SetUser passes a hash
        /// of the login ID or an empty string, and ClearSession passes an empty string.
        /// </summary>
        private void WriteAll(string json)
        {
            Trace.Info(0, "JSONを書き込みます" + json);
            File.WriteAllText(AppInfo.User.DB, json);
        }

        private void SetUser(User user)
        {
            // The lock covers serialization, encryption and queuing of both writes; the database
            // writes themselves run on tasks that may finish after the lock is released.
            lock (_writeLock)
            {
                // Serializes every public field of User into one XML string.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(User));

                // オブジェクトのシリアル化

                StringWriter writer = new StringWriter();
                xmlSerializer.Serialize(writer, user);
                string data = writer.ToString();


                // The XML is copied into a SecureString because the encrypting overload takes one
                // and reads it back through a BSTR.
                System.Security.SecureString ss = new System.Security.SecureString();
                string t = data;
                foreach (var ch in t)
                {
                    ss.AppendChar(ch);
                }

                // The record key is the hash of USER_PREFIX plus the login ID; an empty or null
                // login ID still hashes, to the hash of the prefix alone, so a user without a
                // login ID has a record of its own.
                WriteSetting(ToHashValue(user.LoginId, USER_PREFIX), ToSecureStringWithAES(ss));
                // Points USER_LAST at the record just written, which is how later
                // GetUserWithLegacy calls find it.
                WriteSetting(USER_LAST, ToHashValue(user.LoginId, USER_PREFIX));

                // The file at AppInfo.User.DB gets the login ID hashed with AppInfo.User.Database
                // as prefix, or is emptied when there is no login ID.
                if (string.IsNullOrWhiteSpace(user.LoginId))
                {
                    WriteAll(string.Empty);
                }
                else
                {
                    WriteAll(ToHashValue(user.LoginId, AppInfo.User.Database));
                }
            }
        }

        /// <summary>
        /// Returns a fresh, all-null User when nothing is stored under the key or when the record
        /// fails decryption. Deserialize returns null if the XML is not a User.
        /// </summary>
        private User GetUser(string name)
        {
            // Shares the static lock with SetUser, so a read does not run while another thread is
            // serializing or encrypting a record.
            lock (_writeLock)
            {
                // The key comes from USER_LAST or from ToHashValue; the value read is Base64
                // ciphertext of XML, whatever the variable name says.
                string json = ReadSetting(name);
                if (string.IsNullOrEmpty(json)) return new User();

                // Null here means decryption threw a CryptographicException, and the caller then
                // gets an empty User rather than an exception.
                System.Security.SecureString ss = ToSecureStringWithAES(json);
                if (ss == null) return new User();

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(User));

                // オブジェクトをシリアル化したXMLファイル からC#オブジェクトに変換
                IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss);
                // The BSTR holds the decrypted XML in unmanaged memory; the finally block zeroes
                // and frees it whether deserialization succeeds or throws.
                try
                {
                    using (StringReader reader = new StringReader(System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr)))
                    {
                        return (xmlSerializer.Deserialize(reader)) as User;
                    }
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr);
                }

            }
        }

        /// <summary>
        /// Blanks USER_LAST and empties the file at AppInfo.User.DB. The per-user records stay in
        /// the database, so a later SetCredential for the same login ID finds that user's earlier
        /// settings.
        /// </summary>
        public void ClearSession()
        {
            WriteSetting(USER_LAST, string.Empty);
            WriteAll(string.Empty);
            TryMigrationUserData();
        }

        /// <summary>
        /// Copies the SecureString into a BSTR, takes its UTF-8 bytes and encrypts them with
        /// AES-128 using the file-based key and the fixed IV, returning Base64. Zero padding fills
        /// the last block, so 20 input bytes become 32 cipher bytes and 44 Base64 characters. Empty
        /// input returns an empty string without encrypting.
        /// </summary>
        private string ToSecureStringWithAES(System.Security.SecureString securedString)
        {
            IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(securedString);
            try
            {
                // AesManaged keeps its default CBC mode; only key, IV and padding are set here.
                var aes = new AesManaged();
                byte[] key = new byte[16];
                // Only the first 16 bytes of the key material are used, giving a 128-bit key. When
                // the key file was written by GetMyEncode, the material is the 36 UTF-8 bytes of a
                // GUID string, so the key is its first 16 characters.
                System.Array.Copy(GetMyEncode(), key, 16);
                aes.Key = key;
                aes.IV = _iv;
                // Zero padding pairs with the TrimEnd('\0') in the decrypting overload; a
                // plaintext that itself ends in NUL characters loses them on the way back.
                aes.Padding = PaddingMode.Zeros;

                using (var input = new MemoryStream(Encoding.UTF8.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr))))
                using (var output = new MemoryStream())
                using (var encryptor = aes.CreateEncryptor())
                {
                    // Checked inside the try so the finally still zeroes the BSTR. An empty result
                    // here maps back to null in the decrypting overload.
                    if (input.Length == 0)
                    {
                        return string.Empty;
                    }
                    // FlushFinalBlock pads and writes the last block before output is read.
                    // Disposing the CryptoStream also closes output, but MemoryStream.ToArray
                    // still works on a closed stream.
                    using (var cryptStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
                    {
                        var data = new byte[input.Length];
                        input.Read(data, 0, data.Length);
                        cryptStream.Write(data, 0, data.Length);
                        cryptStream.FlushFinalBlock();
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr);
            }
        }

        /// <summary>
        /// Returns null for null, empty or whitespace input and when decryption throws a
        /// CryptographicException. Otherwise it returns a SecureString holding the UTF-8 text with
        /// trailing NULs removed. A malformed Base64 string throws FormatException, which is not
        /// caught here.
        /// </summary>
        private System.Security.SecureString ToSecureStringWithAES(string cryptedString)
        {
            if (!string.IsNullOrWhiteSpace(cryptedString))
            {
                var aes = new AesManaged();
                byte[] key = new byte[16];
                System.Array.Copy(GetMyEncode(), key, 16);
                aes.Key = key;
                aes.IV = _iv;
                aes.Padding = PaddingMode.Zeros;
                string decryptedString = null;
                try
                {
                    using (var input = new MemoryStream(Convert.FromBase64String(cryptedString)))
                    using (var output = new MemoryStream())
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    using (CryptoStream cryptStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                    {
                        // Reads in 1024-byte chunks until the CryptoStream reports end of data.
                        var buf = new byte[1024];
                        int size;
                        while ((size = cryptStream.Read(buf, 0, buf.Length)) > 0)
                        {
                            output.Write(buf, 0, size);
                        }
                        // Zero padding is not stripped by the decryptor, so the trailing '\0'
                        // characters are trimmed here.
                        decryptedString = Encoding.UTF8.GetString(output.ToArray()).TrimEnd('\0');
                    }



                    var secureString = new System.Security.SecureString();
                    if (decryptedString != null)
                    {
                        foreach (var ch in decryptedString.ToCharArray())
                        {
                            secureString.AppendChar(ch);
                        }
                    }

                    return secureString;
                }
                catch (CryptographicException)
                {
                }
                finally
                {
                    decryptedString = null;
                }
            }
            // Also reached after a caught CryptographicException, because the empty catch falls
            // through.
            return null;
        }

        /// <summary>
        /// Returns the raw key material and creates it on first use. The file holds a GUID string
        /// protected with DPAPI for the current Windows user, with CommonString.KEY_ENTROPY as
        /// extra entropy, so only that user account can unprotect it. If the file is missing or
        /// Unprotect throws a CryptographicException, a new GUID replaces it. Records encrypted
        /// under the old key then no longer decrypt to their original text.
        /// </summary>
        private byte[] GetMyEncode()
        {
            lock (_lockMachineId)
            {
                if (File.Exists(MachineIDFileDir))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(MachineIDFileDir, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // Reads the whole file in one call into a buffer sized by its length.
                            byte[] buffer = new byte[fs.Length];
                            fs.Read(buffer, 0, buffer.Length);
                            return ProtectedData.Unprotect(buffer, Encoding.UTF8.GetBytes(CommonString.KEY_ENTROPY), DataProtectionScope.CurrentUser);
                        }
                    }
                    catch (CryptographicException)
                    {
                    }
                }

                // FileMode.Create truncates an existing unreadable file; only the protected bytes
                // go to disk, while the plain bytes are returned.
                using (FileStream fs = new FileStream(MachineIDFileDir, FileMode.Create, FileAccess.Write))
                {
                    // ファイルが存在しないか復号できない場合は新しく作成する
                    byte[] result = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());
                    byte[] buffer = ProtectedData.Protect(result, Encoding.UTF8.GetBytes(CommonString.KEY_ENTROPY), DataProtectionScope.CurrentUser);
                    fs.Write(buffer, 0, buffer.Length);
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads DownloadWhenSyncComplete from the last stored record; missing or unparseable
        /// values count as true.
        /// </summary>
        public bool DownloadWhenSyncComplete
        {
            get
            {
                return IsDownloadWhenSyncComplete();
            }
        }

        /// <summary>
        /// Stores value in DownloadWhenSyncComplete of the last stored record.
        /// </summary>
        public void SetAutoLogin(bool value)
        {
            SetDownloadWhenSyncComplete(value);
        }

        /// <summary>
        /// Boolean.TryParse ignores case and surrounding whitespace, so "True" from bool.ToString
        /// and "true" both parse; a value such as "yes" keeps the default true.
        /// </summary>
        private bool IsDownloadWhenSyncComplete()
        {
            User user = GetUserWithLegacy();
            string retVal = user.DownloadWhenSyncComplete;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        /// <summary>
        /// Stores bool.ToString(), i.e. "True" or "False", which the getter parses back.
        /// </summary>
        private void SetDownloadWhenSyncComplete(bool value)
        {
            User user = GetUserWithLegacy();
            user.DownloadWhenSyncComplete = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Reads IsUseLibraryPinch as an integer, where values above 0 give true and values of 0 or
        /// below give false. Missing or unparseable text keeps the default 1 and gives true.
        /// Example: "-1" gives false and "abc" gives true.
        /// </summary>
        public bool GetDeleteFlag(out bool isUseLibraryPinch)
        {
            User user = GetUserWithLegacy();
            string retVal = user.IsUseLibraryPinch;
            int ret = 1;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                int parseResult = ret;
                if (Int32.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            isUseLibraryPinch = ret > 0;
            return isUseLibraryPinch;
        }

        /// <summary>
        /// Writes 1 for true and -1 for false into IsUseLibraryPinch, the field GetDeleteFlag
        /// reads.
        /// </summary>
        public void SetMailNotice(bool value)
        {
            User user = GetUserWithLegacy();


            int retVal = (value) ? 1 : -1;
            user.IsUseLibraryPinch = retVal.ToString();

            SetUser(user);
        }

        /// <summary>
        /// Reads NeverShowConfirm_CreateNewBookshelf; missing or unparseable values give false.
        /// </summary>
        public bool NeverShowConfirmCreateNewBookshelf
        {
            get
            {
                return IsNeverShowConfirm_CreateNewBookshelf();
            }
        }

        /// <summary>
        /// Stores value in NeverShowConfirm_CreateNewBookshelf.
        /// </summary>
        public void SetStatusFlag(bool value)
        {
            SetNeverShowConfirm_CreateNewBookshelf(value);
        }

        private bool IsNeverShowConfirm_CreateNewBookshelf()
        {
            User user = GetUserWithLegacy();
            string retVal = user.NeverShowConfirm_CreateNewBookshelf;
            // Default false here, unlike DownloadWhenSyncComplete and the Visible fields, so an
            // empty record reads as not suppressed.
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetNeverShowConfirm_CreateNewBookshelf(bool value)
        {
            User user = GetUserWithLegacy();
            user.NeverShowConfirm_CreateNewBookshelf = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Reads NeverShowConfirm_DeleteOtherCondition; missing or unparseable values give false.
        /// </summary>
        public bool NeverShowConfirmDeleteOtherCondition
        {
            get
            {
                return IsNeverShowConfirm_DeleteOtherCondition();
            }
        }

        /// <summary>
        /// Stores value in NeverShowConfirm_DeleteOtherCondition.
        /// </summary>
        public void SetDeleteFlag(bool value)
        {
            SetNeverShowConfirm_DeleteOtherCondition(value);
        }

        private bool IsNeverShowConfirm_DeleteOtherCondition()
        {
            User user = GetUserWithLegacy();
            string retVal = user.NeverShowConfirm_DeleteOtherCondition;
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetNeverShowConfirm_DeleteOtherCondition(bool value)
        {
            User user = GetUserWithLegacy();
            user.NeverShowConfirm_DeleteOtherCondition = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns NeverShowConfirm_CautionStoreBooks; missing or unparseable values give false.
        /// </summary>
        public bool IsEnabled()
        {
            return IsNeverShowConfirm_CautionStoreBooks();
        }

        /// <summary>
        /// Stores value in NeverShowConfirm_CautionStoreBooks.
        /// </summary>
        public void SetEnabled(bool value)
        {
            SetNeverShowConfirm_CautionStoreBooks(value);
        }

        private bool IsNeverShowConfirm_CautionStoreBooks()
        {
            User user = GetUserWithLegacy();
            string retVal = user.NeverShowConfirm_CautionStoreBooks;
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetNeverShowConfirm_CautionStoreBooks(bool value)
        {
            User user = GetUserWithLegacy();
            user.NeverShowConfirm_CautionStoreBooks = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Both accessors use the last stored record: get parses NeverShowConfirm_UpdateApp with
        /// default false, and set reads, changes and saves the whole record.
        /// </summary>
        public bool NeverShowConfirmUpdateApp
        {
            get
            {
                return IsNeverShowConfirm_UpdateApp();
            }
            set
            {
                SetNeverShowConfirm_UpdateApp(value);
            }
        }

        private bool IsNeverShowConfirm_UpdateApp()
        {
            User user = GetUserWithLegacy();
            string retVal = user.NeverShowConfirm_UpdateApp;
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetNeverShowConfirm_UpdateApp(bool value)
        {
            User user = GetUserWithLegacy();
            user.NeverShowConfirm_UpdateApp = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns NeverShowConfirm_CautionOpenGl; missing or unparseable values give false.
        /// </summary>
        public bool IsVerified()
        {
            return IsNeverShowConfirm_CautionOpenGl();
        }

        /// <summary>
        /// Stores value in NeverShowConfirm_CautionOpenGl.
        /// </summary>
        public void SetVerified(bool value)
        {
            SetNeverShowConfirm_CautionOpenGl(value);
        }

        private bool IsNeverShowConfirm_CautionOpenGl()
        {
            User user = GetUserWithLegacy();
            string retVal = user.NeverShowConfirm_CautionOpenGl;
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetNeverShowConfirm_CautionOpenGl(bool value)
        {
            User user = GetUserWithLegacy();
            user.NeverShowConfirm_CautionOpenGl = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns the new-feature dialog flag, whose source depends on whether the last record has
        /// a login ID.
        /// </summary>
        public bool IsSubscribed()
        {
            return IsNeverShowDialog_NewFeatureIntroduction();
        }

        public void SetSubscribed(bool value)
        {
            SetNeverShowDialog_NewFeatureIntroduction(value);
        }

        /// <summary>
        /// Without a login ID the value comes from ns.Config.NewFeatureIntroduction, not from the
        /// record. With one, NeverShowDialog_NewFeatureIntroduction is parsed with default false.
        /// </summary>
        private bool IsNeverShowDialog_NewFeatureIntroduction()
        {
            var user = GetUserWithLegacy();
            string retVal;
            if (string.IsNullOrWhiteSpace(user.LoginId))
            {
                retVal = ns.Config.NewFeatureIntroduction.ToString();
            }
            else
            {
                retVal = user.NeverShowDialog_NewFeatureIntroduction;
            }
            var ret = false;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                var parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        /// <summary>
        /// Without a login ID the value also goes to ns.Config.NewFeatureIntroduction; the record
        /// field is written in both cases.
        /// </summary>
        private void SetNeverShowDialog_NewFeatureIntroduction(bool value)
        {
            var user = GetUserWithLegacy();
            if (string.IsNullOrWhiteSpace(user.LoginId))
            {
                ns.Config.NewFeatureIntroduction = value;
            }
            user.NeverShowDialog_NewFeatureIntroduction = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns true only when both stored fields are non-blank and the ID parses as an int; the
        /// type falls back to false when it does not parse. Example: ID "12" and type "abc" give
        /// bookshelfId 12, bookshelfType false and true. ID "x" gives bookshelfId -1 and false.
        /// </summary>
        public bool GetUserSetting(out int bookshelfId, out bool bookshelfType)
        {
            bool ret = false;
            User user = GetUserWithLegacy();
            string idValue = user.LastOpendBookshelfID;
            string typeValue = user.LastOpendBookshelfType;
            bool parsedType = false;
            int parsedId = -1;
            bookshelfType = parsedType;
            bookshelfId = parsedId;
            if (!string.IsNullOrWhiteSpace(idValue) && !string.IsNullOrWhiteSpace(typeValue))
            {
                if (Boolean.TryParse(typeValue, out parsedType))
                {
                    bookshelfType = parsedType;
                }
                if (int.TryParse(idValue, out parsedId))
                {
                    bookshelfId = parsedId;
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Skips the write when the stored pair already matches, which saves a decrypt, encrypt and
        /// write cycle for repeated calls with the same shelf.
        /// </summary>
        public void SetUserSetting(int bookshelfId, bool bookshelfType)
        {
            int currentId = -1;
            bool currentType = false;
            if (GetUserSetting(out currentId, out currentType) && currentId == bookshelfId && bookshelfType == currentType)
            {
                return;
            }
            User user = GetUserWithLegacy();
            user.LastOpendBookshelfType = bookshelfType.ToString();
            user.LastOpendBookshelfID = bookshelfId.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns the stored field only, which may be null; the DownloadDirectory property applies
        /// the fallbacks.
        /// </summary>
        public string GetDownloadDirectory()
        {
            User user = GetUserWithLegacy();
            return user.DownloadDirectory;
        }

        /// <summary>
        /// Writes only when downloadDirectory differs, by culture-sensitive comparison, from the
        /// folder currently in effect, so passing that folder changes nothing. When no login ID is
        /// stored, the value also goes to ns.Config.GestDownloadDirectory, which DownloadDirectory
        /// uses while logged out.
        /// </summary>
        public void SetDownloadDirectory(string downloadDirectory)
        {
            User user = GetUserWithLegacy();
            // The folder in effect as the DownloadDirectory getter computes it; evaluating it also
            // creates that folder if missing.
            string defaultDownloadDirectory = DownloadDirectory ?? AppInfo.UserDownload.Default;
            bool isLoggedIn = !string.IsNullOrWhiteSpace(user.LoginId);
            if (isLoggedIn)
            {
                if (!defaultDownloadDirectory.Equals(downloadDirectory, StringComparison.CurrentCulture))
                {
                    user.DownloadDirectory = downloadDirectory;
                    SetUser(user);
                }
                return;
            }
            if (!defaultDownloadDirectory.Equals(downloadDirectory, StringComparison.CurrentCulture))
            {
                // 未ログインの場合のみゲストログインのときの保存ディレクトリにダウンロード先を保存する
                ns.Config.GestDownloadDirectory = downloadDirectory;
                // 未ログインの場合でもログイン時の保存ディレクトリにダウンロード先を保存する。
                user.DownloadDirectory = downloadDirectory;
                SetUser(user);
            }
        }

        /// <summary>
        /// Uses the stored folder when set. Otherwise it uses ns.Config.GestDownloadDirectory while
        /// no login ID is stored, or else AppInfo.UserDownload.Default. The chosen folder is
        /// created if missing, so reading this property can touch the disk.
        /// </summary>
        public string DownloadDirectory
        {
            get
            {
                string download = GetDownloadDirectory();
                if (string.IsNullOrWhiteSpace(download))
                {
                    string gestDownload = ns.Config.GestDownloadDirectory;
                    if (!string.IsNullOrWhiteSpace(gestDownload)
                        && string.IsNullOrWhiteSpace(GetUserWithLegacy().LoginId))//ログイン前の場合
                    {
                        download = gestDownload;
                    }
                    else
                    {
                        download = AppInfo.UserDownload.Default;
                    }
                }
                if (!string.IsNullOrWhiteSpace(download) && !Directory.Exists(download))
                {
                    Directory.CreateDirectory(download);
                }
                return download;
            }
        }

        /// <summary>
        /// Forwards to SetDownloadDirectory.
        /// </summary>
        public void RegisterUserName(string downloadDirectory)
        {
            SetDownloadDirectory(downloadDirectory);
        }

        /// <summary>
        /// The AppInfo.UserDownload.Book subfolder of DownloadDirectory, created if missing and
        /// returned with a trailing backslash so callers can append a file name directly.
        /// </summary>
        public string DownloadBookDirectory
        {
            get
            {
                string download = Path.Combine(DownloadDirectory, AppInfo.UserDownload.Book);

                if (!string.IsNullOrWhiteSpace(download) && !Directory.Exists(download))
                {
                    Directory.CreateDirectory(download);
                }
                if (!download.EndsWith("\\"))
                {
                    download += "\\";
                }
                return download;
            }
        }

        /// <summary>
        /// Stored TempDirectory only; may be null.
        /// </summary>
        public string GetTempDirectory()
        {
            User user = GetUserWithLegacy();
            return user.TempDirectory;
        }

        /// <summary>
        /// Stores tempDirectory as the record's TempDirectory, which TempDirectoryForApp prefers
        /// over the system temp path.
        /// </summary>
        public void SetUserName(string tempDirectory)
        {
            User user = GetUserWithLegacy();
            user.TempDirectory = tempDirectory;
            SetUser(user);
        }

        /// <summary>
        /// Deletes each path and skips any that throws IOException, such as a file in use, so one
        /// failure does not stop the rest; other exception types still propagate.
        /// </summary>
        private void DeleteFilesIgnoreIOException(IEnumerable<string> filePathes)
        {
            foreach (var filePath in filePathes)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// The stored TempDirectory value is used; without one, the path falls back to the system
        /// temp folder.
        /// </summary>
        public string TempDirectoryForApp
        {
            // Recomputed on every read, so a TempDirectory saved through SetUserName takes effect
            // at once; the folder is created when missing.
            get
            {
                _tempDirectoryForApp = GetTempDirectory();

                if (string.IsNullOrWhiteSpace(_tempDirectoryForApp))
                {
                    _tempDirectoryForApp = Path.Combine(Path.GetTempPath(), AppInfo.Application);
                }

                if (!string.IsNullOrWhiteSpace(_tempDirectoryForApp) && !Directory.Exists(_tempDirectoryForApp))
                {
                    Directory.CreateDirectory(_tempDirectoryForApp);
                }
                return _tempDirectoryForApp;
            }
        }

        /// <summary>
        /// Forwards to SetUserName, replacing the stored TempDirectory.
        /// </summary>
        public void RemoveUser(string tempDirectory)
        {
            SetUserName(tempDirectory);
        }

        /// <summary>
        /// Runs two passes over the *.tmp files in TempDirectoryForApp. The first deletes every
        /// match not ending in .jpg.tmp, .jpeg.tmp or .jpegtmp. The second deletes those image temp
        /// files only when their png counterpart is missing. Example: a.jpg.tmp stays while
        /// a.jpg.png exists, since ChangeExtension swaps only the last extension.
        /// </summary>
        public void DeleteOldTemp()
        {
            try
            {
                // Names ending in one of the image suffixes are left for the second pass.
                DeleteFilesIgnoreIOException(Directory.GetFiles(TempDirectoryForApp, "*.tmp").Where(path => !path.EndsWith(".jpg.tmp", StringComparison.CurrentCultureIgnoreCase) && !path.EndsWith(".jpeg.tmp", StringComparison.CurrentCultureIgnoreCase) && !path.EndsWith(".jpegtmp", StringComparison.CurrentCultureIgnoreCase)));
                // && binds tighter than ||, so each suffix test is paired with its own png check.
                DeleteFilesIgnoreIOException(Directory.GetFiles(TempDirectoryForApp, "*.tmp").Where(path => path.EndsWith(".jpg.tmp", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(Path.ChangeExtension(path, "png"))
                                                                                                                || path.EndsWith(".jpeg.tmp", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(Path.ChangeExtension(path, "png"))
                                                                                                                || path.EndsWith(".jpegtmp", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(path.ToLower().Replace(".jpegtmp", "png"))));
            }
            catch (IOException)
            {
                // DirectoryNotFoundExceptionとか。取得したファイルパスが存在しなかった場合にエラーが発生する
            }
        }

        /// <summary>
        /// MD5 over the UTF-8 bytes of prefix followed by userName; a null prefix or userName
        /// concatenates as empty. BitConverter.ToString joins the 16 bytes as two-digit hex pairs
        /// with dashes, lowercased here, so the result is always 47 characters. Changing the
        /// prefix, encoding or format makes every stored record unreachable.
        /// </summary>
        private static string ToHashValue(string userName, string prefix = null)
        {
            byte[] data = Encoding.UTF8.GetBytes(prefix + userName);
            // MD5オブジェクトを作成
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

            // 文字列もハッシュ値を計算
            byte[] bs = md5.ComputeHash(data);

            // リソースを解放する
            md5.Clear();

            // byte型の配列を16進数の文字列に変換
            string result = BitConverter.ToString(bs).ToLower();
            return result;
        }

        /// <summary>
        /// Parses DownloadLimit into limitBPS and also returns it. A missing value gives -1, while
        /// an unparseable one gives 0, because int.TryParse writes 0 to its out argument on
        /// failure.
        /// </summary>
        public int GetUserId(out int limitBPS)
        {
            limitBPS = -1;
            User user = GetUserWithLegacy();
            string downloadlimit = user.DownloadLimit;
            if (!string.IsNullOrWhiteSpace(downloadlimit))
            {
                int.TryParse(downloadlimit, out limitBPS);
            }
            return limitBPS;
        }

        /// <summary>
        /// Stores limitBPS as decimal text in DownloadLimit.
        /// </summary>
        public void SetUserId(int limitBPS)
        {
            User user = GetUserWithLegacy();
            user.DownloadLimit = limitBPS.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Reads IsOpenOldViewer as an integer; only values above 0 give true, and missing or
        /// unparseable text gives false.
        /// </summary>
        public bool GetAutoLogin(out bool isInvoke)
        {
            isInvoke = false;
            int optionselector = -1;
            User user = GetUserWithLegacy();
            string downloadlimit = user.IsOpenOldViewer;
            if (!string.IsNullOrWhiteSpace(downloadlimit))
            {
                int.TryParse(downloadlimit, out optionselector);
            }
            if (optionselector > 0)
            {
                isInvoke = true;
            }
            else
            {
                isInvoke = false;
            }
            return isInvoke;
        }

        /// <summary>
        /// Stores 1 for true and -1 for false in IsOpenOldViewer.
        /// </summary>
        public void SetShowHints(bool isInvoke)
        {
            User user = GetUserWithLegacy();


            int optionselector = (isInvoke) ? 1 : -1;
            user.IsOpenOldViewer = optionselector.ToString();

            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_shelfName; missing or unparseable values give true, unlike the NeverShow
        /// fields, which default to false.
        /// </summary>
        public bool ShowHints()
        {
            return IsVisibleShelfName();
        }

        /// <summary>
        /// Stores value in Visible_shelfName.
        /// </summary>
        public void SetShowNotice(bool value)
        {
            SetVisibleShelfName(value);
        }

        private bool IsVisibleShelfName()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_shelfName;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleShelfName(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_shelfName = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_author; missing or unparseable values give true.
        /// </summary>
        public bool ShowTutorial()
        {
            return IsVisibleAuthor();
        }

        /// <summary>
        /// Stores value in Visible_author.
        /// </summary>
        public void SetUseDarkTheme(bool value)
        {
            SetVisibleAuthor(value);
        }

        private bool IsVisibleAuthor()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_author;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleAuthor(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_author = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_publisher; missing or unparseable values give true.
        /// </summary>
        public bool ShowNotice()
        {
            return IsVisiblePublisher();
        }

        /// <summary>
        /// Stores value in Visible_publisher.
        /// </summary>
        public void SetUseLargeFont(bool value)
        {
            SetVisiblePublisher(value);
        }

        private bool IsVisiblePublisher()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_publisher;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisiblePublisher(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_publisher = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_genreOrderIndex; missing or unparseable values give true.
        /// </summary>
        public bool UseDarkTheme()
        {
            return IsVisibleGenreOrderIndex();
        }

        /// <summary>
        /// Stores value in Visible_genreOrderIndex.
        /// </summary>
        public void SetAllowPush(bool value)
        {
            SetVisibleGenreOrderIndex(value);
        }

        private bool IsVisibleGenreOrderIndex()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_genreOrderIndex;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleGenreOrderIndex(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_genreOrderIndex = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_newArrival; missing or unparseable values give true.
        /// </summary>
        public bool UseLargeFont()
        {
            return IsVisibleNewArrival();
        }

        /// <summary>
        /// Stores value in Visible_newArrival.
        /// </summary>
        public void SetAllowSharing(bool value)
        {
            SetVisibleNewArrival(value);
        }

        private bool IsVisibleNewArrival()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_newArrival;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleNewArrival(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_newArrival = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_purchaseDate; missing or unparseable values give true.
        /// </summary>
        public bool AllowPush()
        {
            return IsVisiblePurchaseDate();
        }

        /// <summary>
        /// Stores value in Visible_purchaseDate.
        /// </summary>
        public void SetShowPageNumber(bool value)
        {
            SetVisiblePurchaseDate(value);
        }

        private bool IsVisiblePurchaseDate()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_purchaseDate;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisiblePurchaseDate(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_purchaseDate = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_lastDatetime; missing or unparseable values give true.
        /// </summary>
        public bool AllowSharing()
        {
            return IsVisibleLastDatetime();
        }

        /// <summary>
        /// Stores value in Visible_lastDatetime.
        /// </summary>
        public void SetLastDatetimeVisible(bool value)
        {
            SetVisibleLastDatetime(value);
        }

        private bool IsVisibleLastDatetime()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_lastDatetime;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleLastDatetime(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_lastDatetime = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_isbn; missing or unparseable values give true.
        /// </summary>
        public bool ShowPageNumber()
        {
            return IsVisibleIsbn();
        }

        /// <summary>
        /// Stores value in Visible_isbn.
        /// </summary>
        public void SetEnableBookmarks(bool value)
        {
            SetVisibleIsbn(value);
        }

        private bool IsVisibleIsbn()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_isbn;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleIsbn(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_isbn = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_fileSize; missing or unparseable values give true.
        /// </summary>
        public bool FileSizeVisible
        {
            get
            {
                return IsVisibleFileSize();
            }
        }

        /// <summary>
        /// Stores value in Visible_fileSize.
        /// </summary>
        public void SetEnableAnnotations(bool value)
        {
            SetVisibleFileSize(value);
        }

        private bool IsVisibleFileSize()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_fileSize;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleFileSize(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_fileSize = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Returns Visible_rate; missing or unparseable values give true.
        /// </summary>
        public bool EnableBookmarks()
        {
            return IsVisibleRate();
        }

        /// <summary>
        /// Stores value in Visible_rate.
        /// </summary>
        public void SetSyncEnabled(bool value)
        {
            SetVisibleRate(value);
        }

        private bool IsVisibleRate()
        {
            var user = GetUserWithLegacy();
            string retVal = user.Visible_rate;
            bool ret = true;
            if (!string.IsNullOrWhiteSpace(retVal))
            {
                bool parseResult = ret;
                if (Boolean.TryParse(retVal, out parseResult))
                {
                    ret = parseResult;
                }
            }
            return ret;
        }

        private void SetVisibleRate(bool value)
        {
            User user = GetUserWithLegacy();
            user.Visible_rate = value.ToString();
            SetUser(user);
        }

        /// <summary>
        /// Reads LibraryMaxSize as an integer and gives true only for values above 0, so missing
        /// text (-1) and unparseable text (0) both give false.
        /// </summary>
        public bool GetStatusFlag(out bool limitless)
        {
            limitless = false;

            int maxSize = -1;
            User user = GetUserWithLegacy();
            string pinch = user.LibraryMaxSize;
            if (!string.IsNullOrWhiteSpace(pinch))
            {
                Int32.TryParse(pinch, out maxSize);
            }
            if (maxSize > 0)
            {
                limitless = true;
            }
            else
            {
                limitless = false;
            }
            return limitless;
        }

        /// <summary>
        /// Stores 1 or -1 in LibraryMaxSize through setUser, which skips the save when the stored
        /// text already matches.
        /// </summary>
        public void SetShowTutorial(bool pinch)
        {
            int optionselector = (pinch) ? 1 : -1;
            string value = optionselector.ToString();
            setUser(user => user.LibraryMaxSize != value, user => user.LibraryMaxSize = value);
        }

        /// <summary>
        /// Returns true whenever IsLock holds non-blank text, even unparseable text; isLock is true
        /// only for a parsed value above 0. Example: "abc" returns true with isLock false.
        /// </summary>
        public bool TryGetEnabled(out bool isLock)
        {
            bool ret = false;

            isLock = false;
            int pinch = -1;
            User user = GetUserWithLegacy();
            string limit = user.IsLock;
            if (!string.IsNullOrWhiteSpace(limit))
            {
                Int32.TryParse(limit, out pinch);
                ret = true;
            }
            if (pinch > 0)
            {
                isLock = true;
            }
            else
            {
                isLock = false;
            }
            return ret;
        }

        /// <summary>
        /// Stores 1 or -1 in IsLock through setUser, writing only on change.
        /// </summary>
        public void SetHistoryEnabled(bool pinch)
        {
            int optionselector = (pinch) ? 1 : -1;
            string value = optionselector.ToString();
            setUser(user => user.IsLock != value, user => user.IsLock = value);
        }

        /// <summary>
        /// isEnable reports whether a lock password is stored. The return is true only when
        /// passString is non-blank and equals the stored text by ordinal, case-sensitive
        /// comparison. Without passString the call only sets isEnable and returns false.
        /// </summary>
        public bool TryGetAutoLogin(out bool isEnable, string passString = null)
        {
            isEnable = false;
            bool ret = false;
            var user = GetUserWithLegacy();
            string pass = user.LibraryPasswordString;
            if (!string.IsNullOrWhiteSpace(pass))
            {
                isEnable = true;
                if (!string.IsNullOrWhiteSpace(passString))
                {
                    ret = (passString == pass);
                }
            }
            return ret;
        }

        /// <summary>
        /// Stores pass unchanged in LibraryPasswordString, the text TryGetAutoLogin compares
        /// against; only the record as a whole is encrypted.
        /// </summary>
        public void SetDisplayName(string pass)
        {
            User user = GetUserWithLegacy();
            user.LibraryPasswordString = pass;
            SetUser(user);
        }

        /// <summary>
        /// password is null when DummyAccountPass is blank or fails to decrypt.
        /// </summary>
        public void GetLoginInfo(out string loginId, out System.Security.SecureString password)
        {
            User user = GetUserWithLegacy();
            loginId = user.DummyAccountID;
            password = ToSecureStringWithAES(user.DummyAccountPass);
        }

        /// <summary>
        /// The password is encrypted on its own before the whole record is encrypted again in
        /// SetUser; an empty SecureString is stored as an empty string.
        /// </summary>
        public void SetPassword(string loginId, System.Security.SecureString password)
        {
            var user = GetUserWithLegacy();
            user.DummyAccountID = loginId;
            user.DummyAccountPass = ToSecureStringWithAES(password);

            SetUser(user);
        }

        /// <summary>
        /// Under _lockLoginUserName it loads the last record, asks isChange, and only then applies
        /// setProc and saves, so an unchanged value costs no write. A NullReferenceException raised
        /// inside is reported through Report.Info and not rethrown.
        /// </summary>
        private void setUser(Func<User, bool> isChange, Action<User> setProc)
        {
            try
            {
                lock (_lockLoginUserName)
                {
                    var user = GetUserWithLegacy();
                    if (isChange(user))
                    {
                        setProc(user);
                        SetUser(user);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                Report.Info(0, ex);
            }
        }

        /// <summary>
        /// ユーザー情報保存用のDTOクラス
        /// </summary>
        public class User
        {
            /// <summary>
            /// サーバーのログインIDを保存
            /// </summary>
            public string LoginId;

            /// <summary>
            /// Filled from AccountCredentials.DeviceId by SetCredential and returned as DeviceId by
            /// the offline branch of GetCredential.
            /// </summary>
            public string MemberId;

            /// <summary>
            /// 暗号化したパスワード
            /// </summary>
            public string Password;

            /// <summary>
            /// 本の保存先ダウンロードディレクトリ。
            /// </summary>
            public string DownloadDirectory;

            /// <summary>
            /// 仮保存先ディレクトリ
            /// </summary>
            public string TempDirectory;

            /// <summary>
            /// 同期が終わったらダウンロードするか
            /// </summary>
            public string DownloadWhenSyncComplete;

            /// <summary>
            /// 最後に開いていた本棚の種類
            /// </summary>
            public string LastOpendBookshelfType;

            /// <summary>
            /// 最後に開いていた本棚のID
            /// </summary>
            public string LastOpendBookshelfID;

            /// <summary>
            /// 最後に開いていた本棚表示時に左上に表示していた本のID
            /// </summary>
            public string LastShowenLeftTopBookID;

            /// <summary>
            /// 「新しい本棚を作成する」確認ダイアログを表示しない
            /// </summary>
            public string NeverShowConfirm_CreateNewBookshelf;

            /// <summary>
            /// 他の条件の削除の確認ダイアログを表示しない
            /// </summary>
            public string NeverShowConfirm_DeleteOtherCondition;

            /// <summary>
            /// 本の保存に関する注意ダイアログを表示しない
            /// </summary>
            public string NeverShowConfirm_CautionStoreBooks;

            /// <summary>
            /// アプリ更新の確認ダイアログを表示しない
            /// </summary>
            public string NeverShowConfirm_UpdateApp;

            /// <summary>
            /// 「OpenGLについて」ダイアログを表示しない
            /// </summary>
            public string NeverShowConfirm_CautionOpenGl;

            /// <summary>
            /// 新機能紹介ダイアログを表示しない
            /// </summary>
            public string NeverShowDialog_NewFeatureIntroduction;

            /// <summary>
            /// ダウンロードの帯域制限
            /// </summary>
            public string DownloadLimit;

            /// <summary>
            /// 旧ビューアで開くかどうか
            /// </summary>
            public string IsOpenOldViewer;

            /// <summary>
            /// 作品棚＝＞本棚名を表示するかどうか
            /// </summary>
            public string Visible_shelfName;

            /// <summary>
            /// 作品棚＝＞著者を表示するかどうか
            /// </summary>
            public string Visible_author;

            /// <summary>
            /// 作品棚＝＞出版社を表示するかどうか
            /// </summary>
            public string Visible_publisher;

            /// <summary>
            /// 作品棚＝＞ジャンル順を表示するかどうか
            /// </summary>
            public string Visible_genreOrderIndex;

            /// <summary>
            /// 作品棚＝＞新着を表示するかどうか
            /// </summary>
            public string Visible_newArrival;

            /// <summary>
            /// 作品棚＝＞購入日を表示するかどうか
            /// </summary>
            public string Visible_purchaseDate;

            /// <summary>
            /// 作品棚＝＞最終閲覧日を表示するかどうか
            /// </summary>
            public string Visible_lastDatetime;

            /// <summary>
            /// 作品棚＝＞ISBNを表示するかどうか
            /// </summary>
            public string Visible_isbn;

            /// <summary>
            /// 作品棚＝＞ファイルサイズを表示するかどうか
            /// </summary>
            public string Visible_fileSize;

            /// <summary>
            /// 作品棚＝＞作品評価の表示切り替え
            /// </summary>
            public string Visible_rate;

            /// <summary>
            /// ライブラリの最大サイズ設定
            /// </summary>
            public string LibraryMaxSize;

            /// <summary>
            /// ライブラリのピンチ操作を使うかどうか
            /// </summary>
            public string IsUseLibraryPinch;

            /// <summary>
            /// パスワードロックを使うかどうか
            /// </summary>
            public string IsLock;

            /// <summary>
            /// パスワードロックのパスワード
            /// </summary>
            public string LibraryPasswordString;

            /// <summary>
            /// ダミーアカウントのID
            /// </summary>
            public string DummyAccountID;

            /// <summary>
            /// ダミーアカウントの暗号化したパスワード
            /// </summary>
            public string DummyAccountPass;

            /// <summary>
            /// XmlSerializer needs this public parameterless constructor; a new User has every
            /// field null, which each getter reads as its default.
            /// </summary>
            public User()
            {
            }
        }
    }
}
