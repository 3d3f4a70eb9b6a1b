/*
 * Keeps one static IPC client channel and uses it to get proxies to objects a server publishes
 * over IPC remoting. GetRemoteObject registers the channel on first use and builds the address
 * from fixed parts plus the book name. ShutdownChannel unregisters it.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

public sealed class IpcRemotingClient
{
	public static void EnsureChannelRegistered()
	{
		IClientChannelSinkProvider sinkProvider = null;
		if (IpcRemotingClient.channel == null)
		{
			IpcRemotingClient.channel = new IpcClientChannel(StringTable.pl(1605477562), sinkProvider);
			// Passing true asks for a secured channel; the null check above keeps it from being
			// registered twice.
			ChannelServices.RegisterChannel(IpcRemotingClient.channel, true);
		}
	}

	public static object GetRemoteObject(string book, Type type)
	{
		try
		{
			if (IpcRemotingClient.channel == null)
			{
				IpcRemotingClient.EnsureChannelRegistered();
			}
			return Activator.GetObject(type, StringTable.pl(1605477202) + GarbeLia.Two.SyncObject.RemotingConstant.IPC_SERVER_CHANNEL + StringTable.pl(1605473286) + book);
		}
		catch (RemotingException)
		{
			// Clearing the field makes the next call create a channel again; this call then
			// returns null.
			IpcRemotingClient.channel = null;
		}
		return null;
	}

	public static void ShutdownChannel()
	{
		if (IpcRemotingClient.channel != null)
		{
			ChannelServices.UnregisterChannel(IpcRemotingClient.channel);
			IpcRemotingClient.channel = null;
		}
	}

	public IpcRemotingClient()
	{
	}

	private static IpcClientChannel channel;
}
