/*
 * Static helpers that forward two or three strings, or a number under the label "Log", to
 * Dalneto.Utils.Diagnostics.Trace with category 1. Each call is wrapped in SafeRunner.SafeInvoke.
 */
using Dalneto.Utils.Diagnostics;

sealed class LogWriter
{
    public static void WriteInfo(string first, string second)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Debug(1, first, second));
    }

    public static void WriteWarning(string first, string second)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Error(1, first, second));
    }

    public static void WriteError(string first, string second)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Info(1, first, second));
    }

    public static void WriteInfo(string first, string second, string third)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Debug(1, first, second, third));
    }

    public static void WriteWarning(string first, string second, string third)
    {
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Error(1, first, second, third));
    }

    public static void WriteInfo(int number)
    {
        // The number is converted with ToString, so 42 is logged as "Log", "42".
        SafeRunner.SafeInvoke(() => Dalneto.Utils.Diagnostics.Trace.Debug(1, "Log", number.ToString()));
    }
}
