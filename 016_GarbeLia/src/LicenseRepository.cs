/*
 * Keeps license keys per division code, encrypting each with AES-128 under a random key that lives
 * in its own file, protected by the Windows Data Protection API (DPAPI) for the current user, in a
 * Permissions folder under application data. InsertPassword makes a new GUID key id, encrypts the
 * SecureString plaintext with that id's key, and hands division code, Base64 ciphertext and key id
 * to the database on the UI thread. SelectPasswordSecureStr finds a record by division code and a
 * Base64 SHA-1 of the salted password, reloads the key by the record's key id and decrypts into a
 * new SecureString. Every password is salted with the constructor's SaltProvider result.
 */
using GarbeLia.Two.Business;
using Info.GarbeLia.Database;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// ライセンスキャッシュ
/// </summary>
internal sealed class LicenseRepository : BusyScope, ILCRepository
{
    /// <summary>
    /// Static so that every instance shares it; only GetPermissionKey takes it, to keep concurrent
    /// read-or-create runs on the PermissionKey file apart.
    /// </summary>
    private static object fileLock = new object();

    private LicenseDatabaseWrapper licenseDatabase;

    private SaltProvider saltProvider;

    /// <summary>
    /// Cached by GetPermissionsFolder; null until first use.
    /// </summary>
    private string permissionsFolder;

    /// <summary>
    /// Fixed IV used by every encrypt and decrypt; changing it makes every stored ciphertext
    /// decrypt wrongly.
    /// </summary>
    byte[] initVector = new byte[]
    {
        67, 169, 197, 231, 
        104, 120, 79, 49, 
        179, 32, 193, 106, 
        31, 229, 149, 74
    };

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="databasePath"></param>
    /// <param name="saltProvider"></param>
    public LicenseRepository(string databasePath, SaltProvider saltProvider)
    {
        // Opens the database wrapper inside a busy scope and stores the salt delegate for later
        // password operations.
        BusyScope.BeginBusy();
        if (this.licenseDatabase == null)
        {
            this.saltProvider = saltProvider;
            this.licenseDatabase = new LicenseDatabaseWrapper(databasePath);
        }
        BusyScope.EndBusy();
    }

    /// <summary>
    /// Builds ApplicationData\&lt;app folder&gt;\Permissions once, creates it if absent, and
    /// returns the cached path afterwards.
    /// </summary>
    private string GetPermissionsFolder()
    {
        if (this.permissionsFolder == null)
        {
            this.permissionsFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            this.permissionsFolder = Path.Combine(this.permissionsFolder, AppSettings.GetAppFolderName());
            this.permissionsFolder = Path.Combine(this.permissionsFolder, "Permissions");
            if (!Directory.Exists(this.permissionsFolder))
            {
                Directory.CreateDirectory(this.permissionsFolder);
            }
        }

        return this.permissionsFolder;
    }

