namespace GarbeLia.Watcher.Models
{
    /// <summary>
    /// What the error window shows: the error, and a second line when the book's kind of reader
    /// is disabled.
    /// </summary>
    internal sealed class LoadData
    {
        public const string Disable = "EPUB の電子書籍を開くリーダが設定されていません。";

        public LoadData(string message, string disableMessage)
        {
            this.Message = message;
            this.DisableMessage = disableMessage;
        }

        public string Message { get; private set; }

        public string DisableMessage { get; private set; }
    }
}
