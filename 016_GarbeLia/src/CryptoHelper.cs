/*
 * Encrypts a SecureString's text into a Base64 AES string, and decrypts such strings back into a
 * plain string or a SecureString. Each method builds its own AES object on every call, from a key
 * decoded by StringDecoder and the shared iv field. No other state is kept between calls.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

public sealed class CryptoHelper
{
  /// <summary>
  /// Shared 16-byte IV used by both Encrypt and Decrypt; the shown code never reassigns it.
  /// </summary>
  private static byte[] iv = new byte[16];

  public static String Encrypt(SecureString ss)
  {
    // The BSTR holds the secret in unmanaged memory; the finally block zeroes and frees it on
    // every exit, including the early empty return.
    IntPtr b = Marshal.SecureStringToBSTR(ss);

    try
    {
      ICryptoTransform encryptor = new AesCryptoServiceProvider()
      {
        BlockSize = 128, KeySize = 128, Mode = CipherMode.CBC, Padding = PaddingMode.Zeros, IV = iv,
        Key = Encoding.UTF8.GetBytes(StringDecoder.GetString(-905212543))
      }.CreateEncryptor();

      using (MemoryStream ms = new MemoryStream(Encoding.UTF8
        .GetBytes(Marshal.PtrToStringBSTR(b))))
      {
        using (MemoryStream encryptedData = new MemoryStream())
        {
          // Empty input returns string.Empty without running the cipher, so an empty secret never
          // produces a Base64 string.
          if (ms.Length == 0) return string.Empty;

          using (CryptoStream cs = new CryptoStream(
            encryptedData, encryptor, CryptoStreamMode.Write))
          {
            var plainBytes = new byte[ms.Length];

            ms.Read(plainBytes, 0, plainBytes.Length);

            cs.Write(plainBytes, 0, plainBytes.Length);
            // Writes the final padded block into encryptedData before ToArray reads it.
            cs.FlushFinalBlock();
          }

          return Convert.ToBase64String(encryptedData.ToArray());
        }
      }
    }
    finally
    {
      Marshal.ZeroFreeBSTR(b);
    }
  }

  /// <summary>
  /// Returns false for blank input or a CryptographicException; other exceptions, such as a
  /// FormatException from malformed Base64, reach the caller. On success only one output is filled:
  /// plainText when ret2Ss is false, otherwise ss.
  /// </summary>
  public static Boolean Decrypt(String cipherText, Boolean ret2Ss,
    out String plainText, out SecureString ss)
  {
    plainText = string.Empty;
    ss = new SecureString();

    if (string.IsNullOrWhiteSpace(cipherText))
    {
      return false;
    }

    var aes = new AesManaged();
    aes.Key = Encoding.UTF8.GetBytes(StringDecoder.GetString(-905212543));
    aes.IV = iv;

    aes.Padding = PaddingMode.PKCS7;
    String text = null;

    try
    {
      using (MemoryStream base64Stream = new MemoryStream(Convert.FromBase64CharArray(
        cipherText.ToCharArray(), 0, cipherText.Length)))
      {
        using (MemoryStream plainTextStream = new MemoryStream())
        {
          using (var decryptor = aes.CreateDecryptor())
          {
            using (var cryptoStream = new CryptoStream(
              base64Stream, decryptor, CryptoStreamMode.Read))
            {
              var buffer = new byte[1024];
              int size;

              while ((size = cryptoStream.Read(buffer, 0, buffer.Length)) > 0)
              {
                plainTextStream.Write(buffer, 0, size);
              }

              text = Encoding.UTF8.GetString(plainTextStream.ToArray());
            }
          }
        }
      }

      if (ret2Ss == false)
      {
        plainText = text;
        return true;
      }

      ss = new SecureString();

      if (text != null)
        foreach (var c in text.ToCharArray())
        {
          ss.AppendChar(c);
        }

      return true;
    }
    catch (CryptographicException)
    {
    }
    finally
    {
      text = null;
    }

    return false;
  }
}
