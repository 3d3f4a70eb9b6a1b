/*
 * Builds the per-user IPC channel name and the path and object URI constants that a remoting host
 * and its clients must share. The channel name joins an MD5 of a fixed publisher and app string, a
 * fixed base GUID, an underscore and an MD5 of the current Windows user name. Both hashes use the
 * same lowercase hex format.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace GarbeLia.Two.SyncObject
{
    public class RemotingConstant
    {

        /// <summary>
        /// 発行者
        /// </summary>
        private const string PUBLISHER = "ELNEDOR";

        /// <summary>
        /// アプリ名
        /// </summary>
        private const string ASSEMBLY_NAME = "mangazenkan2";

        /// <summary>
        /// signatilのfiltarの設定と合わせること
        /// </summary>
        private const string IPC_SERVER_CHANNEL_BASE = "{66FDD33B-BDD3-433E-8004-E857C236E166}";

        public static string IPC_SERVER_CHANNEL
        {
            get
            {
                // This is recomputed on each read. Two accounts on one machine get different
                // channel names because the suffix differs.
                return GetAppliNameMD5() + RemotingConstant.IPC_SERVER_CHANNEL_BASE + "_" + GetWindowsAccountMD5();
            }
        }
        

        public const string PATH_STATUS = "Status";
        public const string PATH_SYNC = "Sync";

        public const string PATH_LIBRARY_UPDATE = "LibraryUpdate";

        /// <summary>
        /// URI under which the host publishes its IpcRemoteSyncObject on IPC_SERVER_CHANNEL.
        /// </summary>
        public const string IPC_SERVER_OBJECT_UUID = "{CD8145AF-C30F-4744-8952-EF89A13C7520}";

        /// <summary>
        /// publisher + appli nameのMD5を返す
        /// </summary>
        public static string GetAppliNameMD5()
        {
            // The input is constant, so this prefix is identical on every machine and call.
            byte[] buff = System.Text.Encoding.UTF8.GetBytes(PUBLISHER + "_" + ASSEMBLY_NAME);

            MD5CryptoServiceProvider md5 =
                new MD5CryptoServiceProvider();
            byte[] buffDest = md5.ComputeHash(buff);
            md5.Clear();

            // BitConverter yields text like "AB-01". Lowering it and removing the dashes gives
            // "ab01", so 16 bytes become 32 characters.
            return BitConverter.ToString(buffDest).ToLower().Replace("-", "");
        }

        public static string GetWindowsAccountMD5()
        {
            // A process running under another account hashes a different name and so cannot find
            // this channel.
            byte[] buff = System.Text.Encoding.UTF8.GetBytes(
                System.Environment.UserName);

            MD5CryptoServiceProvider md5 =
                new MD5CryptoServiceProvider();
            byte[] buffDest = md5.ComputeHash(buff);
            md5.Clear();

            return BitConverter.ToString(buffDest).ToLower().Replace("-", "");
        }

    }
}
