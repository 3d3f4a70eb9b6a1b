using System;

/// <summary>
/// Base of the repositories: counts the database jobs that are running; the work handed to Invoke
/// runs on the caller's thread, counted as one job.
/// </summary>
public class DatabaseGuardBase : IUiDispatcher
{
    static long _busyCount = 0;

    static object _lock = new object();

    /// <summary>
    /// True while at least one job is running.
    /// </summary>
    public bool Invoke()
    {
        return _busyCount != 0;
    }

    /// <summary>
    /// ジョブカウンターを＋１
    /// </summary>
    public static void BeginAccess()
    {
        lock (_lock)
        {
            _busyCount++;
        }
    }

    /// <summary>
    /// ジョブカウンターを−１
    /// </summary>
    public static void EndAccess()
    {
        lock (_lock)
        {
            _busyCount--;
        }
    }

    /// <summary>
    /// Runs a database write between BeginAccess and EndAccess.
    /// </summary>
    protected static void RunGuarded(Action action)
    {
        BeginAccess();
        try
        {
            action();
        }
        finally
        {
            EndAccess();
        }
    }

    /// <summary>
    /// The viewer repository's names for BeginAccess and EndAccess.
    /// </summary>
    protected static void OpenBefore()
    {
        BeginAccess();
    }

    protected static void OpenAfter()
    {
        EndAccess();
    }

    public void Invoke(Action action)
    {
        RunGuarded(action);
    }

    public int Invoke(Func<int> function)
    {
        int result = 0;
        RunGuarded(() => result = function());
        return result;
    }

    public bool Invoke(Func<bool> function)
    {
        bool result = false;
        RunGuarded(() => result = function());
        return result;
    }
}
