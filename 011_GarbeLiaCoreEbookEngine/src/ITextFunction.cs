using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// テキスト編集処理
    /// </summary>
    public static class TextFunctionCommand
    {
        /// <summary>
        /// コピー実行
        /// </summary>
        public const string Copy = "copy";

        /// <summary>
        /// Webサーチ実行
        /// </summary>
        public const string Web = "web";

        /// <summary>
        /// Wikiサーチ
        /// </summary>
        public const string Wiki = "wiki";

        /// <summary>
        /// 英和辞典
        /// </summary>
        public const string Dictionary = "dictionary";
    }

    /// <summary>
    /// テキスト編集処理・共通IF
    /// </summary>
    public interface ITextFunction
    {
        /// <summary>
        /// 機能名を返す
        /// </summary>
        /// <param name="command"> コマンド </param>
        /// <returns> 本文表示名 </returns>
        string GetName(string command);

        /// <summary>
        /// 機能を実行する
        /// </summary>
        /// <param name="command"> 実行機能 </param>
        /// <param name="text"> テキスト </param>
        /// <param name="totalCharactersInBook"> 文字数 </param>
        /// <param name="currentPages"> 現在ページ </param>
        /// <param name="nextPages"> 次ページ </param>
        /// <param name="prevPages"> 前ページ </param>
        void Exec(string command, string text, long totalCharactersInBook, IEnumerable<int> currentPages, IEnumerable<int> nextPages, IEnumerable<int> prevPages);

        /// <summary>
        /// 機能を持つかどうか
        /// </summary>
        /// <param name="command"> 処理を行うか </param>
        /// <returns> 可否 </returns>
        bool HasCommand(string command);

        /// <summary>
        /// ページ更新起動
        /// </summary>
        void OnPageUpdated();
    }

    /// <summary>
    /// テキスト編集処理: Factory
    /// </summary>
    public interface ITextFunctionFactory
    {
        /// <summary>
        /// テキスト編集処理実体
        /// </summary>
        /// <param name="id"> 操作機能:id </param>
        /// <returns> 操作処理 </returns>
        ITextFunction Get(string id);
    }
}
