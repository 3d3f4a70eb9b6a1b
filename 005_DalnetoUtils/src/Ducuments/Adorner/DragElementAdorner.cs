/*
 * Draws a semi-transparent, live picture of a dragged element in an adorner layer and moves it to
 * the positions written to X and Y. The offset captured at construction keeps the grabbed point
 * under the pointer. Each write to X or Y asks the parent adorner layer to query
 * GetDesiredTransform again, which adds the translation.
 */
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Dalneto.Utils.Ducuments.Adorner
{
    public class DragElementAdorner : System.Windows.Documents.Adorner
    {
        #region Fields
        private Rectangle _dragImage;
        private Point     _offset;
        private double    _x;
        private double    _y;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates no image, so the adorner has no visual children and measures to an empty size.
        /// </summary>
        public DragElementAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        public DragElementAdorner(UIElement adornedElement, UIElement dragElement, double opacity)
            : base(adornedElement)
        {
            _dragImage = new Rectangle()
            {
                Width   = dragElement.RenderSize.Width,
                Height  = dragElement.RenderSize.Height,
                Fill    = new VisualBrush(dragElement),
                Opacity = opacity
            };
            // Pointer position relative to the dragged element when the adorner is made, for
            // example a grab 10 units from its left edge.
            _offset = (Point) Mouse.PrimaryDevice.GetPosition(dragElement);
        }
        #endregion

        #region Properties
        public double X
        {
            get
            {
                return _x;
            }

            set
            {
                // With an offset X of 10, setting X to 100 stores 90, so the picture's left edge
                // sits 10 to the left of the pointer. The adorner must already be in an
                // AdornerLayer, because Parent is cast and used here.
                _x = value - _offset.X;
                ((AdornerLayer) this.Parent).Update(this.AdornedElement);
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }

            set
            {
                _y = value - _offset.Y;
                ((AdornerLayer) this.Parent).Update(this.AdornedElement);
            }
        }
        #endregion

        #region Overrides
        protected override Visual GetVisualChild(int index)
        {
            return _dragImage;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _dragImage == null ? 0 : 1;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (_dragImage == null)
                return new Size();
            _dragImage.Measure(constraint);
            return _dragImage.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_dragImage != null)
                _dragImage.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup group = new GeneralTransformGroup()
            {
                Children = { base.GetDesiredTransform(transform), new TranslateTransform(this.X, this.Y) }
            };
            return group;
        }
        #endregion
    }
}
