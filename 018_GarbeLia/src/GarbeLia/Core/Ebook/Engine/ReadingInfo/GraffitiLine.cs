/*
 * One stroke: start and end points plus the intermediate points as a list of WPF Point values.
 * Points are structs and are copied on get and set, while the list is shared by reference and
 * starts null.
 */
using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    public class GraffitiLine
    {
        private Point _startPoint;

        public Point startPoint
        {
            get { return _startPoint; }
            set { _startPoint = value; }
        }

        private Point _endPoint;

        public Point endPoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }

        private List<Point> _pointArray;

        public List<Point> pointArray
        {
            get { return _pointArray; }
            set { _pointArray = value; }
        }
    }
}
