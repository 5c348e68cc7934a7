using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace IxreRia.Devices
{
    /// <summary>
    /// Helpers of the device settings models: colours as text for the profile files (System.Drawing.Color is not
    /// XmlSerializable) and the outlines of the colour zones.
    /// </summary>
    internal static class SettingsXml
    {
        /// <summary>
        /// Number of colour layers of the keyboards (the panels name layers 1 to 4).
        /// </summary>
        internal const uint LayerCount = 4;

        /// <summary>
        /// Scale of the zone outlines in the settings panels' zone lists to the outlines on the key picture (800 x 320).
        /// </summary>
        internal const double SmallScale = 0.375;

        /// <summary>
        /// Colour as "AARRGGBB" (hex).
        /// </summary>
        internal static string ToText(System.Drawing.Color color)
        {
            return color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Colour from "AARRGGBB" (hex, a leading '#' is allowed); empty or unreadable text gives black.
        /// </summary>
        internal static System.Drawing.Color FromText(string text)
        {
            int argb;
            if (text != null && int.TryParse(text.Trim().TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
            {
                return System.Drawing.Color.FromArgb(argb);
            }
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Outline of a rectangular zone (clockwise from the top left corner).
        /// </summary>
        internal static List<Point> Rectangle(double x, double y, double width, double height)
        {
            return new List<Point> { new Point(x, y), new Point(x + width, y), new Point(x + width, y + height), new Point(x, y + height) };
        }

        /// <summary>
        /// The three parts of a keyboard (left, middle, right) on the key picture, scaled by <paramref name="scale"/>.
        /// </summary>
        internal static List<List<Point>> ThreeParts(double scale)
        {
            return Scale(scale, Rectangle(20, 40, 250, 240), Rectangle(275, 40, 250, 240), Rectangle(530, 40, 250, 240));
        }

        /// <summary>
        /// The two halves of a keyboard (left, right) on the key picture, scaled by <paramref name="scale"/>.
        /// </summary>
        internal static List<List<Point>> TwoHalves(double scale)
        {
            return Scale(scale, Rectangle(20, 40, 375, 240), Rectangle(405, 40, 375, 240));
        }

        /// <summary>
        /// The outlines multiplied by <paramref name="scale"/>.
        /// </summary>
        internal static List<List<Point>> Scale(double scale, params List<Point>[] outlines)
        {
            List<List<Point>> zones = new List<List<Point>>();
            foreach (List<Point> outline in outlines)
            {
                zones.Add(outline.ConvertAll(p => new Point(p.X * scale, p.Y * scale)));
            }
            return zones;
        }

        /// <summary>
        /// Layers 0..count-1, each made by <paramref name="create"/>.
        /// </summary>
        internal static Dictionary<uint, T> NewLayers<T>(uint count, Func<T> create)
        {
            Dictionary<uint, T> layers = new Dictionary<uint, T>();
            for (uint i = 0; i < count; i++)
            {
                layers.Add(i, create());
            }
            return layers;
        }
    }
}
