/*
 * Adapts the viewer repository's annotation records to the reader engine's Bookmark model for one
 * content item. The constructor maps the content id string to a library id once. Load reads every
 * stored annotation for that id and converts colors and graffiti strokes. Add and Update write
 * through the Save overload that takes a bookmark, and Remove deletes by annotation index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;
using Point = System.Windows.Point;
using Dalneto.Utils.Controls.Utils;

sealed partial class BookmarkStorage2 : IAnnotationStorage {
    public event EventHandler StorageDataUpdated;

    /// <summary>
    /// -1 marks an unresolved library id. Load returns an empty list for it without querying the
    /// repository.
    /// </summary>
    private int _contentId = -1;

    public BookmarkStorage2(string contendId) {
        _contentId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(contendId);
    }

    public bool CanSave {
        get { return true; }
    }

    public List<Bookmark> Load() {

        var list = new List<Bookmark>();
        if (_contentId == -1)
            return list;
        var bookmarkList = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().GetAnnotationArray(_contentId);
        if (bookmarkList != null) {
            foreach (var bm in bookmarkList) {
                var color0 = ARGBColorUtil.Parse(bm.markColor, ResourceStrings.LoadString(1043342439));
                // Packs the channels into one int as 0xAARRGGBB. For example, A=255, R=16, G=32,
                // B=48 gives 0xFF102030, which is negative as an int because the alpha byte fills
                // the sign bit.
                int color1 = (color0.A << 24) | (color0.R << 16) | (color0.G << 8) | (color0.B);

                Bookmark b = new Bookmark() {
                    AnnotationIndex = bm.annotationId,
                    StartCharacterIndex = bm.startIndex,
                    EndCharacterIndex = bm.endIndex,
                    Title = bm.body,
                    Comment = bm.comment,
                    Color = color1,
                    MarkType = (int)bm.markType
                };
                // Only annotations that carry graffiti get a GraffitiAnnotation; plain bookmarks
                // leave it unset.
                if(bm.graffiti != null) {
                    b.GraffitiAnnotation = new GraffitiAnnotation();

                    b.GraffitiAnnotation.graffitiId = bm.graffiti.graffitiId;
                    b.GraffitiAnnotation.lastDate = bm.graffiti.lastDate;
                    b.GraffitiAnnotation.jsonVersion = bm.graffiti.jsonVersion;
                    // The stored integer is cast directly, so its numbering has to match the
                    // GraffitiLineWidth enum.
                    b.GraffitiAnnotation.lineWidth = (GraffitiLineWidth)bm.graffiti.lineWidth;

                    List<GraffitiLine> lines = new List<GraffitiLine>();
                    
                    // Each stored line becomes a GraffitiLine whose start, end and intermediate
                    // points are copied into WPF Points in their stored order.
                    foreach (GraffitiLineWrapper line in bm.graffiti.graffitiLineArray) {

                        GraffitiLine gLine = new GraffitiLine();

                        Point startPoint = new Point(line.startPoint.x, line.startPoint.y);
                        Point endPoint = new Point(line.endPoint.x, line.endPoint.y);

                        gLine.startPoint = startPoint;
                        gLine.endPoint = endPoint;
                        List<Point> pointList = new List<Point>();
                        foreach(PointObjWrapper pointObj in line.pointArray) {

                            pointList.Add(new Point(pointObj.x, pointObj.y));

                        }
                        gLine.pointArray = pointList;
                        lines.Add(gLine);
                    }
                    b.GraffitiAnnotation.graffitiLineArray = lines;
                }
                list.Add(b);
            }
        }
        return list;
    }

    public void Save() {
    }

    /// <summary>
    /// The id returned by Save is cast to int and written back through ref, so the caller's
    /// bookmark carries its new annotation index.
    /// </summary>
    public void Add(ref Bookmark bookmark) {
        var ret = Save(bookmark);
        bookmark.AnnotationIndex = (int)ret;
    }

    /// <summary>
    /// Takes the same Save path as Add but discards the returned id.
    /// </summary>
    public void Update(Bookmark bookmark) {
        Save(bookmark);
    }

    /// <summary>
    /// Deletion is keyed only on AnnotationIndex, so the bookmark needs an index obtained from Load
    /// or Add.
    /// </summary>
    public void Remove(Bookmark bookmark) {
        GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().DeleteAnnotation(bookmark.AnnotationIndex);
    }
}
