using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Security;

namespace GarbeLia.Viewer.Register.Models
{
	public sealed class ViewerRegisterRemotingClient
	{
		#region Fields

		/// <summary>
		/// Static, so every client instance in the process shares one proxy.
		/// </summary>
		static ViewerRegisterRemotingServer _server;

		#endregion

		#region Properties

		ViewerRegisterRemotingServer Server
		{
			get
			{
				if (_server == null)
				{
					try
					{
						var ipc = new IpcClientChannel();
						ChannelServices.RegisterChannel(ipc, true);
						// GetObject creates a proxy without contacting the server, so a server
						// that isn't running shows up later as a RemotingException in the
						// forwarding methods.
						_server = Activator.GetObject(typeof(ViewerRegisterRemotingServer), "ipc://" + ViewerRegisterRemotingServerController.Port + "/" + ViewerRegisterRemotingServerController.Uri) as ViewerRegisterRemotingServer;
					}
					catch (SecurityException)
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

		#endregion

		#region Public Methods

		public bool Activate(string filePath)
		{
			if (Server != null)
				try
				{
					return Server.Activate(filePath);
				}
				catch (RemotingException)
				{
				}

			return false;
		}

		public bool Register(string filePath, int processId)
		{
			if (Server != null)
				try
				{
					Server.Register(filePath, processId);
					return true;
				}
				catch (RemotingException)
				{
				}
			return false;
		}

		public bool Unregister(string filePath, int processId)
		{
			if (Server != null)
				try
				{
					Server.Unregister(filePath, processId);
					return true;
				}
				catch (RemotingException)
				{
				}
			return false;
		}

		#endregion
	}
}
