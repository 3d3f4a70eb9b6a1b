using System;

namespace GarbeLia.Core.Viewer.Models
{
    /// <summary>
    /// Keeps only the most recent error: each SetLastError or SetLastErrorCode replaces the
    /// previous record until ClearLastError runs.
    /// </summary>
    public interface IErrorHandler
    {
        /// <summary>
        /// エラーコードを日本語に翻訳
        /// ...なのだが、現状Viewer側ではどのresファイルを使っているのか判断しかねているので、機能を吸い上げた上でスタブ化している。
        /// ちなみに、defaultMessageは日本語で、resファイル側では英語のメッセージが返るものとして実装されている。
        /// </summary>
        /// <param name="e">翻訳したいexception</param>
        /// <param name="defaultMessage">対応する翻訳メッセージがない場合に返したいメッセージ</param>
        string TranslateMessage(Exception e, string defaultMessage);

        /// <summary>
        /// 最後に発生したエラーの記録
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        void SetLastErrorCode(int errorCode);

        /// <summary>
        /// 最後に発生したエラーの記録
        /// </summary>
        /// <param name="e">例外オブジェクト</param>
        /// <param name="message">エラーメッセージ</param>
        void SetLastError(Exception e, string message);

        /// <summary>
        /// 最後に発生したエラーを参照
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <return>例外オブジェクト</return>
        Exception GetLastError(out string message);

        /// <summary>
        /// 最後に発生したエラーの記録をクリア
        /// </summary>
        void ClearLastError();

        /// <summary>
        /// 最後に発生したエラーを表示する
        /// </summary>
        void ShowErrorImmediately();
    }
}
