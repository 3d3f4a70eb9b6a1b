/*
 * Counts running jobs in one process-wide counter that BeginBusy and EndBusy change under a shared
 * lock, so each BeginBusy needs a matching EndBusy. InvokeOnUiThread() reports true while the
 * count is nonzero. The delegate overloads run their action at once on the calling thread and
 * return its result.
 */
using System;

// ReSharper disable once CheckNamespace
/// <summary>
/// 実行中のジョブ数を管理する。
/// </summary>
public class BusyScope : IUiDispatcher
{
    static long _busyCount = 0;


    static Object _lock = new object();

    public bool InvokeOnUiThread()
    {
        return _busyCount != 0;
    }

    /// <summary>
    /// ジョブカウンターを＋１
    /// </summary>
    public static void BeginBusy()
    {
        lock (_lock)
        {
            _busyCount++;
        }
    }

    /// <summary>
    /// ジョブカウンターを−１
    /// </summary>
    public static void EndBusy()
    {
        lock (_lock)
        {
            _busyCount--;
        }
    }

    public void InvokeOnUiThread(Action action)
    {
        action();
    }

    public int InvokeOnUiThread(Func<int> action)
    {
        return action();
    }

    public bool InvokeOnUiThread(Func<bool> action)
    {
        return action();
    }
}
