/*
 * Data for one drawing annotation: an id, a last-date value, a JSON version number, a line width
 * and the list of strokes, each a GraffitiLine. Every property reads and writes its field
 * directly. The stroke list starts null and is held by reference, so changes to the assigned list
 * show through.
 */
using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 落書き
    /// </summary>
    public class GraffitiAnnotation
    {
        private string _graffitiId;

        public string graffitiId
        {
            get { return _graffitiId; }
            set { _graffitiId = value; }
        }

        /// <summary>
        /// A raw long. This class fixes no unit or epoch for it.
        /// </summary>
        private long _lastDate;

        public long lastDate
        {
            get { return _lastDate; }
            set { _lastDate = value; }
        }

        private double _jsonVersion;

        public double jsonVersion
        {
            get { return _jsonVersion; }
            set { _jsonVersion = value; }
        }

        private GraffitiLineWidth _lineWidth;

        public GraffitiLineWidth lineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }

        private List<GraffitiLine> _graffitiLineArray;

        public List<GraffitiLine> graffitiLineArray
        {
            get { return _graffitiLineArray; }
            set { _graffitiLineArray = value; }
        }
    }
}
