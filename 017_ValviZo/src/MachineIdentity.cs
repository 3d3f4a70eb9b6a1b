/*
 * Supplies a per-machine identity. The id is derived from the current account's SID, or is a GUID
 * kept in a file when that fails. The name combines the machine name with the first processor's
 * WMI properties. GetInstance creates one shared instance on first call, and its constructor
 * computes both values; the two-argument constructor stores the given values without any lookup.
 */
using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Security.Principal;
using GarbeLia.Core.App.Store;

public sealed class MachineIdentity : IMachine {
    #region [define member fields]
    /// <summary>
    /// Set lazily by GetInstance and reused afterwards; the public constructors still create
    /// separate instances.
    /// </summary>
    private static MachineIdentity _instance;
    private string _id;
    private string _name;
    private string _downloadPath;
    #endregion
    #region [define members]
    /// <summary>
    /// マシンID取得
    /// </summary>
    public string Id { get { return _id; } }
    /// <summary>
    /// マシン名取得
    /// </summary>
    public string Name { get { return _name; } }
    #endregion
    #region [define constructor]
    /// <summary>
    /// default constructor
    /// </summary>
    public MachineIdentity() {
        this.SetId(GetId());
        SetName(GetName());
    }
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="name">マシン名</param>
    public MachineIdentity(string id, string name) {
        this.SetId(id);
        SetName(name);
    }
    #endregion
    #region [define instance]
    /// <summary>
    /// インスタンスを取得します。
    /// </summary>
    public static MachineIdentity GetInstance() {
        return _instance ?? (_instance = new MachineIdentity());
    }
    #endregion

    #region [define internal set]
    /// <summary>
    /// IDをセットします。
    /// </summary>
    /// <param name="id">ID。</param>
    private void SetId(string id) {
        _id = id;
    }
    /// <summary>
    /// マシン名をセットします。
    /// </summary>
    /// <param name="name">マシン名。</param>
    private void SetName(string name) {
        _name = name;
    }
    #endregion

    private string GetDownloadPath() {
        // Computed once per instance. The directory under the application data folder is created
        // if missing, so callers can write into it directly.
        if (_downloadPath == null) {
            _downloadPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _downloadPath
                = System.IO.Path.Combine(
                    _downloadPath,
                    AppConstants.GetLocalStorageFolderName());
            if (System.IO.Directory.Exists(_downloadPath) == false) {
                System.IO.Directory.CreateDirectory(_downloadPath);
            }
        }
        return _downloadPath;
    }
    #region [set methods]
    /// <summary>
    /// Idを取得します。
    /// </summary>
    /// <returns>Id</returns>
    private string GetId() {
        string bin = null;
        try {
            // USERNAMEを元にセキュリティIdentifierを取得します。
            var sid = (SecurityIdentifier)new NTAccount(Environment.UserName).Translate(typeof(SecurityIdentifier));
            // SHA1にかけて、値が重複しない一意なIDとして使用します。(ドメインが違っても、SIDは重複する場合があるため)
            var crypt = new SHA1Managed();
            // Only the account-domain part of the SID is hashed, so accounts sharing that domain
            // SID get the same id; SHA-1's 20 bytes become a 28-character Base64 string. A SID
            // without a domain part, or a failed lookup, lands in the empty catch and then in the
            // fallback below.
            bin = Convert.ToBase64String(crypt.ComputeHash(System.Text.Encoding.UTF8.GetBytes(sid.AccountDomainSid.Value)));
        }
        catch (Exception) {
        }
        // Fallback: reuse the value stored in the data-folder file if it exists and is non-blank.
        if (String.IsNullOrWhiteSpace(bin)) {
            string guid = System.IO.Path.Combine(GetDownloadPath(), ResourceStrings.LoadString(1043347032));
            if (File.Exists(guid)) {
                try {
                    bin = File.ReadAllText(guid);
                }
                catch(Exception) {
                }
            }
            if (String.IsNullOrWhiteSpace(bin)) {
                // A new GUID string is 36 characters. If writing it fails, the error is ignored
                // and the next instance generates a different one.
                bin = Guid.NewGuid().ToString();
                try {
                    File.WriteAllText(guid, bin);
                }
                catch (Exception) {
                }
            }
        }
        return bin;
    }
    /// <summary>
    /// マシン名を取得します。
    /// </summary>
    /// <returns>マシン名。</returns>
    private string GetName() {
        // Starts from Environment.MachineName and appends the core count and family of the first
        // processor only, for example "PC01/4/198".
        string name = null;
        try {
            name = Environment.MachineName;
            using (var items = new ManagementObjectSearcher("SELECT * FROM Win32_Processor")) {
                using (ManagementObjectCollection collection = items.Get()) {
                    foreach (ManagementObject item in collection) {
                        try {
                            // A null property value appends just the slash.
                            name += "/"+item["NumberOfCores"];
                        }
                        catch (Exception) {
                        }
                        try {
                            name += "/"+item["Family"];
                            // Stops after the first processor whether or not Family could be read.
                            break;
                        }
                        catch (Exception) {
                            break;
                        }

                    }
                    // Returns from inside the using blocks even when no processor was listed; the
                    // name is then just the machine name.
                    return name;
                }
            }
        }
        catch (Exception) {
        }
        // Reached only if the WMI query threw. The name then still holds whatever was built before
        // the failure, and the resource fallback is used only when that is blank.
        if (string.IsNullOrWhiteSpace(name)) {
            name = ResourceStrings.LoadString(1043347190);
        }
        return name;
    }
    #endregion
}
