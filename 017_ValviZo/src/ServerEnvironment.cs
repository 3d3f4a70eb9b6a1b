/*
 * Resolves per-environment server hosts, URLs and content paths from the resource string table. A
 * single shared instance is created on first use, and GetEnvironmentKind decides between local,
 * staging and production. Each host getter caches its first result, while the locale getters look
 * theirs up on every call. The license path builders shape a content id into a folder path under
 * the content host.
 */
using System;

#pragma warning disable 1591
internal sealed partial class ServerEnvironment {
    private static ServerEnvironment _instance;
    /// <summary>
    /// Each host field stays null until its getter first runs; after that the cached value is
    /// returned.
    /// </summary>
    private string _gatewayHost;
    private string _licenseHost;
    private string _storeHost;
    private string _serviceBaseUrl;
    private string _contentHost;
    private string _downloadHost;
    private string _updateHost;

    private ServerEnvironment() {
    }

    private enum EnvironmentKind {
        Local,
        Staging,
        Production
    }

    public static ServerEnvironment GetInstance() {
        return _instance ?? (_instance = new ServerEnvironment());
    }

    private EnvironmentKind GetEnvironmentKind() {
        // As written this returns Local, so IsProduction and IsSecureEnvironment are both false
        // and every getter takes its last branch.
        return EnvironmentKind.Local;
    }

    public bool IsProduction() {
        return GetEnvironmentKind() == EnvironmentKind.Production;
    }

    public bool IsSecureEnvironment() {
        // Production also counts as secure, so every getter below tests IsProduction first.
        // Reversing that order would give production the staging values.
        return GetEnvironmentKind() == EnvironmentKind.Staging || IsProduction();
    }

    public string GetGatewayHost() {
        if (_gatewayHost == null) {
            if (IsProduction()) {
                _gatewayHost = ResourceStrings.LoadString(1043364063);
            }
            else if (IsSecureEnvironment()) {
                _gatewayHost = ResourceStrings.LoadString(1043364027);
            }
            else {
                _gatewayHost = ResourceStrings.LoadString(1043364195);
            }
        }
        return _gatewayHost;
    }

    public string GetLicenseHost() {
        if (_licenseHost == null) {
            if (IsProduction()) {
                _licenseHost = ResourceStrings.LoadString(1043364167);
            }
            else if (IsSecureEnvironment()) {
                _licenseHost = ResourceStrings.LoadString(1043364145);
            }
            else {
                _licenseHost = ResourceStrings.LoadString(1043364334);
            }
        }
        return _licenseHost;
    }

    public string GetStoreHost() {
        if (_storeHost == null) {
            if (IsProduction()) {
                _storeHost = ResourceStrings.LoadString(1043364263);
            }
            else if (IsSecureEnvironment()) {
                _storeHost = ResourceStrings.LoadString(1043364242);
            }
            else {
                _storeHost = ResourceStrings.LoadString(1043364430);
            }
        }
        return _storeHost;
    }

    /// <summary>
    /// The proxy getters return null in every environment.
    /// </summary>
    public string GetProxyAddress() {
        return null;
    }

    public string GetProxyUser() {
        return null;
    }

    public string GetProxyDomain() {
        return null;
    }

    public string GetServiceBaseUrl() {
        if (_serviceBaseUrl == null) {
            if (IsProduction()) {
                // The trailing slash lets callers such as BrowserLauncher.ResolveRedirect append a
                // relative path directly.
                _serviceBaseUrl = ResourceStrings.LoadString(1043364358) + AppConstants.GetServicePathSegment() + "/";
            }
            else if (IsSecureEnvironment()) {
                _serviceBaseUrl = ResourceStrings.LoadString(1043364589) + AppConstants.GetServicePathSegment() + "/";
            }
            else {
                _serviceBaseUrl = ResourceStrings.LoadString(1043364519) + AppConstants.GetServicePathSegment() + "/";
            }
        }
        return _serviceBaseUrl;
    }

    /// <summary>
    /// Not cached, unlike the hosts. It and GetDefaultLocaleTag read the same three resource ids.
    /// </summary>
    public string GetLocaleTag() {
        if (IsProduction()) {
            return ResourceStrings.LoadString(1043364501);
        }
        if (IsSecureEnvironment()) {
            return ResourceStrings.LoadString(1043364644);
        }
        return ResourceStrings.LoadString(1043364620);
    }

