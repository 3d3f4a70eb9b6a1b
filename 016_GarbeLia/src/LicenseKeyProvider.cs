/// <summary>
/// Supplies the key for one licensed book as a SecureString, taken either from a direct grant, from
/// a key cached in the LC repository per account and license id, or from a fresh account-based
/// request. When the account fails to validate because of a network error, that error is held back
/// and raised only if a server call turns out to be needed, so a cached key still works offline.
/// The hasReadingLimit field carries the lookup result into the error handler.
/// </summary>
internal sealed class LicenseKeyProvider : ISecureStringProvider
{
    private string licenseId;

    private string bookCode;

    private bool hasReadingLimit;

    public LicenseKeyProvider(string licenseId, string bookCode)
    {
        this.licenseId = licenseId;
        this.bookCode = bookCode;
    }

    public System.Security.SecureString GetSecureString()
    {
        // Without a user hash, account validation and the cache are skipped and the key comes
        // straight from GrantSecureKey.
        if (!AccountManager.GetInstance().HasUserHash())
        {
            return GrantSecureKey();
        }

        return FetchLicenseKey();
    }

    private static GarbeLia.Two.Business.ILCRepository GetRepository()
    {
        return GarbeLia.Two.ViewModel.ViewModelLocator.GetLCRepository();
    }

    public System.Security.SecureString FetchLicenseKey()
    {
        string key;
        System.Security.SecureString secureKey;
        try
        {
            System.Exception networkError = null;
            try
            {
                AccountManager.GetInstance().ValidateAccount();
            }
            catch (GarbeLia.Core.App.DataAccess.Service.RegisteredMachiesLimitException limitError)
            {
                throw limitError;
            }
            catch (GarbeLia.Core.App.DataAccess.Service.AuthenticationErrorException)
            {
                // An authentication failure falls back to the same direct grant used when there is
                // no user hash, bypassing the cache.
                return GrantSecureKey();
            }
            catch (GarbeLia.Core.App.DataAccess.Service.BookServiceNetworkErrorException ex)
            {
                networkError = ex;
            }

            AccountManager.AccountInfo account = AccountManager.GetAccountInfo();
            if (AppSettings.iq())
            {
                // Reset on every call before the lookup, so a value left from an earlier call on
                // this instance cannot affect the error message chosen below.
                hasReadingLimit = false;
                int programId = GarbeLia.Two.ViewModel.ViewModelLocator.GetLibraryRepository().GetBookIdByFilePath(bookCode);
                if (programId > 0)
                {
                    Info.GarbeLia.Database.LibraryProgramDetailWrapper detail = GarbeLia.Two.ViewModel.ViewModelLocator.GetLibraryRepository().GetLibraryProgramDetails(programId);
                    if (detail != null)
                    {
                        // Either value being non-zero marks a limit: a notification date of 0 with
                        // a limit of 0 means no limit, while a limit of 5 with a date of 0 sets
                        // the flag.
                        if (detail.readingNotificationDate != 0L || detail.readingLimit != 0L)
                        {
                            hasReadingLimit = true;
                        }
                    }
                }

                if (hasReadingLimit)
                {
                    // Books with a limit always go to the server and the result is not stored, so
                    // the service is asked every time the key is needed.
                    key = this.RequestKey(account, networkError, string.Empty);
                }
                else
                {
                    key = this.GetOrRequestKey(account, networkError);
                }
            }
            else
            {
                key = this.GetOrRequestKey(account, networkError);
            }
        }
        catch (GarbeLia.Core.App.DataAccess.Service.RegisteredMachiesLimitException)
        {
            throw;
        }
        catch (GarbeLia.Core.App.DataAccess.Service.BookServiceNetworkErrorException)
        {
            throw;
        }
        catch (GarbeLia.Core.App.DataAccess.Service.BookServiceException ex)
        {
            // The reading-limit message replaces the service's own only when the limit check ran
            // and found a limit, and other failures keep the original message and inner exception.
            if (AppSettings.iq() && hasReadingLimit)
            {
                throw new GarbeLia.Core.Ebook.KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseOrReadingLimitOverError);
            }

            throw new GarbeLia.Core.Ebook.KeyProvideFailedException(ex.Message, ex);
        }

