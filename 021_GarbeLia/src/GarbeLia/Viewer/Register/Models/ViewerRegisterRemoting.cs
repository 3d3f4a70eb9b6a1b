using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;



namespace GarbeLia.Viewer.Register.Models
{
    class ViewerRegisterRemotingClient
    {
        /// <summary>
        /// Static, so every client instance in a process shares one proxy. It stays null until a
        /// lookup succeeds, and each Server access tries again while it is null.
        /// </summary>
        static private ViewerRegisterRemotingServer _server = null;
        public ViewerRegisterRemotingClient()
        {
        }
        private ViewerRegisterRemotingServer Server
        {
            get
            {
                if (_server == null)
                {
                    try
                    {
                        ChannelServices.RegisterChannel(new IpcClientChannel(), true);

                        // GetObject only builds a proxy for the ipc URL and does not contact the
                        // server, so a missing server shows up later, when a method is called on
                        // the proxy.
                        _server = Activator.GetObject(
                            typeof(ViewerRegisterRemotingServer),
                            "ipc://" + ViewerRegisterRemotingServerController.Port +
                            "/" + ViewerRegisterRemotingServerController.Uri) as ViewerRegisterRemotingServer;
                    }
                    catch (System.Security.SecurityException)
                    {
                    }
                    catch (RemotingException)
                    {
                    }
                    catch (MemberAccessException)
                    {
                    }
                    catch (ArgumentException)
                    {
                    }
                }

                return _server;
            }
        }

