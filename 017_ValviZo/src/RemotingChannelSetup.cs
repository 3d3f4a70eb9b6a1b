/*
 * Supplies the IPC channel and endpoint names and registers the server side: an IPC server channel
 * with security enabled, and ViewerBookguideRemotingServer as a singleton well-known service.
 * Client and server channel names both come from AppConstants.GetChannelName.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;

using GarbeLia.Two.Business;

/// <summary>
/// プロセス間通信チャネルの設定.
/// </summary>
internal sealed class RemotingChannelSetup
{
	public static string GetClientChannelName()
	{
		return AppConstants.GetChannelName();
	}

	public static string GetServerChannelName()
	{
		return AppConstants.GetChannelName();
	}

	public static string GetServiceEndpointName()
	{
		return ResourceStrings.GetString(1043352415);
	}

	/// <summary>
	/// サーバーチャネルを登録する.
	/// </summary>
	public static void RegisterServerChannel()
	{
		// Security and remoting failures are swallowed, and the method returns without reporting
		// them.
		try
		{
			ChannelServices.RegisterChannel(new IpcServerChannel(GetClientChannelName(), GetServerChannelName()), true);
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(ViewerBookguideRemotingServer), GetServiceEndpointName(), WellKnownObjectMode.Singleton);
		}
		catch (SecurityException)
		{
		}
		catch (RemotingException)
		{
		}
	}
}
