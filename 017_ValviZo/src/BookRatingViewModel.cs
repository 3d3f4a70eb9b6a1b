/*
 * Holds a 0 to 5 star rating for one library book and sends changes to local storage and to the
 * rating service. The constructor that takes a book id loads the stored rating, halves it to the
 * star scale and keeps a copy in RateDate. RateCommand sets m_nRate from a ":n" string.
 * SubmitRating compares the current value with that copy, doubles it back and hands it to the
 * library repository, PostRating and TweetMyReview. Tweet, reached through TweetCommand, builds a
 * message and opens it in the browser, separately from the rating flow.
 */
using GalaSoft.MvvmLight.Command;
using GarbeLia.Core.App.DataAccess.Service;
using ValviZo;
using Info.GarbeLia.Database;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using GarbeLia.Two.ViewModel;
using GarbeLia.Properties;

/// <summary>
/// ユーザー評価情報クラス
/// </summary>
public sealed partial class BookRatingViewModel : ValviZo.ViewModelBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BookRatingViewModel()
    {
    }

    /// <summary>
    /// Copy of the star value as it was loaded. It stays -1 until LoadRating gets past its id
    /// check, so after the parameterless constructor any rating counts as changed.
    /// </summary>
    int RateDate = -1;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BookRatingViewModel(int nBookId, bool TweetMode = true)
    {
        this.m_nBookId = nBookId;
        this.IsTweet = TweetMode;
        // Loading happens inside the constructor, so the book id must be assigned before this
        // call.
        LoadRating();
    }

    /// <summary>
    /// A negative value means there is no book, and LoadRating then returns without touching the
    /// rating.
    /// </summary>
    int m_nBookId = -1;
    /// <summary>
    /// ユーザー評価情報の読込
    /// </summary>
    public void LoadRating()
    {
        if (0 > m_nBookId)
        {
            return;
        }

        BookWrapper bookWrapper = ViewModelLocator.GetViewerLibraryRepository().GetBookInformation(m_nBookId);
        // The stored rate uses a doubled scale, and integer division maps it to stars: 8 becomes
        // 4, and 7 becomes 3. SubmitRating multiplies by 2 again.
        SetRating(bookWrapper.rate / 2);
        // The copy is taken after SetRating, so it holds the halved value.
        RateDate = GetRating();
    }

    /// <summary>
    /// 評価値が変更されたか判定する
    /// </summary>
    /// <returns>変更されていればtrue</returns>
    private bool RateCheck()
    {
        // A value equal to the loaded copy means unchanged. For example, loaded 4 and still 4
        // returns false.
        if (RateDate == GetRating())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 評価を登録
    /// </summary>
    public void SubmitRating()
    {
        // Nothing is sent when the star value is the same as the one loaded.
        if (!RateCheck())
        {
            return;
        }

        // A value of 0 comes from Rate's default branch or from an unrated book, and it is never
        // submitted.
        if (GetRating() < 1)
        {
            return;
        }
        
        // Converts back to the doubled storage scale, so 3 stars becomes 6.
        int tempRate = Convert.ToInt32(m_nRate * 2);

        int bookId = Convert.ToInt32(m_nBookId);

        // Both lookups run on the thread pool while the local updates below go ahead. This task
        // resolves the item id and turns it into a store detail URL; the next task resolves the
        // same item id on its own.
        Task<string> storeItemDetailUrlTask = Task.Factory.StartNew(() => ViewModelLocator.GetViewerRepository().GetStoreItemDetailUrl(ViewModelLocator.GetViewerCommonRepository().GetItemId(bookId)));

        Task<string> itemIdTask = Task.Factory.StartNew(() => ViewModelLocator.GetViewerCommonRepository().GetItemId(bookId));

        ViewModelLocator.GetViewerLibraryRepository().HasLibraryItem(bookId, tempRate, null, 0);
        // PostRating returns at once. The .Result calls that follow then block this thread until
        // both lookup tasks finish, and their results are passed to TweetMyReview.
        PostRating(bookId, tempRate);

        //評価情報を登録
        TweetMyReview(itemIdTask.Result, storeItemDetailUrlTask.Result, tempRate);
    
    }

    private bool TweetLock()
    {
        return true;
    }

    /// <summary>
    /// 評価ツイート用ページを開く
    /// </summary>
    public void Tweet()
    {
        int bookId = Convert.ToInt32(m_nBookId);
        // The string returned by GetViewerPath is used as the title text in the message.
        string bookName = ViewModelLocator.GetViewerCommonRepository().GetViewerPath(bookId);

        // A title longer than 40 characters is cut to its first 40 characters plus an ellipsis, so
        // a 45-character title becomes 41 characters.
        if (40 < bookName.Length)
        {
            bookName = bookName.Remove(40) + "…";
        }

        // Fills the resource format with the title, the viewer code and the viewer password.
        String strText = String.Format(StringResource.path_MyLibraryEvaluate, bookName,
            AppConstants.GetViewerCode(),
            AppConstants.GetViewerPassword());

        // This holds the item id from GetItemId. The detail URL is fetched and appended after a
        // newline only when that id is non-empty.
        var storeItemDetailUrl = ViewModelLocator.GetViewerCommonRepository().GetItemId(bookId);

        if (!string.IsNullOrEmpty(storeItemDetailUrl))
        {
            var itemUrl = ViewModelLocator.GetViewerRepository().GetStoreItemDetailUrl(storeItemDetailUrl);
            strText += '\n' + itemUrl;
        }

        var bytes = System.Text.Encoding.UTF8.GetBytes(strText);
        strText = System.Text.Encoding.UTF8.GetString(bytes);
        // The whole text is percent-escaped because it is appended directly to the URL returned by
        // GetBlogInputUrl.
        strText = Uri.EscapeDataString(strText);
        BrowserLauncher.OpenInBrowser(AppConstants.GetBlogInputUrl() + strText);
    }

    private bool TweetMyReviewLock()
    {
        return true;
    }

    /// <summary>
    /// 評価情報を非同期で登録
    /// </summary>
    private void PostRating(int bookId, int rating)
    {
        // Runs on the default scheduler and is not awaited, so SubmitRating never sees whether
        // SendRating succeeded.
        Task.Factory.StartNew(() => SendRating(bookId, rating),
            CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// 評価情報登録（新）
    /// </summary>
    private void TweetMyReview(string itemId, string reviewUrl, int rate)
    {
        // Both values come from the lookups in SubmitRating. If either is null or empty, the
        // service call is skipped.
        if (string.IsNullOrEmpty(itemId) || string.IsNullOrEmpty(reviewUrl))
        {
            return;
        }

        // UpdateBookInfo receives the item id as its workId along with the doubled rate. It runs
        // in the background, and its bool result is discarded.
        Task.Factory.StartNew(() => ViewModelLocator.GetViewerRepository().UpdateBookInfo(itemId, reviewUrl, rate),
            CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// ツイート表示フラグ
    /// </summary>
    private bool m_bIsTweet;

    /// <summary>
    /// ツイート画面表示
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand TweetCommand
    {
        get
        {
            // A new command object is created on every get, unlike the cached commands in
            // BookmarkItemViewModel.
            return new GalaSoft.MvvmLight.Command.RelayCommand(() => this.Tweet());
        }
    }

    private int m_nRate;

    /// <summary>
    /// 評価値を取得
    /// </summary>
    public int GetRating()
    {
        return m_nRate;
    }

    /// <summary>
    /// 評価値を設定
    /// </summary>
    public void SetRating(int nValue)
    {
        m_nRate = nValue;
    }

    /// <summary>
    /// ツイートの表示フラグ
    /// </summary>
    public bool IsTweet
    {
        get
        {
            return m_bIsTweet;
        }
        set
        {
            m_bIsTweet = value;
        }
    }

    public GalaSoft.MvvmLight.Command.RelayCommand<string> RateCommand
    {
        get
        {
            // Binds Rate, so the command parameter string decides the star value.
            return new GalaSoft.MvvmLight.Command.RelayCommand<string>(new Action<string>(Rate));
        }
    }

    /// <summary>
    /// 文字列から評価値を設定する
    /// </summary>
    /// <param name="strRate">評価値の文字列</param>
    private void Rate(string strRate)
    {
        // Only the exact strings ":1" to ":5" set a rating. Any other value, including null,
        // resets it to 0, which SubmitRating refuses to send.
        switch (strRate)
        {
            case ":5":
                m_nRate = 5;
                break;
            case ":4":
                m_nRate = 4;
                break;
            case ":3":
                m_nRate = 3;
                break;
            case ":2":
                m_nRate = 2;
                break;
            case ":1":
                m_nRate = 1;
                break;
            default:
                m_nRate = 0;
                break;
        }
    }
}
