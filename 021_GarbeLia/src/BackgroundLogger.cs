/*
 * Static logging helpers that hand text, WebRequest details or an exception to
 * Dalneto.Utils.Diagnostics.Trace under category 1, and every call goes through
 * SafeRunner.SafeInvoke. The WebRequest overloads first flatten the request into one string with
 * ParseWebRequest. The exception overload formats through Trace.ParseException with an "exception:
 * " prefix. No state is kept between calls.
 */
using System;
using System.Net;
using Dalneto.Utils.Diagnostics;

sealed class BackgroundLogger
{
    public static void LogMessage(string message)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Debug(1, message));
    }

    public static void LogDebugMessage(string message)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Error(1, message));
    }

    public static void LogMessage(string message, object x)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Info(1, message));
    }

    public static void LogDebugMessage(string message, object x)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Warn(1, message));
    }

    public static void LogText(string message)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Critical(1, message));
    }

    /// <summary>
    /// The request is read inside the lambda, so ParseWebRequest runs within SafeInvoke together
    /// with the trace call.
    /// </summary>
    public static void LogMessage(WebRequest request)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Debug(1, ParseWebRequest(request)));
    }

    public static void LogDebugMessage(WebRequest request)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Error(1, ParseWebRequest(request)));
    }

    /// <summary>
    /// Builds the text from the request's properties, followed by every header as ", key : value".
    /// The proxy parts use null-conditional access, so a request with no proxy adds empty text
    /// there instead of throwing.
    /// </summary>
    static string ParseWebRequest(WebRequest request)
    {
        var result = string.Empty;
        result += "method : " + request.Method +
                  "uri : " + request.RequestUri +
                  "content type : " + request.ContentType +
                  "cache policy : " + request.CachePolicy +
                  "default credential: " + request.UseDefaultCredentials +
                  "authentication level: " + request.AuthenticationLevel +
                  "impersonation level: " + request.ImpersonationLevel +
                  "proxy: " + request.Proxy?.GetProxy(request.RequestUri) +
                  "isBypass: " + request.Proxy?.IsBypassed(request.RequestUri);
        result += ", Headers : ";

        foreach (var key in request.Headers.AllKeys)
        {
            var value = request.Headers[key];
            // Authorization and Cookie are matched in any letter case and their values become ***,
            // so a "cookie" header is logged as ", cookie : ***".
            if (key.Equals("Authorization", StringComparison.OrdinalIgnoreCase) || key.Equals("Cookie", StringComparison.OrdinalIgnoreCase))
            {
                value = "***";
            }
            result += ", " + key + " : " + value;
        }

        return result;
    }

    public static void LogMessage(System.Exception exception)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Debug(1, "exception: " + Dalneto.Utils.Diagnostics.Trace.ParseException(exception)));
    }
}
