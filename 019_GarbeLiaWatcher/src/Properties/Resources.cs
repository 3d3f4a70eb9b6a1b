/*
 * Reads three texts from this assembly's GarbeLia.Properties.Resources resource set, creating the
 * ResourceManager on first use and reusing that same manager for every later lookup.
 */
namespace GarbeLia.Properties
{
    /// <summary>
    /// The texts of Resources.resx that this program reads.
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("GarbeLia.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        /// <summary>
        /// GetString looks the name up for the current UI culture and returns null when no entry
        /// has that name.
        /// </summary>
        public static string ErrorEbookNotCould { get { return ResourceManager.GetString("ErrorEbookNotCould"); } }

        public static string ErrorEbookNotFound { get { return ResourceManager.GetString("ErrorEbookNotFound"); } }

        public static string ReaderNotFound { get { return ResourceManager.GetString("ReaderNotFound"); } }
    }
}
