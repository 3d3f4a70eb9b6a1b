using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// ブックマーク管理クラス.
    /// </summary>
    public interface IBookmarkManager
    {
        #region プロパティ

        /// <summary>
        /// ブックマーク記録有無.
        /// </summary>
        bool HasStorage { get; }

        #endregion // プロパティ

        #region インベント

        /// <summary>
        /// ブックマーク変更.
        /// </summary>
        event EventHandler BookmarkUpdated;

        #endregion // インベント

        #region メソッド

        /// <summary>
        /// ブックマーク情報を追加する.
        /// </summary>
        /// <param name="bookmark">ブックマーク情報.</param>
        void AddBookmark(Bookmark bookmark);

        /// <summary>
        /// ブックマーク情報を削除する.
        /// </summary>
        /// <param name="bookmark">ブックマーク情報.</param>
        void RemoveBookmark(Bookmark bookmark);

        /// <summary>
        /// ブックマークリストを取得する.
        /// </summary>
        /// <returns>ブックマークリスト.</returns>
        IEnumerable<Bookmark> GetBookmarkList();

        /// <summary>
        /// ブックマークを記録する.
        /// </summary>
        void Save();

        #endregion // メソッド
    }
}
