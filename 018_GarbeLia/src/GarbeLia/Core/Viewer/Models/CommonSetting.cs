/*
 * Holds viewer-wide options shared across books: page layout, transition, effect and brightness,
 * several on/off switches, and the graffiti colour type and line width. Every property is a plain
 * get/set over its private field with no validation or change events, so whatever a caller assigns
 * is kept unchanged until the next assignment. A new instance starts with all switches false, both
 * ints at zero and each enum at its zero value.
 */
namespace GarbeLia.Core.Viewer.Models
{
    public class CommonSetting
    {
        #region private fields
        /// <summary>
        /// The four enum fields hold whichever member has the value zero until a caller sets them.
        /// </summary>
        private PageLayout _PageLayout;
        private PageTransition _PageTransition;
        private PageEffect _PageEffect;
        private PageBright _PageBright;
        private bool _EnableNombre;
        private bool _PageDoubleClick;
        private bool _MaskTransmission;
        private bool _IsDrawGraffiti;
        /// <summary>
        /// Both graffiti values are raw ints, and nothing here limits their range, so zero or
        /// negative values are stored as given.
        /// </summary>
        private int _GraffitiColorType;
        private int _GraffitiLineWidth;
        private bool _ReadLastOpenTop;
        private bool _PinchOperation;
        private bool _IsEnergySave;
        #endregion
        #region public properties
        public PageLayout PageLayout
        {
            get { return _PageLayout; }
            set { _PageLayout = value; }
        }

        public PageTransition PageTransition
        {
            get { return _PageTransition; }
            set { _PageTransition = value; }
        }

        public PageEffect PageEffect
        {
            get { return _PageEffect; }
            set { _PageEffect = value; }
        }

        public PageBright PageBright
        {
            get { return _PageBright; }
            set { _PageBright = value; }
        }

        public bool EnableNombre
        {
            get { return _EnableNombre; }
            set { _EnableNombre = value; }
        }

        public bool PageDoubleClick
        {
            get { return _PageDoubleClick; }
            set { _PageDoubleClick = value; }
        }

        public bool MaskTransmission
        {
            get { return _MaskTransmission; }
            set { _MaskTransmission = value; }
        }

        public bool IsDrawGraffiti
        {
            get { return _IsDrawGraffiti; }
            set { _IsDrawGraffiti = value; }
        }

        public int GraffitiColorType
        {
            get { return _GraffitiColorType; }
            set { _GraffitiColorType = value; }
        }


        public int GraffitiLineWidth
        {
            get { return _GraffitiLineWidth; }
            set { _GraffitiLineWidth = value; }
        }

        public bool ReadLastOpenTop
        {
            get { return _ReadLastOpenTop; }
            set { _ReadLastOpenTop = value; }
        }


        public bool PinchOperation
        {
            get { return _PinchOperation; }
            set { _PinchOperation = value; }
        }

        /// <summary>
        /// Like the other switches, this is false on a new instance.
        /// </summary>
        public bool IsEnergySave
        {
            get { return _IsEnergySave; }
            set { _IsEnergySave = value; }
        }
        #endregion
    }
}
