using System.IO;

namespace GarbeLia.Core.Ebook.Reader
{
    /// <summary>
    /// One file inside an opened archive; the name is the key accepted by the string indexer and
    /// ContainsEntry on IReader.
    /// </summary>
    public interface IReaderEntry
    {
        /// <summary>
        /// ファイル名を取得します
        /// </summary>
        /// <value>ファイル名</value>
        string FileName { get; }

        /// <summary>
        /// ストリームを取得します
        /// </summary>
        Stream OpenStream();
    }
}
