/*
 * Declares the interfaces through which the sync host reaches accounts, downloads, the library
 * database and UI-thread dispatch. ViewModelLocator binds most of them to implementations in
 * SimpleIoc and hands them out through static getters. Many members share one name across
 * overloads, so the argument types, not the name, pick the operation. Passwords and licence keys
 * cross these contracts as SecureString. Callers chain them, as cloud book registration does:
 * SaveProgramDetail stores a program, then GetBookIdByProductId looks up the id it received.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Security;
using Dalneto.Utils.Net;
using GarbeLia.Core.Book;
using GarbeLia.Two.Model;
using Info.GarbeLia.Database;

// The contracts that the sync host's classes implement and its callers use; members are the ones
// called.

internal interface IValueHolder
{
    string AccessStoredValue();
    void AccessStoredValue(string path);
}

internal interface ISecureStringProvider
{
    SecureString GetSecureString();
}

internal interface ISecureSessionFactory
{
    ISecureStringProvider CreateSecureSession(string licenseId, string bookCode);
}

public interface IUiDispatcher
{
    bool InvokeOnUiThread();
    void InvokeOnUiThread(Action action);
    /// <summary>
    /// The Action overload returns nothing, while the Func overloads return a value of the
    /// delegate's own result type, int or bool, so a result the delegate computes can come back to
    /// the caller.
    /// </summary>
    int InvokeOnUiThread(Func<int> action);
    bool InvokeOnUiThread(Func<bool> action);
}

internal interface IBookPathResolver
{
    string GetFileName(int index, string title, EbookFile fileInfo);
    string GetFileName(Uri fileUrl, string title, string fileExt, bool useOption);
    /// <summary>
    /// This overload takes (string, Uri) and the next one takes (Uri, string), so swapping the
    /// arguments calls a different method; likewise three strings select the folder overload, and a
    /// bool third argument selects the path overload.
    /// </summary>
    string GetFileName(string suffix, Uri fileUrl);
    string GetFileName(Uri fileUrl, string fileExt);
    string GetFileName(string folder, string fileName, string fileExt);
    string GetFileName(string path, string fileExt, bool useOption);
}

public interface IDownloadHandler
{
    void HandleDownload(CLI_DOWNLOAD_STATUS status);
    void HandleDownload(string dir);
}

public interface IDownloadService
{
    /// <summary>
    /// Only this overload returns an IDownloadHandler, and the other two take one, so a caller can
    /// pass the handler obtained here back to them.
    /// </summary>
    IDownloadHandler DownloadBook(int bookShelfId, DownloadTask task);
    void DownloadBook(IDownloadHandler handler);
    void DownloadBook(IDownloadHandler handler, CLI_DOWNLOAD_STATUS status);
}

/// <summary>Listens to a shelf and the books on it.</summary>
public interface IChangeNotificationHandler
{
    /// <summary>
    /// Each method has the signature of PropertyChangedEventHandler or
    /// NotifyCollectionChangedEventHandler, so it can be attached to those events directly as a
    /// method group.
    /// </summary>
    void OnChangeApplied(object sender, PropertyChangedEventArgs e);
    void OnChangeNotified(object sender, PropertyChangedEventArgs e);
    void OnChangeNotified(object sender, NotifyCollectionChangedEventArgs e);
    void OnParentChanged(object sender, PropertyChangedEventArgs e);
    void OnParentChanged(object sender, NotifyCollectionChangedEventArgs e);
}

/// <summary>Listens to a list of shelves.</summary>
public interface ICollectionChangeHandler
{
    void OnCollectionItemsChanged(object sender, NotifyCollectionChangedEventArgs e);
    void OnCollectionSourceChanged(object sender, NotifyCollectionChangedEventArgs e);
}

public interface IViewerRepository
{
    AnnotationWrapper[] GetBookmarks(int bookId);
    AnnotationWrapper[] GetAnnotations(int bookId);
    ReadingWrapper GetReadingInfo(int bookId);
    string[] GetFilePaths(int bookId);
    LeftMenuThumbnailWrapper[] ViewerAction();
}

public interface ILibraryRepository
{
    OneBookInfo GetBookInformation(int fileId);
    int GetBookIdByFilePath(string filePath);
    List<OneBookInfo> GetAuthOnceBookInfo(bool includeNotUseShelf);
    LibraryProgramDetailWrapper GetLibraryProgramDetails(int indexID);
    string GetBookShelfName(int bookShelfId);
    string GetShelfName(int bookShelfId, int shelfId);
}

public interface ICommonRepository
{
    /// <summary>
    /// GarbeLiaSyncRepository treats false as a failed registration and returns -1 without asking
    /// GetBookIdByProductId for an id.
    /// </summary>
    bool SaveProgramDetail(ProgramDetailWrapper program);
    ProgramDetailWrapper CommonOperation(BookDetail bookDetail);
    /// <summary>
    /// Called with a program id right after SaveProgramDetail succeeds; a result above zero is
    /// reported as the registered book id, and anything else becomes an empty status.
    /// </summary>
    int GetBookIdByProductId(string productId);
    string GetProgramId(int bookId);
    string GetBookFieldValue(int bookId);
    BookAttributeWrapper GetBookAttributeWrapper(int bookId);
    BookAttributeWrapper GetLibraryBook(int bookId, out string[] pathsInDisk);
    int GetOldProgramIDFromDB(int bookId);
    string GetBooksDownloadPath(int bookId);
    bool UpdateThumbnail(int bookId, string path, int width, int height);
    bool UpdateDownloadPath(int bookId, string value, bool enabled);
    bool UpdateDownloadStatus(int bookId, CLI_DOWNLOAD_STATUS status);
}

internal interface IThumbnailRepository
{
    string GetStoreThumbnailUrl(string id, int size);
    string GetSyncThumbnailUrl(string id, string key);
}

internal interface IPasswordRepository
{
}

internal interface ISyncNotifier
{
}

internal interface ICloudSyncService
{
    void __nad0fd13af57432a15ef282d2(string accountId, bool force);
    void __nad0fd13af57432a15ef282d2(bool clear, bool cancel);
    void __nad0fd13af57432a15ef282d2(string requestId);
    void __ncd01d1308c6e5588fc665193();
}

public interface IBookShelfBackgroundService
{
    /// <summary>
    /// ViewModelLocator.GetBookShelfBackgroundService returns null, so neither overload can be
    /// reached through it without first checking for null.
    /// </summary>
    bool TryGetBackground(string key, out BookShelfBackgroundDataWrapper background, out CLI_BOOKSHELF_DISPLAY_TYPE layout);
    bool TryGetBackground(string name, BookShelfBackgroundDataWrapper source, out BookShelfBackgroundDataWrapper background);
}

internal interface IAccountService
{
    string SessionToken();
    bool SessionToken(string signature);
    string GetDefaultName();
    int GetAccountId();
    string GetDeviceId();
    SecureString GetPassword();
    bool GetIsJoin();
    int GetBookState(string bookId);
    void Logout();
    Info.GarbeLia.Database.CLI_API_ERRORCODE Login(out string errorMessage);
    bool Login(string mail, SecureString ss, bool expirationRefresh);
    CLI_LOGIN_STATUS Login(bool refresh, SecureString ss);
    bool AuthorizeContents(string contentsId, SecureString ss);
    Info.GarbeLia.Service.RegisteredMachineWrapper[] GetRegisteredMachines(string mail, SecureString ss);
}

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// Bound to LicenseRepository on the active database, together with a delegate that yields the
    /// current account's user hash.
    /// </summary>
    internal interface ILCRepository
    {
        SecureString SelectPasswordSecureStr(string divCode, string password);
        void InsertPassword(string divCode, string password, SecureString licenseKey);
        void DeletePassword(string divCode, string password);
    }

    public interface IUserRepository
    {
        /// <summary>
        /// The password travels beside the AccountInfo as a SecureString: it is an out parameter
        /// here and an argument in SetLoginInfo.
        /// </summary>
        AccountManager.AccountInfo GetLoginInfo(out SecureString password);
        void SetLoginInfo(AccountManager.AccountInfo info, SecureString password);
        void DummyAccountSetting(out string id, out SecureString pass);
        void DummyAccountSetting(string id, SecureString pass);
        void Clear();
        bool IsDownloadWhenSyncComplete { get; }
        string UserOption();
        string UserPreference();
        string GetBookFolder();
        string GetThumbnailDirectory();
        string GetLocalStorageFolder();
        string GetUserDataSavePath();
        string GetADBPath();
        string GetGcaMemberId();
        bool IsAuthOutNotifyBalloon(out bool isAuthOut);
    }
}
