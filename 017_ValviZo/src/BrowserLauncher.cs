/*
 * Helps open web pages in three ways. It can probe a service-relative URL for an HTTP redirect
 * target without following it. It can choose between a given URL and the environment's locale tag.
 * It can also hand a URL to the system shell, showing an error message when that fails.
 */
using System;
using System.Net;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;
using System.Security;

class BrowserLauncher {
    /// <summary>
    /// リダイレクト先のURLを取得します。
    /// </summary>
    /// <param name="url">初めにアクセスするURL</param>
    /// <returns>リダイレクト先のURL、リダイレクトさせない場合はnull</returns>
    protected static string ResolveRedirect(string url) {
        // The relative url is appended to the service base URL, which ends in a slash.
        string redirect = ServerEnvironment.GetInstance().GetServiceBaseUrl() + url;
        string result = null;
        try {
            // For a non-HTTP scheme WebRequest.Create returns another request type, so the as-cast
            // gives null and result stays null.
            HttpWebRequest request = WebRequest.Create(redirect) as HttpWebRequest;
            if (request != null) {
                request.UserAgent = AppConstants.GetUserAgent();
                // With redirects turned off, the 3xx response itself arrives and its header can be
                // read instead of the target page.
                request.AllowAutoRedirect = false;
                HttpWebResponse res = request.GetResponse() as HttpWebResponse;
                if (res != null) {
                    HttpStatusCode status = res.StatusCode;
                    // The eight names cover four codes: Moved equals MovedPermanently (301),
                    // Redirect equals Found (302), RedirectMethod equals SeeOther (303) and
                    // RedirectKeepVerb equals TemporaryRedirect (307).
                    if (status == HttpStatusCode.MovedPermanently ||
                        status == HttpStatusCode.Moved
                        || status == HttpStatusCode.Found ||
                        status == HttpStatusCode.Redirect
                        || status == HttpStatusCode.SeeOther ||
                        status == HttpStatusCode.RedirectMethod
                        || status == HttpStatusCode.TemporaryRedirect ||
                        status == HttpStatusCode.RedirectKeepVerb
                        ) {
                        // For a redirect, the header named by this resource string is returned. A
                        // 200 response leaves result null.
                        result = res.Headers[ResourceStrings.LoadString(1043347134)];
                    }
                    res.Close();
                }
            }
        }
        catch (WebException) {
        }
        catch (UriFormatException) {
        }
        catch (InvalidOperationException) {
        }
        catch (NotSupportedException) {
        }
        catch (System.ArgumentException) {
        }
        catch (SecurityException) {
        }
        // Error statuses such as 404 surface as WebException from GetResponse and, like the other
        // caught exceptions, end here with null.
        return result;
    }

    protected static string ResolveRedirectOrDefault(string lastUrl) {
        return FirstNonBlank(lastUrl, ServerEnvironment.GetInstance().GetLocaleTag());
    }

    /// <summary>
    /// A whitespace-only lastUrl counts as blank; for example, " " makes the method return url.
    /// </summary>
    protected static string FirstNonBlank(string lastUrl, string url) {
        if (!string.IsNullOrWhiteSpace(lastUrl)) {
            return lastUrl;
        }
        return url;
    }

    #region [static interface]
    /// <summary>
    /// ブラウザを開きます。
    /// </summary>
    /// <param name="url">アドレス。</param>
    public static void OpenInBrowser(string url) {
        try {
            // Opening a URL this way relies on the shell's protocol association. A Win32Exception
            // means nothing opened it, and the user sees the resource message instead.
            Process.Start(url);
        }
        catch (Win32Exception) {
            MessageBox.Show(GarbeLia.Properties.Resources.WebErrorNotProvisionBrowser);
        }
    }
    #endregion
}