    /// <summary>
    /// パスワード参照(SecureString)
    /// </summary>
    /// <param name="divCode"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    SecureString ILCRepository.SelectPasswordSecureStr(string divCode, string password)
    {
        BusyScope.BeginBusy();

        SecureString ret = null;

        // A null division code is looked up as the empty string, matching how InsertPassword
        // stores it.
        divCode = (divCode != null) ? divCode : string.Empty;

        password += this.saltProvider();

        SHA1Managed sha1 = new SHA1Managed();
        // The lookup key is Base64 of a 20-byte SHA-1 digest, so always 28 characters.
        string pass_key = Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(password)));

        LicenseWrapper license = this.licenseDatabase.getLicense(pass_key, divCode);
        // Without a record, key id or ciphertext the method returns null.
        if (license != null && !String.IsNullOrEmpty(license.key_id) && !String.IsNullOrEmpty(license.key))
        {
            AesManaged aes = new AesManaged();

            // GetOrCreateKey returns the UTF-8 bytes of a GUID string (36 bytes); only the first
            // 16 are used, giving an AES-128 key. For example,
            // "0f8fad5b-d9cb-469f-a165-70867728950e" gives the key bytes of "0f8fad5b-d9cb-46".
            byte[] key = new byte[16];
            Array.Copy(this.GetOrCreateKey(license.key_id), key, 16);
            aes.Key = key;
            aes.IV = this.initVector;

            string license_key = null;
            try
            {
                using (MemoryStream enc_mem = new MemoryStream(Convert.FromBase64String(license.key)))
                using (MemoryStream dest_mem = new MemoryStream())
                using (ICryptoTransform encryptor = aes.CreateDecryptor())
                using (CryptoStream cs = new CryptoStream(enc_mem, encryptor, CryptoStreamMode.Read))
                {
                    byte[] buffer = new byte[1024];
                    int recvLen;
                    // Reads in 1 KB chunks until the CryptoStream reports zero bytes, which
                    // happens after the final block's padding is removed.
                    while ((recvLen = cs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        dest_mem.Write(buffer, 0, recvLen);
                    }

                    license_key = Encoding.UTF8.GetString(dest_mem.ToArray());
                }

                // Reached only if decryption succeeded, so a wrong key or a replaced key file
                // (CryptographicException) leaves ret null, while an empty plaintext yields an
                // empty SecureString.
                ret = new SecureString();
                if (license_key != null)
                {
                    foreach (char income in license_key.ToCharArray())
                    {
                        ret.AppendChar(income);
                    }
                }
            }
            catch (CryptographicException) { }
            finally
            {
                license_key = null;
            }
        }

        BusyScope.EndBusy();

        return ret;
    }

    /// <summary>
    /// パスワード登録(SecureString)
    /// </summary>
    /// <param name="divCode"></param>
    /// <param name="password"></param>
    /// <param name="licenseKey"></param>
    void ILCRepository.InsertPassword(string divCode, string password, SecureString licenseKey)
    {
        divCode = (divCode != null) ? divCode : string.Empty;
        password = password + this.saltProvider();

        string key = string.Empty;
        string keyid = Guid.NewGuid().ToString();
        // The BSTR holds the plaintext in unmanaged memory; the finally block zeroes and frees it
        // even when encryption throws.
        IntPtr ptr = Marshal.SecureStringToBSTR(licenseKey);
        try
        {
            AesManaged aes = new AesManaged();

            byte[] enc_key = new byte[16];
            // A fresh GUID key id always misses an existing file, so this creates and stores a new
            // random key for this record.
            Array.Copy(this.GetOrCreateKey(keyid), enc_key, 16);
            aes.Key = enc_key;
            aes.IV = this.initVector;

            using (MemoryStream src_mem = new MemoryStream(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(ptr))))
            using (MemoryStream enc_mem = new MemoryStream())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                // An empty license key is rejected here, before any key material is used for
                // encryption.
                if (src_mem.Length <= 0) throw new ArgumentException("平文が存在しません.");

                using (CryptoStream cs = new CryptoStream(enc_mem, encryptor, CryptoStreamMode.Write))
                {
                    byte[] buffer = new byte[src_mem.Length];
                    src_mem.Read(buffer, 0, buffer.Length);
                    cs.Write(buffer, 0, buffer.Length);
                    // FlushFinalBlock writes the padded last block; a 16-byte plaintext becomes 32
                    // bytes of ciphertext, 44 Base64 characters.
                    cs.FlushFinalBlock();
                }

                key = Convert.ToBase64String(enc_mem.ToArray());
            }
        }
        finally
        {
            Marshal.ZeroFreeBSTR(ptr);
        }

        Action proc = delegate
        {
            this.licenseDatabase.insertLicense(divCode, key, keyid);
        };

        // The database write runs through InvokeOnUiThread with the captured division code,
        // ciphertext and key id.
        this.InvokeOnUiThread(proc);
    }

    /// <summary>
    /// パスワード削除
    /// </summary>
    /// <param name="divCode"></param>
    /// <param name="password"></param>
    void ILCRepository.DeletePassword(string divCode, string password)
    {
        divCode = (divCode != null) ? divCode : string.Empty;
        password = password + this.saltProvider();

        Action proc = delegate
        {
            this.licenseDatabase.deleteLicense(password, divCode);
        };

        this.InvokeOnUiThread(proc);
    }

    /// <summary>
    /// The parameter is a key id, despite its name. The file name is Base64 of its SHA-1 with '/'
    /// removed so it stays a single path segment.
    /// </summary>
    private byte[] GetOrCreateKey(string divCode)
    {
        SHA1Managed sha1 = new SHA1Managed();
        string path = Path.Combine(this.GetPermissionsFolder(), Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(divCode))).Replace(@"/", string.Empty).Replace(@"\", string.Empty));
        if (File.Exists(path))
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    byte[] temp = new byte[fs.Length];
                    fs.Read(temp, 0, temp.Length);

                    // Returns the stored key as is; if it cannot be unprotected (other user,
                    // corrupt file) the code falls through and overwrites the file with a new key.
                    byte[] enc = ProtectedData.Unprotect(temp, Encoding.UTF8.GetBytes(@"licensekey"), DataProtectionScope.CurrentUser);
                    return enc;
                }
            }
            catch (CryptographicException) { }
        }

        using (FileStream fs = new FileStream(path, FileMode.Create))
        {
            // A new key is the UTF-8 text of a new GUID, stored DPAPI-protected with the same
            // entropy bytes used when reading.
            byte[] dec = Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());
            byte[] temp = ProtectedData.Protect(dec, Encoding.UTF8.GetBytes(@"licensekey"), DataProtectionScope.CurrentUser);
            fs.Write(temp, 0, temp.Length);
            return dec;
        }
    }

    private void DeleteKey(string divCode)
    {
        SHA1Managed sha1 = new SHA1Managed();
        // Derives the same file name as GetOrCreateKey, so deleting by key id removes that
        // record's key file; IO errors are ignored.
        string path = Path.Combine(this.GetPermissionsFolder(), Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(divCode))).Replace(@"/", string.Empty).Replace(@"\", string.Empty));
        if (File.Exists(path))
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException) { }
        }
    }

    private string GetPermissionKey()
    {
        lock (fileLock)
        {
            // Like GetOrCreateKey, an unreadable file is replaced rather than reported.
            string path = Path.Combine(this.GetPermissionsFolder(), @"PermissionKey");
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open))
                    {
                        byte[] temp = new byte[fs.Length];
                        fs.Read(temp, 0, temp.Length);

                        byte[] arg = ProtectedData.Unprotect(temp, Encoding.UTF8.GetBytes(@"licensekey"), DataProtectionScope.CurrentUser);
                        return Encoding.UTF8.GetString(arg);
                    }
                }
                catch (CryptographicException) { }
            }

            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // The new value is the first 40 characters of a Base64 DPAPI result with
                // backslashes removed; it is then protected again before writing and returned in
                // plain form.
                string str_arg = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(StringDecoder.GetString(-905212438)), Encoding.UTF8.GetBytes(StringDecoder.GetString(-905212495)), DataProtectionScope.CurrentUser)).Replace(@"\", string.Empty).Substring(0, 40);
                byte[] arg = Encoding.UTF8.GetBytes(str_arg);
                byte[] temp = ProtectedData.Protect(arg, Encoding.UTF8.GetBytes(@"licensekey"), DataProtectionScope.CurrentUser);
                fs.Write(temp, 0, temp.Length);
                return str_arg;
            }
        }
    }

    /// <summary>
    /// Its result is appended to the password before hashing or deleting, so it must return the
    /// same value on every call for lookups to match.
    /// </summary>
    public delegate string SaltProvider();
}
