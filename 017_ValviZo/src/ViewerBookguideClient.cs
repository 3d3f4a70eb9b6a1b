/*
 * Client side of the IPC remoting link that RemotingChannelSetup registers. It obtains a
 * ViewerBookguideRemotingServer proxy and forwards registration, ID lookups, downloads, progress
 * queries, reading rate and open notices to it. The proxy is created lazily and cached in a static
 * field shared by all instances. Each public call first checks for a proxy and catches
 * RemotingException, reporting failure as false, -1 or an Error state, or silently for the open
 * notice.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;

using GarbeLia.Two.Business;

using Dalneto.Utils.Diagnostics;
using Dalneto.Utils.Net;

/// <summary>
/// ブックガイドプロセスとのプロセス間通信クライアント.
/// </summary>
internal sealed class ViewerBookguideClient
{
	private static ViewerBookguideRemotingServer _server;

	/// <summary>
	/// リモートオブジェクトを取得する.
	/// </summary>
	private static ViewerBookguideRemotingServer GetRemotingServer()
	{
		// Only a null cache triggers creation, and any swallowed failure leaves it null, so the
		// next call tries again.
		if (_server == null)
		{
			try
			{
				IClientChannelSinkProvider sinkProvider = null;
				ChannelServices.RegisterChannel(new IpcClientChannel(RemotingChannelSetup.GetClientChannelName(), sinkProvider), true);
				// The URL joins two resource strings with the server channel and endpoint names.
				// Activator.GetObject only builds a proxy, so an absent server is not detected
				// here but at the actual call.
				_server = Activator.GetObject(typeof(ViewerBookguideRemotingServer),
					ResourceStrings.GetString(1043349661) + RemotingChannelSetup.GetServerChannelName()
					+ ResourceStrings.GetString(1043346957) + RemotingChannelSetup.GetServiceEndpointName()) as ViewerBookguideRemotingServer;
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

	/// <summary>
	/// クラウド書籍を登録する.
	/// </summary>
	public bool RegisterCloudBook(string productId)
	{
		Trace.Debug(0, ResourceStrings.GetString(1043351700));
		if (GetRemotingServer() != null)
		{
			try
			{
				GetRemotingServer().RegistCloudBook(productId);
				return true;
			}
			catch (RemotingException)
			{
			}
		}
		return false;
	}

	/// <summary>
	/// 登録したクラウド書籍の書籍IDを取得する.
	/// </summary>
	public int GetRegisteredBookId(string productId)
	{
		Trace.Debug(0, ResourceStrings.GetString(1043351882));
		if (GetRemotingServer() != null)
		{
			try
			{
				return GetRemotingServer().GetBookIdOfRegistCloudBook(productId);
			}
			catch (RemotingException)
			{
			}
		}
		return -1;
	}

	/// <summary>
	/// 書籍のダウンロードを依頼する.
	/// </summary>
	public bool RequestDownload(int bookId)
	{
		Trace.Debug(0, ResourceStrings.GetString(1043351700));
		if (GetRemotingServer() != null)
		{
			try
			{
				GetRemotingServer().DownloadEbook(bookId);
				return true;
			}
			catch (RemotingException)
			{
			}
		}
		return false;
	}

	/// <summary>
	/// ダウンロードの進捗を取得する.
	/// </summary>
	public int QueryDownloadProgress(int bookId, out DownloadTask.DownloadState state, out string message)
	{
		if (GetRemotingServer() != null)
		{
			try
			{
				int total;
				// The server's total out value is discarded; only its return value, state and
				// message are passed back.
				return GetRemotingServer().GetDownloadProgress(bookId, out total, out state, out message);
			}
			catch (RemotingException)
			{
			}
		}
		// Without a proxy, or after a remoting failure, the outputs are Error and an empty
		// message, with -1 returned.
		state = DownloadTask.DownloadState.Error;
		message = string.Empty;
		return -1;
	}

	/// <summary>
	/// 閲覧中書籍の読了率を設定する.
	/// </summary>
	public bool SetCurrentBookRate(int bookId, int rate)
	{
		Trace.Debug(0, ResourceStrings.GetString(1043351819));
		if (GetRemotingServer() != null)
		{
			try
			{
				GetRemotingServer().SetRateCurrentBook(bookId, rate);
				return true;
			}
			catch (RemotingException)
			{
			}
		}
		return false;
	}

	/// <summary>
	/// 書籍を開いたことを通知する.
	/// </summary>
	public void NotifyBookOpened(int bookId)
	{
		Trace.Debug(0, ResourceStrings.GetString(1043352062));
		if (GetRemotingServer() != null)
		{
			try
			{
				GetRemotingServer().NotifyBookOpenByBookguide(bookId);
			}
			catch (RemotingException)
			{
			}
		}
	}
}