    public string GetDefaultLocaleTag() {
        if (IsProduction()) {
            return ResourceStrings.LoadString(1043364501);
        }
        if (IsSecureEnvironment()) {
            return ResourceStrings.LoadString(1043364644);
        }
        return ResourceStrings.LoadString(1043364620);
    }

    private string GetContentHost() {
        if (_contentHost == null) {
            if (IsProduction()) {
                _contentHost = ResourceStrings.LoadString(1043364850);
            }
            else if (IsSecureEnvironment()) {
                _contentHost = ResourceStrings.LoadString(1043364785);
            }
            else {
                _contentHost = ResourceStrings.LoadString(1043350633);
            }
        }
        return _contentHost;
    }

    public string GetDownloadHost() {
        if (_downloadHost == null) {
            if (IsProduction()) {
                // Production reads the same resource id as the production gateway host.
                _downloadHost = ResourceStrings.LoadString(1043364063);
            }
            else if (IsSecureEnvironment()) {
                _downloadHost = ResourceStrings.LoadString(1043350621);
            }
            else {
                _downloadHost = ResourceStrings.LoadString(1043350535);
            }
        }
        return _downloadHost;
    }

    public string GetUpdateHost() {
        if (_updateHost == null) {
            if (IsProduction()) {
                _updateHost = ResourceStrings.LoadString(1043350757);
            }
            else if (IsSecureEnvironment()) {
                _updateHost = ResourceStrings.LoadString(1043350746);
            }
            else {
                _updateHost = ResourceStrings.LoadString(1043350681);
            }
        }
        return _updateHost;
    }

    public string BuildLicensePath(string contentId, string extension) {
        // Production returns the content host, a resource segment and the raw id; the extension
        // argument has no effect in that branch.
        if (IsProduction()) {
            return GetContentHost() + ResourceStrings.LoadString(1043350875) + contentId;
        }
        // Null becomes empty, and ids are left-padded with zeros to 12 characters: "12345" becomes
        // "000000012345" and null gives "000000000000". Longer ids keep their length.
        contentId = (contentId ?? string.Empty).PadLeft(12, '0');
        // A blank extension falls back to the resource default. Leading dots are stripped and the
        // resource prefix is prepended, so ".x" and "x" give the same result.
        extension = ResourceStrings.LoadString(1043343056) + (string.IsNullOrWhiteSpace(extension) ? ResourceStrings.LoadString(1043350831) : extension).TrimStart(new char[] { '.' });
        // For example, "000000012345" yields host + "000000012/000000012345/000000012345" +
        // extension. For longer ids the middle segment holds only the first 12 characters.
        return GetContentHost() + contentId.Substring(0, 9) + "/" + contentId.Substring(0, 12) + "/" + contentId + extension;
    }

    /// <summary>
    /// Passes no extension, so outside production the default extension applies.
    /// </summary>
    public string BuildSimpleLicensePath(string contentId) {
        return BuildLicensePath(contentId, null);
    }

    public string TryBuildLicensePath(string contentId, ref string extension) {
        // Only when AppConstants.IsLicensePathAvailable is true is extension overwritten with the
        // default and a path built. Otherwise null is returned and extension is left unchanged.
        if (AppConstants.IsLicensePathAvailable()) {
            extension = ResourceStrings.LoadString(1043350831);
            return BuildLicensePath(contentId, extension);
        }
        return null;
    }

    public string BuildDownloadPath(string contentId, string version) {
        // Built from the update host, a slash, the id and a resource suffix.
        return GetUpdateHost() + "/" + contentId + ResourceStrings.LoadString(1043350837);
    }

    public string NormalizeHost(string url) {
        url = ReplaceComDomain(url);
        return url;
    }

    private string ReplaceComDomain(string url) {
        // Blank input yields an empty string instead of throwing. Other non-absolute strings make
        // the Uri constructor throw UriFormatException.
        if (string.IsNullOrWhiteSpace(url)) {
            return string.Empty;
        }
        string result = url;
        var u = new Uri(url);
        // Only a host ending in .com changes: that suffix becomes .co.jp and the URI is rebuilt,
        // with UriBuilder carrying over the scheme, port and path.
        if (u.Host.EndsWith(".com")) {
            UriBuilder ub = new UriBuilder(u);
            string host = u.Host;
            host = host.Substring(0, host.LastIndexOf(".com"));
            host += ".co.jp";
            ub.Host = host;
            result = ub.Uri.ToString();
        }
        return result;
    }
}
#pragma warning restore 1591
