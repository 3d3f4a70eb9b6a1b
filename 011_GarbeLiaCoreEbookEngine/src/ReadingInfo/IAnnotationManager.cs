using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 注釈管理クラス.
    /// </summary>
    public interface IAnnotationManager
    {
        #region プロパティ

        /// <summary>
        /// 注釈記録有無.
        /// </summary>
        bool HasStorage { get; }

        #endregion // プロパティ

        #region インベント

        /// <summary>
        /// 注釈更新.
        /// </summary>
        event EventHandler AnnotationUpdated;

        #endregion // インベント

        #region メソッド

        /// <summary>
        /// 注釈情報を追加する.
        /// </summary>
        /// <param name="annotation">注釈情報.</param>
        void AddAnnotation(Annotation annotation);

        /// <summary>
        /// 注釈情報を追加する.
        /// </summary>
        /// <param name="serializedCharIndex1">注釈開始シリアライズデータ.</param>
        /// <param name="serializedCharIndex2">注釈終了シリアライズデータ.</param>
        /// <param name="text">文字列.</param>
        /// <param name="comment">コメント</param>
        /// <param name="color">注釈色.</param>
        /// <param name="markType">注釈種別.</param>
        /// <returns>注釈情報.</returns>
        Annotation AddAnnotation(string serializedCharIndex1, string serializedCharIndex2, string text, string comment, Color color, ANNOTATION_TYPE markType);

        /// <summary>
        /// 注釈情報を更新する.
        /// </summary>
        /// <param name="annotation">注釈情報.</param>
        void UpdateAnnotation(Annotation annotation);

        /// <summary>
        /// 注釈情報を削除する.
        /// </summary>
        /// <param name="annotation">注釈情報.</param>
        void RemoveAnnotation(Annotation annotation);

        /// <summary>
        /// 注釈リストを取得する.
        /// </summary>
        /// <returns>注釈リスト.</returns>
        IEnumerable<Annotation> GetAnnotationList();

        /// <summary>
        /// 注釈を記録する.
        /// </summary>
        void Save();

        #endregion // メソッド
    }
}
