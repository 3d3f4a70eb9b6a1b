/*
 * Declares the service contracts the application programs against: holding a string value,
 * supplying a password as a SecureString, creating sessions, running delegates through a runner,
 * reading and updating bookshelf backgrounds, mapping book models to Info.GarbeLia.Database
 * wrapper types, account login, cloud sync, bookshelf edit commands, error callbacks and
 * change-notification listeners. The internal interfaces can be implemented and used only inside
 * this assembly, while the public ones are visible to other assemblies too.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Security;

internal interface IStringHolder
{
    string GetValue();
    void SetValue(string value);
}

internal interface ISecureCredentialProvider
{
    /// <summary>
    /// The password comes back as a SecureString rather than a plain string.
    /// </summary>
    SecureString GetSecurePassword();
}

internal interface ISessionFactory
{
    /// <summary>
    /// A session is returned as its credential provider, so a caller of CreateSession sees only
    /// GetSecurePassword.
    /// </summary>
    ISecureCredentialProvider CreateSession(string userName, string key);
}

public interface IActionRunner
{
    /// <summary>
    /// The three Invoke overloads differ only in delegate and return type: void for Action, int for
    /// Func&lt;int&gt; and bool for Func&lt;bool&gt;.
    /// </summary>
    bool CanInvoke();
    void Invoke(Action action);
    int Invoke(Func<int> func);
    bool Invoke(Func<bool> func);
}

public interface IBookShelfBackground
{
    bool TryGetDisplayInfo(string shelfId, out Info.GarbeLia.Database.BookShelfBackgroundDataWrapper background, out Info.GarbeLia.Database.CLI_BOOKSHELF_DISPLAY_TYPE displayType);
    bool TryUpdateBackground(string shelfId, Info.GarbeLia.Database.BookShelfBackgroundDataWrapper background, out Info.GarbeLia.Database.BookShelfBackgroundDataWrapper updated);
}

/// <summary>
/// Because it inherits IActionRunner, every mapper also has to provide CanInvoke and all three
/// Invoke overloads.
/// </summary>
public interface IBookDataMapper : IActionRunner
{
    Info.GarbeLia.Database.BookAttributeWrapper GetBookAttributes(int bookId, out string[] attributes);
    bool SaveItemDetail(Info.GarbeLia.Database.ItemDetailWrapper itemDetail);
    Info.GarbeLia.Database.ProgramDetailWrapper ToProgramDetail(GarbeLia.Core.Book.BookDetail bookDetail);
    Info.GarbeLia.Database.ProgramDetailWrapper ToBookProgramDetail(string id, string title, string titleKana, GarbeLia.Core.Ebook.Book.EbookFile file, IEnumerable<GarbeLia.Core.Ebook.Book.Author> authors, GarbeLia.Core.Ebook.Book.Publisher publisher);
    /// <summary>
    /// Overload of the one above, for the GarbeLia.Core.Book model types instead of the Ebook ones.
    /// </summary>
    Info.GarbeLia.Database.ProgramDetailWrapper ToBookProgramDetail(string id, string title, string titleKana, GarbeLia.Core.Book.EbookFile file, IEnumerable<GarbeLia.Core.Book.Author> authors, GarbeLia.Core.Book.Publisher publisher);
    Info.GarbeLia.Database.ItemDetailWrapper ToItemDetail(GarbeLia.Core.Book.Item item);
    Info.GarbeLia.Database.FileInformationWrapper ToFileInformation(GarbeLia.Core.Book.EbookFile file);
    Info.GarbeLia.Database.GenreWrapper ToGenre(GarbeLia.Core.Book.Genre genre);
    bool ApplyFlag(BookFlagKind kind, bool value);
    bool CheckName(int bookId, string name);
    void UpdateProgress(int bookId, string name, int current, int total);
    bool SetFlagValue(int bookId, string name, bool value);
    bool SetDownloadStatus(int bookId, Info.GarbeLia.Database.CLI_DOWNLOAD_STATUS status);
    string GetStatusMessage(int code);
    string GetErrorMessage(int code);
    string GetTitleText(int code);
    string GetDisplayName(int code);
}

public interface IAccountService
{
    string GetUserName();
    string GetAssertionId();
    /// <summary>
    /// Returns the error code and fills message through the out parameter. ICloudSyncService
    /// declares the same signature, so one class can satisfy both with a single method.
    /// </summary>
    Info.GarbeLia.Database.CLI_API_ERRORCODE GetLastError(out string message);
    string GetServerUrl();
    /// <summary>
    /// LoginWithFlag and LoginWithIndex take the same user name and SecureString password, and
    /// differ only in their third argument.
    /// </summary>
    bool LoginWithFlag(string userName, SecureString password, bool flag);
    bool LoginWithIndex(string userName, SecureString password, int index);
    Info.GarbeLia.Database.CLI_LOGIN_STATUS AttemptLogin(bool autoLogin, SecureString password);
    /// <summary>
    /// The old password is passed as a plain string, while the new one is a SecureString.
    /// </summary>
    bool ChangePassword(string userName, string oldPassword, SecureString newPassword);
    Info.GarbeLia.Service.AppControlsWrapper GetAppControls(out bool first, out bool second);
    bool ValidateUser(string userName);
}

public interface ICloudSyncService
{
    Info.GarbeLia.Database.SyncCloudProgramWrapper getSyncBookList(int first, int second, int third, bool fourth, int fifth, int sixth, bool seventh, bool eighth, string ninth);
    Info.GarbeLia.Database.CLI_API_ERRORCODE GetLastError(out string message);
}

internal interface IBookshelfCommands
{
    void DeleteBook(int bookId);
    void UpdateSortOrder(int shelfId, int[] bookIds, int[] orders);
    void ClearBookmarks(int bookId);
    void MoveBooks(int shelfId, int[] bookIds);
    void ArchiveBook(int bookId);
    void SetSortOrder(int shelfId, int order);
    void SetBookStatus(int bookId, int status);
    void RefreshBook(int bookId);
    void RenameBook(int bookId, string name);
    void AddBooks(int shelfId, string[] paths, int position, bool flag);
    void SetBookLabel(int bookId, string label);
    void DeleteBooks(int[] bookIds);
    void UpdateBookTitles(int[] bookIds, string[] titles);
    void SaveBook(SyncCursor cursor);
    void SaveBooks(List<SyncCursor> cursors);
    void ApplyBackgroundChanges(List<GarbeLia.Two.SyncObject.BackgroundChangedBookshelf> changes);
    void SetBookItems(int shelfId, List<int> itemIds);
}

public interface IErrorCallbackHost
{
    void SetErrorHandler(Action<BookTitle, Exception> handler);
}

public interface IChangeListener
{
    /// <summary>
    /// Each method has the (object, PropertyChangedEventArgs) or (object,
    /// NotifyCollectionChangedEventArgs) shape, so it can be subscribed directly to a
    /// PropertyChanged or CollectionChanged event.
    /// </summary>
    void HandlePropertyChanged(object sender, PropertyChangedEventArgs e);
    void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
    void ObservePropertyChange(object sender, PropertyChangedEventArgs e);
    void ObserveCollectionChange(object sender, NotifyCollectionChangedEventArgs e);
    void UnobservePropertyChange(object sender, PropertyChangedEventArgs e);
    void UnobserveCollectionChange(object sender, NotifyCollectionChangedEventArgs e);
}

public interface ICollectionChangeListener
{
    /// <summary>
    /// There is a separate method for add, remove and reset, so an implementation can handle each
    /// kind of change apart; which one runs is up to the caller.
    /// </summary>
    void OnItemsAdded(object sender, NotifyCollectionChangedEventArgs e);
    void OnItemsRemoved(object sender, NotifyCollectionChangedEventArgs e);
    void OnItemsReset(object sender, NotifyCollectionChangedEventArgs e);
}
