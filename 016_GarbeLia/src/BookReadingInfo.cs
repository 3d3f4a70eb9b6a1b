/*
 * Extends a book entry with its reading record, user notes, bookmarks, library program detail and
 * tag list, each attached after construction through a setter. The constructors only pass their
 * argument to the base class, so these fields stay null until set. Tags can be read publicly,
 * while the other getters are protected and meant for subclasses.
 */
using GarbeLia.Two.Model;

public class BookReadingInfo : OneBookInfo
{
    /// <summary>
    /// 讀書項目
    /// </summary>
    private Info.GarbeLia.Database.ReadingWrapper readingWrapper;
    /// <summary>
    /// 使用者筆記
    /// </summary>
    private Info.GarbeLia.Database.AnnotationWrapper[] annotationWrapperArray;
    /// <summary>
    /// 書籤
    /// </summary>
    private Info.GarbeLia.Database.AnnotationWrapper[] bookmarkArray;
    /// <summary>
    /// LibraryProgram DetailWrapper 下載節目
    /// </summary>
    private Info.GarbeLia.Database.LibraryProgramDetailWrapper libraryProgramDetailWrapper;
    /// <summary>
    /// 標籤列表
    /// </summary>
    private string[] tagArray;

    public BookReadingInfo()
    {
    }
    public BookReadingInfo(OneBookInfo source)
        : base(source)
    {
    }
    /// <summary>
    /// Builds the base entry from a library program detail, but does not store it in
    /// libraryProgramDetailWrapper; only SetLibraryDetail fills that field.
    /// </summary>
    public BookReadingInfo(Info.GarbeLia.Database.LibraryProgramDetailWrapper prog)
        : base(prog)
    {
    }
    public void SetReading(Info.GarbeLia.Database.ReadingWrapper r)
    {
        readingWrapper = r;
    }
    protected Info.GarbeLia.Database.ReadingWrapper GetReading()
    {
        return readingWrapper;
    }
    public void SetAnnotations(Info.GarbeLia.Database.AnnotationWrapper[] annotations)
    {
        annotationWrapperArray = annotations;
    }
    protected Info.GarbeLia.Database.AnnotationWrapper[] GetAnnotations()
    {
        return annotationWrapperArray;
    }
    /// <summary>
    /// Bookmarks use the same AnnotationWrapper type as notes but live in a separate array, so the
    /// two sets stay apart.
    /// </summary>
    public void SetBookmarks(Info.GarbeLia.Database.AnnotationWrapper[] bookmarks)
    {
        bookmarkArray = bookmarks;
    }
    protected Info.GarbeLia.Database.AnnotationWrapper[] GetBookmarks()
    {
        return bookmarkArray;
    }
    public void SetLibraryDetail(Info.GarbeLia.Database.LibraryProgramDetailWrapper prog)
    {
        libraryProgramDetailWrapper = prog;
    }
    protected Info.GarbeLia.Database.LibraryProgramDetailWrapper GetLibraryDetail()
    {
        return libraryProgramDetailWrapper;
    }
    public string[] GetTags()
    {
        return tagArray;
    }
    public void SetTags(string[] value)
    {
        this.tagArray = value;
    }
}
