using System.Linq;
using System.Windows;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;

sealed partial class BookmarkStorage2 {
    /// <summary>
    /// Writes one annotation of the book, the reverse of Load: a new one (no AnnotationIndex yet)
    /// is added, a stored one is updated. The colour goes back as #AARRGGBB, a drawing with its
    /// lines and points. Returns the id.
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
            graffiti = bookmark.GraffitiAnnotation == null ? null : new GraffitiAnnotationWrapper {
                graffitiId = bookmark.GraffitiAnnotation.graffitiId,
                lastDate = bookmark.GraffitiAnnotation.lastDate,
                jsonVersion = bookmark.GraffitiAnnotation.jsonVersion,
                lineWidth = (CLI_GRAFFITI_LINE_WIDTH)bookmark.GraffitiAnnotation.lineWidth,
                graffitiLineArray = bookmark.GraffitiAnnotation.graffitiLineArray.Select(line => new GraffitiLineWrapper {
                    startPoint = ToPointObj(line.startPoint),
                    endPoint = ToPointObj(line.endPoint),
                    pointArray = line.pointArray.Select(ToPointObj).ToArray(),
                }).ToArray(),
            },
        };
        var repository = ViewModelLocator.GetViewerRepository();
        return bookmark.AnnotationIndex > 0 ? repository.InsertAnnotationRecord(annotation) : repository.AddAnnotation(annotation);
    }

    private static PointObjWrapper ToPointObj(Point point) {
        return new PointObjWrapper { x = point.X, y = point.Y };
    }
}
