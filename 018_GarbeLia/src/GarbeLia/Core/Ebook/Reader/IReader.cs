using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Reader
{
    // (zh) 読み取り対象の種類を示す列挙型
    public enum EngineType
    {
        /// <summary>
        /// The numeric values are explicit, so any value that gets stored keeps its meaning if
        /// members are added; never renumber them.
        /// </summary>
        Unknown = 0,
        DotBook = 1,
        Xmdf = 2,
        HyC = 3,
        Epub = 4,
        Pdf = 5,
    }
    /// <summary>
    /// 圧縮ファイルを開き、内包するファイルの参照及び読み出しを行います
    /// </summary>
    public interface IReader : IDisposable
    {
        /// <summary>
        /// ファイルパスを取得します
        /// </summary>
        string FilePath { get; }
        /// <summary>
        /// ブックの種類
        /// </summary>
        EngineType EngineType { get; set; }
        /// <summary>
        /// エントリ数。Progressive=falseの場合は-1となる。
        /// </summary>
        int Count { get; }
        /// <summary>
        /// エントリ列挙
        /// </summary>
        IEnumerable<IReaderEntry> Entries { get; }
        /// <summary>
        /// インデクサによってIReaderEntryを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>IReaderEntry。インデックスが範囲外の場合はnullを取得。</returns>
        IReaderEntry this[int index] { get; }
        /// <summary>
        /// インデクサによってIReaderEntryを取得する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>IReaderEntry。指定したファイル名のエントリがない場合はnullを取得。</returns>
        IReaderEntry this[string fileName] { get; }

        /// <summary>
        /// 指定した名称のエントリがこのJRawDataに含まれるかどうかを返却する
        /// </summary>
        /// <param name="fileName">エントリ名</param>
        /// <returns>リターンコード</returns>
        bool ContainsEntry(string fileName);

        /// <summary>
        /// 開いたファイルを圧縮展開しながら読み込むかどうかを示す
        /// ファイルを順番に読み込むかどうかを示す。インタラクティブでなければ必要な時に解凍するようになる。
        /// 現状、圧縮HYCでは常にtrueになる（code.metadata.xmlを読むために全展開が必要なため）。
        /// </summary>
        bool Progressive { get; }

        /// <summary>
        /// Progressive=falseの場合、全エントリの読み込みが終わっている(Readメソッドにより、すべてのエントリのStreamが取得できる状態)かどうかを示す
        /// </summary>
        bool ReadyForRead { get; }

        /// <summary>
        /// Count, Entriesが遅延初期化となっており、必要になったタイミングで列挙を進めるための手段を提供。
        /// Progressive = true のときのみ呼び出し可能。
        /// </summary>
        void ReadMore();
    }
}
