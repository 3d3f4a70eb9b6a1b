/*
 * Defines the engine's exception hierarchy. EbookException is the root, and the format, version,
 * unsupported-format, text-function and licence failures derive from it. Key-file and
 * licence-check failures sit one level lower, under InvalidLicenseException. Callers can therefore
 * catch the base type for all of them, or the licence branch alone. Every constructor only
 * forwards its arguments to System.Exception.
 */
using System;

namespace GarbeLia.Core.Ebook
{
	/// <summary>
	///     電子書籍関連での基底Exceptionクラス
	/// </summary>
	public class EbookException : Exception
	{
		/// <summary>
		/// The parameterless form leaves Message to the default text that System.Exception
		/// supplies.
		/// </summary>
		public EbookException()
		{
		}
		public EbookException(string message)
			: base(message)
		{
		}
		/// <summary>
		/// Keeping innerException lets a handler that catches only the base type still reach the
		/// underlying cause through InnerException.
		/// </summary>
		public EbookException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     書籍ファイル不正にて発生するException
	/// </summary>
	public class InvalidFormatException : EbookException
	{
		public InvalidFormatException()
		{
		}
		public InvalidFormatException(string message)
			: base(message)
		{
		}
		public InvalidFormatException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     ライセンス不正にて発生するException
	/// </summary>
	public class InvalidLicenseException : EbookException
	{
		/// <summary>
		/// No parameterless constructor is declared here or in the two licence subclasses, so these
		/// three exceptions are always created with a message.
		/// </summary>
		public InvalidLicenseException(string message)
			: base(message)
		{
		}
		public InvalidLicenseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     ライセンスプロバイダー用キーファイル読込に失敗した
	/// </summary>
	public class KeyProvideFailedException : InvalidLicenseException
	{
		/// <summary>
		/// Because this derives from InvalidLicenseException, handlers written for licence errors
		/// also catch a failed key-file read.
		/// </summary>
		public KeyProvideFailedException(string message)
			: base(message)
		{
		}
		public KeyProvideFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     ライセンスチェックに失敗した
	/// </summary>
	public class LicenseProvideFailedException : InvalidLicenseException
	{
		public LicenseProvideFailedException(string message)
			: base(message)
		{
		}
		public LicenseProvideFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     エンジン側でサポートしていない書籍形式の場合に発生するException
	/// </summary>
	public class NotSupportedFormatException : EbookException
	{
		public NotSupportedFormatException()
		{
		}
		public NotSupportedFormatException(string message)
			: base(message)
		{
		}
		public NotSupportedFormatException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     バーション不正に発生するException
	/// </summary>
	public class UnknownVersionException : EbookException
	{
		public UnknownVersionException()
		{
		}
		public UnknownVersionException(string message)
			: base(message)
		{
		}
		public UnknownVersionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	///     テキスト機能呼び出し失敗
	/// </summary>
	public class TextFunctionFailedException : EbookException
	{
		public TextFunctionFailedException()
		{
		}
		public TextFunctionFailedException(string message)
			: base(message)
		{
		}
		public TextFunctionFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
