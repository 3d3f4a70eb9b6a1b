using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;

namespace GarbeLia.Viewer.Register.Models
{
	public sealed class ViewerRegisterRemotingServerController
	{
		#region Constants

		const string URI = "ViewerRegisterRemotingServer";

		#endregion

		#region Construct

		public ViewerRegisterRemotingServerController()
		{
		}

		#endregion

		#region Public Properties

		public static string Port
		{
			// Read from AppConfig on each access, so the server and the client resolve the same
			// value.
			get { return AppConfig.GetPort(); }
		}

		public static string Uri
		{
			get { return URI; }
		}

		#endregion

		#region Public Methods

		public static void StartServer()
		{
			try
			{
				var ipc = new IpcServerChannel(Port);
				ChannelServices.RegisterChannel(ipc, true);
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(ViewerRegisterRemotingServer), Uri, WellKnownObjectMode.Singleton);
			}
			catch (SecurityException)
			{
			}
			catch (RemotingException)
			{
			}
		}

		#endregion
	}
}
