/*
 * Gives the viewer read and write access to per-book data such as annotations, bookmarks, reading
 * progress and ratings, and looks up the adjacent title in a series. Local reads go to a
 * ViewerDatabaseWrapper between BeginBusy and EndBusy. Database writes are passed as delegates to
 * InvokeOnUiThread and return whatever the delegate returns. Store calls use a BookServiceWrapper
 * and the purchase check uses a SyncServiceWrapper; both are static and created on first use, so
 * all instances share them.
 */
using Info.GarbeLia.Database;
using System;
using System.Collections.Generic;
using System.Text;
using GarbeLia.Two.Business;
using Info.GarbeLia.Service;

public sealed class ViewerRepository : BusyScope, IUiDispatcher, IViewerRepository
{
  private Info.GarbeLia.Database.ViewerDatabaseWrapper viewerDatabase = null;

  public ViewerRepository(String connString)
  {
    BeginBusy();

    // Always true here because the field starts null, so each instance opens its own database
    // wrapper from connString.
    if ((viewerDatabase == null))
    {
      viewerDatabase = new ViewerDatabaseWrapper(connString);
    }
    EndBusy();
  }

  public AnnotationWrapper[] GetAnnotations(int bookId)
  {
    BeginBusy();

    var list = viewerDatabase.getAnnotationArray(bookId);

    EndBusy();

    return list;
  }

  public AnnotationWrapper[] GetBookmarks(int bookId)
  {
    BeginBusy();

    var list = viewerDatabase.getBookmarkArray(bookId);

    EndBusy();

    return list;
  }

  public String[] GetFilePaths(int bookId)
  {
    BeginBusy();

    var list = viewerDatabase.getFilePath(bookId);

    EndBusy();

    return list;
  }

  public ReadingWrapper GetReadingInfo(int bookId)
  {
    BeginBusy();

    var res = viewerDatabase.getReadingInfo(bookId);

    EndBusy();

    return res;
  }

  public LeftMenuThumbnailWrapper[] ViewerAction()
  {
    BeginBusy();

    var list = viewerDatabase.getLeftMenuThumbnailArray();

    EndBusy();

    // A null result becomes an empty array, so callers can iterate without a null check.
    return list ?? new LeftMenuThumbnailWrapper[0];
  }

  public AnnotationWrapper GetAnnotation(int annotationId)
  {
    BeginBusy();

    var res = viewerDatabase.getAnnotation(annotationId);

    EndBusy();

    return res;
  }

