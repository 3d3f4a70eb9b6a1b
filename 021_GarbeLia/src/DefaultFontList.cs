using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.Font;

/// <summary>
/// fontファミリ名とフォントのタイプ(リソースに含まれるか/含まれないか)を
/// 定義するリストを管理するクラス
/// </summary>
public sealed partial class DefaultFontList : IFontList
{
    /// <summary>
    /// フォント名リスト
    /// <Key>フォントのファミリ名
    /// <Value>オリジナルフォント（リソースに含まれる）ならtrue</Value>
    /// </summary>
    static Dictionary<string, bool> fontEnabledMap = new Dictionary<string, bool>()
    {   { "YuMincho", false }
    ,   { "YuGothic", false }
    };

    /// <summary>
    /// フォント一覧を取得する基準タイプ
    /// </summary>
    static FONT_TYPE fontCollectionType = FONT_TYPE.YUOTHERS;

    /// <summary>
    /// フォント一覧を取得するタイミングを変更する。
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public FONT_TYPE SetFontCollectionType(FONT_TYPE type)
    {
        FONT_TYPE temp = fontCollectionType;
        fontCollectionType = type;
        return temp;
    }

    /// <summary>
    /// フォント一覧を取得する
    /// </summary>
    /// <returns>フォント一覧</returns>
    public IEnumerable<FontCollection> GetFonts()
    {
        // The collection type is temporarily switched while enumerating and restored afterwards;
        // the restore runs when the enumeration ends or is disposed.
        FONT_TYPE previousType = SetFontCollectionType(FONT_TYPE.Previous);

        try
        {
            // 要求フォントフルリストを回し、フォントが要求タイプであれば返す
            foreach (FontCollection f in FontCollectionFactory.AllList)
            {
                if (HasProperFontType(f, fontCollectionType))
                {
                    yield return f;
                }
            }
        }
        finally
        {
            SetFontCollectionType(previousType);
        }
    }


    /// <summary>
    /// 引数のフォント名がオリジナルフォントか確認する
    /// </summary>
    /// <param name="FontName">ブックで使用しているフォント名</param>
    /// <param name="IsOriginal">オリジナルリソースに含まれていれば<c>Ture</c></param>
    /// <returns>リソースにフォント名が登録されていれば<c>Ture</c></returns>
    public static bool TryGetKnownFont(string FontName, out bool IsOriginal)
    {
        IsOriginal = false;

        // The out value is true only for fonts shipped as encrypted resources; unknown names
        // return false.
        return (fontEnabledMap.TryGetValue(FontName, out IsOriginal));
    }

}
