using System;
using System.Threading;
using System.Windows.Threading;
using GarbeLia.Viewer.Register.Models;

sealed partial class ApplicationHost
{
	#region Public Methods

	/// <summary>
	/// Takes the register mutex and starts the registry server; a second copy, which cannot take
	/// the mutex, shuts down at once. The app ends when the last viewer unregisters.
	/// </summary>
	public void OnStartup()
	{
		_dispatcher = _app.Dispatcher;

		bool createdNew;
		_mutex = new Mutex(true, AppConfig.GetMutexName(), out createdNew);
		if (!createdNew)
		{
			_mutex.Close();
			_mutex = null;
			_app.Shutdown();
			return;
		}

		ViewerRegisterRemotingServer.AllViewerUnregistered += OnAllViewerUnregistered;
		ViewerRegisterRemotingServerController.StartServer();
	}

	public void OnExit()
	{
		ViewerRegisterRemotingServer.AllViewerUnregistered -= OnAllViewerUnregistered;

		if (_mutex == null)
			return;

		_mutex.ReleaseMutex();
		_mutex.Close();
		_mutex = null;
	}

	#endregion

	#region Handlers

	/// <summary>
	/// Raised on a remoting thread; the shutdown runs on the app's dispatcher.
	/// </summary>
	void OnAllViewerUnregistered(object sender, EventArgs e)
	{
		_dispatcher.BeginInvoke(new Action(() => _app.Shutdown()));
	}

	#endregion
}
