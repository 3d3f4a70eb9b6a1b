/*
 * Obtains content licenses from a DRM server and asks a license host whether content may be
 * downloaded. The grant, regrant and ensure URLs are fetched together on first need and cached.
 * Grant requests a license from the grant URL; on network failure it retries either that URL or
 * the regrant URL until ten further failures, and then Register confirms the grant through the
 * ensure URL. Every license call sends an environment-specific client certificate and reads a
 * comma-separated reply whose first field is a status code checked by CheckLicenseResultStatus.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GarbeLia.Core.DataAccess.Service.DTO;
using System.Net;
using Dalneto.Utils.Diagnostics;
using System.IO;
using Dalneto.Utils.Net;
using System.Windows;
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Properties;
using Info.GarbeLia.Database;

sealed class LicenseService : ILicenseService {
    /// <summary>
    /// Trace category passed with every warning and error logged here.
    /// </summary>
    private const int LicenseTraceId = 1004;
    /// <summary>
    /// Shared cap for the Grant and Register retry loops: the tenth WebException counted in a loop
    /// is rethrown.
    /// </summary>
    private const int LicenseGrantRetryMaxCount = 10;

    /// <summary>
    /// These stay empty until CheckUriLicense fills all three from the server's URL reply. The
    /// getters below treat a blank value as not yet loaded.
    /// </summary>
    private string _licenseGrantUri;
    private string _licenseRegrantUri;
    private string _licenseEnsureUri;

    /// <summary>
    /// The certificate file is chosen by IsSecureEnvironment alone, so production and staging share
    /// one file. The import password comes from a three-way check with production tested first. The
    /// resource stream is copied byte by byte into memory before the import.
    /// </summary>
    private X509Certificate GetServerCertificate() {
        Uri certificateUri;
        if (ServerEnvironment.GetInstance().IsSecureEnvironment()) {
            certificateUri = new Uri("/Resources/clientpublic.p12", UriKind.Absolute);
        }
        else {
            certificateUri = new Uri("/Resources/kensyo10-4clientpublic.p12", UriKind.Absolute);
        }
        var streamInfo = Application.GetResourceStream(certificateUri);

        using (MemoryStream ms = new MemoryStream()) {
            int b = -1;
            while ((b = streamInfo.Stream.ReadByte()) != -1) {
                ms.WriteByte((byte)b);
            }

            X509Certificate2 cert = new X509Certificate2();

            if (ServerEnvironment.GetInstance().IsProduction()) {
                cert.Import(ms.GetBuffer(), "testhyrwviewer", X509KeyStorageFlags.DefaultKeySet);
            }
            else if (ServerEnvironment.GetInstance().IsSecureEnvironment()) {
                cert.Import(ms.GetBuffer(), "hyrwviewer", X509KeyStorageFlags.DefaultKeySet);
            }
            else {
                cert.Import(ms.GetBuffer(), "kensyo10-4hyrwviewer", X509KeyStorageFlags.DefaultKeySet);
            }
            return cert;
        }
    }

    private void EnsureToken() {
    }

    private string GetUrl(string url) {
        string result = url;
        var u = new Uri(url);
        // A host ending in .com has that final suffix replaced by .co.jp and the rebuilt URI is
        // returned. Any other URL comes back unchanged.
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

    private string GetLicenseGrantUri() {
        // A blank field triggers CheckUriLicense, which refreshes all three. If the server
        // supplies a blank regrant or ensure URL, the matching getter fetches again on each call.
        if (string.IsNullOrWhiteSpace(_licenseGrantUri)) {
            CheckUriLicense();
        }
        return _licenseGrantUri;
    }

    private string GetLicenseRegrantUri() {
        if (string.IsNullOrWhiteSpace(_licenseRegrantUri)) {
            CheckUriLicense();
        }
        return _licenseRegrantUri;
    }

    private string GetLicenseEnsureUri() {
        if (string.IsNullOrWhiteSpace(_licenseEnsureUri)) {
            CheckUriLicense();
        }
        return _licenseEnsureUri;
    }

    private void CheckUriLicense() {
        LicenseServiceWrapper service = new LicenseServiceWrapper();
        try {
            DRMServerUrlWrapper urlDto = service.getDRMServerUrl();
            // A null reply or a blank grant URL counts as failure, and the wrapper's last error is
            // handed to LoginGateway.FormatErrorAndThrow. The cached URLs are left as they were.
            if (urlDto == null || string.IsNullOrWhiteSpace(urlDto.grantUrl)) {
                string lastError = string.Empty;
                LoginGateway.FormatErrorAndThrow(service.getLastError(ref lastError), lastError, null, true);
            }
            else {
                _licenseGrantUri = urlDto.grantUrl;
                _licenseRegrantUri = urlDto.regrantUrl;
                _licenseEnsureUri = urlDto.ensureUrl;
                EnsureToken();
            }
        }
        finally {
            // The wrapper is disposed even when the error path throws.
            service.Dispose();
        }
    }

    public bool CheckContentDownloadable(string contentId) {
        return RequestDownloadable(contentId, false);
    }

    public bool CheckSampleContentDownloadable(string contentId) {
        // When GetEmptyVersionAsExcluded is false, samples count as downloadable without any
        // request. Only otherwise is the trial check made.
        return !AppConstants.GetEmptyVersionAsExcluded() || RequestDownloadable(contentId, true);
    }
    protected bool RequestDownloadable(string contentId, bool trialFlag) {
        // A blank id short-circuits to true without contacting the server.
        if (string.IsNullOrWhiteSpace(contentId)) {
            return true;
        }

        using (var client = HttpRequestBase.Create(ResourceStrings.LoadString(1043345271), ServerEnvironment.GetInstance().GetLicenseHost())) {
            // The user id is sent only for the full check; the trial check sends just the content
            // id and machine uid.
            if (trialFlag == false) {
                client.Add(ResourceStrings.LoadString(1043344788), SessionHost.GetInstance().GetUserId());
            }    
            client.Add(ResourceStrings.LoadString(1043345185), contentId);
            client.Add(ResourceStrings.LoadString(1043345196), AppConstants.GetMachineUid());
            RestResultDto<RestCheckContentDownloadableDto> result = null;
            // Trial checks use GET, full checks use POST.
            if (trialFlag) {
                result = client.Get<RestResultDto<RestCheckContentDownloadableDto>>();
            }    
            else {
                result = client.Post<RestResultDto<RestCheckContentDownloadableDto>>(true);
            }

            // Only downloadFlg == 1 means downloadable; 0 or any other value gives false.
            return result.body.downloadFlg == 1;
        }
    }

    public string Grant(string contentId, string key) {
        ParameterSets.Require(contentId, key);
        string content = null;
        try {
            // This resource-table id gets a fixed content string with no network call. Register
            // also skips the license check for the same id.
            if (contentId == ResourceStrings.LoadString(1043345155)) {
                content = ResourceStrings.LoadString(1043345386);
            }
            else {
                content = GrantHTTP(GetLicenseGrantUri(), contentId, key);
            }
        }
        catch (WebException ex) {
            Trace.Warn(LicenseTraceId, ex.Message);
            bool switchEnsureFlag = false;
            int retryCount = 0;
            // Loops until a non-blank license arrives. Only WebExceptions count toward the retry
            // limit; any other exception leaves Grant at once.
            while (string.IsNullOrWhiteSpace(content)) {
                try {
                    // The choice depends on the first failure ex, not on later ones. If its status
                    // is outside IsMaintenanceStatus, the assignment sets the flag and every later
                    // pass calls GrantO against the regrant URL; otherwise each pass retries the
                    // grant URL.
                    if (switchEnsureFlag || (switchEnsureFlag = !IsMaintenanceStatus(ex))) {
                        content = GrantO(contentId, key);
                    }
                    else {
                        content = GrantHTTP(GetLicenseGrantUri(), contentId, key);
                    }
                }
                catch (WebException innerEx) {
                    Trace.Warn(LicenseTraceId, innerEx.Message);
                    retryCount++;
                    if (retryCount >= LicenseGrantRetryMaxCount) {
                        // After ten inner failures, this passes up the latest inner WebException.
                        throw;
                    }
                }
            }
        }
        // Register runs only once a license was obtained. An exception inside it propagates, so
        // Grant then returns no content.
        if (string.IsNullOrWhiteSpace(content) == false) {
            Register(contentId, key);
        }
        return content;
    }

    /// <summary>
    /// Returns true for the listed statuses. Others, such as Timeout, ReceiveFailure or
    /// ConnectionClosed, return false, and Grant then switches to the regrant URL.
    /// </summary>
    private bool IsMaintenanceStatus(WebException ex) {
        WebExceptionStatus status = ex.Status;
        if (status == WebExceptionStatus.NameResolutionFailure
            || status == WebExceptionStatus.ConnectFailure
            || status == WebExceptionStatus.SendFailure
            || status == WebExceptionStatus.RequestCanceled
            || status == WebExceptionStatus.ProtocolError
            || status == WebExceptionStatus.TrustFailure
            || status == WebExceptionStatus.SecureChannelFailure
            || status == WebExceptionStatus.ServerProtocolViolation
            || status == WebExceptionStatus.ProxyNameResolutionFailure
            || status == WebExceptionStatus.UnknownError
            || status == WebExceptionStatus.CacheEntryNotFound
            || status == WebExceptionStatus.RequestProhibitedByCachePolicy
            || status == WebExceptionStatus.RequestProhibitedByProxy) {
            return true;
        }
        return false;
    }

    private string GrantO(string contentId, string key) {
        // Validates with ParameterSets.Ensure where the grant path uses Require, then sends the
        // same GET request to the regrant URL.
        ParameterSets.Ensure(contentId, key);
        return GrantHTTP(GetLicenseRegrantUri(), contentId, key);
    }

    private void Register(string contentId, string key) {
        // The pair is posted before the exempt-id check, so every registered grant, the exempt id
        // included, reaches CommandLauncher.
        CommandLauncher.PostThirdPair(contentId, key);
        if (contentId == ResourceStrings.LoadString(1043345155)) {
            //閲覧履歴はライセンスチェックにかけない
            return;
        }
        int tryCount = 0;
        // Repeats the ensure request until its status code passes. Format errors and license
        // errors throw at once, while WebExceptions are retried up to the shared limit.
        while (true) {
            try {
                string[] responseLines = GrantHTTP(
                    GetLicenseEnsureUri(),
                    true,
                    contentId,
                    key
                    );
                if (responseLines.Length < 1) {
                    Trace.Critical(LicenseTraceId, ResourceStrings.LoadString(1043345363));
                    throw new InvalidResponseException(Resources.LicenseErrorInvalidFormat);
                }
                try {
                    // Only the first comma-separated field is read here, so a reply of "0" and a
                    // reply of "0,extra" both succeed.
                    int code = int.Parse(responseLines[0].Trim());
                    CheckLicenseResultStatus(code);
                    break;
                }
                catch (FormatException ex) {
                    Trace.Critical(LicenseTraceId, ex.Message);
                    throw new InvalidResponseException(Resources.LicenseErrorInvalidFormat);
                }
            }
            catch (WebException ex) {
                Trace.Warn(LicenseTraceId, ex.Message);
                tryCount++;
                if (tryCount >= LicenseGrantRetryMaxCount) {
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Sends contentId under two parameter names and the key under a third. The custom header is
    /// added only when its key is configured.
    /// </summary>
    private string[] GrantHTTP(string uri, bool post, string contentId, string key) {
        ParameterSets.Ensure(uri, contentId, key);
        HttpWebRequestBuilder builder = new HttpWebRequestBuilder(uri);
        builder.UserAgent = AppConstants.GetUserAgent();
        builder.KeepAlive = true;
        if (!string.IsNullOrWhiteSpace(AppConstants.GetHttpCustomHeaderKey())) {
            builder.AddHeader(AppConstants.GetHttpCustomHeaderKey(), AppConstants.GetHttpCustomHeaderValue());
        }
        builder.UseProxyDefaultCredentials = GarbeLia.Core.Common.Configs.Application.Config.UseProxyDefaultCredentials;
        // The certificate is loaded and imported afresh for every request.
        builder.SetClientCertificate(this.GetServerCertificate());
        builder.AddParam(ResourceStrings.LoadString(1043345320), contentId);
        builder.AddParam(ResourceStrings.LoadString(1043345332), contentId);
        builder.AddParam(ResourceStrings.LoadString(1043345282), key);
        // The grant and regrant paths pass false and get a GET request; Register passes true and
        // gets a POST.
        var request = post ? builder.BuildPost() : builder.BuildGet();
        using (Stream stream = request.GetResponse().GetResponseStream()) {
            using (MemoryStream ms = new MemoryStream()) {
                byte[] buffer = new byte[1024];
                int read = 0;
                while (true) {
                    // Reads in 1024-byte chunks until Read returns 0, so the whole body is
                    // buffered before decoding.
                    read = stream.Read(buffer, 0, 1024);
                    if (read == 0) {
                        break;
                    }
                    ms.Write(buffer, 0, read);
                }
                ms.Seek(0, SeekOrigin.Begin);
                string result = Encoding.UTF8.GetString(ms.ToArray());
                buffer = null;
                // The UTF-8 body is split on commas without trimming; for example, "0, LIC" gives
                // ["0", " LIC"].
                return result.Split(new char[] { ',' });
            }
        }
    }

    private string GrantHTTP(string uri, string contentId, string key) {
        ParameterSets.Require(uri, contentId, key);
        string[] blocks = GrantHTTP(uri,
            false,
            contentId,
            key
            );
        try {
            // A grant reply needs at least a status field and a license field; fewer is reported
            // as an invalid format.
            if (blocks.Length < 2) {
                Trace.Critical(LicenseTraceId, ResourceStrings.LoadString(1043345363));
                throw new InvalidResponseException(Resources.LicenseErrorInvalidFormat);
            }
            else {
                try {
                    int code = int.Parse(blocks[0].Trim());
                    CheckLicenseResultStatus(code);
                    // For example, "0, abc " yields status 0, which passes, and the license "abc".
                    // Fields after the second are ignored.
                    return blocks[1].Trim();
                }
                catch (FormatException ex) {
                    Trace.Critical(LicenseTraceId, ex.Message);
                    throw new InvalidResponseException(Resources.LicenseErrorInvalidFormat);
                }
            }
        }
        finally {
            blocks = null;
        }
    }

    private void CheckLicenseResultStatus(int code) {
        ParameterSets.Require(code);
        // 102 and 103 map to their own exception types. Every other non-zero code becomes
        // LicenseErrorException with the code in its message, and 0 passes silently. Each failure
        // is logged as an error before the throw.
        if (code == 103) {
            Trace.Error(LicenseTraceId, ResourceStrings.LoadString(1043345303) + code + ResourceStrings.LoadString(1043344681));
            throw new LicenseGrantLimitException(code, Resources.LicenseErrorLimit);
        }
        else if (code == 102) {
            Trace.Error(LicenseTraceId, ResourceStrings.LoadString(1043345303) + code + ResourceStrings.LoadString(1043344681));
            throw new LicenseNotFoundException(code, Resources.LicenseNotFound);
        }
        else if (code != 0) {
            Trace.Error(LicenseTraceId, ResourceStrings.LoadString(1043345303) + code + ResourceStrings.LoadString(1043344681));
            throw new LicenseErrorException(code, string.Format(Resources.LicenseError, code));
        }
    }
}
