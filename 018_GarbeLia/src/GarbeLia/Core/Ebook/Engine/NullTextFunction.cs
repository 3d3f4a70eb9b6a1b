/*
 * An ITextFunction that does nothing: every command is reported as absent, every name lookup
 * returns null, and Exec and OnPageUpdated are ignored.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// テキスト機能クラスです。
    /// </summary>
    public class NullTextFunction : ITextFunction
    {
        public string GetName(string command)
        {
            return null;
        }

        public void Exec(string command, string text)
        {
        }

        public bool HasCommand(string command)
        {
            return false;
        }

        public void OnPageUpdated()
        {
        }
    }
}
