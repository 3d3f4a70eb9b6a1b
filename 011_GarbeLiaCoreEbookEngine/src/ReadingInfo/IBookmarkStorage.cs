using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// ブックマーク保存用.
    /// </summary>
    public interface IBookmarkStorage
    {
        #region プロパティ

        /// <summary>
        /// データベースに保存可能か.
        /// </summary>
        bool CanSave { get; }

        #endregion // プロパティ

        #region イベント

        /// <summary>
        /// ストレージ更新.
        /// </summary>
        event EventHandler StorageDataUpdated;

        #endregion // イベント

        #region メソッド

        /// <summary>
        /// ブックマークデータ読み込み.
        /// </summary>
        /// <typeparam name="T">ICharacterIndex.</typeparam>
        /// <returns>ブックマークリスト.</returns>
        List<Bookmark> Load<T>() where T : ICharacterIndex, new();

        /// <summary>
        /// ブックマーク情報を保存する.
        /// </summary>
        /// <param name="bookmarks">ブックマークリスト.</param>
        void Save(List<Bookmark> bookmarks);

        /// <summary>
        /// ブックマークを追加する.
        /// </summary>
        /// <param name="bookmark">ブックマーク.</param>
        void Add(Bookmark bookmark);

        /// <summary>
        /// ブックマークを削除する.
        /// </summary>
        /// <param name="bookmark">ブックマーク.</param>
        void Remove(Bookmark bookmark);
        #endregion // メソッド
    }
}
