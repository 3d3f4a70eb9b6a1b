using System;

namespace GarbeLia.Core.Viewer.Models
{
	/// <summary>
	/// エラーハンドラのプロバイダ
	/// </summary>
	class ErrorHandlerProvider
	{
		static IErrorHandlerFactory _factory;

		/// <summary>
		/// エラーハンドラのファクトリ
		/// アプリ側からセットされていない場合はデフォルトのファクトリを使用する
		/// </summary>
		public static IErrorHandlerFactory Factory
		{
			// Created on first read if nothing was set. Setting null brings the default back on
			// the next read.
			get => _factory ?? (_factory = new DefaultErrorHandlerFactory());
			set => _factory = value;
		}
	}

	/// <summary>
	/// デフォルトエラーハンドラ
	/// </summary>
	public class DefaultErrorHandler : IErrorHandler
	{
		/// <summary>
		/// エラーコードに応じたメッセージを翻訳
		/// 何もしないのでデフォルトメッセージが返る
		/// </summary>
		/// <param name="e"></param>
		/// <param name="defaultMessage"></param>
		/// <returns></returns>
		public string TranslateMessage(Exception e, string defaultMessage)
		{
			return defaultMessage;
		}
	}

	/// <summary>
	/// デフォルトエラーハンドラのファクトリ
	/// </summary>
	public class DefaultErrorHandlerFactory : IErrorHandlerFactory
	{
		/// <summary>
		/// id is ignored. Every call returns a new handler that passes the default message through
		/// unchanged.
		/// </summary>
		public IErrorHandler Get(string id)
		{
			return new DefaultErrorHandler();
		}
	}
}
