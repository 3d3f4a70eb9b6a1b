/*
 * Runs an action and logs any exception it throws at debug level instead of letting it propagate.
 */
using System;
using Dalneto.Utils.Diagnostics;

internal sealed class SafeRunner
{
    public SafeRunner()
    {
    }

    public static void SafeInvoke(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            Trace.Debug(1, StringTable.Get(1605474260) + Trace.ParseException(ex));
        }
    }
}
