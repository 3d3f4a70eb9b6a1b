namespace Dalneto.Utils.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Dalneto.Utils.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string WebErrorTimeout { get { return ResourceManager.GetString("WebErrorTimeout", resourceCulture); } }
        
        internal static string WebErrorNotFound { get { return ResourceManager.GetString("WebErrorNotFound", resourceCulture); } }
        
        internal static string WebErrorAccessDenied { get { return ResourceManager.GetString("WebErrorAccessDenied", resourceCulture); } }
        
        internal static string WebErrorProtocolError { get { return ResourceManager.GetString("WebErrorProtocolError", resourceCulture); } }
        
        internal static string WebErrorServerNotFound { get { return ResourceManager.GetString("WebErrorServerNotFound", resourceCulture); } }
        
        internal static string WebErrorConnectionFailed { get { return ResourceManager.GetString("WebErrorConnectionFailed", resourceCulture); } }
        
        internal static string WebErrorReceiveFailed { get { return ResourceManager.GetString("WebErrorReceiveFailed", resourceCulture); } }
        
        internal static string WebErrorCannotAccess { get { return ResourceManager.GetString("WebErrorCannotAccess", resourceCulture); } }
    }
}
