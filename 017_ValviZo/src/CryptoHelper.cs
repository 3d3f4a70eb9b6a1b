/*
 * Encrypts a SecureString into Base64 AES-128 CBC ciphertext and decrypts Base64 back into either
 * a string or a SecureString. Both directions take the key from the same resource string and use
 * the shared static IV.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 認証情報の暗号化・復号を行う.
/// </summary>
public sealed class CryptoHelper
{
	/// <summary>
	/// 初期化ベクトル
	/// </summary>
	private static byte[] _initializationVector = new byte[16];

	/// <summary>
	/// SecureStringの内容を暗号化し、Base64文字列で返す.
	/// </summary>
	/// <param name="value">暗号化する値</param>
	/// <returns>暗号化後の文字列</returns>
	public static string Encrypt(SecureString value)
	{
		// Copies the secret into an unmanaged BSTR so it can be read as a string. The finally
		// block zeroes and frees it on every exit, including the early empty return.
		IntPtr bstr = Marshal.SecureStringToBSTR(value);
		try
		{
			// The key is the UTF-8 bytes of a resource string, so that string must encode to a
			// legal AES key length.
			ICryptoTransform encryptor = new AesCryptoServiceProvider()
			{
				BlockSize = 128,
				KeySize = 128,
				Mode = CipherMode.CBC,
				Padding = PaddingMode.Zeros,
				IV = _initializationVector,
				Key = Encoding.UTF8.GetBytes(ResourceStrings.GetString(1043353367))
			}.CreateEncryptor();

			using (MemoryStream plainStream = new MemoryStream(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(bstr))))
			using (MemoryStream cipherStream = new MemoryStream())
			{
				if (plainStream.Length == 0)
				{
					return string.Empty;
				}

				using (CryptoStream cryptoStream = new CryptoStream(cipherStream, encryptor, CryptoStreamMode.Write))
				{
					byte[] plainBytes = new byte[plainStream.Length];
					plainStream.Read(plainBytes, 0, plainBytes.Length);
					cryptoStream.Write(plainBytes, 0, plainBytes.Length);
					// Flushes the last block before the buffer is read. With zero padding, a
					// 10-byte secret becomes one 16-byte block, which is 24 Base64 characters, and
					// an empty secret returns an empty string before this point.
					cryptoStream.FlushFinalBlock();
				}
				return Convert.ToBase64String(cipherStream.ToArray());
			}
		}
		finally
		{
			Marshal.ZeroFreeBSTR(bstr);
		}
	}

	/// <summary>
	/// Base64の暗号化文字列を復号する.
	/// </summary>
	/// <param name="encrypted">暗号化文字列</param>
	/// <param name="isSecure">SecureStringで受け取るか</param>
	/// <param name="plainText">復号結果(文字列)</param>
	/// <param name="securePlainText">復号結果(SecureString)</param>
	/// <returns>成功/失敗</returns>
	public static bool Decrypt(string encrypted, bool isSecure, out string plainText, out SecureString securePlainText)
	{
		// Both outputs are set first, so any false return leaves an empty string and an empty
		// SecureString.
		plainText = string.Empty;
		securePlainText = new SecureString();
		if (string.IsNullOrWhiteSpace(encrypted))
		{
			return false;
		}

		AesManaged aes = new AesManaged();
		aes.Key = Encoding.UTF8.GetBytes(ResourceStrings.GetString(1043353367));
		aes.IV = _initializationVector;
		aes.Padding = PaddingMode.PKCS7;

		string decrypted = null;
		try
		{
			using (MemoryStream cipherStream = new MemoryStream(Convert.FromBase64CharArray(encrypted.ToCharArray(), 0, encrypted.Length)))
			using (MemoryStream plainStream = new MemoryStream())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			using (CryptoStream cryptoStream = new CryptoStream(cipherStream, decryptor, CryptoStreamMode.Read))
			{
				byte[] buffer = new byte[1024];
				int readLength;
				while ((readLength = cryptoStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					plainStream.Write(buffer, 0, readLength);
				}
				decrypted = Encoding.UTF8.GetString(plainStream.ToArray());
			}

			if (!isSecure)
			{
				plainText = decrypted;
				return true;
			}

			securePlainText = new SecureString();
			if (decrypted != null)
			{
				foreach (char c in decrypted.ToCharArray())
				{
					securePlainText.AppendChar(c);
				}
			}
			return true;
		}
		catch (CryptographicException)
		{
			// A wrong key, corrupt data or bad padding ends here as false, while other exception
			// types reach the caller.
			return false;
		}
		finally
		{
			decrypted = null;
		}
	}
}
