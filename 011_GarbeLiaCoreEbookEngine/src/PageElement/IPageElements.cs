using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
    /// <summary>
    /// Records the characters drawn on a page with their rectangles and serialized positions, for
    /// selection, highlighting and search hits. SetTranslate holds the magnification and offsets
    /// between page and canvas coordinates. Add returns false when an element is not stored.
    /// GetRect with emptyWhenNotFound set returns an empty list instead of a fallback when a
    /// position is not on the page. GetIndex returns false when the two points cover no character,
    /// and then its out values are not meaningful.
    /// </summary>
    public interface IPageElements
    {
        /// <summary>
        /// 文字要素の数.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 要素を初期化する.
        /// </summary>
        void Clear();

        /// <summary>
        /// キャンバス情報の格納.
        /// </summary>
        /// <param name="magnification">拡大率.</param>
        /// <param name="offsetX">X方向のオフセット.</param>
        /// <param name="offsetY">Y方向のオフセット.</param>
        void SetTranslate(double magnification, double offsetX, double offsetY);

        /// <summary>
        /// 文字の追加を実行.
        /// </summary>
        /// <param name="unicode">文字.</param>
        /// <param name="serializedCharIndex">シリアライズされた各々の絶対位置.</param>
        /// <param name="rect">文字領域.</param>
        /// <param name="isVertical">縦書き.</param>
        /// <returns>true:成功 false:失敗</returns>
        bool Add(char unicode, string serializedCharIndex, Rect rect, bool isVertical);

        /// <summary>
        /// 文字の追加を実行.
        /// </summary>
        /// <param name="unicode">文字.</param>
        /// <param name="serializedCharIndex">シリアライズされた各々の絶対位置</param>
        /// <param name="rect">文字領域.</param>
        /// <param name="isVertical">縦書き.</param>
        /// <returns>true:成功 false:失敗</returns>
        bool Add(char unicode, long serializedCharIndex, Rect rect, bool isVertical);

        /// <summary>
        /// インスタンス生成.
        /// </summary>
        /// <returns>文字要素.</returns>
        IPageElements Create();

        /// <summary>
        /// コピーを実行する.
        /// </summary>
        /// <param name="dest">コピー対象のIPageElements.</param>
        void CopyTo(IPageElements dest);

        /// <summary>
        /// 矩形情報を取得する
        /// </summary>
        /// <param name="pt1">位置情報.</param>
        /// <param name="pt2">位置情報.</param>
        /// <returns>矩形情報.</returns>
        IEnumerable<Rect> GetRect(Point pt1, Point pt2);

        /// <summary>
        /// 矩形情報を取得する
        /// </summary>
        /// <param name="start">開始位置.</param>
        /// <param name="end">終了位置.</param>
        /// <returns>矩形情報.</returns>
        IEnumerable<Rect> GetRect(ICharacterIndex start, ICharacterIndex end);

        /// <summary>
        /// 矩形情報を取得する
        /// </summary>
        /// <param name="start">開始位置.</param>
        /// <param name="end">終了位置.</param>
        /// <param name="emptyWhenNotFound">見つからない場合に空の列挙にする.</param>
        /// <returns>矩形情報.</returns>
        IEnumerable<Rect> GetRect(ICharacterIndex start, ICharacterIndex end, bool emptyWhenNotFound);

        /// <summary>
        /// 矩形情報を取得する
        /// </summary>
        /// <param name="start">開始位置.</param>
        /// <param name="length">文字数.</param>
        /// <returns>矩形情報.</returns>
        IEnumerable<Rect> GetRect(ICharacterIndex start, int length);

        /// <summary>
        /// 矩形情報を取得する
        /// </summary>
        /// <param name="searchText">検索文字.</param>
        /// <returns>矩形情報.</returns>
        IEnumerable<Rect> GetRect(string searchText);

        /// <summary>
        /// 指定された座標から位置情報と文字情報を取得する.
        /// </summary>
        /// <param name="pt1">キャンバス情報.</param>
        /// <param name="pt2">キャンバス情報.</param>
        /// <param name="serializedCharIndex1">シリアライズされた絶対位置.</param>
        /// <param name="serializedCharIndex2">シリアライズされた絶対位置.</param>
        /// <param name="text">範囲内の文字.</param>
        /// <returns>true:成功 false:失敗</returns>
        bool GetIndex(Point pt1, Point pt2, out string serializedCharIndex1, out string serializedCharIndex2, out string text);
    }
}
