using System;
using System.Collections.Generic;
using System.IO;

namespace GarbeLia.Core.Ebook.Reader
{
    /// <summary>
    /// One file inside a book container, opened by name.
    /// </summary>
    public interface IReaderEntry
    {
        /// <summary>
        /// ファイル名.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// ストリームを開く.
        /// </summary>
        /// <returns>Stream.</returns>
        Stream OpenStream();
    }

    /// <summary>
    /// 読み込み種別.
    /// </summary>
    public enum EngineType
    {
        /// <summary>
        /// Used when the container type is not recognized.
        /// </summary>
        Unknown,    // 未知
        DotBook,    // .book
        Xmdf,       // xmdf
        HyC,        // hyc
        Epub,       // epub
        /// <summary>
        /// The member order differs from EbookFile.FileFormatType, so the two must not be converted
        /// by integer cast.
        /// </summary>
        Pdf         // pdf
    }

    /// <summary>
    /// 結果格納用.
    /// </summary>
    public interface IReader : IDisposable
    {
        /// <summary>
        /// 読み込みファイルパス.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// 読み込み種別.
        /// </summary>
        EngineType EngineType { get; set; }

        /// <summary>
        /// カウント数.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// ファイル一覧.
        /// </summary>
        IEnumerable<IReaderEntry> Entries { get; }

        /// <summary>
        /// インデックス指定.
        /// </summary>
        /// <param name="index">インデックス.</param>
        /// <returns>IReaderEntry.</returns>
        IReaderEntry this[int index] { get; }

        /// <summary>
        /// ファイル名指定.
        /// </summary>
        /// <param name="fileName">ファイル名.</param>
        /// <returns>IReaderEntry.</returns>
        IReaderEntry this[string fileName] { get; }

        /// <summary>
        /// ファイル存在チェック.
        /// </summary>
        /// <param name="fileName">ファイル名.</param>
        /// <returns>true:ある false:ない.</returns>
        bool ContainsEntry(string fileName);

        /// <summary>
        /// 存在有無チェック.
        /// </summary>
        /// <returns>true:ある false:ない.</returns>
        bool Progressive();
    }
}
