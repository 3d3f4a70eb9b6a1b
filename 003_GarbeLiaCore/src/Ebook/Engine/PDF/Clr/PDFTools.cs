namespace GarbeLia.Core.Ebook.Engine.PDF.Clr
{
    public static class PDFTools
    {
        /// <summary>
        /// Marks 32-bit ARGB pixels in place with the highlight colour bgcolor, like a marker pen:
        /// each colour channel keeps the darker of the pixel and bgcolor, and alpha is left as it is.
        /// </summary>
        public static unsafe void getHilighted(int bgcolor, int* data, int length)
        {
            for (int i = 0; i < length; i++)
            {
                int pixel = data[i];
                for (int shift = 0; shift < 24; shift += 8)
                {
                    int mask = 0xFF << shift;
                    if ((bgcolor & mask) < (pixel & mask))
                        pixel = (pixel & ~mask) | (bgcolor & mask);
                }
                data[i] = pixel;
            }
        }
    }
}
