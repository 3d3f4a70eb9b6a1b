/*
 * Holds an AES instance whose key comes from the credential provider's secure password, read as a
 * hex string. It uses that instance to decrypt licensed content, either as a wrapping
 * DecryptingStream or by copying into a destination stream. Both decrypt paths initialise the key
 * on demand and turn cryptographic failures into an AppException with the invalid-license message.
 * ExportProtectedKey writes the same password to a file encrypted with Windows DPAPI for the
 * current user.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using GarbeLia.Core.App.Ebook.IBE;

sealed class LicenseCipher
{
    ISecureCredentialProvider credentialProvider;

    AesManaged aes;

    byte[] iv = {
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
    };

    byte[] entropy = {
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
    };

    public LicenseCipher(ISecureCredentialProvider license)
    {
        this.credentialProvider = license;
    }

    public bool IsReady()
    {
        return aes != null;
    }

    public void InitializeKey()
    {
        // Clearing aes first means that a failure before the new instance is created leaves
        // IsReady false. The BSTR copy of the password is zeroed and freed in finally, whatever
        // happens.
        aes = null;
        var ptr = Marshal.SecureStringToBSTR(credentialProvider.GetSecurePassword());
        try
        {
            aes = new AesManaged();
            aes.IV = iv;
            aes.Key = HexStringToBytes(Marshal.PtrToStringBSTR(ptr));
        }
        finally
        {
            Marshal.ZeroFreeBSTR(ptr);
        }
    }

    /// <summary>
    /// Converts each pair of hex digits to one byte, so "0A1F" gives {0x0A, 0x1F}, and an odd
    /// trailing digit is ignored. The result must be 16, 24 or 32 bytes long for the AES key setter
    /// to accept it.
    /// </summary>
    byte[] HexStringToBytes(string hex)
    {
        var len = hex.Length / 2;
        var values = new byte[len];

        for (int i = 0; i < len; ++i)
        {
            var str = hex.Substring(i * 2, 2);
            values[i] = (byte)(int.Parse(str, System.Globalization.NumberStyles.HexNumber) & 0xFF);
        }

        return values;
    }

    public Stream OpenDecryptedStream(Stream origin)
    {
        if (aes == null)
        {
            InitializeKey();
        }

        if (aes == null)
        {
            throw new InvalidOperationException(GarbeLia.Properties.Resources.InvalidLicense);
        }

        try
        {
            // CreateDecryptor is passed as a method, so each DecryptingStream gets its own
            // transform from the current AES instance.
            return new DecryptingStream(origin, CreateDecryptor);
        }
        catch (CryptographicException e)
        {
            throw new AppException(GarbeLia.Properties.Resources.InvalidLicense, e);
        }
    }

    public void DecryptInto(Stream origin, Stream dest)
    {
        if (aes == null)
        {
            InitializeKey();
        }

        if (aes == null)
        {
            throw new InvalidOperationException(GarbeLia.Properties.Resources.InvalidLicense);
        }

        try
        {
            using (var decryptor = aes.CreateDecryptor())
            {
                CryptoStream cryptoStream = null;
                try
                {
                    // Data is copied in 1024-byte chunks and dest is not rewound. Closing the
                    // CryptoStream in finally also closes origin.
                    cryptoStream = new CryptoStream(origin, decryptor, CryptoStreamMode.Read);
                    var buffer = new byte[1024];
                    int readSize;
                    while ((readSize = cryptoStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        dest.Write(buffer, 0, readSize);
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Out-of-memory is rethrown with the internal-error message. Clearing
                    // cryptoStream makes the finally block skip its close.
                    cryptoStream = null;
                    throw new OutOfMemoryException(GarbeLia.Properties.Resources.InternalError);
                }
                finally
                {
                    if (cryptoStream != null)
                    {
                        cryptoStream.Close();
                        cryptoStream.Dispose();
                    }
                }
            }
        }
        catch (CryptographicException e)
        {
            throw new AppException(GarbeLia.Properties.Resources.InvalidLicense, e);
        }
    }

    public void ExportProtectedKey(string licensePath)
    {
        if (string.IsNullOrWhiteSpace(licensePath))
        {
            throw new ArgumentNullException();
        }

        var ptr = Marshal.SecureStringToBSTR(credentialProvider.GetSecurePassword());
        string password;
        try
        {
            password = Marshal.PtrToStringBSTR(ptr);
        }
        finally
        {
            Marshal.ZeroFreeBSTR(ptr);
        }

        // An empty or whitespace password raises KeyProvideFailedException before any file is
        // created.
        if (string.IsNullOrWhiteSpace(password))
        {
            throw new GarbeLia.Core.Ebook.KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseErrorCannotProvide);
        }

        using (var stream = new FileStream(licensePath, FileMode.Create))
        {
            // The UTF-8 password bytes are protected for the current Windows user with the entropy
            // array, so only that user, supplying the same entropy, can unprotect them.
            // FileMode.Create overwrites any existing file.
            var encryptedValue = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), entropy, DataProtectionScope.CurrentUser);
            stream.Write(encryptedValue, 0, encryptedValue.Length);
        }
    }

    ICryptoTransform CreateDecryptor()
    {
        return aes.CreateDecryptor();
    }
}
