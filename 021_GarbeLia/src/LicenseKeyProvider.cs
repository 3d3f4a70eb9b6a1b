/*
 * Supplies the password that opens protected content for one content ID, as a SecureString.
 * Without a user-name hash in AccountSession it asks the license service for an anonymous grant.
 * Otherwise it tries to log in, then gets a device-bound license. That license comes from a
 * per-user cache or from a fresh grant, depending on demo mode and the title's reading limits.
 * Service failures are rethrown as KeyProvideFailedException.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using GarbeLia;
using GarbeLia.Core.App.DataAccess.DB;
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Core.Ebook;
using GarbeLia.Two.Business;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;


internal sealed class LicenseKeyProvider : ISecureCredentialProvider
{
    private string contentID;
    private string productID;
    /// <summary>
    /// Set only in the demo branch of GetOnlineLicenseKey and read by its catch block to choose the
    /// error message.
    /// </summary>
    private bool isReadingLimited;




    public LicenseKeyProvider(string ContentId, string ProductId)
    {
        this.contentID = ContentId;
        this.productID = ProductId;
    }



    public SecureString GetSecurePassword()
    {
        if (!AccountSession.Instance.HasUserNameHash())
        {
            return GrantLicenseKey();
        }
        return GetOnlineLicenseKey();
    }

    private static ILCRepository GetRepository()
    {
        return ViewModelLocator.GetLCRepository();
    }

    public SecureString GetOnlineLicenseKey()
    {
        string LicenseString;
        SecureString ret;

        try
        {
            try
            {
                // Only exceptions change the flow here. An authentication failure falls back to
                // the anonymous grant. A network failure is ignored, and the stored credentials
                // are used as they are.
                AccountSession.Instance.LoginWithPassword();
            }
            catch (AuthenticationErrorException)
            {
                // 何らかの形でログインしていない場合DRMは使用できない
                return GrantLicenseKey();
            }
            catch (BookServiceNetworkErrorException)
            {
                // ネットワークエラーの時も無視する
            }

            var Request = AccountSession.CreateCredentials();

            // In demo mode, a title with a reading notification date or a reading limit always
            // gets a fresh grant and skips the cache. If both values are 0, isReadingLimited stays
            // false and the cached path is used.
            if (AppInfo.DemoEnable == true)
            {
                isReadingLimited = false;
                int ExistLibraryDynamicAttributeId = (ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(productID));
                if (0 < ExistLibraryDynamicAttributeId)
                {
                    LibraryProgramDetailWrapper wrapper = (ViewModelLocator.GetViewerLibraryRepository().GetLibraryProgramDetail(ExistLibraryDynamicAttributeId));
                    if (wrapper != null)
                    {
                        if ((wrapper.readingNotificationDate != 0) || (wrapper.readingLimit != 0))
                        {
                            isReadingLimited = true;
                        }
                    }
                }
                if (true == isReadingLimited)
                {
                    // GetLicenseKey overwrites its second argument, so string.Empty here has no
                    // effect.
                    LicenseString = GetLicenseKey(Request, string.Empty);
                }
                else
                {
                    LicenseString = GetKeyFromSample(Request);
                }
            }
            else
            {
                LicenseString = GetKeyFromSample(Request);
            }
        }
        catch (BookServiceException aee)
        {
            // A reading-limited demo title gets the dedicated limit message with no inner
            // exception; other failures keep the service message and wrap the original.
            if (AppInfo.DemoEnable && isReadingLimited)
            {
                throw new KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseOrReadingLimitOverError);
            }
            throw new KeyProvideFailedException(aee.Message, aee);
        }

        ret = new SecureString();
        foreach (char c in LicenseString.ToCharArray())
        {
            ret.AppendChar(c);
        }

        LicenseString = null;

        return ret;
    }

    /// <summary>
    /// Looks up the cache by user name and content ID. On a miss or blank entry it asks the service
    /// and stores a non-empty result for later calls.
    /// </summary>
    private string GetKeyFromSample(AccountSession.AccountCredentials Request)
    {
        string LicenseString = this.GetCacheLicenseKey(Request.UserName);

        if (string.IsNullOrWhiteSpace(LicenseString))
        {
            LicenseString = GetLicenseKey(Request, LicenseString);

            if (LicenseString.Length > 0)
            {
                this.SetCacheLicenseKey(Request.UserName, LicenseString);
            }
        }

        return LicenseString;

    }

    /// <summary>
    /// Grants against the session's device ID; an empty reply becomes KeyProvideFailedException,
    /// while BookServiceException reaches the caller's catch.
    /// </summary>
    private string GetLicenseKey(AccountSession.AccountCredentials Request, string LicenseString)
    {
        LicenseString = Services.Provider.LicenseService.Grant(contentID, Request.DeviceId);
        if (LicenseString.Length <= 0)
        {
            throw new KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseErrorCannotProvide);
        }

        return LicenseString;
    }

    public SecureString GrantLicenseKey()
    {
        string LicenseString;
        SecureString ret;


        try
        {
            LicenseString = Services.Provider.LicenseService.Grant(this.contentID, (string)null);
            if (LicenseString.Length <= 0)
            {
                throw new KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseErrorCannotProvide);
            }
        }
        catch (BookServiceException aee)
        {
            throw new KeyProvideFailedException(aee.Message, aee);
        }

        ret = new SecureString();
        foreach (char c in LicenseString.ToCharArray())
        {
            ret.AppendChar(c);
        }

        LicenseString = null;

        return ret;
    }


    /// <summary>
    /// null　or　""　の場合は、何か知らのエラーが発生している。
    /// </summary>
    /// <param name="UserName"></param>
    /// <returns></returns>
    private string GetCacheLicenseKey(string UserName)
    {
        // The BSTR is an unmanaged copy of the secret, and ZeroFreeBSTR in finally clears it. A
        // DBException yields null, the same as a missing entry.
        try
        {
            SecureString ret = GetRepository().LoadPassword(UserName, this.contentID);
            if (ret != null)
            {
                // IntPtr型に変換
                IntPtr p = Marshal.SecureStringToBSTR(ret);
                try
                {
                    // IntPtrからStringに変換
                    return Marshal.PtrToStringBSTR(p);
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(p);
                }
            }
        }
        catch (DBException)
        {
        }
        return null;

    }


    private void SetCacheLicenseKey(string UserName, string LicenseKey)
    {
        SecureString LicenseKeySS = new SecureString();
        if (LicenseKey != null)
        {
            foreach (char c in LicenseKey.ToCharArray())
            {
                LicenseKeySS.AppendChar(c);
            }
        }
        try
        {
            // Invalid keys and database errors are ignored, so a failed store only means the next
            // call asks the service again.
            GetRepository().Authenticate(UserName, this.contentID, LicenseKeySS);
        }
        catch (ArgumentException)
        {
            // キーの値がおかしい時はキー生成できないのでエラー処理しなくとも良い
        }
        catch (DBException)
        {
            // エラー処理しなくとも良い
        }
    }


    /// <summary>
    /// Removes the stored license for the current user and this product ID; a null or blank ID does
    /// nothing.
    /// </summary>
    public static void UpdateStoredLicense(string ProductID)
    {
        if (!string.IsNullOrWhiteSpace(ProductID))
        {
            GetRepository().RemoveLicense(AccountSession.CreateCredentials().UserName, ProductID);
        }
    }
}
