/*
 * Defines database exceptions, with RollbackException derived from DBException so that a
 * DBException handler also catches rollbacks. It also holds the shared repository provider.
 */
using System;
using GarbeLia.Core.Ebook;

namespace GarbeLia.Core.App.DataAccess.DB
{
	/// <summary>
	/// DB例外
	/// </summary>
	public class DBException : Exception
	{
		public DBException()
		{
		}

		public DBException(string message) : base(message)
		{
		}

		public DBException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// リポジトリ利用クラス
	/// </summary>
	public class Repositories
	{
		/// <summary>
		/// リポジトリプロバイダのプロパティを初期化し、このクラスを初期化します。
		/// </summary>
		/// <param name="provider">リポジトリプロバイダ</param>
		public static void Init(IRepositoryProvider provider)
		{
			// Provider stays null until Init runs, and a later Init call replaces it for every
			// caller.
			Provider = provider;
		}
		/// <summary>
		/// The private setter leaves Init as the only way to change it.
		/// </summary>
		public static IRepositoryProvider Provider { get; private set; }
	}
	
	/// <summary>
	/// ロールバック例外
	/// </summary>
	public class RollbackException : DBException
	{
		public RollbackException()
		{
		}
		
		public RollbackException(string message) : base(message)
		{
		}
		
		public RollbackException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

}
