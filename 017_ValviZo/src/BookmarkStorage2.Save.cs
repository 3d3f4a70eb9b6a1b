using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;

sealed partial class BookmarkStorage2 {
    /// <summary>
    /// Writes one annotation of the book, the reverse of Load: a new one (no AnnotationIndex yet)
    /// is added, a stored one is updated. The colour goes back as #AARRGGBB. Returns the id.
    /// </summary>
    private int Save(Bookmark bookmark) {
        var annotation = new AnnotationWrapper {
            annotationId = bookmark.AnnotationIndex,
            bookId = _contentId,
            markType = (CLI_ANNOTATION_TYPE)bookmark.MarkType,
            startIndex = bookmark.StartCharacterIndex,
            endIndex = bookmark.EndCharacterIndex,
            body = bookmark.Title,
            comment = bookmark.Comment,
            markColor = string.Format("#{0:X8}", bookmark.Color),
        };
        var repository = ViewModelLocator.GetViewerRepository();
        return bookmark.AnnotationIndex > 0 ? repository.InsertAnnotationRecord(annotation) : repository.AddAnnotation(annotation);
    }
}
