/*
 * Animating one of these attached values, for example a DoubleAnimation on HorizontalOffset,
 * scrolls the ScrollViewer it sits on: each change calls the viewer's scroll method with the new
 * value. The static getter and setter pairs are what XAML and Storyboard property paths need in
 * order to reach an attached property.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValviZo
{
    /// <summary>
    /// Attached offsets of a ScrollViewer that an animation can drive: ScrollViewer's own
    /// HorizontalOffset and VerticalOffset are read-only, so each change here scrolls the viewer.
    /// </summary>
    public static class PropertyPaths
    {
        /// <summary>
        /// On an object that is not a ScrollViewer the value is stored but nothing scrolls; setting
        /// the value it already holds raises no change, so it does not scroll either.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(PropertyPaths),
                new PropertyMetadata(0d, (d, e) => (d as ScrollViewer)?.ScrollToHorizontalOffset((double)e.NewValue)));

        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(PropertyPaths),
                new PropertyMetadata(0d, (d, e) => (d as ScrollViewer)?.ScrollToVerticalOffset((double)e.NewValue)));

        public static double GetHorizontalOffset(DependencyObject d) { return (double)d.GetValue(HorizontalOffsetProperty); }

        public static void SetHorizontalOffset(DependencyObject d, double value) { d.SetValue(HorizontalOffsetProperty, value); }

        public static double GetVerticalOffset(DependencyObject d) { return (double)d.GetValue(VerticalOffsetProperty); }

        public static void SetVerticalOffset(DependencyObject d, double value) { d.SetValue(VerticalOffsetProperty, value); }
    }
}