  public bool DeleteAnnotation(int annotationId)
  {
    // Writes run through InvokeOnUiThread and return the delegate's result, unlike the reads
    // above.
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.deleteAnnotation(annotationId);
    });
  }

  public bool DeleteBookmark(int bookmarkId)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.deleteBookmark(bookmarkId);
    });
  }

  public int ViewerAction(AnnotationWrapper param)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.insertAnnotation(param);
    });
  }

  public bool ViewerAction(
    int bookId,
    String versionStamp,
    int hookId,
    String content)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateAnnotation(bookId, versionStamp, hookId, content);
    });
  }

  public int AddBookmark(AnnotationWrapper param)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.insertBookmark(param);
    });
  }

  public bool ViewerAction(ReadingWrapper param)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateReadingProperty(param);
    });
  }

  public bool ViewerAction(int bookId, double progress)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateReadProgress(bookId, progress);
    });
  }

  public bool ViewerAction(int bookId, long pageNumber)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateLastRead(bookId, pageNumber);
    });
  }

  public bool UpdateLastReadForReBook(int bookId, long pageNumber)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateLastReadForReBook(bookId, pageNumber);
    });
  }

  public bool ViewerAction(int bookId, CLI_VIEWER_TURNING_TYPE turningType)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateLastTurning(bookId, turningType);
    });
  }

  public bool ViewerAction(String contentsId, int revision)
  {
    return InvokeOnUiThread(delegate
    {
      return viewerDatabase.updateRevision(contentsId, revision);
    });
  }

  public BookAuthorAndPublisherWrapper GetBookAuthorAndPublisher(int bookId)
  {
    BeginBusy();

    var result = viewerDatabase.getBookAuthorAndPublisher(bookId);

    EndBusy();

    return result;
  }

  private CheckNextTitleDataWrapper CheckNextTitle(int bookId)
  {
    BeginBusy();

    var result = viewerDatabase.isExistsNextTitle(bookId);

    EndBusy();

    return result;
  }

  private CheckNextTitleDataWrapper CheckBeforeTitle(int bookId)
  {
    BeginBusy();

    var result = viewerDatabase.isExistsBeforeTitle(bookId);

    EndBusy();

    return result;
  }

  /// <summary>
  /// Unlike the other reads, this call is not wrapped in BeginBusy and EndBusy.
  /// </summary>
  public bool CheckJsonFile(int bookId)
  {
    return viewerDatabase.checkJsonFile(bookId);
  }

  /// <summary>
  /// forwardFlag picks the next or previous title. A null answer is passed back as-is, and one
  /// pointing at the same bookId is marked API_FAILED. The statuses TITLE_NOT_EXISTS, TITLE_EXISTS
  /// and GET_NEXT_CONTENTS return untouched. Any other status also returns untouched when
  /// onlyCheckFlag is set; otherwise it starts a store search that fills in the neighbor's title,
  /// thumbnail, item and program ids and a purchase-based status.
  /// </summary>
  public CheckNextTitleDataWrapper ViewerAction(int bookId, bool forwardFlag, bool onlyCheckFlag)
  {
    var result = forwardFlag ? CheckNextTitle(bookId) : CheckBeforeTitle(bookId);

    if ((result == null))
    {
      return result;
    }

    if (bookId == result.bookIdNext)
    {
      result.status = CLI_CHECK_NEXT_TITLE.API_FAILED;

      return result;
    }

    switch (result.status)
    {
      case CLI_CHECK_NEXT_TITLE.TITLE_NOT_EXISTS:
      case CLI_CHECK_NEXT_TITLE.TITLE_EXISTS:
      case CLI_CHECK_NEXT_TITLE.GET_NEXT_CONTENTS:
        return result;
      default:
        {
          if ((onlyCheckFlag))
          {
            return result;
          }

          var titleId = result.titleIdNext;
          var titleNo = result.titleNoNext;

          // Without a positive title number and a non-blank title id there is nothing to match in
          // the search results.
          if (titleNo <= 0 ||
              string.IsNullOrWhiteSpace(titleId))
          {
            result.status = CLI_CHECK_NEXT_TITLE.NEXT_TITLE_NOT_SUPPORTED;

            return result;
          }

          if (bookService == null)
          {
            bookService = new BookServiceWrapper();
          }

          var programList = bookService.searchBooks(string.Empty, true, result.titleIdNext, StringDecoder.GetString(-905212516), 0, string.Empty);

          if (programList == null ||
              programList.programArray == null)
          {
            var lastErrMsg = string.Empty;
            var lastErr = bookService.getLastError(ref lastErrMsg);
            // Throws for any non-SUCCESS error code, so API_FAILED is set only when the service
            // failed without reporting an error.
            StubBookService.ThrowForErrorCode(lastErr, lastErrMsg, null);

            result.status = CLI_CHECK_NEXT_TITLE.API_FAILED;

            return result;
          }

          var count = programList.programArray.Length;
          ProgramWrapper program = null;

          // Takes the first program whose titleNo matches; for example, titleNo 3 against programs
          // numbered 1, 2, 3 selects the third.
          for (var cnt = 0; cnt < count; cnt++)
          {
            var item = programList.programArray[cnt];

            if ((titleNo == item.titleNo))
            {
              program = item;
              break;
            }
          }

          if ((program == null))
          {
            result.status = CLI_CHECK_NEXT_TITLE.NEXT_TITLE_NOT_SUPPORTED;

            return result;
          }

          result.titleNext = program.title;
          result.nextTitleThumbnailUrl = program.thumbnailUrl;
          // Item id and purchase flag are taken from the first item of the program.
          result.itemId = program.itemArray[0].itemId;
          result.programId = program.programId;

          var boughtFlag = program.itemArray[0].boughtFlag;

          if ((boughtFlag))
          {
            if (syncService == null)
            {
              syncService = new SyncServiceWrapper();
            }

            // A purchase counts only if the sync service also returns a bibliography for the item;
            // a null answer downgrades it to not bought.
            var program2 =
              syncService.getBibliography(result.itemId, string.Empty, CLI_SYNC_CONTENT_TYPE.E_CONTENT);

            if ((program2 == null))
            {
              boughtFlag = false;
            }
          }

          // Bought and confirmed gives GET_NEXT_CONTENTS; otherwise GET_NEXT_CONTENTS_FAILED.
          result.status = (boughtFlag ? 
                            CLI_CHECK_NEXT_TITLE.GET_NEXT_CONTENTS : 
                            CLI_CHECK_NEXT_TITLE.GET_NEXT_CONTENTS_FAILED);
          return result;
        }
    }
  }
  /// <summary>
  /// Static and created lazily by whichever method needs it first, so one wrapper serves every
  /// instance.
  /// </summary>
  private static BookServiceWrapper bookService;
  public String GetStoreItemDetailUrl(String titleId)
  {
    if (bookService == null)
    {
      bookService = new BookServiceWrapper();
    }

    var url = bookService.getStoreItemDetailUrl(titleId);

    return url;
  }

  /// <summary>
  /// Created lazily and used only by the purchase check in the next-title lookup.
  /// </summary>
  private static SyncServiceWrapper syncService;
  public List<ProgramWrapper> SearchPrograms(string titleId)
  {
    if (bookService == null)
    {
      bookService = new BookServiceWrapper();
    }

    var result = bookService.searchBooks(string.Empty, true, titleId, StringDecoder.GetString(-905212516), 0, string.Empty);

    // Errors are raised through ThrowForErrorCode; null is returned only when the service reports
    // SUCCESS yet gives no program array.
    if (result == null ||
        result.programArray == null)
    {
      var lastErrMsg = string.Empty;
      var lastErr = bookService.getLastError(ref lastErrMsg);
      StubBookService.ThrowForErrorCode(lastErr, lastErrMsg, null);

      return null;
    }

    var list = new List<ProgramWrapper>();

    // Copies the references into a new list, so adding or removing entries does not alter the
    // service result's array.
    list.AddRange(result.programArray);

    return list;
  }

  public bool ViewerAction(String titleId, String contentsId, int review)
  {
    if (bookService == null)
    {
      bookService = new BookServiceWrapper();
    }

    return bookService.registerBookRating(titleId, contentsId, review);
  }

  public int GetBookRating(String contentsId)
  {
    if (bookService == null)
    {
      bookService = new BookServiceWrapper();
    }

    // Integer division halves the service value and drops any remainder; for example, 7 becomes 3
    // and 9 becomes 4.
    var result = bookService.getBookRating(contentsId) / 2;

    return result;
  }
}
