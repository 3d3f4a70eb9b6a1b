/*
 * WPF application class that hands its lifetime to an ApplicationHost. The host is built with this
 * App, then told to start after base startup and told to exit after base exit.
 */
using System.Windows;
using GarbeLia.Properties;
using GarbeLia.Viewer.Register.Models;

namespace GarbeLia.Viewer.Register
{
	/// <summary>
	///     Interaction logic for App.xaml
	/// </summary>
	public sealed partial class App : Application
	{
		#region Fields

		readonly ApplicationHost _appController;

		#endregion

		#region Construct

		public App()
		{
			_appController = new ApplicationHost(this);
		}

		#endregion

		#region Handlers

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// Runs after base.OnStartup, so any Startup event handlers have already run.
			_appController.OnStartup();
		}

		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);

			_appController.OnExit();
		}

		#endregion
	}
}
