// Stand-in for Microsoft.Expression.Drawing (Blend SDK, not served): the ed:Arc shape that the
// CircularProgress views spin. It draws the band between the ellipse that fills its layout slot and
// one ArcThickness pixels inside it, from StartAngle to EndAngle in degrees, clockwise from the top.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Expression.Drawing
{
    /// <summary>
    /// Only Pixel is defined here, while the Blend SDK's UnitType also has Percent.
    /// </summary>
    public enum UnitType
    {
        Pixel,
    }

    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessProperty =
            DependencyProperty.Register("ArcThickness", typeof(double), typeof(Arc),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessUnitProperty =
            DependencyProperty.Register("ArcThicknessUnit", typeof(UnitType), typeof(Arc),
                new FrameworkPropertyMetadata(UnitType.Pixel, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        /// <summary>
        /// ArcThicknessUnit is stored and triggers a re-render, but DefiningGeometry never reads
        /// it, so ArcThickness is always taken as pixels, whereas the Blend SDK's Arc also honours
        /// a Percent thickness.
        /// </summary>
        public UnitType ArcThicknessUnit
        {
            get { return (UnitType)GetValue(ArcThicknessUnitProperty); }
            set { SetValue(ArcThicknessUnitProperty, value); }
        }

        // The arc takes the size its parent gives it, so layout does not depend on the geometry.
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width,
                            double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var pen = Stroke == null || StrokeThickness <= 0 ? null : new Pen(Stroke, StrokeThickness);
            drawingContext.DrawGeometry(Fill, pen, DefiningGeometry);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double rx = RenderSize.Width / 2, ry = RenderSize.Height / 2;
                if (rx <= 0 || ry <= 0)
                    return Geometry.Empty;
                var center = new Point(rx, ry);
                double t = Math.Max(0, Math.Min(ArcThickness, Math.Min(rx, ry)));
                double sweep = EndAngle - StartAngle;
                if (Math.Abs(sweep) >= 360)
                {
                    var ring = new GeometryGroup { FillRule = FillRule.EvenOdd };
                    ring.Children.Add(new EllipseGeometry(center, rx, ry));
                    if (t < Math.Min(rx, ry))
                        ring.Children.Add(new EllipseGeometry(center, rx - t, ry - t));
                    return ring;
                }
                bool large = Math.Abs(sweep) > 180;
                var clockwise = sweep >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                var counter = sweep >= 0 ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;
                var figure = new PathFigure { StartPoint = PointAt(center, rx, ry, StartAngle), IsClosed = true };
                figure.Segments.Add(new ArcSegment(PointAt(center, rx, ry, EndAngle), new Size(rx, ry), 0, large, clockwise, true));
                if (t > 0)
                {
                    figure.Segments.Add(new LineSegment(PointAt(center, rx - t, ry - t, EndAngle), true));
                    figure.Segments.Add(new ArcSegment(PointAt(center, rx - t, ry - t, StartAngle), new Size(rx - t, ry - t), 0, large, counter, true));
                }
                else
                {
                    figure.IsClosed = false;
                }
                var geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                return geometry;
            }
        }

        private static Point PointAt(Point center, double rx, double ry, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Point(center.X + rx * Math.Sin(radians), center.Y - ry * Math.Cos(radians));
        }
    }
}
