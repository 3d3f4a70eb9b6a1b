/*
 * A page selection whose state round-trips through Serialize and Deserialize strings.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    // (zh) ページ上で選択されている状態を表す
    // トリプルタップを行うと段落選択状態となる
    public interface IPageSelection
    {
        // (zh) 選択範囲の文字列を取得
        string SelectedText { get; }

        string Serialize();
        void Deserialize(string serializedData);
    }
}
