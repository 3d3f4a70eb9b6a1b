/*
 * Identifies the machine by an id and a name, both computed when the default constructor runs and
 * then held for the instance's life. The id is a Base64 SHA-1 hash of the current user's
 * account-domain SID. If that fails, a GUID is stored in a file under the roaming app-data folder
 * so that it stays the same across runs. The name joins the machine name with the first BIOS
 * entry's manufacturer and serial number.
 */
using GarbeLia.Core.App.Store;
using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

// ReSharper disable once CheckNamespace
public sealed class MachineInfo : IMachine
{
    private static MachineInfo _me;
    private string _id;
    private string _name;
    private string _appDataPath;

    public MachineInfo()
    {
        SetId(GetId());
        SetName(GetName());
    }

    public MachineInfo(string id, string name)
    {
        SetId(id);
        SetName(name);
    }

    static MachineInfo()
    {
    }

    /// <summary>
    /// インスタンスを取得します。
    /// </summary>
    public static MachineInfo GetInstance()
    {
        // Creates the shared instance on the first call, and the id and name lookups run at that
        // point.
        return _me ?? (_me = new MachineInfo());
    }

    public string Id => _id;

    private void SetId(string id)
    {
        _id = id;
    }

    public string Name => _name;

    private void SetName(string name)
    {
        _name = name;
    }

    /// <summary>
    /// Creates the folder on first use so the id file can be written there; the path is cached
    /// afterwards.
    /// </summary>
    private string GetAppDataPath()
    {
        if (_appDataPath == null)
        {
            _appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _appDataPath = Path.Combine(_appDataPath, AppSettings.GetApplicationName());
            if (!Directory.Exists(_appDataPath))
                Directory.CreateDirectory(_appDataPath);
        }
        return _appDataPath;
    }

    private string GetId()
    {
        string id = null;
        try
        {
            SecurityIdentifier user = new NTAccount(Environment.UserName)
                .Translate(typeof(SecurityIdentifier)) as SecurityIdentifier;
            var sha = new SHA1Managed();
            // Any failure here, including a null SID or a null AccountDomainSid, is caught and
            // leaves id null, which selects the file fallback.
            id = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(user.AccountDomainSid.Value)));
        }
        // ReSharper disable once EmptyGeneralCatchClause
        catch (Exception)
        {
            // アカウントドメインSIDが取れない場合があるので、
            // その場合は生成したGUIDを使用する
        }

        if (string.IsNullOrWhiteSpace(id))
        {
            // The file name is decoded, and GetAppDataPath creates the folder that holds the file
            // if it is missing.
            string idFile = Path.Combine(GetAppDataPath(), StringDecoder.GetString(-905203130));
            if (File.Exists(idFile))
            {
                // ファイルからIDを読み込む
                try
                {
                    id = File.ReadAllText(idFile);
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch (Exception)
                {
                }
            }

            // A missing, unreadable or blank file yields a fresh GUID. If saving fails, that GUID
            // is still returned, but the next run generates a different one.
            if (string.IsNullOrWhiteSpace(id))
            {
                // ランダムにIDを生成
                id = Guid.NewGuid().ToString();

                // ファイルに保存
                try
                {
                    File.WriteAllText(idFile, id);
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch (Exception)
                {
                }
            }
        }

        return id;
    }

    /// <summary>
    /// The name starts as Environment.MachineName, and each of the two BIOS properties is appended
    /// after an underscore, as in "HOST_maker_serial".
    /// </summary>
    private string GetName()
    {
        string name = null;
        try
        {
            name = Environment.MachineName;

            using (ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("SELECT * FROM Win32_BIOS"))
            using (ManagementObjectCollection moc = searcher.Get())
            {
                foreach (ManagementObject mo in moc)
                {
                    try
                    {
                        // Each property read has its own catch, so one missing property does not
                        // drop the other; a null value appends just the underscore.
                        name += $@"_{mo[@"Manufacturer"]}";
                    }
                    // ReSharper disable once EmptyGeneralCatchClause
                    catch (Exception)
                    {
                    }

                    try
                    {
                        name += $@"_{mo[@"SerialNumber"]}";
                    }
                    // ReSharper disable once EmptyGeneralCatchClause
                    catch (Exception)
                    {
                    }

                    // Only the first BIOS entry is used.
                    break;
                }

                // Returns as soon as the query finishes, even with no rows, so the fixed name
                // below is used only when the query fails and no machine name was read first.
                return name;
            }
        }
        catch (Exception)
        {
        }

        if (string.IsNullOrWhiteSpace(name))
        {
            // マシン名が取れないというのはおかしいので、そういう場合はやむなく適当に作る
            name = @"GarbeLia_Mashine_Name.";
        }
        return name;
    }
}
