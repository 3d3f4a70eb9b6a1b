using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 注釈保存用.
    /// </summary>
    public interface IAnnotationStorage
    {
        #region プロパティ

        /// <summary>
        /// データベースに保存可能か.
        /// </summary>
        bool CanSave { get; }

        #endregion // プロパティ

        #region イベント

        /// <summary>
        /// ストレージデータ更新
        /// </summary>
        event EventHandler StorageDataUpdated;

        #endregion // イベント

        #region メソッド

        /// <summary>
        /// 注釈データ読み込み.
        /// </summary>
        /// <typeparam name="T">ICharacterIndex.</typeparam>
        /// <returns>注釈リスト.</returns>
        List<Annotation> Load<T>() where T : ICharacterIndex, new();

        /// <summary>
        /// 注釈情報を保存する.
        /// </summary>
        /// <param name="annotations">注釈リスト.</param>
        void Save(List<Annotation> annotations);

        /// <summary>
        /// 注釈を追加する.
        /// </summary>
        /// <param name="annotation">注釈.</param>
        void Add(Annotation annotation);

        /// <summary>
        /// 注釈を更新する.
        /// </summary>
        /// <param name="annotation">注釈.</param>
        void Update(Annotation annotation);

        /// <summary>
        /// 注釈を削除する.
        /// </summary>
        /// <param name="annotation">注釈.</param>
        void Remove(Annotation annotation);
        #endregion // メソッド
    }
}
