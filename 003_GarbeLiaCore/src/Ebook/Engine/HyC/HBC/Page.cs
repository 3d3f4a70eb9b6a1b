/*
 * Holds one page's image source, geometry, spread, position and anchors, with a deep copy and a
 * field-by-field comparison. Clone copies each anchor through Anchor.Clone, so changes to the
 * copy's anchors do not reach the original's list.
 */
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
    internal class Page
    {
        public List<Anchor> anchors { get; set; }
        public int pageNumber { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public PageSpread pageSpread { get; set; }
        public PagePosition pagePosition { get; set; }
        public string file { get; set; }

        /// <summary>
        /// Defaults are PageSpread.Half, PagePosition.None, an empty file and no anchors; the
        /// non-null file and list let code such as PageDescription and Equals use them without null
        /// checks.
        /// </summary>
        public Page()
        {
            this.pageNumber = 1;
            this.x = 0;
            this.y = 0;
            this.width = 0;
            this.height = 0;
            this.pageSpread = PageSpread.Half;
            this.pagePosition = PagePosition.None;
            this.file = "";
            this.anchors = new List<Anchor>();
        }

        public Page Clone()
        {
            return new Page
            {
                file = (string)this.file.Clone(),
                pageNumber = this.pageNumber,
                x = this.x,
                y = this.y,
                width = this.width,
                height = this.height,
                pageSpread = this.pageSpread,
                pagePosition = this.pagePosition,
                anchors = this.anchors.ConvertAll(x => x.Clone()),
            };
        }

        /// <summary>
        /// Anchors must match in count and order; pageNumber is not compared, so pages that differ
        /// only in number count as equal.
        /// </summary>
        public bool Equals(Page p)
        {
            if (this.anchors.Count != p.anchors.Count) return false;
            for (int i = 0; i < this.anchors.Count; i++)
            {
                if (!this.anchors[i].Equals(p.anchors[i])) return false;
            }
            if (
                this.pageSpread == p.pageSpread
                && this.pagePosition == p.pagePosition
                && this.file.Equals(p.file)
                && this.x.Equals(p.x)
                && this.y.Equals(p.y)
                && this.width.Equals(p.width)
                && this.height.Equals(p.height)) return true;
            return false;
        }
    }
}
