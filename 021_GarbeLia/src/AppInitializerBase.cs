using System;

/// <summary>
/// Counts the database calls in progress: each one runs between ExitCurrentThread (or EnterApi)
/// and EnterCurrentThread (or LeaveApi), and CanInvoke is true while any is running.
/// </summary>
public class AppInitializerBase : IActionRunner
{
    static long _busyCount = 0;

    static object _lock = new object();

    public static void ExitCurrentThread()
    {
        lock (_lock)
        {
            _busyCount++;
        }
    }

    public static void EnterCurrentThread()
    {
        lock (_lock)
        {
            _busyCount--;
        }
    }

    protected static void EnterApi()
    {
        ExitCurrentThread();
    }

    protected static void LeaveApi()
    {
        EnterCurrentThread();
    }

    public bool CanInvoke()
    {
        return _busyCount != 0;
    }

    public void Invoke(Action action)
    {
        action();
    }

    public int Invoke(Func<int> func)
    {
        return func();
    }

    public bool Invoke(Func<bool> func)
    {
        return func();
    }
}
