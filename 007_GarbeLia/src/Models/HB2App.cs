using System;
using System.IO;
using GarbeLia.Common.PC;

namespace GarbeLia.Models
{
    /// <summary>
    /// The extra step of the DesignedSingle mode: that app also keeps its data under the local
    /// (non-roaming) application data folder, which is removed here.
    /// </summary>
    internal sealed class HB2App
    {
        public void Perform()
        {
            String localPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                AppInfo.GetPCAppVersionDefaultPath());
            if (Directory.Exists(localPath))
                Directory.Delete(localPath, true);
        }
    }
}
