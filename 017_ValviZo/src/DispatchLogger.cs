/*
 * Logging entry points that never write anything themselves: each wraps its arguments in a small
 * private closure object and hands that object's run method to UiScheduler.Post, so when and where
 * the log is written depends on that scheduler. The message, message-with-argument, request and
 * exception overloads all follow this same shape. DescribeRequest turns a WebRequest into one
 * string, writing its method, URI, content type, cache policy, credential, authentication,
 * impersonation and proxy settings, and then its headers. Headers that carry credentials are
 * masked in that string.
 */
using System;
using System.Net;

internal sealed partial class DispatchLogger
{
	public static void LogDebug(string message)
	{
		// Each logger captures its arguments in a closure object and hands the closure's method to
		// UiScheduler.Post as an Action.
		UiScheduler.Post(new Action(new DebugClosure { Message = message }.RunDebug));
	}

	public static void LogError(string message)
	{
		UiScheduler.Post(new Action(new ErrorClosure { Message = message }.RunError));
	}

	public static void LogDebugWith(string message, object argument)
	{
		UiScheduler.Post(new Action(new DebugWithClosure { Message = message, Argument = argument }.RunDebugWith));
	}

	public static void LogErrorWith(string message, object argument)
	{
		UiScheduler.Post(new Action(new ErrorWithClosure { Message = message, Argument = argument }.RunErrorWith));
	}

	public static void LogWarning(string message)
	{
		UiScheduler.Post(new Action(new WarningClosure { Message = message }.RunWarning));
	}

	public static void LogRequest(WebRequest request)
	{
		UiScheduler.Post(new Action(new RequestDebugClosure { Request = request }.RunRequestDebug));
	}

	public static void LogResponse(WebRequest request)
	{
		UiScheduler.Post(new Action(new RequestErrorClosure { Request = request }.RunRequestError));
	}

	/// <summary>
	/// Builds one string by placing a label from ResourceStrings.LoadString before each request
	/// property, in a fixed order, and then adds a header section.
	/// </summary>
	private static string DescribeRequest(WebRequest request)
	{
		string text = string.Empty;
		text = string.Concat(new object[]
		{
			text,
			ResourceStrings.LoadString(1043346808), request.Method,
			ResourceStrings.LoadString(1043346760), request.RequestUri,
			ResourceStrings.LoadString(1043346780), request.ContentType,
			ResourceStrings.LoadString(1043346743), request.CachePolicy,
			ResourceStrings.LoadString(1043346698), request.UseDefaultCredentials.ToString(),
			ResourceStrings.LoadString(1043346923), request.AuthenticationLevel,
			ResourceStrings.LoadString(1043346886), request.ImpersonationLevel,
			ResourceStrings.LoadString(1043346850), request.Proxy != null ? request.Proxy.GetProxy(request.RequestUri).ToString() : ResourceStrings.LoadString(1043346466),
			ResourceStrings.LoadString(1043346867), request.Proxy != null ? request.Proxy.IsBypassed(request.RequestUri).ToString() : ResourceStrings.LoadString(1043346466)
		});
		text += ResourceStrings.LoadString(1043346825);
		// Each header is added as a separator, its name, a second separator and its value, in the
		// order AllKeys returns them.
		foreach (string key in request.Headers.AllKeys)
		{
			// The name comparison ignores case, so "cookie" or "AUTHORIZATION" are masked as well;
			// any other header, Set-Cookie included, is written in full.
			bool sensitive = string.Equals(key, "Authorization", StringComparison.OrdinalIgnoreCase) || string.Equals(key, "Proxy-Authorization", StringComparison.OrdinalIgnoreCase) || string.Equals(key, "Cookie", StringComparison.OrdinalIgnoreCase);
			string headerValue = sensitive ? "***" : request.Headers[key];
			text = text + ResourceStrings.LoadString(1043346840) + key + ResourceStrings.LoadString(1043344681) + headerValue;
		}
		return text;
	}

	public static void LogException(Exception exception)
	{
		// Only the exception reference goes into the closure; Trace.ParseException runs later,
		// inside RunException.
		UiScheduler.Post(new Action(new ExceptionClosure { Error = exception }.RunException));
	}

	private sealed class ExceptionClosure
	{
		public Exception Error;

		internal void RunException()
		{
			// Writes at level 1 with a loaded prefix, followed by the text that
			// Trace.ParseException builds from the exception.
			Dalneto.Utils.Diagnostics.Trace.Debug(1, ResourceStrings.LoadString(1043346580) + Dalneto.Utils.Diagnostics.Trace.ParseException(Error));
		}
	}

	private sealed partial class DebugClosure
	{
		public string Message;
	}

	private sealed partial class ErrorClosure
	{
		public string Message;
	}

	private sealed partial class DebugWithClosure
	{
		public string Message;

		public object Argument;
	}

	private sealed partial class WarningClosure
	{
		public string Message;
	}

	private sealed partial class ErrorWithClosure
	{
		public string Message;

		public object Argument;
	}

	private sealed partial class RequestDebugClosure
	{
		public WebRequest Request;
	}

	private sealed partial class RequestErrorClosure
	{
		public WebRequest Request;
	}
}
