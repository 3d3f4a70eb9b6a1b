using System;

namespace GarbeLia.Core.Ebook
{
	/// <summary>
	/// 閲覧数制限超過
	/// </summary>
	public class ReadingLimitException : Exception
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">メッセージ</param>
		public ReadingLimitException(string message) : base(message)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <param name="innerException">ラップされる例外</param>
		public ReadingLimitException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
