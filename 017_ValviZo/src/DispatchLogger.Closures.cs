using Dalneto.Utils.Diagnostics;

/// <summary>
/// What each posted log closure writes: the message (with its argument) at level 1, at the level
/// its name gives; a request is written as DescribeRequest gives it.
/// </summary>
internal sealed partial class DispatchLogger
{
	private sealed partial class DebugClosure
	{
		internal void RunDebug() { Trace.Debug(1, Message); }
	}

	private sealed partial class ErrorClosure
	{
		internal void RunError() { Trace.Error(1, Message); }
	}

	private sealed partial class DebugWithClosure
	{
		internal void RunDebugWith() { Trace.Debug(1, Message + Argument); }
	}

	private sealed partial class ErrorWithClosure
	{
		internal void RunErrorWith() { Trace.Error(1, Message + Argument); }
	}

	private sealed partial class WarningClosure
	{
		internal void RunWarning() { Trace.Warn(1, Message); }
	}

	private sealed partial class RequestDebugClosure
	{
		internal void RunRequestDebug() { Trace.Debug(1, DescribeRequest(Request)); }
	}

	private sealed partial class RequestErrorClosure
	{
		internal void RunRequestError() { Trace.Error(1, DescribeRequest(Request)); }
	}
}