        /// <summary>
        /// 本アプリケーションを有効化する。
        /// 現在起動している本アプリケーションプロセスが、指定したファイルパスを開いていない場合は、
        /// 有効なプロセスはない状態として扱う。
        /// </summary>
        /// <param name="filePath">起動ファイルパス</param>
        /// <returns>有効化の成否</returns>
        public bool Activate(string filePath)
        {
            // Returns false both when no proxy exists and when the remote call raises
            // RemotingException, so a caller cannot tell an unreachable server from a path that no
            // viewer holds.
            if (Server != null)
            {
                try
                {
                    return Server.Activate(filePath);
                }
                catch (RemotingException)
                {
                }
            }

            return false;
        }
        public bool Register(string filePath, int processId)
        {
            if (Server != null)
            {
                try
                {
                    // Register and Unregister return nothing on the server. True here only means
                    // the call arrived without a RemotingException, not that an entry changed.
                    Server.Register(filePath, processId);
                    return true;
                }
                catch (RemotingException)
                {
                }
            }

            return false;
        }
        public bool Unregister(string filePath, int processId)
        {
            if (Server != null)
            {
                try
                {
                    Server.Unregister(filePath, processId);
                    return true;
                }
                catch (RemotingException)
                {
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Hosted as a singleton, so all clients in all processes share this one instance and its
    /// _processes table. Calls can arrive concurrently from several clients, which the
    /// ConcurrentDictionary tolerates.
    /// </summary>
    class ViewerRegisterRemotingServer : MarshalByRefObject
    {

        private const int SW_RESTORE = 9;

        //ウィンドウのスレッドのプロセスIDを取得
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        //アイコン化されているか確認
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool IsIconic(IntPtr hWnd);
        //アイコン化するか、最大化できるなら最大化して表示
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        //最前面のウィンドウのハンドルを取得
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        //ウィンドウを最前面に押し上げる
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// Lets ActivateWindow join the input of two threads, so SetForegroundWindow can act when
        /// the target window's thread differs from the thread of the current foreground window.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        /// <summary>
        /// Keyed by the exact path string, so paths that differ only in case or spelling are
        /// separate entries. The value is the process id that last registered that path.
        /// </summary>
        ConcurrentDictionary<string, int> _processes = new ConcurrentDictionary<string, int>();

        public ViewerRegisterRemotingServer()
        {
        }

        public static event EventHandler AllViewerUnregistered;

        public bool Activate(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                return false;

            int processId;
            // Example: "a.book" holds 120 and process 120 has exited. GetProcessById fails,
            // ActivateWindow returns false, the entry is removed and Activate returns false, so
            // the path counts as not open.
            if (_processes.TryGetValue(filePath, out processId))
            {
                if (!ActivateWindow(processId))
                {
                    _processes.TryRemove(filePath, out processId);
                    return false;
                }
                return true;
            }

            return false;
        }

        public void Register(string filePath, int processId)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return;
            // Last writer wins: registering "a.book" with 120 and then with 130 leaves 130.
            _processes.AddOrUpdate(filePath, processId, (key, value) => processId);
        }

        public void Unregister(string filePath, int processId)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return;

            int removed;
            // The entry is removed only when it belongs to the calling process. Example: "a.book"
            // holds 130 and Unregister("a.book", 120) runs; 130 is taken out, found not to match,
            // and put back.
            if (_processes.TryRemove(filePath, out removed))
            {
                if (removed != processId)
                {
                    _processes.TryAdd(filePath, removed);
                }
            }

            // Checked after every call, even one that removed nothing, so unregistering an unknown
            // path while the table is empty raises the event again.
            if (_processes.IsEmpty)
            {
                if (AllViewerUnregistered != null) AllViewerUnregistered(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// プロセスに対応するウィンドウをアクティベートして最前面に持ってくる。
        /// 条件が揃わない場合は何もしない。
        /// </summary>
        /// <param name="processId">プロセスID</param>
        /// <returns>成否</returns>
        private bool ActivateWindow(int processId)
        {
            Process process = null;

            try
            {
                // GetProcessById throws ArgumentException when no process has that id. Each
                // failure caught here leaves process null, and the method then returns false.
                process = Process.GetProcessById(processId);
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

            if (process == null)
                return false;

            try
            {
                uint pid = 0;
                // Both values are the thread ids that GetWindowThreadProcessId returns, not
                // process ids. pid receives a process id and is not read afterwards.
                uint procID1 = GetWindowThreadProcessId(process.MainWindowHandle, out pid);
                uint procID2 = GetWindowThreadProcessId(GetForegroundWindow(), out pid);

                // 最小化されていたら標準のサイズに戻す
                if (IsIconic(process.MainWindowHandle))
                {
                    ShowWindowAsync(process.MainWindowHandle, SW_RESTORE);
                }

                // http://stackoverflow.com/questions/14636472/bringwindowtotop-or-setforegroundwindow
                if (procID1 != procID2)
                {
                    // The input is joined only when the two threads differ, and the finally block
                    // detaches it again even if a foreground call throws.
                    AttachThreadInput(procID1, procID2, true);
                    try
                    {
                        SetForegroundWindow(process.MainWindowHandle);
                        BringWindowToTop(process.MainWindowHandle);
                    }
                    finally
                    {
                        AttachThreadInput(procID1, procID2, false);
                    }
                }
                else
                {
                    SetForegroundWindow(process.MainWindowHandle);
                    BringWindowToTop(process.MainWindowHandle);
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

            // Reached whenever the process was found, even if a window call threw and was caught.
            // So true means the process exists, not that its window came to the front.
            return true;
        }

        /// <summary>
        /// 接続が切れた場合にクラインと間のプロキシを再作成させないための処理
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // A zero initial lease time makes the lease infinite, so the singleton and its table
            // live as long as the hosting process. The value can only be set while the lease is in
            // its Initial state.
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                // 削除させない
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }
    }

    class ViewerRegisterRemotingServerController
    {
        const string URI = "ViewerRegisterRemotingServer";

        public ViewerRegisterRemotingServerController()
        {
        }

        /// <summary>
        /// StartServer and the client both build their address from Port and Uri, so the two sides
        /// meet at the port name that AppInfo returns.
        /// </summary>
        public static string Port
        {
          get
          {
              return AppInfo.GetIpcPortName();
          }
        }
        public static string Uri
        {
          get
          {
              return URI;
          }
        }

        /// <summary>
        /// Must run in the hosting process before any client call can succeed. Security and
        /// remoting errors are swallowed, so the caller gets no sign of whether hosting worked.
        /// </summary>
        public static void StartServer()
        {
            try
            {
                //ポート番号を任意に指定して、チャンネルを登録する
                ChannelServices.RegisterChannel(new IpcServerChannel(Port), true);
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(ViewerRegisterRemotingServer), Uri, WellKnownObjectMode.Singleton);
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (RemotingException)
            {
            }
        }
    }
}
