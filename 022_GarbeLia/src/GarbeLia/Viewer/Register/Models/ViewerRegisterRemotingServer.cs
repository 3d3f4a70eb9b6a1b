/*
 * Registry, published as a remoting singleton, that maps a file path to the process id of the
 * viewer showing it. Register records or overwrites an entry. Unregister removes it only for the
 * matching id and raises AllViewerUnregistered when the map is empty. Activate brings the
 * registered process's main window to the front, or drops the entry if that process is gone.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace GarbeLia.Viewer.Register.Models
{
	public sealed class ViewerRegisterRemotingServer : MarshalByRefObject
	{
		#region Constants

		const int SW_RESTORE = 9;

		#endregion

		#region Fields

		/// <summary>
		/// Concurrent because remoting calls can arrive on several threads at once.
		/// </summary>
		readonly ConcurrentDictionary<string, int> _processes = new ConcurrentDictionary<string, int>();

		#endregion

		#region Events

		public static event EventHandler AllViewerUnregistered;

		#endregion

		#region Construct

		public ViewerRegisterRemotingServer()
		{
		}

		#endregion

		#region Public Methods

		public bool Activate(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath))
				return false;

			int processId;
			if (!_processes.TryGetValue(filePath, out processId))
				return false;

			if (!ActivateWindow(processId))
			{
				// ActivateWindow fails only when the id no longer resolves to a process, so the
				// stale entry is removed.
				_processes.TryRemove(filePath, out processId);
				return false;
			}

			return true;
		}

		public void Register(string filePath, int processId)
		{
			if (string.IsNullOrWhiteSpace(filePath))
				return;

			// For an existing path the new id replaces the old one, so the last registration wins.
			_processes.AddOrUpdate(filePath, processId, (x, i) => processId);
		}

		public void Unregister(string filePath, int processId)
		{
			if (string.IsNullOrWhiteSpace(filePath))
				return;

			var currentProcessId = 0;
			// A mismatched id puts the removed entry back, so a process can't unregister another
			// process's path.
			if (_processes.TryRemove(filePath, out currentProcessId))
				if (currentProcessId != processId)
					_processes.TryAdd(filePath, currentProcessId);

			// Checked on every call, even one that removed nothing, so the event can fire
			// repeatedly.
			if (_processes.IsEmpty)
				if (AllViewerUnregistered != null)
					AllViewerUnregistered(this, EventArgs.Empty);
		}

		#endregion

		#region Private Methods

		bool ActivateWindow(int processId)
		{
			Process process = null;
			try
			{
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
				UInt32 hostProcessId;
				// hostProcessId is only an out sink; the two thread ids are what matter.
				var hostThread = GetWindowThreadProcessId(process.MainWindowHandle, out hostProcessId);
				var currentThread = GetWindowThreadProcessId(GetForegroundWindow(), out hostProcessId);

				if (IsIconic(process.MainWindowHandle))
					ShowWindowAsync(process.MainWindowHandle, SW_RESTORE);

				if (hostThread != currentThread)
				{
					// Joining input with the foreground window's thread lets the focus calls take
					// effect; finally always detaches.
					AttachThreadInput(hostThread, currentThread, true);

					try
					{
						SetForegroundWindow(process.MainWindowHandle);
						BringWindowToTop(process.MainWindowHandle);
					}
					finally
					{
						AttachThreadInput(hostThread, currentThread, false);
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

			// True whenever the process was found, even if the window calls failed or threw.
			return true;
		}

		[DllImport("user32.dll", SetLastError = true)]
		static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, out UInt32 lpdwProcessId);

		[DllImport("user32.dll")]
		static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		static extern bool BringWindowToTop(IntPtr hWnd);

		[DllImport("user32.dll")]
		static extern bool AttachThreadInput(UInt32 idAttach, UInt32 idAttachTo, bool fAttach);

		#endregion

		#region Overrides

		public override object InitializeLifetimeService()
		{
			// A zero initial lease never expires, so the singleton keeps its registry between
			// calls.
			var lifetime = base.InitializeLifetimeService() as ILease;
			if (lifetime.CurrentState == LeaseState.Initial)
				lifetime.InitialLeaseTime = TimeSpan.Zero;
			return lifetime;
		}

		#endregion
	}
}
