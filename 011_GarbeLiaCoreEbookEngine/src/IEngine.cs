using System;
using System.Collections.Generic;
using System.IO;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// 電子書籍エンジン.
    /// </summary>
    public interface IEngine : IRenderer, IDisposable
    {
        /// <summary>
        /// 初期化する.
        /// </summary>
        /// <param name="width">横サイズ.</param>
        /// <param name="height">縦サイズ.</param>
        /// <param name="font">フォント.</param>
        void Init(double width, double height, FontCollection font);

        /// <summary>
        /// 書誌情報マネージャ.
        /// </summary>
        IBookInfoManager BookInfoManager { get; }

        /// <summary>
        /// 目次.
        /// </summary>
        IEnumerable<TableOfContents> TableOfContents { get; }

        /// <summary>
        /// ページ送り.
        /// </summary>
        IPager Pager { get; }

        /// <summary>
        /// ブックマーク管理.
        /// </summary>
        IBookmarkManager BookmarkManager { get; }

        /// <summary>
        /// 注釈管理.
        /// </summary>
        IAnnotationManager AnnotationManager { get; }

        /// <summary>
        /// 検索.
        /// </summary>
        ISearchEngine SearchEngine { get; }

        /// <summary>
        /// サムネイルを取得する.
        /// </summary>
        /// <returns>サムネイル画像のStream.</returns>
        Stream GetThumbnail();
    }
}
