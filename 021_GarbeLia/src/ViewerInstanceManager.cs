/*
 * Tracks which book file this viewer process has open. One named mutex per file name shows whether
 * another process holds the same file. A remoting client registers, unregisters or activates
 * viewers by path and process ID. Getting a client first starts a helper program when no process
 * holds the application-wide mutex.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using GarbeLia;
using GarbeLia.Viewer.Register.Models;

internal sealed class ViewerInstanceManager
{
    public ViewerInstanceManager()
    {
    }

    /// <summary>
    /// Static state: the one per-file mutex this process holds, its lowercase file name, and the
    /// last registered path.
    /// </summary>
    private static Mutex fileMutex = null;
    private static string lockedFileName = string.Empty;
    private static string registeredPath = string.Empty;

    /// <summary>
    /// Only the lowercased file name goes into the mutex name, so C:\A\Story.TXT and D:\B\story.txt
    /// share one mutex. WaitOne(0) tries once without waiting. Failure means another process holds
    /// the mutex. Success replaces and closes any mutex held before.
    /// </summary>
    private static bool IsOpenedElsewhere(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return false;
        }
        bool opened = false;
        string fileName = Path.GetFileName(path).ToLower();
        if (lockedFileName == fileName)
        {
            return false;
        }
        string mutexName = AppInfo.InstanceMutexName + StringTable.Get(1605479291) + fileName;
        Mutex mutex = new Mutex(false, mutexName);
        if (!mutex.WaitOne(0, false))
        {
            opened = true;
            mutex.Close();
        }
        else
        {
            if (fileMutex != null)
            {
                fileMutex.Close();
            }
            fileMutex = mutex;
            lockedFileName = fileName;
        }
        return opened;
    }

    public static bool ActivateExisting(string path)
    {
        return GetRegisterClient().Activate(path);
    }

    /// <summary>
    /// Registers the new path before unregistering the old one. On the first call the old path is
    /// empty, so UnregisterFile only makes the client call for it.
    /// </summary>
    public static void RegisterFile(string path)
    {
        System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
        if (process == null)
        {
            return;
        }
        GetRegisterClient().Register(path, process.Id);
        if (registeredPath != path)
        {
            UnregisterFile(registeredPath, false);
        }
        registeredPath = path;
    }

    public static void UnregisterFile(string path, bool notify)
    {
        if (fileMutex != null && !string.IsNullOrWhiteSpace(path) && lockedFileName == Path.GetFileName(path).ToLower())
        {
            fileMutex.Close();
            fileMutex = null;
            lockedFileName = string.Empty;
        }
        System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
        if (process == null)
        {
            return;
        }
        GetRegisterClient().Unregister(path, process.Id);
        if (!string.IsNullOrWhiteSpace(path) && registeredPath == path)
        {
            registeredPath = string.Empty;
        }
    }

    /// <summary>
    /// A successful WaitOne(0) on the application mutex means no process holds it, so the program
    /// beside the entry assembly is started. Start errors are ignored, and each call returns a new
    /// client.
    /// </summary>
    private static ViewerRegisterRemotingClient GetRegisterClient()
    {
        Mutex serverMutex = new Mutex(false, AppInfo.InstanceMutexName);
        if (serverMutex.WaitOne(0, false))
        {
            try
            {
                new System.Diagnostics.Process()
                {
                    StartInfo = { FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), StringTable.Get(1605478958)) }
                }.Start();
            }
            catch (Exception)
            {
            }
        }
        try
        {
            serverMutex.Close();
        }
        catch (Exception)
        {
        }
        return new ViewerRegisterRemotingClient();
    }
}
