/*
 * Pairs an anchor with a marker number and an x, y position; it stores only what its constructor
 * is given.
 */
namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
    internal class Marker
    {
        public Anchor anchor;
        public int markerNumber;
        public int x;
        public int y;

        public Marker(Anchor a, int n, int x, int y)
        {
            this.anchor = a;
            this.markerNumber = n;
            this.x = x;
            this.y = y;
        }
    }
}
