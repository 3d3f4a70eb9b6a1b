/*
 * Creates a reader for the file at the given path.
 */
namespace GarbeLia.Core.Ebook.Reader
{
    /// <summary>
    /// ZipFileの作成を担当する
    /// </summary>
    public interface IReaderFactory
    {
        IReader Create(string path);
    }
}
