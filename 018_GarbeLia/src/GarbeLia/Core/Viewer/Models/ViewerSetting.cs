/*
 * Holds the viewer options kept for one book: identifying keys, font and scaling, text direction,
 * line spacing, and window size and state. Each property is a plain get/set over its private
 * field, with no checks, conversions or change events, so values come back exactly as they were
 * assigned.
 */
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models
{
    public class ViewerSetting
    {
        #region private fields
        /// <summary>
        /// The three string keys are null on a new instance until a caller fills them in.
        /// </summary>
        private string _SettingId;
        private string _BookId;
        private string _FilePath;
        private string _Font;
        /// <summary>
        /// Both scales start at zero, not one, so a reader that multiplies by them before they are
        /// set gets zero; FontScale is a double and PageScale a float, so copying FontScale into
        /// PageScale needs an explicit cast.
        /// </summary>
        private double _FontScale;
        private float _PageScale;
        /// <summary>
        /// Text direction is stored as a raw short, and its values are not defined here.
        /// </summary>
        private short _TextDirection;
        private bool _UseDefaultContentTextDirection;
        private SpacingLevel _LineSpacing;
        private double _WindowWidth;
        private double _WindowHeight;
        /// <summary>
        /// Nothing here stops MaxWindow and FullScreenWindow from both being true at once.
        /// </summary>
        private bool _MaxWindow;
        private bool _FullScreenWindow;
        #endregion
        #region public properties
        public string SettingId
        {
            get { return _SettingId; }
            set { _SettingId = value; }
        }

        public string BookId
        {
            get { return _BookId; }
            set { _BookId = value; }
        }

        public string FilePath
        {
            get { return _FilePath; }
            set { _FilePath = value; }
        }

        public string Font
        {
            get { return _Font; }
            set { _Font = value; }
        }

        public double FontScale
        {
            get { return _FontScale; }
            set { _FontScale = value; }
        }

        public float PageScale
        {
            get { return _PageScale; }
            set { _PageScale = value; }
        }

        public short TextDirection
        {
            get { return _TextDirection; }
            set { _TextDirection = value; }
        }

        public bool UseDefaultContentTextDirection
        {
            get { return _UseDefaultContentTextDirection; }
            set { _UseDefaultContentTextDirection = value; }
        }

        public SpacingLevel LineSpacing
        {
            get { return _LineSpacing; }
            set { _LineSpacing = value; }
        }

        public double WindowWidth
        {
            get { return _WindowWidth; }
            set { _WindowWidth = value; }
        }

        public double WindowHeight
        {
            get { return _WindowHeight; }
            set { _WindowHeight = value; }
        }

        public bool MaxWindow
        {
            get { return _MaxWindow; }
            set { _MaxWindow = value; }
        }

        public bool FullScreenWindow
        {
            get { return _FullScreenWindow; }
            set { _FullScreenWindow = value; }
        }
        #endregion
    }
}
