using System;
using System.Threading;
using System.Windows;
using System.Globalization;

using GarbeLia.Core.Viewer;
using GarbeLia.Two.Business;
using GarbeLia.Two.ViewModel;

namespace GarbeLia.Viewer
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public sealed partial class App : ViewerApp
	{

		#region 初期処理

		/// <summary>
		/// App() module constructor.
		///	</summary>
		public App() : base()
		{
			StartupUri = new Uri(StringTable.Get(1605479028), UriKind.Relative);
		}

		/// <summary>
		/// OnStartup() module implementation of interface defined.
		///	</summary>
		///	<param name="e">e class instance</param>
		protected override void OnStartup(StartupEventArgs e)
		{
			if (AppInfo.IsExternal())
			{
				// The same table entry sets both cultures, so formatting and UI resources use one
				// language.
				CultureInfo Culture = new CultureInfo(StringTable.Get(1605478976)),
								UiCulture = new CultureInfo(StringTable.Get(1605478976));

				System.Threading.Thread.CurrentThread.CurrentCulture = Culture;
				System.Threading.Thread.CurrentThread.CurrentUICulture = UiCulture;
			}

			// The base class runs first; the culture set above is in place before it.
			base.OnStartup(e);

			// Starts the server process before the client is resolved below, so the client finds
			// the server running.
			IpcRepositoryClient.StartServerProcess();

			//Run before any other Viewmodel, hence essentially a singleton
			ViewModelLocator.GetIpcRepository();       // init
		} // end of OnStartup()

		/// <summary>
		/// OnExit() module implementation of interface defined.
		///	</summary>
		///	<param name="e">e class instance</param>
		protected override void OnExit(ExitEventArgs e)
		{
			// The base exit runs before the IPC call. The null check skips the call if no client
			// resolves.
			base.OnExit(e);

			//************************IPC STUFF
			ViewModelLocator.GetIpcRepository()?.Connect();
		} // end of OnExit()
		#endregion
	} // end of App
}
