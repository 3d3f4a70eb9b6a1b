/*
 * Converts secrets between SecureString and base64 AES-CBC text using one fixed key and the shared
 * 16-byte IV bytarrKey2. Encrypt copies the SecureString into an unmanaged BSTR, encrypts its
 * UTF-8 bytes with zero padding and then frees the BSTR. Decrypt reads base64, decrypts with PKCS7
 * padding, and returns the text either as a string or as a SecureString.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;

/// <summary>
/// 認証データ暗号化クラス
/// </summary>
public sealed class SecureStringCrypto
{
    /// <summary>
    /// This is the shared IV for Encrypt and Decrypt. It is private and only read, so every call
    /// uses the same 16 bytes.
    /// </summary>
    private static Byte[] bytarrKey2 = new Byte[16];

    /// <summary>
    /// AES用の暗号化
    /// </summary>
    public static string Encrypt(SecureString secstr)
    {
        IntPtr unmanagedString = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(secstr);
        string cipherString;
        
        try {
            using (AesCryptoServiceProvider objAesCSP = new AesCryptoServiceProvider()) {
                #region AESの設定
                objAesCSP.BlockSize = 128;
                objAesCSP.KeySize = 128;
                objAesCSP.Mode = CipherMode.CBC;
                // Zero padding fills the last block with zero bytes and adds nothing when the
                // input is already a multiple of 16. For example, 5 UTF-8 bytes become 16 bytes of
                // ciphertext (24 base64 characters), and 16 bytes stay 16.
                objAesCSP.Padding = PaddingMode.Zeros;
                objAesCSP.IV = bytarrKey2;
                // The key is the UTF-8 bytes of a fixed literal and must be a valid AES key
                // length; Decrypt uses the same literal.
                objAesCSP.Key = Encoding.UTF8.GetBytes("YOUR-16-BYTE-KEY");
                #endregion        

                using (ICryptoTransform enc = objAesCSP.CreateEncryptor()) {
                    using (MemoryStream mstrMemorySource = new MemoryStream(Encoding.UTF8.GetBytes(System.Runtime.InteropServices.Marshal.PtrToStringBSTR(unmanagedString))))
                    using (MemoryStream mstrMemryEncrypt = new MemoryStream()) {
                        // An empty SecureString gives an empty string without running the cipher.
                        if (mstrMemorySource.Length == 0) {
                            cipherString = string.Empty;
                        } else {
                            using (CryptoStream cs = new CryptoStream(mstrMemryEncrypt, enc, CryptoStreamMode.Write)) {
                                Byte[] enc_buf = new Byte[mstrMemorySource.Length];
                                mstrMemorySource.Read(enc_buf, 0, enc_buf.Length);
                                cs.Write(enc_buf, 0, enc_buf.Length);
                                cs.FlushFinalBlock();
                            }

                            cipherString = Convert.ToBase64String(mstrMemryEncrypt.ToArray());
                        }
                    }
                }
            }
        } finally {
            // Zeroes and frees the BSTR even when encryption throws.
            System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(unmanagedString);
        }

        return cipherString;
    }

    public static bool Decrypt(string cipherText, bool returnSecureString, out string strDecrypteData, out System.Security.SecureString secStrDecrypteData)
    {
        const string _KEY = "YOUR-16-BYTE-KEY";

        strDecrypteData = string.Empty;
        secStrDecrypteData = new SecureString();

        // Null, empty or whitespace input returns false, with an empty string and an empty
        // SecureString.
        if (false == string.IsNullOrWhiteSpace(cipherText)) {
            using (AesManaged rijndael = new System.Security.Cryptography.AesManaged()) {
                rijndael.Key = Encoding.UTF8.GetBytes(_KEY);
                rijndael.IV = bytarrKey2;
                rijndael.Padding = PaddingMode.PKCS7;

                var strDecryptedData = default(string);
                try {
                    using (MemoryStream ms = new MemoryStream(Convert.FromBase64CharArray(cipherText.ToCharArray(), 0, cipherText.Length))) {
                        using (MemoryStream msDecrypt = new MemoryStream()) {
                            using (ICryptoTransform decryptor = rijndael.CreateDecryptor()) {
                                using (CryptoStream cryptoStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read)) {
                                    byte[] buffer = new byte[1024];

                                    int count;
                                    while ((count = cryptoStream.Read(buffer, 0, buffer.Length)) > 0) {
                                        msDecrypt.Write(buffer, 0, count);
                                    }
                                    strDecryptedData = Encoding.UTF8.GetString(msDecrypt.ToArray());                                   
                                }
                            }
                        }
                    }

                    // Only one output is filled: the string when returnSecureString is false,
                    // otherwise the SecureString, which leaves the string empty.
                    if (false == returnSecureString) {
                        strDecrypteData = strDecryptedData;
                        return true;
                    }

                    secStrDecrypteData = new SecureString();
                    if (strDecryptedData != null)
                        foreach (var c in strDecryptedData.ToCharArray())
                            secStrDecrypteData.AppendChar(c);

                    return true;
                } catch (CryptographicException) {
                    // 復号失敗
                } finally {
                    strDecryptedData = null;
                }
            }
        }

        // Reached for blank input or when decryption throws CryptographicException; the outputs
        // keep their empty initial values.
        return false;
    }
}
