using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dalneto.Utils.Controls.Utils
{
    /// <summary>
    /// Finds where an element stands in the visual tree: inside a scrollbar, in the frame of a
    /// ScrollViewer, or as a child of a given type.
    /// </summary>
    public static class ElementsChecker
    {
        /// <summary>
        /// True when the element is a ScrollBar or lies inside one (its thumb, track, buttons).
        /// </summary>
        public static bool IsPartsOfScrollbar(DependencyObject element)
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                if (current is ScrollBar)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the element belongs to the frame of a ScrollViewer outside its content, such as
        /// the corner between the two scrollbars; content shown through the ScrollContentPresenter
        /// is not part of it.
        /// </summary>
        public static bool IsPartsOfScrollbarSpecialparts(DependencyObject element)
        {
            for (var current = element; current != null; current = GetParent(current))
            {
                if (current is ScrollContentPresenter)
                {
                    return false;
                }
                if (current is ScrollViewer)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search of the visual children for the first T, with the given name unless
        /// name is null. Returns null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T;
                if (found != null && (name == null || (child is FrameworkElement && ((FrameworkElement)child).Name == name)))
                {
                    return found;
                }
                found = FindVisualChild<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element);
            }
            return LogicalTreeHelper.GetParent(element);
        }
    }
}
