/*
 * Represents one large lighting zone as a WPF dependency object, built from a polygon outline and
 * a System.Drawing color. The constructor keeps the points and derives a padded bounding box from
 * them through the private scan helpers, exposed read-only as DX, DY, W and H. Color, visibility,
 * brightness and hover state live in registered dependency properties so bindings see changes, and
 * BackgroundColor converts between the caller's System.Drawing color and the WPF color the
 * property stores.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxreRia.Devices;
using System.Xml.Serialization;

namespace BrateNix.LORVETIA
{
    [XmlRoot(Namespace = "BrateNix.LORVETIA")]
    public class ColorZoneLarge : DependencyObject
    {        
        /// <summary>
        /// Bounding box of the outline, padded by the constructor and not written anywhere else.
        /// </summary>
        double x, y, w, h;
        Guid colorZoneID;
        PointCollection lp;
        int brightness = 0;
        BitmapImage biSource = new BitmapImage();

        /// <summary>
        /// Leaves lp null and the box at zero, so PolygonPoints returns null and DX, DY, W and H
        /// return 0 for an instance made this way.
        /// </summary>
        internal ColorZoneLarge() { }

        public ColorZoneLarge(Guid zoneID, List<System.Windows.Point> Points, System.Drawing.Color zoneColor)
        {
            if (Points == null)
            {
                // A null list becomes empty: GetMinXY then gives (0,0) and GetW and GetH give 0,
                // so the box ends up at x = y = -1 with w = h = 3.
                Points = new List<System.Windows.Point>();
            }
            lp = new PointCollection(Points);
            System.Windows.Point p = GetMinXY(lp);
            // The box starts one unit left of and above the outline and reaches two units past its
            // right and bottom edges. Example: points (10,20), (30,25), (15,40) give width 20 and
            // height 20, so w = 23, h = 23, x = 9, y = 19, and the right edge 9 + 23 = 32 is maxX
            // + 2.
            w = GetW(lp) + 3;
            h = GetH(lp) + 3;
            x = p.X - 1;
            y = p.Y - 1;
            BackgroundColor = zoneColor;
            colorZoneID = zoneID;
        }

        public System.Windows.Visibility IsItemVisibile
        {
            get
            {
                return (System.Windows.Visibility)GetValue(IsItemVisibileProperty);
            }

            set
            {
                SetValue(IsItemVisibileProperty, value);
            }
        }

        public System.Drawing.Color BackgroundColor
        {
            get
            {
                // Rebuilt from the stored ARGB bytes on each read, so a named color such as
                // Color.Red comes back as an unnamed color with the same bytes and does not
                // compare equal to the named one.
                return ColorFromWPF((System.Windows.Media.Color)(GetValue(ColorZoneLarge.BackgroundColorProperty)));
            }
            set
            {
                SetValue(ColorZoneLarge.BackgroundColorProperty, ColorFromWF(value));
            }
        }

        public int ZoneBrightness
        {
            get
            {
                return (int)(GetValue(ColorZoneLarge.ZoneBrightnessProperty));
            }
            set
            {
                SetValue(ColorZoneLarge.ZoneBrightnessProperty, value);
            }
        }

        public bool UserMouseOver
        {
            get
            {
                return (bool)(GetValue(ColorZoneLarge.UserMouseOverProperty));
            }
            set
            {
                SetValue(ColorZoneLarge.UserMouseOverProperty, value);
            }
        }

        public BitmapImage ImgSource
        {
            get
            {
                return biSource;
            }
        }        

        static public DependencyProperty IsItemVisibileProperty = DependencyProperty.Register("IsItemVisibile", typeof(System.Windows.Visibility), typeof(ColorZoneLarge), new UIPropertyMetadata(System.Windows.Visibility.Visible));
        static readonly public DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor",
            typeof(System.Windows.Media.Color),
            typeof(ColorZoneLarge), new UIPropertyMetadata(System.Windows.Media.Colors.Gray));

        static readonly public DependencyProperty ZoneBrightnessProperty =
            DependencyProperty.Register("ZoneBrightness",
            typeof(int), typeof(ColorZoneLarge), new UIPropertyMetadata(0));

        static public DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(ColorZoneLarge), new UIPropertyMetadata(false));

        public class ColorZoneException : System.Exception
        {
            public ColorZoneException()
            {
            }
        }

        /// <summary>
        /// Starts from the first point and keeps the smallest X and smallest Y separately, so the
        /// result may combine two different points. Returns (0,0) for a null or empty collection.
        /// </summary>
        private System.Windows.Point GetMinXY(PointCollection lp)
        {
            double minX = 0;
            double minY = 0;
            if (lp != null && lp.Count > 0)
            {
                minX = lp[0].X;
                minY = lp[0].Y;
                foreach (System.Windows.Point tmp in lp)
                {
                    if (tmp.X < minX)
                        minX = tmp.X;
                    if (tmp.Y < minY)
                        minY = tmp.Y;
                }
            }

            return new System.Windows.Point(minX, minY);
        }

        /// <summary>
        /// Vertical extent, maxY minus minY; 0 for null, empty or single-point input and never
        /// negative.
        /// </summary>
        private double GetH(PointCollection lp)
        {
            double minY = 0;
            double maxY = 0;
            if (lp != null && lp.Count > 0)
            {
                minY = lp[0].Y;
                maxY = lp[0].Y;
                foreach (System.Windows.Point tmp in lp)
                {
                    if (tmp.Y < minY)
                        minY = tmp.Y;
                    if (tmp.Y > maxY)
                        maxY = tmp.Y;
                }
            }
            return (maxY - minY);
        }

        private double GetW(PointCollection lp)
        {
            double minX = 0;
            double maxX = 0;
            if (lp != null && lp.Count > 0)
            {
                minX = lp[0].X;
                maxX = lp[0].X;
                foreach (System.Windows.Point tmp in lp)
                {
                    if (tmp.X < minX)
                        minX = tmp.X;
                    if (tmp.X > maxX)
                        maxX = tmp.X;
                }
            }
            return (maxX - minX);
        }

        /// <summary>
        /// The cast truncates toward zero: x = 9.7 gives 9, and the empty-outline x = -1 gives -1.
        /// </summary>
        public int DX
        {
            get { return (int)x; }
        }

        public int DY
        {
            get { return (int)y; }
        }

        public double W
        {
            get { return w; }
        }

        public double H
        {
            get { return h; }
        }

        public Guid ColorZoneID
        {
            get { return colorZoneID; }
        }

        public PointCollection PolygonPoints
        {
            get
            {                
                return lp;
            }
        }

        /// <summary>
        /// Copies the alpha, red, green and blue bytes unchanged; ColorFromWF does the reverse, so
        /// a round trip keeps all four channels.
        /// </summary>
        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }
}
