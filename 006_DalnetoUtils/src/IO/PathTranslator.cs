/*
 * Re-roots paths onto the drive letter a volume has now, using the volume serial number from WMI
 * Win32_LogicalDisk as the lasting id. The single instance is built on first use of Translator. It
 * reads all logical drives once and stores serial-to-root pairs for fixed and removable disks, so
 * drives attached later are not mapped. FilePath calls GetDeviceId to get a path's serial and
 * Translate to swap in the current root.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Management;
using Dalneto.Utils.Diagnostics;

namespace Dalneto.Utils.IO
{
    /// <summary>
    /// ファイルパスにドライブレターを使用しない運用を実現するクラスです。
    /// </summary>
    class PathTranslator
    {
        private static PathTranslator _pathTranslator;

        private ConcurrentDictionary<string, string> _deviceMap = new ConcurrentDictionary<string, string>();

        private PathTranslator()
        {
            //デバイスIDとドライブレターのマッピング情報を読み込む
            LoadDeviceMap();
        }

        public static PathTranslator Translator
        {
            get
            {
                // The instance is created lazily without a lock, and the map is filled only in the
                // constructor.
                return _pathTranslator ?? (_pathTranslator = new PathTranslator());
            }
        }

        /// <summary>
        /// パスのドライブレターをデバイスIDに対応する現在のドライブレターに置換する
        /// </summary>
        public string Translate(string path, string deviceId)
        {
            // A blank id, an id missing from the map, or a path without a root all return the path
            // unchanged.
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                return path;
            }

            string driveLetter;
            if (_deviceMap.TryGetValue(deviceId, out driveLetter))
            {
                //絶対パスでなかったらそのまま返す
                string pathroot = Path.GetPathRoot(path);
                if (!string.IsNullOrWhiteSpace(pathroot))
                {
                    pathroot = pathroot.TrimEnd('\\') + '\\';
                    driveLetter = driveLetter.TrimEnd('\\') + '\\';

                    // Both roots are made to end in one backslash before the swap. For example,
                    // E:\music\a.mp3 with a mapped root of F:\ becomes F:\music\a.mp3.
                    return path.Replace(pathroot, driveLetter);
                }
            }
            return path;
        }

        /// <summary>
        /// 絶対パスまたはパスの一部からデバイスIDを取得する
        /// 取得できない場合は何も返さない
        /// 絶対パスの場合はドライブレターからデバイスIDを取得する
        /// </summary>
        public string GetDeviceId(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            try
            {
                // A relative path fails to parse as a Uri, and non-file URIs such as http ones are
                // rejected, so only absolute file paths get an id.
                Uri uri = new Uri(path);
                if (!uri.IsFile)
                {
                    return null;
                }
            }
            catch (UriFormatException)
            {
                return null;
            }

            string driveLetter = Path.GetPathRoot(path);
            if (string.IsNullOrWhiteSpace(driveLetter))
            {
                return null;
            }

            return GetVolumeSerialNumber(driveLetter);
        }

        private string GetVolumeSerialNumber(string driveLetter)
        {
            // A root such as C:\ becomes C:, the form the Win32_LogicalDisk key uses.
            driveLetter = driveLetter.TrimEnd('\\');

            try
            {
                using (ManagementObject managementObject = new ManagementObject("Win32_LogicalDisk=\"" + driveLetter + "\""))
                {
                    // Only fixed and removable disks give a serial. Any other drive type, or any
                    // WMI exception, gives null.
                    if ((uint)managementObject.Properties["DriveType"].Value == (int)DriveType.Removable
                        || (uint)managementObject.Properties["DriveType"].Value == (int)DriveType.Fixed)
                    {
                        return (string)managementObject.Properties["VolumeSerialNumber"].Value;
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private void LoadDeviceMap()
        {
            string[] driveLetters = Directory.GetLogicalDrives();

            foreach (var driveLetter in driveLetters)
            {
                string deviceId = GetVolumeSerialNumber(driveLetter);
                if(string.IsNullOrWhiteSpace(deviceId))
                {
                    continue;
                }

                // If two drives report the same serial, the later one in GetLogicalDrives order
                // wins.
                _deviceMap.AddOrUpdate(deviceId, driveLetter, (key, oldValue) => { return driveLetter; });
            }
        }
    }
}
