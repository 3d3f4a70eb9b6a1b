using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

/// <summary>
/// This machine as the store sees it: the id is the SHA-1 of the user's account domain SID, as the
/// sync host computes it, or null where there is none; the name is the computer's name.
/// </summary>
internal sealed class DeviceInfoProvider
{
    public string Id { get; private set; }

    public string Name { get; private set; }

    public static DeviceInfoProvider GetDeviceInfo()
    {
        string id = null;
        try
        {
            var user = new NTAccount(Environment.UserName).Translate(typeof(SecurityIdentifier)) as SecurityIdentifier;
            id = Convert.ToBase64String(new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(user.AccountDomainSid.Value)));
        }
        catch (Exception)
        {
        }
        return new DeviceInfoProvider { Id = id, Name = Environment.MachineName };
    }
}
