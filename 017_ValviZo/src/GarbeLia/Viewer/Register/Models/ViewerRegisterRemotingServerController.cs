using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security;

namespace GarbeLia.Viewer.Register.Models
{
    class ViewerRegisterRemotingServerController
    {
        private const String URI = "ViewerRegisterRemotingServer";

        public static String Port { get { return AppConstants.GetRemotingChannel(); } }
        public static String Uri { get { return URI; } }

        /// <summary>
        /// サーバー開始
        /// </summary>
        public static void StartServer()
        {
            try
            {
                // Security and remoting errors are swallowed. If setup fails, StartServer returns
                // with no server published, and client calls then come back false.
                ChannelServices.RegisterChannel(new IpcServerChannel(Port), true);
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ViewerRegisterRemotingServer), Uri, WellKnownObjectMode.Singleton);
            }
            catch (SecurityException)
            {
            }
            catch (RemotingException)
            {
            }
        }
    }
}
