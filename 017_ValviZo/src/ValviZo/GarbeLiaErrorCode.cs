/*
 * Result codes grouped by range: per their notes, values below 100 count as success and values
 * from 100 upward as failures.
 */
namespace ValviZo
{
    internal enum GarbeLiaErrorCode : int
    {
        None = 0,                   //成功：エラーなし
        InitializeFailed = 1,       //成功：何らかの npc 機能が動作しない可能性あり
        NotSupportedFormat = 100,   //失敗：非対応フォーマット
        NotEnoughDataForProgressive = 101, //失敗：漸次表示分のデータが足りない（再取得必要）
        NoLicenseKey = 500,         //失敗：ライセンスキーを取得できない（復号鍵/解凍鍵/設定ファイルの読み込みエラー）
        UnKnown = 900,              //失敗：アプリケーションは使用できない
    }
}
