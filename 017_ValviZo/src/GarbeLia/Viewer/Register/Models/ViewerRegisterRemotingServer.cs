/*
 * Keeps a map from a file path to the id of the viewer process that has it open. The map is filled
 * by remote Register and Unregister calls. Another process can call Activate to restore and bring
 * that viewer's window to the front. A ConcurrentDictionary holds the map because remoting calls
 * can arrive on several threads at once. Activate drops an entry when the stored process id can no
 * longer be found. Unregister raises AllViewerUnregistered whenever the map is empty after the
 * call. The lifetime lease is made infinite so that the singleton, and its map, stay alive.
 */
using System;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;

namespace GarbeLia.Viewer.Register.Models
{
    /// <summary>
    /// Published in singleton mode by ViewerRegisterRemotingServerController, so every client talks
    /// to one instance and one shared map.
    /// </summary>
    internal class ViewerRegisterRemotingServer : MarshalByRefObject
    {
        //プロセスリスト
        private ConcurrentDictionary<String, Int32> _processes = new ConcurrentDictionary<string, int>();

        public ViewerRegisterRemotingServer()
        {
        }

        /// <summary>
        /// Static, and raised every time a non-blank Unregister call leaves the map empty. That
        /// includes calls for a path that was never registered, so handlers can see it more than
        /// once.
        /// </summary>
        public static event EventHandler AllViewerUnregistered;

        public Boolean Activate(String filePath)
        {
            // Blank paths are never stored by Register, so they can never be activated.
            if (String.IsNullOrWhiteSpace(filePath))
            {
                return false;
            }

            Int32 processId;
            if (!_processes.TryGetValue(filePath, out processId))
            {
                return false;
            }

            // ActivateWindow returns false only when the process could not be looked up. The stale
            // entry is then removed, so later calls for the same path also return false.
            if (!ActivateWindow(processId))
            {
                _processes.TryRemove(filePath, out processId);
                return false;
            }

            return true;
        }

        /// <summary>
        /// リモートプロセスでの実行メソッド
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="processId"></param>
        public void Register(String filePath, Int32 processId)
        {
            if (String.IsNullOrWhiteSpace(filePath))
            {

                return;
            }

            // The last registration wins. Register("a", 100) followed by Register("a", 200) leaves
            // "a" mapped to 200.
            _processes.AddOrUpdate(filePath, processId, (key, value) => processId);
        }

        /// <summary>
        /// リモートプロセスでの実行メソッド
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="processId"></param>
        public void Unregister(String filePath, Int32 processId)
        {
            if (String.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            Int32 value;
            // Only the process stored for the path actually unregisters it. With "a" mapped to
            // 200, Unregister("a", 100) removes the 200, sees the mismatch and adds it back.
            if (_processes.TryRemove(filePath, out value)
                && value != processId)
            {
                _processes.TryAdd(filePath, value);
            }

            if (_processes.IsEmpty && AllViewerUnregistered != null)
            {
                AllViewerUnregistered(this, EventArgs.Empty);
            }
        }

        private Boolean ActivateWindow(Int32 processId)
        {
            // GetProcessById throws when no process with that id is running; the catches turn that
            // into a null p and a false result.
            Process p = null;
            try
            {
                p = Process.GetProcessById(processId);
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (NotSupportedException)
            {
            }

            if (p == null)
            {
                return false;
            }

            try
            {
                uint proc0 = 0;
                // Gets the thread ids of the target's main window and of the current foreground
                // window; the process-id output is discarded.
                uint id0 = GetWindowThreadProcessId(p.MainWindowHandle, out proc0);
                uint id1 = GetWindowThreadProcessId(GetForegroundWindow(), out proc0);
                // A minimized window is restored first. ShowWindowAsync posts the request and does
                // not wait for it.
                if (IsIconic(p.MainWindowHandle))
                {
                    // 最小化しているウィンドウを元に戻す
                    ShowWindowAsync(p.MainWindowHandle, SW_RESTORE);
                }

                // When a different thread owns the foreground window, the two threads' input is
                // attached around the activation calls. The finally detaches them even if a call
                // throws.
                if (id0 != id1)
                {
                    // デスクトップの操作を禁止
                    AttachThreadInput(id0, id1, true);
                    try
                    {
                        // ウィンドウをアクティブにする
                        SetForegroundWindow(p.MainWindowHandle);
                        BringWindowToTop(p.MainWindowHandle);
                    }
                    finally
                    {
                        // デスクトップの操作の禁止を解除
                        AttachThreadInput(id0, id1, false);
                    }
                }
                else
                {
                    // ウィンドウをアクティブにする
                    SetForegroundWindow(p.MainWindowHandle);
                    BringWindowToTop(p.MainWindowHandle);
                }
            }
            catch (InvalidOperationException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (Exception)
            {
            }
            // Reached once the process was found, whatever the window calls did, because every
            // exception from them is swallowed.
            return true;
        }

        #region MACROS AND DLL CALLS
        //should we restore the window if iconic?
        private const int SW_RESTORE = 9;

        // obtains the process Id from a window handle
        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool BringWindowToTop(IntPtr hWnd);

        // Attach/Detach thread input processing 
        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach,     // thread to attach
                                         uint idAttachTo,   // thread to attach to
                                         bool fAttach       // attach or detach
                                         );
        #endregion

        /// <summary>
        /// In .NET remoting, an initial lease time of zero means the lease never expires. Without
        /// it the default lease would run out and the singleton, together with its process map,
        /// would be released.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            var lease = base.InitializeLifetimeService() as ILease;
            // Lease settings can only be changed while the lease is still in its Initial state.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }
    }
}
