/*
 * Host for the WPF App. It keeps the App given at construction, plus Mutex and Dispatcher fields
 * that nothing here assigns.
 */
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using GarbeLia.Viewer.Register;
using GarbeLia.Viewer.Register.Models;

sealed partial class ApplicationHost
{
	#region Fields

	readonly App _app;

	Mutex _mutex;
	Dispatcher _dispatcher;

	#endregion

	#region Construct

	public ApplicationHost(App app)
	{
		_app = app;
	}

	#endregion
}
