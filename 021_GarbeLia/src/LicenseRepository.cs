/*
 * Stores and reads per-member license keys in a license database, encrypting each key with AES.
 * Authenticate makes a GUID key id and calls GetUniqueByte to get or create a DPAPI-protected file
 * for it under the application-data key folder; the first 16 bytes of that file's value become the
 * AES key. The key is encrypted with the fixed IV, and the base64 ciphertext, the key id and a
 * SHA-1 hash of member id plus device key go to the database through Task_CreateKeyFile.
 * LoadPassword rebuilds the same hash, finds the record and reverses the steps into a
 * SecureString. The device key comes from the DeviceKeyProvider given to the constructor.
 */
using System;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Info.GarbeLia.Database;

/// <summary>
/// ライセンス管理ラッパクラス
/// </summary>
internal sealed partial class LicenseRepository : AppInitializerBase, GarbeLia.Two.Business.ILCRepository
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static Object obj = new Object();
    /// <summary>
    /// ライセンス管理インスタンス
    /// </summary>
    private LicenseDatabaseWrapper mLicenseObj;
    /// <summary>
    /// ユニーク値生成クラス
    /// </summary>
    private DeviceKeyProvider mGenUniqueKey;
    /// <summary>
    /// キーファイル出力パス
    /// </summary>
    private string keyFileFolderPath = null;
    /// <summary>
    /// AES暗号化IV初期値
    /// </summary>
    private Byte[] arrAES_IV = new Byte[] { 
        0x43, 0xa9, 0xc5, 0xe7,
        0x68, 0x78, 0x4f, 0x31,
        0xb3, 0x20, 0xc1, 0x6a,
        0x1f, 0xe5, 0x95, 0x4a
    };

    #region construct・destruct
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="dataFileFullPath">ライセンスキーファイル（*.len）格納場所</param>
    public LicenseRepository(string dataFileFullPath, DeviceKeyProvider get_uniquekey)
    {
        EnterApi();
        if (this.mLicenseObj == null) {
            // The provider is kept for the life of the instance. Load, add and remove all append
            // its string to the member id, so a record is found again only while the provider
            // returns the same string.
            this.mGenUniqueKey = get_uniquekey;
            this.mLicenseObj = new LicenseDatabaseWrapper(dataFileFullPath);
        }
        LeaveApi();
    }
    #endregion

    #region private#getKeyFilePath
    /// <summary>
    /// キーファイル出力パス取得
    /// </summary>
    /// <returns>キーファイル出力パス</returns>
    private string getKeyFilePath() {
        // The path is built once per instance: application-data folder, then the app's folder
        // name, then a subfolder name from StringTable. The directory is created on first use so
        // callers can write files straight into it.
        if (null == this.keyFileFolderPath) 
        {
            this.keyFileFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            this.keyFileFolderPath = Path.Combine(this.keyFileFolderPath, GarbeLia.AppInfo.getAppDataFolderName());
            this.keyFileFolderPath = Path.Combine(this.keyFileFolderPath, StringTable.Get(1605480117));
            if(!Directory.Exists(this.keyFileFolderPath)) {
                Directory.CreateDirectory(this.keyFileFolderPath);
            }
        }
        return this.keyFileFolderPath;
    }
    #endregion

    #region ILCRepository メンバ
    /// <summary>
    /// ライセンスリストから指定したmember_idとapp_idに宛てた嵐鍵情報を取得する
    /// </summary>
    public SecureString LoadPassword(string app_id, string memberId)
    {
        EnterApi();

        // アプリケーションID初期化
        app_id = app_id ?? string.Empty;

        // This stays null if no record is found, if the record has no key_id or key, or if
        // decryption throws CryptographicException, so callers must treat null as no usable
        // license.
        SecureString foundLicense = null;

        // ハッシュ値取得
        SHA1Managed sha1 = new SHA1Managed();
        // The lookup hash is base64 of SHA-1 over the member id followed by the device key, which
        // gives 28 characters from the 20 hash bytes. Authenticate builds the identical string; if
        // the two drift apart, stored licenses can no longer be found.
        string hash = 
            Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(memberId + this.mGenUniqueKey())));

        LicenseWrapper license = this.mLicenseObj.getLicense(hash, app_id);

        if (license != null &&
            !string.IsNullOrEmpty(license.key_id) &&
            !string.IsNullOrEmpty(license.key)) {
            using (AesManaged objAes = new AesManaged()) {
                Byte[] arrByteKey_id = new Byte[16];
                // The AES key is the first 16 bytes of the per-key value from GetUniqueByte, which
                // for a new file are the UTF-8 bytes of a 36-character GUID string. If the file
                // for key_id is missing or cannot be unprotected, GetUniqueByte writes a new
                // random value, and the stored ciphertext no longer decrypts to the old key.
                Array.Copy(GetUniqueByte(license.key_id), arrByteKey_id, 16);

                objAes.Key = arrByteKey_id;
                // The IV must match the one Authenticate encrypted with; both use the same
                // arrAES_IV array.
                objAes.IV = arrAES_IV;

                string strKey = null;
                try {
                    using (MemoryStream srcMem = new MemoryStream(Convert.FromBase64String(license.key))) {
                        using (MemoryStream decryptMem = new MemoryStream()) {
                            using (ICryptoTransform dec = objAes.CreateDecryptor()) {
                                using (CryptoStream cs = new CryptoStream(srcMem, dec, CryptoStreamMode.Read)) {
                                    byte[] decryptTmp = new byte[1024];
                                    int decryptTmpSize;
                                    // Reads the decrypting stream in 1024-byte chunks until Read
                                    // returns 0, collecting the plaintext in decryptMem.
                                    while ((decryptTmpSize = cs.Read(decryptTmp, 0, decryptTmp.Length)) > 0) {
                                        decryptMem.Write(decryptTmp, 0, decryptTmpSize);
                                    }
                                    strKey = Encoding.UTF8.GetString(decryptMem.ToArray());
                                }
                            }
                        }
                    }

                    // The SecureString is created only after decryption finishes without throwing,
                    // so a failed decrypt leaves foundLicense null.
                    foundLicense = new SecureString();
                    if (strKey != null) {
                        foreach (char c in strKey.ToCharArray()) {
                            foundLicense.AppendChar(c);
                        }
                    }
                } catch (CryptographicException ex) {
                    ex.GetType();   // 無処理
                }finally{
                    // Drops the local reference to the decrypted text whether or not decryption
                    // succeeded.
                    strKey = null;
                }
            }
         }
        LeaveApi();
        return foundLicense;
    }

    /// <summary>
    /// ライセンス追加
    /// </summary>
    public void Authenticate(string theApp, string memberId, SecureString key)
    {
        theApp = theApp ?? string.Empty;
        // Appending the device key here makes the hash built in the task below match the one
        // LoadPassword computes from memberId plus mGenUniqueKey().
        memberId += this.mGenUniqueKey();
        string keyID = string.Empty;
        string keyCodeString = string.Empty;

        // Each call gets a new GUID key id, so adding a license again for the same member and app
        // produces a different key id, key file and ciphertext.
        keyID = Guid.NewGuid().ToString();

        // The key is copied into an unmanaged BSTR to read its characters; the finally block
        // zeroes and frees it even if encryption throws.
        IntPtr unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(key);

        try {
            using (AesManaged objAes = new AesManaged()) {
                Byte[] arrByteKey_id = new Byte[16];
                Array.Copy(GetUniqueByte(keyID), arrByteKey_id, 16);

                objAes.Key = arrByteKey_id;
                objAes.IV = arrAES_IV;

                using (MemoryStream mstrSrc = new MemoryStream(Encoding.UTF8.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringBSTR(unmanagedString)))) {
                    using (MemoryStream mstrEncrypt = new MemoryStream()) {
                        using (ICryptoTransform enc = objAes.CreateEncryptor()) {
                            // An empty key throws ArgumentException here, before the database task
                            // below is ever queued.
                            if (mstrSrc.Length <= 0) {
                                throw new ArgumentException("Plain text are required.");
                            } else {
                                using (CryptoStream cs = new CryptoStream(mstrEncrypt, enc, CryptoStreamMode.Write)) {
                                    Byte[] keyByte = new Byte[mstrSrc.Length];
                                    mstrSrc.Read(keyByte, 0, keyByte.Length);
                                    cs.Write(keyByte, 0, keyByte.Length);
                                    // FlushFinalBlock writes the padded last block; without it the
                                    // ciphertext would be cut short. Example: AesManaged's default
                                    // PKCS7 padding turns a 20-byte key into 32 bytes of
                                    // ciphertext, which is 44 base64 characters.
                                    cs.FlushFinalBlock();
                                }
                            }
                            keyCodeString = Convert.ToBase64String(mstrEncrypt.ToArray());
                        }
                    }
                }
            }
        } finally {
            System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(unmanagedString);
        }

        // The database write runs inside Task_CreateKeyFile. The delegate captures memberId,
        // theApp, keyID and keyCodeString, and all of them are already final at this point.
        Task_CreateKeyFile(new Action(delegate() {
            // データベースに記録するためにハッシュを作る
            SHA1Managed sha1 = new SHA1Managed();
            string strHash = Convert.ToBase64String(
                sha1.ComputeHash(Encoding.UTF8.GetBytes(memberId)));
            this.mLicenseObj.addLicense(strHash, theApp, keyID, keyCodeString);
        }));
    }

    /// <summary>
    /// ライセンス登録解除
    /// </summary>
    public void RemoveLicense(string theApp, string memberId)
    {
        theApp = theApp ?? string.Empty;
        // The device key is appended as in Authenticate, and this combined string is passed to
        // removeLicense as it is, together with the application id.
        memberId += this.mGenUniqueKey();

        Task_CreateKeyFile(new Action(delegate() {
            this.mLicenseObj.removeLicense(theApp, memberId);
        }));
    }

    private Byte[] GetUniqueByte(string memberid)
    {
        SHA1Managed sha1 = new SHA1Managed();
        // The file name is base64 of SHA-1 over the input, with '/' and '+' removed so the text
        // works as a file name. Example: 20 hash bytes give 28 base64 characters ending in '=',
        // less any removed characters.
        string strPath = Path.Combine(
                            this.getKeyFilePath(), 
                            Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(memberid))).
                            Replace("/", string.Empty).
                            Replace("+", string.Empty)
                            );

        FileStream fs;
        Byte[] bytUnique;
        Byte[] backUnique;

        // An existing file is read and DPAPI-unprotected for the current user with the fixed
        // entropy; the unprotected bytes are returned, not the file contents.
        if (File.Exists(strPath)) {
            try {
                using (fs = new FileStream(strPath, FileMode.Open)) {
                    bytUnique = new Byte[fs.Length];
                    fs.Read(bytUnique, 0, bytUnique.Length);

                    backUnique =
                        ProtectedData.Unprotect(bytUnique,
                                                Encoding.UTF8.GetBytes("YOUR-ENTROPY"),
                                                DataProtectionScope.CurrentUser);
                }
                return backUnique;
            } catch (CryptographicException) {
                // no process
            }
        }

        // Reached when the file is missing or Unprotect threw CryptographicException, for example
        // for a file protected by another Windows user. FileMode.Create overwrites any old file,
        // so its previous value is lost.
        using (fs = new FileStream(strPath, FileMode.Create)) {
            string workMemberid = Guid.NewGuid().ToString();

            Byte[] bytMemberid = Encoding.UTF8.GetBytes(workMemberid);
            Byte[] backMemberid =
                ProtectedData.Protect(bytMemberid,
                                    Encoding.UTF8.GetBytes("YOUR-ENTROPY"),
                                    DataProtectionScope.CurrentUser);

            fs.Write(backMemberid, 0, backMemberid.Length);
            // The caller gets the plain 36 UTF-8 bytes of the GUID string, enough for the 16-byte
            // copies in the callers, while the file holds only their protected form.
            backUnique = bytMemberid;
        }

        return backUnique;
    }

    private void RemoveFile(string strMemberId)
    {
        // Builds the same hashed file name as GetUniqueByte, so the same input names the same
        // file. Once it is deleted, the next GetUniqueByte call creates a new value.
        SHA1Managed sha1 = new SHA1Managed();
        string strPath = Path.Combine(
                            this.getKeyFilePath(), 
                            Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(strMemberId))).
                            Replace("/", string.Empty).
                            Replace("+", string.Empty));
        if (File.Exists(strPath)) {
            try {
                // An IOException, such as a file held open elsewhere, is ignored and the file
                // stays.
                File.Delete(strPath);
            } catch (IOException) {
                // no process
            }
        }
    }

    /// <summary>
    /// ビューア固有のキー取得
    /// </summary>
    private string GetProtectKey(){
        // The lock object is static, so this check-then-create sequence runs for one thread at a
        // time across all instances, and two callers cannot write different keys at once.
        lock( obj )
        {
	        // The key is kept in one file with a fixed name inside the key folder.
	        string strPath = Path.Combine(this.getKeyFilePath(), "sagwe3fw4w3tu68b.key");
	    
	        FileStream fs;
	        string strUnique;
	    
	        if(File.Exists(strPath)){
		        try{
			        using( fs = new FileStream(strPath, FileMode.Open)){
				        Byte[] bytBinary = new Byte[fs.Length];
				        fs.Read( bytBinary, 0, bytBinary.Length );
				    
				        Byte[] bytUnique = 
					        ProtectedData.Unprotect(    bytBinary,
											        Encoding.UTF8.GetBytes("YOUR-ENTROPY"),
											        DataProtectionScope.CurrentUser );
				        strUnique = Encoding.UTF8.GetString(bytUnique);
			        }
			        return strUnique;
		        } catch(CryptographicException) {
                    // no process
		        }
	        }

	        using( fs = new FileStream(strPath, FileMode.Create)){
                // A new value is the first 40 characters of the base64 text of a fresh DPAPI blob,
                // with '+' removed. That string is then protected again with the fixed entropy
                // before it is written.
                string strUnique12 = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(""), 
                                                                               Encoding.UTF8.GetBytes(""),
                                                                               DataProtectionScope.CurrentUser)).Replace("+", string.Empty).Substring(0, 40);

				Byte[] bytUnique = Encoding.UTF8.GetBytes(strUnique12);
		        Byte[] bytBinary = 
			        ProtectedData.Protect(	bytUnique,
									        Encoding.UTF8.GetBytes("YOUR-ENTROPY"),
									        DataProtectionScope.CurrentUser );
		        fs.Write( bytBinary, 0, bytBinary.Length );
		        // Returns the same 40-character string that later calls read back from the file.
		        strUnique = strUnique12;
	        }

	        return strUnique;
        }
    }
    #endregion

    /// <summary>
    /// ユニーク値生成デリゲート
    /// </summary>
    public delegate string DeviceKeyProvider();
}
