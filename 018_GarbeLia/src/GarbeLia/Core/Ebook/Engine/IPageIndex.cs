/*
 * A comparable page position that can be saved to a string and restored from one.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    // (zh) 指定ページのIndexを保持するクラス
    public interface IPageIndex : System.IComparable<IPageIndex>
    {
        // (zh) ページIndex。先頭から0..nで連番になる
        int PageIndex { get; }

        string Serialize();
        void Deserialize(string serializedData);
    }
}