        secureKey = new System.Security.SecureString();
        foreach (char character in key.ToCharArray())
        {
            secureKey.AppendChar(character);
        }

        key = null;
        return secureKey;
    }

    private string GetOrRequestKey(AccountManager.AccountInfo account, System.Exception networkError)
    {
        // account.qs() is the account part of the cache key, and the same value is used when
        // storing and when removing a key.
        string key = this.LoadStoredKey(account.qs());
        // A missing or blank cached key, including one lost to a database error in LoadStoredKey,
        // leads to a server request whose result is then cached.
        if (string.IsNullOrWhiteSpace(key))
        {
            key = this.RequestKey(account, networkError, key);
            if (key.Length > 0)
            {
                this.StoreKey(account.qs(), key);
            }
        }

        return key;
    }

    private string RequestKey(AccountManager.AccountInfo account, System.Exception networkError, string key)
    {
        // A network failure held back from validation surfaces here, and only once no cached key
        // could be used.
        if (networkError != null)
        {
            throw networkError;
        }

        // Unlike GrantSecureKey, which passes null, this request passes account.qt() as the second
        // Grant argument.
        key = GarbeLia.Core.App.DataAccess.Service.Services.Provider.LicenseService.Grant(licenseId, account.qt());
        if (key.Length <= 0)
        {
            throw new GarbeLia.Core.Ebook.KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseErrorCannotProvide);
        }

        return key;
    }

    public System.Security.SecureString GrantSecureKey()
    {
        string key;
        System.Security.SecureString secureKey;
        try
        {
            key = GarbeLia.Core.App.DataAccess.Service.Services.Provider.LicenseService.Grant(licenseId, null);
            if (key.Length <= 0)
            {
                throw new GarbeLia.Core.Ebook.KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseErrorCannotProvide);
            }
        }
        catch (GarbeLia.Core.App.DataAccess.Service.BookServiceException ex)
        {
            throw new GarbeLia.Core.Ebook.KeyProvideFailedException(ex.Message, ex);
        }

        secureKey = new System.Security.SecureString();
        foreach (char character in key.ToCharArray())
        {
            secureKey.AppendChar(character);
        }

        key = null;
        return secureKey;
    }

    private string LoadStoredKey(string userKey)
    {
        try
        {
            System.Security.SecureString storedKey = GetRepository().SelectPasswordSecureStr(userKey, licenseId);
            if (storedKey != null)
            {
                // The BSTR is an unmanaged copy, and ZeroFreeBSTR in the finally block wipes and
                // frees it even if building the managed string throws.
                System.IntPtr buffer = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(storedKey);
                try
                {
                    return System.Runtime.InteropServices.Marshal.PtrToStringBSTR(buffer);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(buffer);
                }
            }
        }
        catch (GarbeLia.Core.App.DataAccess.DB.DBException)
        {
        }

        // Reached when nothing is stored or the database failed, and either way the caller treats
        // it as a cache miss.
        return null;
    }

    private void StoreKey(string userKey, string key)
    {
        System.Security.SecureString secureKey = new System.Security.SecureString();
        if (key != null)
        {
            foreach (char character in key.ToCharArray())
            {
                secureKey.AppendChar(character);
            }
        }

        try
        {
            // Caching is best effort: argument and database errors are swallowed, and the key
            // already obtained is still returned.
            GetRepository().InsertPassword(userKey, licenseId, secureKey);
        }
        catch (System.ArgumentException)
        {
        }
        catch (GarbeLia.Core.App.DataAccess.DB.DBException)
        {
        }
    }

    public static void RemoveStoredKey(string licenseId)
    {
        // Blank ids are ignored, and otherwise the entry for the current account's qs() value and
        // this license id is deleted.
        if (!string.IsNullOrWhiteSpace(licenseId))
        {
            GetRepository().DeletePassword(AccountManager.GetAccountInfo().qs(), licenseId);
        }
    }
}
