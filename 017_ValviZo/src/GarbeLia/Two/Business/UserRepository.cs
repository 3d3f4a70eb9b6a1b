/*
 * Keeps one encrypted settings record per login ID in a key/value database and remembers which
 * record was written last, so most getters and setters here act on the last-logged-in user's
 * settings. A record is a User object serialized to XML, AES-encrypted with a 16-byte key taken
 * from a DPAPI-protected key file in the per-user application-data folder, Base64-encoded, and
 * stored under an MD5-based key name. Each setter follows the same read-modify-write path:
 * ReadLoginUserFile resolves the last-login pointer and decrypts the record, one field is changed,
 * and WriteUserFile re-encrypts it and rewrites both the pointer and a last-login file.
 * LoadAccount chooses between an online login and a cached offline profile, and the folder helpers
 * build download and temporary directories, creating them when missing.
 */
using Info.GarbeLia.Database;
using GarbeLia.Two.ViewModel;
using static GarbeLia.Core.Common.Configs.Application;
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
    /// ユーザーリポジトリクラス
    /// </summary>
    public sealed class UserRepository : DatabaseGuardBase, IUserRepository
    {
        /// <summary>
        /// ユーザー情報の保存先データベース
        /// </summary>
        private WinMetadataDatabaseWrapper _mappingDatabase;

        /// <summary>
        /// アプリ専用ユーザーディレクトリ
        /// </summary>
        private string _defaultMidDirName = null;

        /// <summary>
        /// 暗号化キーファイルのパス
        /// </summary>
        private string _tmpDefaultMidDirName = null;

        /// <summary>
        /// 一時フォルダー
        /// </summary>
        private string _currentUserDirName = null;

        /// <summary>
        /// 初期化ベクトル
        /// </summary>
        private Byte[] _iv = {
                              0xDE,0x38,0x59,0x80,0xD1,0x05,0x48,0x89,
                              0x8E,0x37,0x1D,0x77,0xFB,0xCD,0x9B,0x81
                             };

        /// <summary>
        /// 暗号化キーファイルへのアクセスの排他制御をかけるためのロック開放用ダミー
        /// </summary>
        private object _lockObject_key = new object();

        /// <summary>
        /// UserInfoへの読み込み書き込みアクセスの排他制御をかけるためのロック開放用ダミー
        /// </summary>
        private object _lockObject_UserInfo = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="wl">WinMetadataDatabaseWrapper</param>
        public UserRepository(string wl)
        {
            // Construction of the wrapper is bracketed by the base class's BeginAccess and
            // EndAccess calls, and the constructor argument is passed to the wrapper unchanged.
            DatabaseGuardBase.BeginAccess();
            if (_mappingDatabase == null)
            {
                _mappingDatabase = new WinMetadataDatabaseWrapper(wl);
            }
            DatabaseGuardBase.EndAccess();
        }

        /// <summary>
        /// ロック開放用
        /// </summary>
        private static object _lockObject_store = new object();

        /// <summary>
        /// 文字列を保存
        /// </summary>
        /// <param name="stringKey">キー</param>
        /// <param name="text">値</param>
        private void SetString(string stringKey, string text)
        {
            // Writes go through the base class's RunGuarded, while GetString reads the wrapper
            // directly; every encrypted record and the last-login pointer reach the database
            // through this method.
            RunGuarded(() => _mappingDatabase.setString(stringKey, text));
        }

        /// <summary>
        /// 文字列を取得
        /// </summary>
        /// <param name="stringKey">キー</param>
        /// <returns>値</returns>
        private string GetString(string stringKey)
        {
            // Returns whatever the wrapper holds for the key; ReadUserFile treats a null or empty
            // result as "no record stored yet".
            return _mappingDatabase.getString(stringKey);
        }

        /// <summary>
        /// アプリ専用ユーザーディレクトリを取得する。
        /// </summary>
        /// <returns>文字列</returns>
        private string GetDefaultMidDirName()
        {
            // Built once per instance and then cached: the application-data folder plus two fixed
            // subfolder names, created with any missing parents on the first call. Later calls
            // return the cached path without checking that the folder still exists.
            if (_defaultMidDirName == null)
            {
                _defaultMidDirName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                _defaultMidDirName = Path.Combine(_defaultMidDirName, AppConstants.ACCOUNT_MID_DIRNAME);
                _defaultMidDirName = Path.Combine(_defaultMidDirName, HBXStringConstants.UserRepository_00000003909);
                if (!Directory.Exists(_defaultMidDirName))
                {
                    Directory.CreateDirectory(_defaultMidDirName);
                }
            }
            return _defaultMidDirName;
        }

        /// <summary>
        /// アプリ専用ユーザーディレクトリ (設定フォルダーの親)
        /// </summary>
        public string GetAppPath()
        {
            // Returns the cached per-user application-data folder, creating it on first use; this
            // is also the folder that holds the encryption key file.
            return GetDefaultMidDirName();
        }

        /// <summary>
        /// 暗号化キーを保存するファイルのパスを取得する。
        /// </summary>
        /// <returns>文字列</returns>
        private string GetDefaultMidkeyName()
        {
            // The key file path is cached per instance after the first call; computing it also
            // creates the parent folder through GetDefaultMidDirName.
            if (_tmpDefaultMidDirName == null)
            {
                _tmpDefaultMidDirName = Path.Combine(GetDefaultMidDirName(), HBXStringConstants.UserRepository_00000003910);
            }
            return _tmpDefaultMidDirName;
        }

        /// <summary>
        /// User.xmlに保存
        /// </summary>
        /// <param name="memberid">ユーザーID</param>
        /// <param name="securePass">パスワード</param>
        public void SaveAccount(SessionHost.UserProfile memberid, SecureString securePass)
        {
            //文字列を受ける用意
            UserRepository.User user = ReadUserFile(CreateEncriptKeyName(memberid.LoginId, HBXStringConstants.UserRepository_00000003911));
            // The existing record is loaded by the key derived from this login ID, not from the
            // last-login pointer, so settings already stored for this user are kept and only the
            // ID, member ID and password are replaced; an unknown ID starts from an empty User.
            user.LoginId = memberid.LoginId;
            user.MemberId = memberid.MemberId;
            // The password is encrypted here on its own and kept as Base64 text inside the XML;
            // WriteUserFile then encrypts the whole XML again with the same key and IV.
            user.Password = EncryptProtectedMemory(securePass);
            // Writing also records this user as the last-logged-in one, so later setting calls
            // read and write this record.
            WriteUserFile(user);
        }

        /// <summary>
        /// User.xmlから
        /// </summary>
        /// <param name="securePass">パスワード</param>
        /// <returns>ユーザーID</returns>
        public SessionHost.UserProfile LoadAccount(out SecureString securePass)
        {
            // Reads the last-logged-in user's record; on a first run this is an empty User whose
            // null Password sends the method straight to the null return.
            UserRepository.User user = ReadLoginUserFile();
            // Computed once and used twice: to skip the online login when there is no usable
            // interface, and to accept the cached profile in that case.
            bool isOnline = HasUsableNetwork();

            // Without a stored password there is nothing to log in with, so the method returns
            // null for both the profile and the password.
            if (!string.IsNullOrEmpty(user.Password))
            {
                // securePass is assigned here and left as is on both successful returns; it is
                // reset to null only when the method falls through to the end.
                securePass = DecryptProtectedMemory(user.Password);
                // Online path: a successful Login with the stored ID and decrypted password
                // returns a fresh profile.
                if (isOnline &&
                   ViewModelLocator.GetShellViewModel().Login(
                           user.LoginId, securePass, AppConstants.APS_FREEPLAN_OFFLINECHECK_LIMITDAY))
                {
                    // On this path the member ID stored in the record is not used; the account
                    // name and session token come from the shell view model after the login.
                    SessionHost.UserProfile loginInfo = new SessionHost.UserProfile();
                    loginInfo.LoginId = user.LoginId;
                    loginInfo.MemberId = ViewModelLocator.GetShellViewModel().GetAccountName();
                    loginInfo.Token = ViewModelLocator.GetShellViewModel().GetSessionToken();
                    return loginInfo;
                }
                else
                {
                    // Decides whether the cached profile may be used: either no usable network
                    // exists, or a network exists but a second Login(out msg) call returns a
                    // result that LoginGateway.IsNetworkError classifies as a network error. A
                    // login rejected for any other reason falls through and returns null.
                    bool HasNetworkInterface = false;
                    if (!isOnline)
                    {
                        HasNetworkInterface = true;
                    }
                    else
                    {
                        string msg = string.Empty;
                        if (LoginGateway.IsNetworkError(ViewModelLocator.GetShellViewModel().Login(out msg)))
                        {
                            HasNetworkInterface = true;
                        }
                    }
                    if (HasNetworkInterface)
                    {
                        // Offline profile, built only from the stored record, so it carries the
                        // stored member ID and no token.
                        SessionHost.UserProfile loginInfo = new SessionHost.UserProfile();
                        loginInfo.LoginId = user.LoginId;
                        loginInfo.MemberId = user.MemberId;
                        return loginInfo;
                    }
                }
            }

            //パスワードがないかオフラインチェック回数OVER/失敗
            securePass = null;
            // Reached when no password is stored, or when the online login failed for a reason not
            // classified as a network error.
            return null;
        }

        /// <summary>
        /// 利用可能なネットワークがあるか
        /// </summary>
        /// <returns>利用可能:true 利用不可:false</returns>
        public static bool HasUsableNetwork()
        {
            // A threshold of zero asks only whether some non-excluded interface is up, since any
            // reported speed of zero or more passes the speed test.
            return IsNetworkSpeedAtLeast(0);
        }

        /// <summary>
        /// 指定速度以上の利用可能なネットワークがあるか
        /// </summary>
        /// <param name="speed">速度</param>
        /// <returns>利用可能:true 利用不可:false</returns>
        public static bool IsNetworkSpeedAtLeast(long speed)
        {
            // Quick exit when the operating system reports no network at all, before enumerating
            // interfaces.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // An interface qualifies when it is up, is neither loopback nor tunnel, reports at
                // least the requested speed in bits per second, and passes the name and
                // description checks against the string constants. Example: an adapter that is up
                // at 100000000 bit/s passes for speed 0 or 1000000 but not for 1000000000.
                if ((ni.OperationalStatus == OperationalStatus.Up) &&
                   (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback) &&
                   (ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel) &&
                   (ni.Speed >= speed) &&
                   (ni.Description.IndexOf(HBXStringConstants.UserRepository_00000003913, StringComparison.OrdinalIgnoreCase) < 0) &&
                   (ni.Name.IndexOf(HBXStringConstants.UserRepository_00000003913, StringComparison.OrdinalIgnoreCase) < 0) &&
                   !ni.Description.Equals(HBXStringConstants.UserRepository_00000003912, StringComparison.OrdinalIgnoreCase))
                {
                    // The first qualifying interface ends the search; the order of interfaces does
                    // not affect the result.
                    return true;
                }
            }

            return false;
        }

        private void SaveLastLoginInfoKey()
        {
        }

        /// <summary>
        /// 最後にログインしたユーザーの情報を読込
        /// </summary>
        /// <returns>ユーザー情報</returns>
        private UserRepository.User ReadLoginUserFile()
        {
            // Two lookups: the fixed pointer key yields the key name of the last written record,
            // and that key name yields the encrypted record. The settings members below all read
            // through here, so they act on whichever user WriteUserFile stored last.
            return ReadUserFile(GetString(HBXStringConstants.UserRepository_00000003959));
        }

        /// <summary>
        /// 最後にログインしたユーザーのキー名をファイルに書込
        /// </summary>
        /// <param name="keyName">キー名</param>
        private void WriteLastLoginKeyFile(string keyName)
        {
            // The key name is logged before the file is written; File.WriteAllText creates the
            // file if absent and replaces any previous content.
            Trace.Info(0, HBXStringConstants.UserRepository_LastLoginKeyLog + keyName);
            File.WriteAllText(AppConstants.ACCOUNT_LASTLOGIN_FILEPATH, keyName);
        }

        /// <summary>
        /// ユーザー情報書込
        /// </summary>
        /// <param name="user">ユーザー情報</param>
        private void WriteUserFile(UserRepository.User user)
        {
            // The lock object is static, so serialization, encryption and both database writes are
            // serialized across all UserRepository instances; ReadUserFile takes the same lock.
            lock (_lockObject_store)
            {
                // XmlSerializer writes the public string fields of User; fields left null are
                // omitted and come back as null, which the loaders treat as "use the default".
                XmlSerializer xml = new XmlSerializer(typeof(UserRepository.User));
                StringWriter writer = new StringWriter();
                xml.Serialize(writer, user);
                string userText = writer.ToString();

                // The XML is copied into a SecureString because EncryptProtectedMemory accepts
                // only that type.
                SecureString secureText = new SecureString();
                foreach (char cha in userText)
                {
                    secureText.AppendChar(cha);
                }

                //ユーザーごとのキーで暗号化して保存し、最後にログインしたユーザーとして記録する
                string keyName = CreateEncriptKeyName(user.LoginId, HBXStringConstants.UserRepository_00000003911);
                // Record first, pointer second: ReadLoginUserFile resolves the pointer and then
                // the record, so this order leaves the pointer naming a key that already holds the
                // new data.
                SetString(keyName, EncryptProtectedMemory(secureText));
                SetString(HBXStringConstants.UserRepository_00000003959, keyName);

                // A guest (blank LoginId) still gets a record, stored under the key built from the
                // constant alone, but the last-login file is emptied instead of receiving a key
                // name.
                if (string.IsNullOrWhiteSpace(user.LoginId))
                {
                    WriteLastLoginKeyFile(string.Empty);
                    return;
                }
                // The file receives a hash built from the same login ID with
                // ACCOUNT_LASTLOGIN_KEYNAME, which differs from the database key built with the
                // other constant.
                WriteLastLoginKeyFile(CreateEncriptKeyName(user.LoginId, AppConstants.ACCOUNT_LASTLOGIN_KEYNAME));
            }
        }

        /// <summary>
        /// ユーザー情報文字列を読込
        /// </summary>
        /// <param name="keyName">ユーザー情報の保存キー</param>
        /// <returns>ユーザー情報。保存されていなければ空のユーザー情報</returns>
        private UserRepository.User ReadUserFile(string keyName)
        {
            // Shares the static store lock with WriteUserFile, so record reads and writes from
            // different threads or instances do not interleave.
            Object lockobject = _lockObject_store;

            lock (lockobject)
            {
                //ユーザー情報が保存されていなければ(ログインしたことが過去にない場合)
                string encryptedUser = GetString(keyName);
                // A missing or empty value means nothing was stored under this key; an empty User
                // is returned, whose null fields make every loader fall back to its default.
                if (string.IsNullOrEmpty(encryptedUser))
                {
                    //ゲストログインの情報
                    return new UserRepository.User();
                }

                //ユーザー情報の復号
                SecureString userText = DecryptProtectedMemory(encryptedUser);


                //ユーザー情報を取得する処理
                XmlSerializer xml = new XmlSerializer(typeof(UserRepository.User));
                // The decrypted XML sits in an unmanaged BSTR only for the parse and is zeroed and
                // freed in the finally block, even when deserialization throws.
                IntPtr tmp = Marshal.SecureStringToBSTR(userText); // ヒープから文字列を確保。
                try
                {
                    System.IO.StringReader reader = new System.IO.StringReader(Marshal.PtrToStringBSTR(tmp));
                    // Deserialize throws InvalidOperationException on malformed XML, and nothing
                    // in this method catches it.
                    return xml.Deserialize(reader) as UserRepository.User;
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(tmp); // ヒープから文字列を削除。
                }

            }
        }

        /// <summary>
        /// 最後にログインしたユーザーの情報を消去
        /// </summary>
        public void DeleteLastLoginUserFile()
        {
            // Only the pointer and the last-login file are blanked; the user's encrypted record
            // stays in the database under its own key, so a later SaveAccount for the same login
            // ID finds the earlier settings again.
            SetString(HBXStringConstants.UserRepository_00000003959, string.Empty);
            WriteLastLoginKeyFile(string.Empty);
            SaveLastLoginInfoKey();
        }

        /// <summary>
        /// 文字列を暗号化保存
        /// </summary>
        /// <param name="originalValue">生の文字列</param>
        /// <returns>暗号化した文字列</returns>
        private string EncryptProtectedMemory(SecureString originalValue)
        {
            // セキュアストリングへの参照を取得。
            IntPtr unmanagedString = Marshal.SecureStringToBSTR(originalValue);
            // Stays empty when the input has no characters, and that empty string is what the
            // method returns.
            string sec_str = string.Empty;

            // The try/finally makes sure the BSTR copy of the secret is zeroed and freed on every
            // exit, including the early empty-string return inside the using block.
            try
            {
                //AESのインスタンスを取得
                AesManaged aes = new AesManaged();

                //共有鍵を設定
                Byte[] keyByteArray = new Byte[16];
                // When the key source generates a key it returns the 36 UTF-8 bytes of a GUID's
                // text, and only the first 16 are copied, giving an AES-128 key. Example: a key
                // text beginning "1a2b3c4d-5e6f-47" supplies exactly those 16 characters' bytes.
                Array.Copy(GetEncryptKeyFromInternalInfomation(), keyByteArray, 16);
                aes.Key = keyByteArray;

                //初期化ベクトルを設定
                aes.IV = _iv;

                //デフォルト値パディング(詰め物)方法を設定
                aes.Padding = PaddingMode.Zeros;

                //暗号化対象の文字列を取得
                byte[] normalString = Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(unmanagedString));


                //暗号化後の文字列を格納する配列を初期化
                using (MemoryStream ms = new MemoryStream(normalString))
                using (MemoryStream ms2 = new MemoryStream())
                {
                    // Zero padding adds no length marker: plaintext is filled with 0x00 up to the
                    // next 16-byte boundary, so 20 UTF-8 bytes become 32 cipher bytes and a
                    // 44-character Base64 string; a length that is already a multiple of 16 gets
                    // no extra block.
                    ICryptoTransform pICrypt = aes.CreateEncryptor();

                    // Checked before any block is written, so empty input produces no ciphertext
                    // at all.
                    if (ms.Length == 0)
                        return string.Empty;

                    //暗号化
                    using (CryptoStream cs = new CryptoStream(ms2, pICrypt, CryptoStreamMode.Write))
                    {
                        //暗号化されたデータの格納先
                        Byte[] tmpBuf = new Byte[ms.Length];
                        //対象の文字列を指定のバイト配列に格納
                        ms.Read(tmpBuf, 0, tmpBuf.Length);

                        //ストリームに暗号
                        cs.Write(tmpBuf, 0, tmpBuf.Length);
                        // FlushFinalBlock pads and writes the last partial block; reading ms2
                        // before this call would miss it.
                        cs.FlushFinalBlock();

                        //Base64文字列に変換
                        sec_str = Convert.ToBase64String(ms2.ToArray());
                    }
                }
            }
            finally
            {
                // 確保したセキュアストリングを削除。
                Marshal.ZeroFreeBSTR(unmanagedString);
            }
            return sec_str;
        }



        /// <summary>
        /// 暗号化した文字列を復元し保存
        /// </summary>
        /// <param name="encryptedValue">暗号文字列</param>
        /// <returns>復元した文字列</returns>
        private SecureString DecryptProtectedMemory(string encryptedValue)
        {
            // Null, empty or whitespace input is not an error: the method returns null, which
            // callers such as ReadPassword pass on unchanged.
            if (!string.IsNullOrWhiteSpace(encryptedValue))
            {
                //AESのインスタンスを取得
                AesManaged aes = new AesManaged();

                //共有鍵を設定
                Byte[] keyByteArray = new Byte[16];
                // Key, IV and padding must match EncryptProtectedMemory exactly; the key is
                // re-read from the key file on each call, so after the key file is regenerated,
                // earlier ciphertexts no longer decrypt.
                Array.Copy(GetEncryptKeyFromInternalInfomation(), keyByteArray, 16);
                aes.Key = keyByteArray;

                //初期化ベクトルを設定
                aes.IV = _iv;

                //デフォルト値パディング(詰め物)方法を設定
                aes.Padding = PaddingMode.Zeros;

                //セキュアストリングへの参照
                string plainText = null;

                // Only CryptographicException is caught and turned into a null result; input that
                // is not valid Base64 makes Convert.FromBase64String throw FormatException to the
                // caller.
                try
                {
                    using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(encryptedValue)))
                    using (MemoryStream ms2 = new MemoryStream())
                    {
                        //解除コードの生成
                        using (ICryptoTransform pDecrypt = aes.CreateDecryptor())
                        {
                            using (CryptoStream cs = new CryptoStream(ms, pDecrypt, CryptoStreamMode.Read))
                            {
                                // Decrypted bytes are copied in 1024-byte chunks until the
                                // CryptoStream reports the end of the data.
                                byte[] buffer = new byte[1024];
                                int readlen;
                                //解除した文字をストリームに格納
                                while ((readlen = cs.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    ms2.Write(buffer, 0, readlen);
                                }
                                // TrimEnd removes the zero padding added on encryption. Example:
                                // "abc" encrypted as one 16-byte block decrypts to "abc" followed
                                // by thirteen NUL characters, and the trim restores "abc".
                                plainText = Encoding.UTF8.GetString(ms2.ToArray()).TrimEnd('\0');
                            }
                        }
                    }


                    // A new SecureString is returned even when decryption yields no characters, so
                    // callers get an empty SecureString rather than null in that case.
                    SecureString securePass = new SecureString();
                    if (plainText != null)
                    {
                        foreach (char cha in plainText.ToCharArray())
                        {
                            securePass.AppendChar(cha);
                        }
                    }
                    return securePass;

                }
                catch (CryptographicException)
                {
                    // 復号化に失敗したら何もしない。
                }
                finally
                {
                    plainText = null;
                }
            }

            // Reached for blank input and after a CryptographicException, for example a ciphertext
            // written with a key file that has since been replaced.
            return null;
        }

        /// <summary>
        /// AES暗号化を行う際のキーを取得する
        /// </summary>
        /// <returns>AES暗号化キー</returns>
        private byte[] GetEncryptKeyFromInternalInfomation()
        {
            // Per-instance lock around reading or creating the key file, so two calls on the same
            // instance cannot both generate a new key at once.
            Object lockobject = _lockObject_key;
            lock (lockobject)
            {
                //暗号化用のファイルが存在しているか
                if (File.Exists(GetDefaultMidkeyName()))
                {
                    // A file that exists but cannot be unprotected (CryptographicException) is
                    // treated like a missing one: control falls through to generating a new key,
                    // which overwrites the file.
                    try
                    {
                        //存在している場合はファイルからキーを取得する
                        using (FileStream fs1 = new FileStream(GetDefaultMidkeyName(), FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The whole file is read as the DPAPI blob; Unprotect uses the current
                            // Windows user's scope and the same entropy bytes as Protect below, so
                            // the blob opens only for the user account that wrote it.
                            byte[] bData = new byte[fs1.Length];
                            fs1.Read(bData, 0, bData.Length);
                            byte[] tmpData = ProtectedData.Unprotect(bData, Encoding.UTF8.GetBytes(HBXStringConstants.UserRepository_00000003932), DataProtectionScope.CurrentUser);
                            return tmpData;
                        }
                    }
                    catch (CryptographicException) { }
                }

                // FileMode.Create creates or truncates the key file. The new key is the UTF-8 text
                // of a fresh GUID, 36 bytes; the file stores its DPAPI-protected form while the
                // raw bytes go straight back to the caller.
                using (var fs2 = new FileStream(GetDefaultMidkeyName(), FileMode.Create, FileAccess.Write))
                {
                    byte[] bData = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());
                    // Protect and Unprotect must use the same entropy and scope; if they differ,
                    // the stored key cannot be read back and a new one is generated on the next
                    // call.
                    byte[] tmpData = ProtectedData.Protect(bData, Encoding.UTF8.GetBytes(HBXStringConstants.UserRepository_00000003932), DataProtectionScope.CurrentUser);
                    fs2.Write(tmpData, 0, tmpData.Length);
                    return bData;
                }
            }
        }

        #region IUserRepository メンバ

        /// <summary>
        /// 終話ダウンロード情報所得
        /// </summary>
        /// <returns>終話ダウンロード情報</returns>
        public bool DownloadWhenSyncComplete
        {
            get
            {
                // Reads the DownloadWhenSyncComplete field of the last-login record, defaulting to
                // true.
                return HowLoadDownloadWhenSyncComplete();
            }
        }

        /// <summary>
        /// 終話ダウンロード情報保存
        /// </summary>
        /// <param name="value">終話ダウンロード情報</param>
        public void SetAutoLogin(bool value)
        {
            // Stores the value in the record's DownloadWhenSyncComplete field, the same field the
            // DownloadWhenSyncComplete property reads.
            SaveDownloadWhenSyncComplete(value);
        }


        /// <summary>
        /// ピンチ設定保存
        /// </summary>
        /// <param name="isUsePinch">true:ピンチ有効 false:ピンチ無効</param>
        public void SaveIsUsePinch(bool isUsePinch)
        {
            // Pinch is stored as an integer string, 1 for enabled and -1 for disabled, and
            // ReadAuthFlag reads it back as "greater than zero".
            UserRepository.User user = ReadLoginUserFile();
            int argIsUsePinch = 1;
            if (!isUsePinch)
            {
                argIsUsePinch = -1;
            }
            user.IsUseLibraryPinch = argIsUsePinch.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// ユーザー情報から終話ダウンロード情報取得
        /// </summary>
        /// <returns>終話ダウンロード情報</returns>
        private bool HowLoadDownloadWhenSyncComplete()
        {
            UserRepository.User user = ReadLoginUserFile();
            string isDownload = user.DownloadWhenSyncComplete;
            // The default true applies when the field is null, blank or not a bool. Example:
            // "False" parses to false, while "no" fails TryParse and keeps true.
            bool downloadWhenSyncComplete = true;

            if (!string.IsNullOrWhiteSpace(isDownload))
            {
                // wk is pre-set to the default, but TryParse overwrites it with false on failure;
                // that is why the value is copied only inside the success branch.
                bool wk = downloadWhenSyncComplete;
                if (bool.TryParse(isDownload, out wk))
                {
                    downloadWhenSyncComplete = wk;
                }
            }
            return downloadWhenSyncComplete;
        }

        /// <summary>
        /// ユーザー情報への終話ダウンロード情報保存
        /// </summary>
        /// <param name="value">終話ダウンロード情報</param>
        private void SaveDownloadWhenSyncComplete(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            // bool.ToString writes "True" or "False", which bool.TryParse reads back
            // case-insensitively.
            user.DownloadWhenSyncComplete = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// ピンチ設定読み込み
        /// </summary>
        /// <param name="isUsePinch">true:ピンチ有効 false:ピンチ無効</param>
        /// <returns>ピンチ設定</returns>
        public bool ReadAuthFlag(out bool isUsePinch)
        {
            // Reads the IsUseLibraryPinch field as an integer; the result is written to the out
            // parameter and also returned.
            UserRepository.User user = ReadLoginUserFile();
            string isUsePinchStr = user.IsUseLibraryPinch;

            // Default 1 means enabled when the field is missing. Example: "-1" gives false, "1"
            // gives true, and "x" fails TryParse, keeps 1 and gives true.
            int isUsePinchVal = 1;

            if (!string.IsNullOrWhiteSpace(isUsePinchStr))
            {
                int wk = 1;
                if (int.TryParse(isUsePinchStr, out wk))
                {
                    isUsePinchVal = wk;
                }
            }

            isUsePinch = (isUsePinchVal > 0) ? true : false;
            return isUsePinch;
        }

        /// <summary>
        /// Reads the NeverShowConfirm_CreateNewBookshelf field, default false.
        /// </summary>
        public bool CreateNewBookshelfConfirmHidden
        {
            get
            {
                return HowLoadNeverShowConfirm_CreateNewBookshelf();
            }
        }

        /// <summary>
        /// Stores into NeverShowConfirm_CreateNewBookshelf, the field
        /// CreateNewBookshelfConfirmHidden reads.
        /// </summary>
        public void SetAutoSync(bool value)
        {
            SaveNeverShowConfirm_CreateNewBookshelf(value);
        }

        /// <summary>
        /// Same pattern as the other loaders: blank or unparsable text keeps the default false.
        /// </summary>
        private bool HowLoadNeverShowConfirm_CreateNewBookshelf()
        {
            UserRepository.User user = ReadLoginUserFile();
            string show = user.NeverShowConfirm_CreateNewBookshelf;
            bool neverShowConfirm_CreateNewBookshelf = false;

            if (!string.IsNullOrWhiteSpace(show))
            {
                bool wk = neverShowConfirm_CreateNewBookshelf;
                if (bool.TryParse(show, out wk))
                {
                    neverShowConfirm_CreateNewBookshelf = wk;
                }
            }
            return neverShowConfirm_CreateNewBookshelf;
        }

        /// <summary>
        /// Each save re-reads the current record, so fields changed by other calls since an earlier
        /// read are kept and only this one field is overwritten.
        /// </summary>
        private void SaveNeverShowConfirm_CreateNewBookshelf(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.NeverShowConfirm_CreateNewBookshelf = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// Reads NeverShowConfirm_DeleteOtherCondition, default false.
        /// </summary>
        public bool DeleteOtherConditionConfirmHidden
        {
            get
            {
                return HowLoadNeverShowConfirm_DeleteOtherCondition();
            }
        }

        /// <summary>
        /// Stores into NeverShowConfirm_DeleteOtherCondition, the field
        /// DeleteOtherConditionConfirmHidden reads.
        /// </summary>
        public void SetRememberMe(bool value)
        {
            SaveNeverShowConfirm_DeleteOtherCondition(value);
        }

        private bool HowLoadNeverShowConfirm_DeleteOtherCondition()
        {
            UserRepository.User user = ReadLoginUserFile();
            string show = user.NeverShowConfirm_DeleteOtherCondition;
            bool neverShowConfirm_DeleteOtherCondition = false;

            if (!string.IsNullOrWhiteSpace(show))
            {
                bool wk = neverShowConfirm_DeleteOtherCondition;
                if (bool.TryParse(show, out wk))
                {
                    neverShowConfirm_DeleteOtherCondition = wk;
                }
            }
            return neverShowConfirm_DeleteOtherCondition;
        }

        /// <summary>
        /// This read-modify-write does not take the ReadBuffer lock; the static store lock covers
        /// the read and the write separately.
        /// </summary>
        private void SaveNeverShowConfirm_DeleteOtherCondition(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.NeverShowConfirm_DeleteOtherCondition = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// Backed by NeverShowConfirm_CautionStoreBooks: the getter parses it with default false,
        /// and the setter writes "True" or "False".
        /// </summary>
        public bool IsNotificationEnabled
        {
            get
            {
                return HowLoadNeverShowConfirm_CautionStoreBooks();
            }
            set
            {
                SaveNeverShowConfirm_CautionStoreBooks(value);
            }
        }

        private bool HowLoadNeverShowConfirm_CautionStoreBooks()
        {
            UserRepository.User user = ReadLoginUserFile();
            string show = user.NeverShowConfirm_CautionStoreBooks;
            bool neverShowConfirm_CautionStoreBooks = false;

            if (!string.IsNullOrWhiteSpace(show))
            {
                bool wk = neverShowConfirm_CautionStoreBooks;
                if (bool.TryParse(show, out wk))
                {
                    neverShowConfirm_CautionStoreBooks = wk;
                }
            }
            return neverShowConfirm_CautionStoreBooks;
        }

        /// <summary>
        /// ユーザー情報へのダイアログ表示の制御保存
        /// </summary>
        /// <param name="value">ダイアログ表示の制御</param>
        private void SaveNeverShowConfirm_CautionStoreBooks(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.NeverShowConfirm_CautionStoreBooks = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// Backed by NeverShowConfirm_UpdateApp: the getter parses it with default false, and the
        /// setter writes "True" or "False".
        /// </summary>
        public bool IsAutoSyncEnabled
        {
            get
            {
                return HowLoadNeverShowConfirm_UpdateApp();
            }
            set
            {
                SaveNeverShowConfirm_UpdateApp(value);
            }
        }

        private bool HowLoadNeverShowConfirm_UpdateApp()
        {
            UserRepository.User user = ReadLoginUserFile();
            string show = user.NeverShowConfirm_UpdateApp;
            bool neverShowConfirm_UpdateApp = false;

            if (!string.IsNullOrWhiteSpace(show))
            {
                bool wk = neverShowConfirm_UpdateApp;
                if (bool.TryParse(show, out wk))
                {
                    neverShowConfirm_UpdateApp = wk;
                }
            }
            return neverShowConfirm_UpdateApp;
        }

        /// <summary>
        /// ユーザー情報へのダイアログ表示の制御保存
        /// </summary>
        /// <param name="value">ダイアログ表示の制御</param>
        private void SaveNeverShowConfirm_UpdateApp(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.NeverShowConfirm_UpdateApp = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// OpenGLの注意ダイアログを非表示にするかどうか
        /// </summary>
        public bool IsOfflineReadingEnabled
        {
            // Backed by NeverShowConfirm_CautionOpenGl, default false when the field is missing or
            // not a bool.
            get
            {
                return HowLoadNeverShowConfirm_CautionOpenGl();
            }
            set
            {
                SaveNeverShowConfirm_CautionOpenGl(value);
            }
        }

        /// <summary>
        /// OpenGLの注意ダイアログを非表示にするかどうかを読み込む
        /// </summary>
        /// <returns></returns>
        private bool HowLoadNeverShowConfirm_CautionOpenGl()
        {
            UserRepository.User user = ReadLoginUserFile();
            string show = user.NeverShowConfirm_CautionOpenGl;
            bool neverShowConfirm_CautionOpenGl = false;

            if (!string.IsNullOrWhiteSpace(show))
            {
                bool wk = neverShowConfirm_CautionOpenGl;
                if (bool.TryParse(show, out wk))
                {
                    neverShowConfirm_CautionOpenGl = wk;
                }
            }
            return neverShowConfirm_CautionOpenGl;
        }

        /// <summary>
        /// OpenGLの注意ダイアログを非表示にするかどうかを保存する
        /// </summary>
        /// <param name="value">ダイアログ表示の制御</param>
        private void SaveNeverShowConfirm_CautionOpenGl(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.NeverShowConfirm_CautionOpenGl = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 新機能説明書を非表示にするかどうか
        /// </summary>
        public bool IsTrialModeEnabled
        {
            // Backed by NeverShowDialog_NewFeatureIntroduction; for a guest the value is read from
            // Config.NewFeatureIntroduction, and a save updates the config as well as the record.
            get
            {
                return LoadNeverShowConfirm_NewFeatureIntroduction();
            }
            set
            {
                SaveNeverShowConfirm_NewFeatureIntroduction(value);
            }
        }

        /// <summary>
        /// 新機能説明書を非表示にするかどうかを読み込む
        /// </summary>
        /// <returns></returns>
        private bool LoadNeverShowConfirm_NewFeatureIntroduction()
        {
            UserRepository.User user = ReadLoginUserFile();
            string show;
            // A blank LoginId marks the guest record; its flag comes from the application config,
            // whose bool ToString output parses back below.
            if (string.IsNullOrWhiteSpace(user.LoginId))
            {
                // ゲストの場合、AppConfigに保存されている値を使う
                show = Config.NewFeatureIntroduction.ToString();
            }
            else
            {
                // 通常ユーザーはUserXmlから情報を読み込む
                show = user.NeverShowDialog_NewFeatureIntroduction;
            }

            // Default false when the chosen source holds no parsable bool.
            bool neverShowConfirm_NewFeatureIntroduction = false;

            if (!string.IsNullOrWhiteSpace(show))
            {
                bool wk = neverShowConfirm_NewFeatureIntroduction;
                if (bool.TryParse(show, out wk))
                {
                    neverShowConfirm_NewFeatureIntroduction = wk;
                }
            }
            return neverShowConfirm_NewFeatureIntroduction;
        }

        /// <summary>
        /// 新機能説明書を非表示にするかどうかを保存する
        /// </summary>
        /// <param name="value"></param>
        private void SaveNeverShowConfirm_NewFeatureIntroduction(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            // For a guest both the config and the record are updated; a registered user's save
            // touches only the record.
            if (string.IsNullOrWhiteSpace(user.LoginId))
            {
                // ゲストの場合、AppConfigを書き換える
                Config.NewFeatureIntroduction = value;
            }
            user.NeverShowDialog_NewFeatureIntroduction = value.ToString();
            // The record's field is written for guests too, so the record and the config agree
            // after a guest save.
            WriteUserFile(user);
        }

        /// <summary>
        /// 最後に開いていた本棚情報所得
        /// </summary>
        /// <param name="shelfNumber">本棚No</param>
        /// <param name="shelfType">本棚タイプ</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool ReadLoginState(out int shelfNumber, out bool shelfType)
        {
            // Returns true only when both fields are present and the ID parses as an int; the type
            // is applied when it parses and otherwise stays false. Example: ID "3" with type
            // "True" gives 3 and true and returns true; ID "x" returns false with shelfNumber -1.
            bool issaved = false;
            UserRepository.User user = ReadLoginUserFile();
            string id = user.LastOpendBookshelfID;
            string type = user.LastOpendBookshelfType;

            bool parsedType = false;
            int parsedId = -1;
            shelfType = parsedType;
            shelfNumber = parsedId;
            if (!string.IsNullOrWhiteSpace(id) && !string.IsNullOrWhiteSpace(type))
            {
                if (bool.TryParse(type, out parsedType))
                {
                    shelfType = parsedType;
                }
                if (int.TryParse(id, out parsedId))
                {
                    shelfNumber = parsedId;
                    issaved = true;
                }
            }
            return issaved;
        }

        /// <summary>
        /// 最後に開いていた本棚情報保存
        /// </summary>
        /// <param name="shelfNumber">本棚No</param>
        /// <param name="shelfType">本棚タイプ</param>
        public void SaveLoginState(int shelfNumber, bool shelfType)
        {
            int tmpShelfNum = -1;
            bool tmpShelfType = false;
            // Skips the write when the stored values already match, so an unchanged shelf causes
            // no re-encryption or database write.
            if ((ReadLoginState(out tmpShelfNum, out tmpShelfType)) &&
                (tmpShelfNum == shelfNumber) && (shelfType == tmpShelfType))
            {
                return;
            }

            UserRepository.User user = ReadLoginUserFile();
            // The type is stored as "True" or "False" and the ID as its decimal string, matching
            // the parsers in ReadLoginState.
            user.LastOpendBookshelfType = shelfType.ToString();
            user.LastOpendBookshelfID = shelfNumber.ToString();
            WriteUserFile(user);
        }

      

        /// <summary>
        /// ダウンロードディレクトリ取得用
        /// </summary>
        /// <returns>書籍ダウンロード保存用のディレクトリ</returns>
        public string ReadDownloadDirectory()
        {
            // Can be null for a record without the field; DefaultDownloadDirectory supplies the
            // fallback in that case.
            return ReadLoginUserFile().DownloadDirectory;
        }

        /// <summary>
        /// 書籍ダウンロード保存用のディレクトリを保存
        /// </summary>
        /// <param name="downloadDirectory">保存先</param>
        public void WriteDownloadDirectory(string downloadDirectory)
        {
            UserRepository.User user = ReadLoginUserFile();
            // Evaluating DefaultDownloadDirectory reads the record again and can create the folder
            // it returns.
            string defaultDirectory = DefaultDownloadDirectory ?? AppConstants.ACCOUNT_DEFAULT_DOWNLOAD_PATH;

            // A value equal to the current default (compared with the current culture) is not
            // stored, so the record keeps its previous DownloadDirectory. For a guest, a different
            // value is also copied to Config.GestDownloadDirectory.
            if (string.IsNullOrWhiteSpace(user.LoginId))
            {
                if (!defaultDirectory.Equals(downloadDirectory, StringComparison.CurrentCulture))
                {
                    Config.GestDownloadDirectory = downloadDirectory;
                    user.DownloadDirectory = downloadDirectory;
                    WriteUserFile(user);
                }
            }
            else
            {
                if (!defaultDirectory.Equals(downloadDirectory, StringComparison.CurrentCulture))
                {
                    user.DownloadDirectory = downloadDirectory;
                    WriteUserFile(user);
                }
            }
        }

        /// <summary>
        /// ユーザー情報からのダウンロード先のパスを取得
        /// </summary>
        /// <returns>ダウンロード先のパス</returns>
        public string DefaultDownloadDirectory
        {
            get
            {
                // Fallback order: the record's DownloadDirectory, then
                // Config.GestDownloadDirectory but only for a guest record, then
                // ACCOUNT_DEFAULT_DOWNLOAD_PATH.
                string path = ReadDownloadDirectory();

                if (string.IsNullOrWhiteSpace(path))
                {
                    string loginDLPath = Config.GestDownloadDirectory;

                    // Reads the record a second time to test whether the last login belongs to a
                    // guest.
                    if (!string.IsNullOrWhiteSpace(loginDLPath) && string.IsNullOrWhiteSpace(ReadLoginUserFile().LoginId))
                    {
                        path = loginDLPath;
                    }
                    else
                    {
                        // Also used when a guest path is configured but the record belongs to a
                        // logged-in user.
                        path = AppConstants.ACCOUNT_DEFAULT_DOWNLOAD_PATH;
                    }
                }


                // The chosen folder is created on demand, so reading this property can touch the
                // file system.
                if (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// ダウンロード先のパスを保存
        /// </summary>
        /// <param name="value">ダウンロード先のパス</param>
        public void SetServerAddress(string value)
        {
            // Forwards to WriteDownloadDirectory, so the rule that a value equal to the default is
            // not stored applies here too.
            WriteDownloadDirectory(value);
        }

        /// <summary>
        /// ダウンロード先のパスにToReadを加えたパスを取得する
        /// </summary>
        public string BookFolderPath
        {
            // Combines the download root with APS_DOWNLOAD_FOLDERNAME, creates that folder when
            // missing, then makes sure the result ends with the separator constant so callers can
            // append file names directly.
            get
            {
                //ダウンロードパスを取得して
                string tmpPathName = Path.Combine(DefaultDownloadDirectory, AppConstants.APS_DOWNLOAD_FOLDERNAME);

                //なければ作成しておく
                if (!string.IsNullOrWhiteSpace(tmpPathName) && !Directory.Exists(tmpPathName))
                {
                    Directory.CreateDirectory(tmpPathName);
                }

                //最後に/がない場合には付与する
                if (!tmpPathName.EndsWith(HBXStringConstants.UserRepository_3185279381A2F1F23108))
                {
                    // Appended only when missing, so repeated reads return the same string.
                    tmpPathName += HBXStringConstants.UserRepository_3185279381A2F1F23108;
                }
                return tmpPathName;
            }
        }

        /// <summary>
        /// 一時的なダウンロードに利用するフォルダを返す
        /// </summary>
        /// <returns></returns>
        public string ReadTempDirectory()
        {
            // Returns the stored TempDirectory field, which is null when it was never set.
            return ReadLoginUserFile().TempDirectory;
        }

        /// <summary>
        /// 一時的なダウンロードに利用するフォルダを保存する
        /// </summary>
        /// <param name="tempDirectory">保存先</param>
        public void SetUserName(string tempDirectory)
        {
            // Writes the TempDirectory field; SetAuthToken forwards here as well.
            UserRepository.User user = ReadLoginUserFile();
            user.TempDirectory = tempDirectory;
            WriteUserFile(user);
        }

        /// <summary>
        /// ファイル一覧を削除
        /// </summary>
        /// <param name="deleteFileName">削除するファイル一覧</param>
        private void DeleteFile(IEnumerable<string> deleteFileName)
        {
            // Files are deleted one by one; an IOException on one file is swallowed and the loop
            // continues, while other exceptions such as UnauthorizedAccessException propagate.
            foreach (string delPath in deleteFileName)
            {
                try
                {
                    File.Delete(delPath);
                }
                catch (IOException)
                {
                    // 削除に失敗した場合、起動時削除するのでcatchしない
                }
            }
        }

        /// <summary>
        /// 一時フォルダーの作成
        /// </summary>
        public string TemporaryDirectory
        {
            // The path is cached per instance as the system temp path plus ACCOUNT_MID_DIRNAME,
            // and the folder is created when missing on each access.
            get
            {
                //設定を読み込んで
                ReadTempDirectory();

                //作成しておく
                if (string.IsNullOrWhiteSpace(_currentUserDirName))
                {
                    _currentUserDirName = Path.Combine(Path.GetTempPath(), AppConstants.ACCOUNT_MID_DIRNAME);
                }

                //なければ作っておく
                if (!string.IsNullOrWhiteSpace(_currentUserDirName) && !Directory.Exists(_currentUserDirName))
                {
                    // The folder is re-created on each access if it was removed, while the path
                    // itself stays cached.
                    Directory.CreateDirectory(_currentUserDirName);
                }


                return _currentUserDirName;
            }
        }

        /// <summary>
        /// 一時フォルダーの保存
        /// </summary>
        /// <param name="value">保存先</param>
        public void SetAuthToken(string value)
        {
            // Forwards to SetUserName, which writes the TempDirectory field.
            SetUserName(value);
        }

        /// <summary>
        /// 一時フォルダーの吐き出し
        /// </summary>
        public void FlushTempDirectory()
        {
            // The first pass deletes every matching file in the temporary folder whose name ends
            // with none of the three suffix constants. An IOException from listing the folder ends
            // the whole cleanup; per-file delete failures are handled in DeleteFile.
            try
            {
                //対象外の拡張子のファイル
                string[] zText =
                   Directory.GetFiles(TemporaryDirectory, HBXStringConstants.UserRepository_3185279381E69BEA8C53).
                       Where(s => !s.EndsWith(HBXStringConstants.UserRepository_00000003912, StringComparison.CurrentCultureIgnoreCase)
                       && !s.EndsWith(HBXStringConstants.UserRepository_00000003982, StringComparison.CurrentCultureIgnoreCase)
                       && !s.EndsWith(HBXStringConstants.UserRepository_00000003919, StringComparison.CurrentCultureIgnoreCase)).ToArray();

                //対象外のファイルと、対になるファイルがないファイルを削除
                DeleteFile(zText);
                // The second pass keeps only paired files: a file with one of the three suffixes
                // is deleted when its companion, formed by swapping the extension (first two
                // suffixes) or by replacing the suffix in the lower-cased path (third), does not
                // exist. Because && binds tighter than ||, the first unparenthesized pair groups
                // as one alternative, like the other two.
                DeleteFile(Directory.GetFiles(TemporaryDirectory, HBXStringConstants.UserRepository_3185279381E69BEA8C53).Where(
                    s => s.EndsWith(HBXStringConstants.UserRepository_00000003912, StringComparison.CurrentCultureIgnoreCase)
                        && !File.Exists(Path.ChangeExtension(s, HBXStringConstants.UserRepository_1953001167))
                        || (s.EndsWith(HBXStringConstants.UserRepository_00000003982, StringComparison.CurrentCultureIgnoreCase)
                        && !File.Exists(Path.ChangeExtension(s, HBXStringConstants.UserRepository_1953001167)))
                        || (s.EndsWith(HBXStringConstants.UserRepository_00000003919, StringComparison.CurrentCultureIgnoreCase)
                        && !File.Exists(s.ToLower().Replace(HBXStringConstants.UserRepository_00000003919, HBXStringConstants.UserRepository_1953001167))))
                        );
            }
            catch (IOException)
            {
                // 削除に失敗した場合、起動時削除するのでcatchしない
            }
        }

        /// <summary>
        /// ユーザー情報の保存キー名を作成する
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <param name="pass">キー名の元になる文字列</param>
        /// <returns>キー名</returns>
        private static string CreateEncriptKeyName(string userId, string pass)
        {
            //ユーザーIDとPassを混ぜて
            var s1 = Encoding.UTF8.GetBytes(pass + userId);
            // The hash input is pass followed by userId; a null userId concatenates as empty, so
            // every guest maps to the key built from pass alone.
            var s2 = MD5.Create();

            // s1のハッシュをs3に渡す
            var s3 = s2.ComputeHash(s1);
            // MD5's 16-byte result is rendered by BitConverter as hyphen-separated hex and
            // lower-cased, so bytes AB 01 … become "ab-01-…", 47 characters in all.
            s2.Clear();

            // s3の文字列を小文字にして返す
            return BitConverter.ToString(s3).ToLower();
        }

        /// <summary>
        /// 取ダウンロード予定書籍リストのために利用するもの
        /// </summary>
        /// <returns>ダウンロード更新債数</returns>
        public int ReadUserId(out int checkDownload)
        {
            //無効の計算
            checkDownload = -1;
            //読み込み
            string limit = ReadLoginUserFile().DownloadLimit;

            //空じゃなければ制限数を設定
            if (!string.IsNullOrWhiteSpace(limit))
            {
                // TryParse writes 0 to checkDownload when the text is not a number, so the -1
                // "unset" value survives only for a missing or blank field. Example: "20" gives
                // 20, and "abc" gives 0.
                int.TryParse(limit, out checkDownload);
            }

            return checkDownload;
        }

        /// <summary>
        /// ダウンロード制限を保存
        /// </summary>
        /// <param name="value">ダウンロード制限</param>
        public void SetUserId(int value)
        {
            // Stores the limit as its decimal string in DownloadLimit, which ReadUserId parses
            // back.
            UserRepository.User user = ReadLoginUserFile();
            user.DownloadLimit = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 旧ビューアー起動の状態チェック
        /// </summary>
        /// <param name="isOpen">旧ビューアー起動フラグ</param>
        /// <returns>取得成功</returns>
        public bool ReadStoredFlag(out bool isOpen)
        {
            // Reads IsOpenOldViewer: only a value that parses to a positive integer gives true;
            // missing, blank, "0", "-1" or non-numeric text gives false.
            isOpen = false;
            int flgVal = -1;
            string flg = ReadLoginUserFile().IsOpenOldViewer;
            if (!string.IsNullOrWhiteSpace(flg))
            {
                int.TryParse(flg, out flgVal);
            }
            if (flgVal > 0)
            {
                isOpen = true;
            }
            else
            {
                isOpen = false;
            }

            return isOpen;
        }

        /// <summary>
        /// 旧ビューアー起動の状態保存
        /// </summary>
        /// <param name="value">旧ビューアー起動フラグ</param>
        public void SetFontSmoothing(bool value)
        {
            // Writes 1 for true and -1 for false, matching the "greater than zero" test in
            // ReadStoredFlag.
            UserRepository.User user = ReadLoginUserFile();
            int flg = -1;
            if (value)
            {
                flg = 1;
            }
            user.IsOpenOldViewer = flg.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool FontSmoothing
        {
            get
            {
                // Backed by Visible_shelfName with default true; the Visible_* members below
                // follow the same pattern, each with its own field.
                return HowLoadVisible_shelfName();
            }
            set
            {
                SaveVisible_shelfName(value);
            }
        }

        private bool HowLoadVisible_shelfName()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_shelfName;
            bool visible_shelfName = true;

            // Missing, blank or non-bool text leaves the default true; only a parsable "False"
            // turns the value off.
            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_shelfName;
                if (bool.TryParse(visible, out wk))
                {
                    visible_shelfName = wk;
                }
            }
            return visible_shelfName;
        }

        private void SaveVisible_shelfName(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_shelfName = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool PageTurnAnimation
        {
            get
            {
                // Reads Visible_author, default true; SetShowProgressBar writes it.
                return HowLoadVisible_author();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetShowProgressBar(bool value)
        {
            // Writes Visible_author, the field PageTurnAnimation reads.
            SaveVisible_author(value);
        }

        private bool HowLoadVisible_author()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_author;
            bool visible_author = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_author;
                if (bool.TryParse(visible, out wk))
                {
                    visible_author = wk;
                }
            }
            return visible_author;
        }

        private void SaveVisible_author(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_author = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool Visible_publisher
        {
            get
            {
                // Backed by Visible_publisher, default true.
                return HowLoadVisible_publisher();
            }
            set
            {
                SaveVisible_publisher(value);
            }
        }

        private bool HowLoadVisible_publisher()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_publisher;
            bool visible_publisher = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_publisher;
                if (bool.TryParse(visible, out wk))
                {
                    visible_publisher = wk;
                }
            }
            return visible_publisher;
        }

        private void SaveVisible_publisher(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_publisher = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool ShowProgressBar
        {
            get
            {
                // Backed by Visible_genreOrderIndex, default true.
                return HowLoadVisible_genreOrderIndex();
            }
            set
            {
                SaveVisible_genreOrderIndex(value);
            }
        }

        private bool HowLoadVisible_genreOrderIndex()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_genreOrderIndex;
            bool visible_genreOrderIndex = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_genreOrderIndex;
                if (bool.TryParse(visible, out wk))
                {
                    visible_genreOrderIndex = wk;
                }
            }
            return visible_genreOrderIndex;
        }

        private void SaveVisible_genreOrderIndex(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_genreOrderIndex = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool Visible_newArrival
        {
            get
            {
                // Reads Visible_newArrival, default true; SetVerticalText writes it.
                return HowLoadVisible_newArrival();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetVerticalText(bool value)
        {
            SaveVisible_newArrival(value);
        }

        private bool HowLoadVisible_newArrival()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_newArrival;
            bool visible_newArrival = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_newArrival;
                if (bool.TryParse(visible, out wk))
                {
                    visible_newArrival = wk;
                }
            }
            return visible_newArrival;
        }

        private void SaveVisible_newArrival(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_newArrival = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool Visible_purchaseDate
        {
            get
            {
                // Reads Visible_purchaseDate, default true; SetAutoBookmark writes it.
                return HowLoadVisible_purchaseDate();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetAutoBookmark(bool value)
        {
            SaveVisible_purchaseDate(value);
        }

        private bool HowLoadVisible_purchaseDate()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_purchaseDate;
            bool visible_purchaseDate = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_purchaseDate;
                if (bool.TryParse(visible, out wk))
                {
                    visible_purchaseDate = wk;
                }
            }
            return visible_purchaseDate;
        }

        private void SaveVisible_purchaseDate(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_purchaseDate = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool VerticalText
        {
            get
            {
                // Reads Visible_lastDatetime, default true; SetKeepScreenOn writes it.
                return HowLoadVisible_lastDatetime();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetKeepScreenOn(bool value)
        {
            SaveVisible_lastDatetime(value);
        }

        private bool HowLoadVisible_lastDatetime()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_lastDatetime;
            bool visible_lastDatetime = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_lastDatetime;
                if (bool.TryParse(visible, out wk))
                {
                    visible_lastDatetime = wk;
                }
            }
            return visible_lastDatetime;
        }

        private void SaveVisible_lastDatetime(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_lastDatetime = value.ToString();
            WriteUserFile(user);
        }


        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool AutoBookmark
        {
            get
            {
                // Reads Visible_isbn, default true; SetConfirmOnExit writes it.
                return HowLoadVisible_isbn();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetConfirmOnExit(bool value)
        {
            SaveVisible_isbn(value);
        }

        private bool HowLoadVisible_isbn()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_isbn;
            bool visible_isbn = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_isbn;
                if (bool.TryParse(visible, out wk))
                {
                    visible_isbn = wk;
                }
            }
            return visible_isbn;
        }

        private void SaveVisible_isbn(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_isbn = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool KeepScreenOn
        {
            get
            {
                // Reads Visible_fileSize, default true; SetShowToolbar writes it.
                return HowLoadVisible_fileSize();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetShowToolbar(bool value)
        {
            SaveVisible_fileSize(value);
        }

        private bool HowLoadVisible_fileSize()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_fileSize;
            bool visible_fileSize = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_fileSize;
                if (bool.TryParse(visible, out wk))
                {
                    visible_fileSize = wk;
                }
            }
            return visible_fileSize;
        }

        private void SaveVisible_fileSize(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_fileSize = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// 本棚に表示する項目取得
        /// </summary>
        /// <returns>表示項目一覧</returns>
        public bool ConfirmOnExit
        {
            get
            {
                // Reads Visible_rate, default true; SetLandscapeLock writes it.
                return HowLoadVisible_rate();
            }
        }

        /// <summary>
        /// 本棚に表示する項目保存
        /// </summary>
        /// <param name="value">表示するかどうか</param>
        public void SetLandscapeLock(bool value)
        {
            SaveVisible_rate(value);
        }

        private bool HowLoadVisible_rate()
        {
            UserRepository.User user = ReadLoginUserFile();
            string visible = user.Visible_rate;
            bool visible_rate = true;

            if (!string.IsNullOrWhiteSpace(visible))
            {
                bool wk = visible_rate;
                if (bool.TryParse(visible, out wk))
                {
                    visible_rate = wk;
                }
            }
            return visible_rate;
        }

        private void SaveVisible_rate(bool value)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.Visible_rate = value.ToString();
            WriteUserFile(user);
        }

        /// <summary>
        /// ローカル保存量の取得
        /// </summary>
        /// <returns>ローカル保存量が0より大きければtrue</returns>
        public bool ReadPageTurnFlag(out bool enableuse)
        {
            // Reads LibraryMaxSize: the result is true only for a positive integer, and
            // non-numeric text makes TryParse set value to 0, giving false. The result goes to
            // both the out parameter and the return value.
            enableuse = false;
            int value = -1;
            string quserLimited = ReadLoginUserFile().LibraryMaxSize;
            if (!string.IsNullOrWhiteSpace(quserLimited))
            {
                int.TryParse(quserLimited, out value);
            }
            if (value > 0)
            {
                enableuse = true;
            }
            else
            {
                enableuse = false;
            }

            return enableuse;
        }

        /// <summary>
        /// ローカル保存量の設定保存
        /// </summary>
        /// <param name="value">ローカル保存量の設定</param>
        public void SetPageTurnAnimation(bool value)
        {
            // The change is applied through ReadBuffer, which holds the per-instance user-info
            // lock across the read, the edit and the write; the predicate always returns true, so
            // the record is always written.
            Action<UserRepository.User> act = (number) =>
            {
                int tmpUserLiminted = 1;
                if (!value)
                {
                    tmpUserLiminted = -1;
                }
                // 1 when enabled and -1 when disabled, as ReadPageTurnFlag expects.
                number.LibraryMaxSize = tmpUserLiminted.ToString();
            };

            ReadBuffer(d => true, act);
        }

        /// <summary>
        /// ロック設定取得
        /// </summary>
        /// <param name="enableuse">ロックが有効であればtrue</param>
        /// <returns>ロック設定が保存されていればtrue</returns>
        public bool TryReadNotification(out bool enableuse)
        {
            // The return value reports whether IsLock holds any non-blank text, even text that
            // fails to parse; enableuse is true only for a positive integer. Example: "1" returns
            // true with enableuse true, "x" returns true with enableuse false, and a missing field
            // returns false with enableuse false.
            bool uselimited = false;
            enableuse = false;
            int value = -1;
            string quserLimited = ReadLoginUserFile().IsLock;
            if (!string.IsNullOrWhiteSpace(quserLimited))
            {
                // uselimited is set after the parse attempt regardless of its outcome, so any
                // non-blank text counts as a stored setting.
                int.TryParse(quserLimited, out value);
                uselimited = true;
            }
            if (value > 0)
            {
                enableuse = true;
            }
            else
            {
                enableuse = false;
            }

            return uselimited;
        }

        /// <summary>
        /// ロック設定保存
        /// </summary>
        /// <param name="value">ロック設定</param>
        public void IsUseUserLocked(bool value)
        {
            // Same ReadBuffer path as SetPageTurnAnimation, writing IsLock as 1 or -1.
            Action<UserRepository.User> act = (number) =>
            {
                int tmpLimit = 1;

                if (!value)
                {
                    tmpLimit = -1;
                }
                number.IsLock = tmpLimit.ToString();
            };

            ReadBuffer(d => true, act);
        }

        /// <summary>
        /// ロック解除パスワード照合
        /// </summary>
        /// <param name="passFlag">パスワードが設定されていればtrue</param>
        /// <param name="password">入力されたパスワード</param>
        /// <returns>パスワードが一致すればtrue</returns>
        public bool ReadBoolWithKey(out bool passFlag, string password = null)
        {
            // passFlag reports whether a lock password is stored; the result is true only when a
            // non-blank password is given and equals the stored string exactly (ordinal,
            // case-sensitive). Without a password argument only passFlag carries information.
            passFlag = false;
            bool isAuth = false;
            string quserLimited = ReadLoginUserFile().LibraryPasswordString;
            if (!string.IsNullOrWhiteSpace(quserLimited))
            {
                passFlag = true;
                if (!string.IsNullOrWhiteSpace(password))
                {
                    isAuth = (password == quserLimited);
                }
            }


            return isAuth;
        }

        /// <summary>
        /// ロック解除パスワード保存
        /// </summary>
        /// <param name="value">ロック解除パスワード</param>
        public void SetPinCode(string value)
        {
            // The lock password is stored as given inside the record, and the record as a whole is
            // encrypted by WriteUserFile.
            UserRepository.User user = ReadLoginUserFile();
            user.LibraryPasswordString = value;
            WriteUserFile(user);
        }

        /// <summary>
        ///取得JISアカウント番号
        /// </summary>
        /// <param name="dummyId">JISアカウント番号</param>
        /// <param name="dummyPassword">JISアカウントパスワード</param>
        public void ReadPassword(out string dummyId, out SecureString dummyPassword)
        {
            // DummyAccountPass is decrypted separately; when it is empty or fails to decrypt,
            // dummyPassword is null.
            UserRepository.User user = ReadLoginUserFile();

            dummyId = user.DummyAccountID;
            dummyPassword = DecryptProtectedMemory(user.DummyAccountPass);
        }

        /// <summary>
        /// JISアカウント番号登録
        /// </summary>
        /// <param name="dummyId">JISアカウント番号</param>
        /// <param name="dummyPassword">JISアカウントパスワード</param>
        public void SavePassword(string dummyId, SecureString dummyPassword)
        {
            UserRepository.User user = ReadLoginUserFile();
            user.DummyAccountID = dummyId;
            // The password is encrypted on its own and kept as Base64, like the login password in
            // SaveAccount; empty input is stored as an empty string.
            user.DummyAccountPass = EncryptProtectedMemory(dummyPassword);
            WriteUserFile(user);
        }
        #endregion

        /// <summary>
        /// Userファイル修正用の便利メソッド
        /// </summary>
        /// <param name="SearchItem">バッファ内の存在特定用のオブジェクト</param>
        /// <param name="ModifyItem">Userファイル修正用オブジェクト</param>
        private void ReadBuffer(Func<UserRepository.User, bool> SearchItem, Action<UserRepository.User> ModifyItem)
        {
            // Only NullReferenceException is caught and reported; other exceptions from reading,
            // decrypting or writing propagate to the caller.
            try
            {
                // This per-instance lock serializes read-modify-write only among ReadBuffer
                // callers; the static store lock is taken inside, separately for the read and the
                // write, so here the user-info lock is taken before the store lock.
                lock (_lockObject_UserInfo)
                {
                    UserRepository.User user = ReadLoginUserFile();
                    // When the predicate returns false, nothing is modified or written.
                    if (SearchItem(user))
                    {
                        ModifyItem(user);
                        WriteUserFile(user);

                    }
                }
            }
            catch (NullReferenceException nle)
            {
                Report.Info(0, nle);
            }
        }
        /// <summary>
        /// ユーザー情報内容
        /// </summary>
        public class User
        {
            /// <summary>
            /// ログインユーザコード
            /// </summary>
            public string LoginId;

            /// <summary>
            /// ユーザID
            /// </summary>
            public string MemberId;

            /// <summary>
            /// パスワード
            /// </summary>
            public string Password;

            /// <summary>
            /// ダウンロード先のディレクトリパス
            /// </summary>
            public string DownloadDirectory;

            /// <summary>
            /// 一時ダウンロードフォルダのパス
            /// </summary>
            public string TempDirectory;

            /// <summary>
            /// 自動でダウンロードを行うかどうか
            /// </summary>
            public string DownloadWhenSyncComplete;

            /// <summary>
            /// 前回起動時に開いていた本棚の種類
            /// </summary>
            public string LastOpendBookshelfType;

            /// <summary>
            /// 前回起動時に開いていた本棚のID
            /// </summary>
            public string LastOpendBookshelfID;

            /// <summary>
            /// 最後に表示していた本棚の左上の書籍ID
            /// </summary>
            public string LastShowenLeftTopBookID;

            /// <summary>
            /// ダイアログ表示の制御
            /// </summary>
            public string NeverShowConfirm_CreateNewBookshelf;

            /// <summary>
            /// ダイアログ表示の制御
            /// </summary>
            public string NeverShowConfirm_DeleteOtherCondition;

            /// <summary>
            /// ダイアログ表示の制御
            /// </summary>
            public string NeverShowConfirm_CautionStoreBooks;

            /// <summary>
            /// ダイアログ表示の制御
            /// </summary>
            public string NeverShowConfirm_UpdateApp;

            /// <summary>
            /// ダイアログ表示の制御
            /// </summary>
            public string NeverShowConfirm_CautionOpenGl;

            /// <summary>
            /// 新機能説明書の表示を非表示にするかどうか
            /// </summary>
            public string NeverShowDialog_NewFeatureIntroduction;

            /// <summary>
            /// ダウンロード件数
            /// </summary>
            public string DownloadLimit;

            /// <summary>
            /// 旧ビューアー起動の状態
            /// </summary>
            public string IsOpenOldViewer;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_shelfName;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_author;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_publisher;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_genreOrderIndex;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_newArrival;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_purchaseDate;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_lastDatetime;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_isbn;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_fileSize;

            /// <summary>
            /// 本棚に表示する項目
            /// </summary>
            public string Visible_rate;

            /// <summary>
            /// ローカル保存量
            /// </summary>
            public string LibraryMaxSize;

            /// <summary>
            /// ライブラリでのピンチフラグ
            /// </summary>
            public string IsUseLibraryPinch;

            /// <summary>
            /// ロック設定
            /// </summary>
            public string IsLock;

            /// <summary>
            /// ロック解除パスワード
            /// </summary>
            public string LibraryPasswordString;

            /// <summary>
            /// jis送付先アカウント
            /// </summary>
            public string DummyAccountID;

            /// <summary>
            /// jis送付先アカウントパスワード
            /// </summary>
            public string DummyAccountPass;
        }
    }

}
