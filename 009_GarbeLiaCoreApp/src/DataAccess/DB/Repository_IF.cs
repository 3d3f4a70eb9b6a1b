using GarbeLia.Core.Book;
using System;
using System.Collections.Generic;


namespace GarbeLia.Core.App.DataAccess.DB
{
	/// <summary>
	/// リポジトリプロバイダ
	/// </summary>
	public interface IRepositoryProvider
	{
		/// <summary>
		/// 読書・読了情報永続化リポジトリを取得
		/// </summary>
		IReadingRepository CreateReadingRepository();
	}
	
	/// <summary>
	/// 読了･読書情報永続化リポジトリのインタフェース
	/// </summary>
	public interface IReadingRepository
	{
		/// <summary>
		/// ファイルパスから書籍情報を得る
		/// </summary>
		void GetBookIdFromFilePath(string filePath, out string bookId, out string programId);
		/// <summary>
		/// Same lookup, but it also returns the item IDs linked to the path, which may be more than
		/// one.
		/// </summary>
		void GetBookIdFromFilePath(string filePath, out string bookId, out string programId, out IEnumerable<string> itemId);

		/// <summary>
		///  書籍IDの設定（旧addBookに対応）
		/// </summary>
		void SetBookId(string filePath, string bookId, string programId);

		/// <summary>
		/// タイトルの取得
		/// </summary>
		string GetTitle(string bookId);

		/// <summary>
		/// 参照情報の取得
		/// </summary>
		ReadingInfo GetReadingInfo(string bookId);

		/// <summary>
		/// 最新位置情報の取得
		/// </summary>
		long GetLastReadingPosition(string bookId);

		/// <summary>
		/// 最新ページ（または目次）の取得
		/// </summary>
		short GetLastTurning(string bookId);

		/// <summary>
		/// 閲覧権をとる
		/// </summary>
		AvailableLimit GetRights(string bookId);

		/// <summary>
		/// 最新位置情報の更新
		/// </summary>
		void UpdateLastReadingPosition(string bookId, long position);

		/// <summary>
		/// 最新読書日時の更新
		/// </summary>
		void UpdateLastReadingDate(string bookId, DateTime readingDate);

		/// <summary>
		/// 最新ページ（または目次）の更新
		/// </summary>
		void UpdateLastTurning(string bookId, short lastTurning);

		/// <summary>
		/// 参照情報のリビジョンを更新
		/// </summary>
		void UpdateReadingInfoRevision(string bookId, long revision);


		/// <summary>
		/// 書籍ビューワ設定の取得
		/// </summary>
		ViewerSetting GetViewerSetting(string bookId, string filePath);

		/// <summary>
		/// 書籍ビューワ設定の更新
		/// </summary>
		void UpdateViewerSetting(string bookId, string filePath, ViewerSetting setting);

		/// <summary>
		/// ビューワ設定の削除
		/// </summary>
		void DeleteViewerSetting(string settingId);

		/// <summary>
		/// ビューワ設定の削除(BookIdから)
		/// </summary>
		void DeleteViewerSettingWithBookId(string bookId);

		/// <summary>
		/// ビューワ設定の削除（パスから）
		/// </summary>
		void DeleteViewerSettingWithFilePath(string filePath);
	}
}
