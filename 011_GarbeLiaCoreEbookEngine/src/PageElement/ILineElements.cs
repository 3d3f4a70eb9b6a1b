using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
    /// <summary>
    /// 1行分の文字要素.
    /// </summary>
    internal interface ILineElements
    {
        /// <summary>
        /// 文字情報要素の追加.
        /// </summary>
        /// <param name="elem">文字情報.</param>
        /// <returns>true:成功 false:失敗</returns>
        bool Add(CharacterElement elem);

        /// <summary>
        /// 含むかどうか判定する.
        /// </summary>
        /// <param name="elemRect">矩形.</param>
        /// <returns>true:含む false:含まない</returns>
        bool Contains(Rect elemRect);

        /// <summary>
        /// 含むかどうか判定する.
        /// </summary>
        /// <param name="serializedCharIndex">シリアライズされた情報</param>
        /// <returns>true:含む false:含まない</returns>
        bool Contains(string serializedCharIndex);

        /// <summary>
        /// 指定された座標と比較する.
        /// </summary>
        /// <param name="pt">指定する座標</param>
        /// <returns>比較結果情報.</returns>
        CompareResult CompareTo(Point pt);

        /// <summary>
        /// 行情報１行分と比較する.
        /// </summary>
        /// <param name="line">行の情報.</param>
        /// <returns>比較結果情報.</returns>
        CompareResult CompareTo(ILineElements line);

        /// <summary>
        /// 矩形情報を取得する.
        /// </summary>
        /// <returns>矩形情報.</returns>
        Rect GetRect();

        /// <summary>
        /// 矩形情報取得する.
        /// </summary>
        /// <param name="pt">対象位置.</param>
        /// <param name="lessThanOtherLine">trueなら小さいほうに丸める.</param>
        /// <returns>矩形情報.</returns>
        Rect GetRect(Point pt, bool lessThanOtherLine);

        /// <summary>
        /// 矩形情報を取得する.
        /// </summary>
        /// <param name="pt1">キャンバス情報.</param>
        /// <param name="pt2">キャンバス情報.</param>
        /// <returns>矩形情報.</returns>
        Rect GetRect(Point pt1, Point pt2);

        /// <summary>
        /// 矩形情報取得する.
        /// </summary>
        /// <param name="serializedCharIndexStart">開始位置シリアライズ済み.</param>
        /// <param name="lessThanOtherLine">trueなら小さいほうに丸める.</param>
        /// <returns>矩形情報.</returns>
        Rect GetRect(string serializedCharIndexStart, bool lessThanOtherLine);

        /// <summary>
        /// 矩形情報を取得する.
        /// </summary>
        /// <param name="serializedCharIndexStart">開始位置シリアライズ済み.</param>
        /// <param name="serializedCharIndexEnd">終了位置シリアライズ済み.</param>
        /// <returns>矩形情報.</returns>
        Rect GetRect(string serializedCharIndexStart, string serializedCharIndexEnd);

        /// <summary>
        /// インデックスを取得する
        /// </summary>
        /// <param name="pt">探索位置.</param>
        /// <param name="lessThanOtherLine">trueなら小さいほうに丸める.</param>
        /// <returns>相対位置情報.</returns>
        string GetIndex(Point pt, bool lessThanOtherLine);

        /// <summary>
        /// 文字列を取得する.
        /// </summary>
        /// <returns>文字列.</returns>
        string GetText();

        /// <summary>
        /// 文字列を取得する
        /// </summary>
        /// <param name="pt">探索位置.</param>
        /// <param name="lessThanOtherLine">trueなら小さいほうに丸める.</param>
        /// <returns>文字列.</returns>
        string GetText(Point pt, bool lessThanOtherLine);

        /// <summary>
        /// 文字列を取得する
        /// </summary>
        /// <param name="pt1">キャンバス情報.</param>
        /// <param name="pt2">キャンバス情報.</param>
        /// <returns>文字列.</returns>
        string GetText(Point pt1, Point pt2);
    }
}
