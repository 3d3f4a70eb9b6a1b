/*
 * Holds the start and end points of a selection.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
    class SelectionPoints
    {
        public Point Start { set; get; }
        public Point End { set; get; }
    }
}
