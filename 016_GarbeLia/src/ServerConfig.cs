/*
 * Supplies the server URLs the app uses from a lazily created singleton, choosing each from three
 * decoded candidates by server mode and caching it on first request. GetServerMode returns
 * Production, so IsLocal and IsTesting are false, every getter takes its last branch, and the
 * constructor adds no certificate callback. BuildBookUrl turns a book id into a sharded path, and
 * NormalizeUrl rewrites one host suffix to another.
 */
using System;
using System.Net;
using System.Net.Security;

/// <summary>
/// サーバーと同期する際に使うURLの管理
/// </summary>
internal sealed class ServerConfig
{
    private static ServerConfig _me;
    private string _apiBaseUrl;
    private string _webBaseUrl;
    private string _storeBaseUrl;
    private string _cdnBaseUrl;
    private string _bookBaseUrl;
    private string _updateUrl;
    private string _accountBaseUrl;

    /// <summary>
    /// Runs once, through GetInstance. In testing or local mode it appends a callback to the
    /// process-wide ServicePointManager hook that accepts a certificate only when there were no SSL
    /// policy errors.
    /// </summary>
    private ServerConfig()
    {
        // テスト環境での証明書の検証
        if (IsTesting())
        {
            ServicePointManager.ServerCertificateValidationCallback += (sender
                , certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }
    }

    /// <summary>
    /// Every caller shares this instance and therefore the URL values it caches.
    /// </summary>
    public static ServerConfig GetInstance() => _me ?? (_me = new ServerConfig());

    private ServerMode GetServerMode()
    {
        return ServerMode.Production;
    }

    /// <summary>
    /// ローカル環境を使用しているか
    /// </summary>
    public bool IsLocal()
    {
        return GetServerMode() == ServerMode.Local;
    }

    /// <summary>
    /// テスト環境で運用しているか
    /// </summary>
    public bool IsTesting()
    {
        // Local mode also counts as testing, which is why each getter checks IsLocal before
        // IsTesting.
        return GetServerMode() == ServerMode.Testing || IsLocal();
    }

    public string GetApiBaseUrl()
    {
        // A null field means the value is not computed yet; it is decoded once and reused, and the
        // other URL getters follow the same pattern.
        if (_apiBaseUrl == null)
        {
            if (IsLocal())
            {
                _apiBaseUrl = StringDecoder.GetString(-905202476);
            }
            else if (IsTesting())
            {
                _apiBaseUrl = StringDecoder.GetString(-905202488);
            }
            else
            {
                _apiBaseUrl = StringDecoder.GetString(-905202544);
            }
        }

        return _apiBaseUrl;
    }

    public string GetWebBaseUrl()
    {
        if (_webBaseUrl == null)
        {
            if (IsLocal())
            {
                _webBaseUrl = StringDecoder.GetString(-905202564);
            }
            else if (IsTesting())
            {
                _webBaseUrl = StringDecoder.GetString(-905202610);
            }
            else
            {
                _webBaseUrl = StringDecoder.GetString(-905202683);
            }
        }

        return _webBaseUrl;
    }

    public string GetStoreBaseUrl()
    {
        if (_storeBaseUrl == null)
        {
            if (IsLocal())
            {
                _storeBaseUrl = StringDecoder.GetString(-905202212);
            }
            else if (IsTesting())
            {
                _storeBaseUrl = StringDecoder.GetString(-905202271);
            }
            else
            {
                _storeBaseUrl = StringDecoder.GetString(-905202331);
            }
        }

        return _storeBaseUrl;
    }

    public string GetFallbackUrl()
    {
        return null;
    }

    public string GetLegacyUrl()
    {
        return null;
    }

    public string GetOverrideUrl()
    {
        return null;
    }

    public string GetCdnBaseUrl()
    {
        if (_cdnBaseUrl == null)
        {
            if (IsLocal())
            {
                // The CDN folder name from AppSettings is read only on the first call, because the
                // combined result is cached.
                _cdnBaseUrl = StringDecoder.GetString(-905202371) + AppSettings.GetCdnDirectoryName() + StringDecoder.GetString(-905203179);
            }
            else if (IsTesting())
            {
                _cdnBaseUrl = StringDecoder.GetString(-905202430) + AppSettings.GetCdnDirectoryName() + StringDecoder.GetString(-905203179);
            }
            else
            {
                _cdnBaseUrl = StringDecoder.GetString(-905213220) + AppSettings.GetCdnDirectoryName() + StringDecoder.GetString(-905203179);
            }
        }

        return _cdnBaseUrl;
    }

    public string GetEnvironmentName()
    {
        if (IsLocal())
        {
            return StringDecoder.GetString(-905213270);
        }

        if (IsTesting())
        {
            return StringDecoder.GetString(-905213349);
        }

        return StringDecoder.GetString(-905213405);
    }

    public string GetEnvironmentLabel()
    {
        if (IsLocal())
        {
            return StringDecoder.GetString(-905213270);
        }

        if (IsTesting())
        {
            return StringDecoder.GetString(-905213349);
        }

        return StringDecoder.GetString(-905213405);
    }

    private string GetBookBaseUrl()
    {
        if (_bookBaseUrl == null)
        {
            if (IsLocal())
            {
                _bookBaseUrl = StringDecoder.GetString(-905213439);
            }
            else if (IsTesting())
            {
                _bookBaseUrl = StringDecoder.GetString(-905212978);
            }
            else
            {
                _bookBaseUrl = StringDecoder.GetString(-905213050);
            }
        }

        return _bookBaseUrl;
    }

    public string GetUpdateUrl()
    {
        if (_updateUrl == null)
        {
            if (IsLocal())
            {
                // Local mode reuses the same decoded value as the local API base URL.
                _updateUrl = StringDecoder.GetString(-905202476);
            }
            else if (IsTesting())
            {
                _updateUrl = StringDecoder.GetString(-905213102);
            }
            else
            {
                _updateUrl = StringDecoder.GetString(-905213124);
            }
        }

        return _updateUrl;
    }

    public string GetAccountBaseUrl()
    {
        if (_accountBaseUrl == null)
        {
            if (IsLocal())
            {
                _accountBaseUrl = StringDecoder.GetString(-905213158);
            }
            else if (IsTesting())
            {
                _accountBaseUrl = StringDecoder.GetString(-905213719);
            }
            else
            {
                _accountBaseUrl = StringDecoder.GetString(-905213802);
            }
        }

        return _accountBaseUrl;
    }

    /// <summary>
    /// 書籍IDと拡張子から書籍データのURLを組み立てる
    /// </summary>
    public string BuildBookUrl(string bookId, string extension)
    {
        // In local mode the id is appended unpadded after a decoded separator, with no extension.
        if (IsLocal())
        {
            return GetBookBaseUrl() + StringDecoder.GetString(-905213848) + bookId;
        }

        // Otherwise a null id becomes empty and is left-padded with zeros to 12 characters, so
        // "12345" becomes "000000012345"; an id longer than 12 characters is left as is.
        bookId = (bookId ?? string.Empty).PadLeft(12, '0');
        // Leading dots are stripped from the extension and a decoded prefix is added; a blank
        // extension falls back to a decoded default.
        extension = StringDecoder.GetString(-905203984) + (string.IsNullOrWhiteSpace(extension) ? StringDecoder.GetString(-905201654) : extension).TrimStart('.');
        // The path is the first 9 characters, a separator, the first 12, a separator, then the
        // full id and extension; "12345" gives 000000012, then 000000012345, then 000000012345
        // with the extension.
        return GetBookBaseUrl() + bookId.Substring(0, 9) + StringDecoder.GetString(-905203179) + bookId.Substring(0, 12) + StringDecoder.GetString(-905203179) + bookId + extension;
    }

    public string BuildBookUrl(string bookId)
    {
        return BuildBookUrl(bookId, null);
    }

    /// <summary>
    /// Only when AppSettings reports the encrypted format does this set extension to the decoded
    /// default and return the URL; otherwise it returns null and leaves extension unchanged.
    /// </summary>
    public string BuildBookUrl(string bookId, ref string extension)
    {
        if (AppSettings.UsesEncryptedBookFormat())
        {
            extension = StringDecoder.GetString(-905201654);
            return BuildBookUrl(bookId, extension);
        }

        return null;
    }

    public string BuildAccountUrl(string accountId, string token)
    {
        return GetAccountBaseUrl() + StringDecoder.GetString(-905203179) + accountId + StringDecoder.GetString(-905199661);
    }

    public string NormalizeUrl(string url)
    {
        url = ReplaceHostSuffix(url);
        return url;
    }

    /// <summary>
    /// Blank input returns an empty string rather than null, while a non-blank string that is not
    /// an absolute URI makes new Uri throw.
    /// </summary>
    private string ReplaceHostSuffix(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return string.Empty;
        }

        string result = url;
        Uri uri = new Uri(url);
        // When the host ends with the decoded suffix, only its last occurrence is replaced by
        // another decoded suffix, and UriBuilder keeps the scheme, port, path and query.
        if (uri.Host.EndsWith(StringDecoder.GetString(-905213884)))
        {
            UriBuilder builder = new UriBuilder(uri);
            string host = uri.Host;
            host = host.Substring(0, host.LastIndexOf(StringDecoder.GetString(-905213884)));
            host += StringDecoder.GetString(-905213901);
            builder.Host = host;
            result = builder.Uri.ToString();
        }

        return result;
    }

    public enum ServerMode
    {
        Local = 0,
        Testing = 1,
        Production = 3,
    }
}
