using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace GarbeLia.Viewer.Register.Models
{
    /// <summary>
    /// ビューワ間通信クライアント
    /// </summary>
    internal class ViewerRegisterRemotingClient
    {
        /// <summary>
        /// Shared cache for the proxy. It stays null after a failed setup, so the next read of
        /// Server tries again.
        /// </summary>
        private static ViewerRegisterRemotingServer _server;

        public ViewerRegisterRemotingClient()
        {
        }

        private ViewerRegisterRemotingServer Server
        {
            get
            {
                if (_server == null)
                {
                    try
                    {
                        // The client channel is registered before the proxy is requested.
                        // Security, remoting, member-access and argument errors are all swallowed,
                        // which leaves _server null.
                        ChannelServices.RegisterChannel(new IpcClientChannel(), true);
                        // Activator.GetObject builds a proxy for the URL without contacting the
                        // server. The "as" cast yields null if the object is not of this type, so
                        // connection problems show up later as RemotingException inside the calls.
                        _server = Activator.GetObject(typeof(ViewerRegisterRemotingServer)
                                                      , "ipc://" + ViewerRegisterRemotingServerController.Port + "/" + ViewerRegisterRemotingServerController.Uri) as ViewerRegisterRemotingServer;
                    }
                    catch (System.Security.SecurityException)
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

        public Boolean Activate(String filePath)
        {
            if (Server != null)
            {
                try
                {
                    // Returns the server's own answer. A RemotingException becomes false, but any
                    // other exception type propagates to the caller.
                    return Server.Activate(filePath);
                }
                catch (RemotingException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// リモートメソッドを実行
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        public Boolean Register(String filePath, Int32 processId)
        {
            if (Server != null)
            {
                try
                {
                    // True means only that the call reached the server; the server silently
                    // ignores blank paths.
                    Server.Register(filePath, processId);
                    return true;
                }
                catch (RemotingException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// リモートメソッドを実行
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        public Boolean Unregister(String filePath, Int32 processId)
        {
            if (Server != null)
            {
                try
                {
                    // As with Register, true means the call completed, not that an entry matching
                    // this path and process id existed.
                    Server.Unregister(filePath, processId);
                    return true;
                }
                catch (RemotingException)
                {
                }
            }
            return false;
        }
    }
}
