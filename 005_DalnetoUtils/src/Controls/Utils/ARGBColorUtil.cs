using System;
using System.Globalization;
using System.Windows.Media;

namespace Dalneto.Utils.Controls.Utils
{
    /// <summary>
    /// Converts the hexadecimal colour text that the library database and the store keep
    /// ("RRGGBB", or "AARRGGBB" with alpha, "#" allowed in front) to and from Color.
    /// </summary>
    public static class ARGBColorUtil
    {
        /// <summary>
        /// Parses colour text; throws FormatException when it is not 6 or 8 hexadecimal digits.
        /// </summary>
        public static Color Parse(string text)
        {
            uint argb;
            if (!TryParseARGB(text, out argb))
            {
                throw new FormatException("Not an ARGB colour: " + text);
            }
            return FromARGB(argb);
        }

        /// <summary>
        /// Parses colour text, and falls back to defaultColor, hexadecimal or a colour name such as
        /// "Yellow", when the text is empty or not a colour.
        /// </summary>
        public static Color Parse(string text, string defaultColor)
        {
            uint argb;
            if (TryParseARGB(text, out argb) || TryParseARGB(defaultColor, out argb))
            {
                return FromARGB(argb);
            }
            return (Color)ColorConverter.ConvertFromString(defaultColor);
        }

        /// <summary>
        /// Writes the colour as "RRGGBB"; alpha is dropped.
        /// </summary>
        public static string ToStringRGB(Color color)
        {
            return FormatRGB((uint)(color.A << 24 | color.R << 16 | color.G << 8 | color.B));
        }

        /// <summary>
        /// Writes the RGB part of a 0xAARRGGBB value as six upper-case hexadecimal digits.
        /// </summary>
        private static string FormatRGB(uint argb)
        {
            return (argb & 0xFFFFFF).ToString("X6", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads "RRGGBB" as an opaque colour and "AARRGGBB" with its alpha, into 0xAARRGGBB.
        /// </summary>
        private static bool TryParseARGB(string text, out uint argb)
        {
            argb = 0;
            if (text == null)
            {
                return false;
            }
            text = text.Trim();
            if (text.StartsWith("#"))
            {
                text = text.Substring(1);
            }
            if ((text.Length != 6 && text.Length != 8)
                || !uint.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
            {
                return false;
            }
            if (text.Length == 6)
            {
                argb |= 0xFF000000;
            }
            return true;
        }

        private static Color FromARGB(uint argb)
        {
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
