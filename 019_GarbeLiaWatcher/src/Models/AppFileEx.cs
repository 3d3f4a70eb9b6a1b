namespace GarbeLia.Watcher.Models
{
    /// <summary>
    /// Extensions, lowercase with the dot, that OpenReader compares with the book's.
    /// </summary>
    internal static class AppFileEx
    {
        public const string Zip = ".zip";

        public const string Epub = ".epub";

        public const string Xps = ".xps";

        public const string Pdf = ".pdf";
    }
}
