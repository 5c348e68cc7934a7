/*
 * Models one colored polygon zone as a DependencyObject so WPF bindings can follow its color,
 * hover, selection, gradient and visibility state. The public constructor derives a padded
 * bounding box from the polygon points. BackgroundColor stores the color in WPF form and converts
 * to and from System.Drawing.Color on each access. Every accepted color set raises ColorUpdated
 * with the zone ID and the new color. A per-instance flag drops sets made while that instance's
 * own event is still running, which stops two zones that copy each other's color from looping.
 */
namespace BrateNix.IXNORIX {

    #region

    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using IxreRia;

    #endregion

    //This class describes one color zone. It uses WPF as a UI and WindowsForms.Color as the background color
    [XmlRoot(Namespace = "BrateNix.IXNORIX")]
    public class ColorZone : DependencyObject {
        public class ColorZoneException : Exception {
            public ColorZoneException() {
            }
        }

        /// <summary>
        /// Defaults to gray; the BackgroundColor property converts to and from System.Drawing.Color
        /// on each get and set.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(Color), typeof(ColorZone),
                                        new UIPropertyMetadata(Colors.Gray));

        public static DependencyProperty UserMouseOverProperty =
            DependencyProperty.Register("UserMouseOver", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));

        public static DependencyProperty UserSelectProperty =
            DependencyProperty.Register("UserSelect", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));

        public static DependencyProperty AddGradientProperty =
            DependencyProperty.Register("AddGradient", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));

        public static DependencyProperty IsItemVisibileProperty =
            DependencyProperty.Register("IsItemVisibile", typeof(Visibility), typeof(ColorZone), new UIPropertyMetadata(Visibility.Visible));

        private double x;
        private double y;
        private double w;
        private double h;
        private uint colorZoneID;
        private PointCollection lp;
        private Visibility isItemVisibile;

        private bool isItemEnabled = true;

        /// <summary>
        /// Leaves the point collection null and the bounding box at zero, so PolygonPoints returns
        /// null for zones made this way.
        /// </summary>
        internal ColorZone() { }

        public ColorZone(uint zoneID, List<Point> Points, System.Drawing.Color zColor) {
            // A null list is treated as empty. The helpers then return 0, giving W = H = 3 and DX
            // = DY = -1.
            if (Points == null)
                Points = new List<Point>();

            this.lp = new PointCollection(Points);

            // Pads the box by one unit on the left and top and by three in total on each size.
            // Example: points (10,20) and (30,50) give minimum (10,20), width 20 and height 30, so
            // x = 9, y = 19, w = 23, h = 33.
            Point p = this.GetMinXY(this.lp);
            this.w = this.GetW(this.lp) + 3;
            this.h = this.GetH(this.lp) + 3;
            this.x = p.X - 1;
            this.y = p.Y - 1;

            // No handler can be attached yet, so construction raises no ColorUpdated.
            this.BackgroundColor = zColor;
            this.colorZoneID = zoneID;
        }

        public System.Drawing.Color BackgroundColor {
            get {
                return ColorFromWPF((Color)this.GetValue(BackgroundColorProperty));
            }
            set {
                // A set made while this zone's own ColorUpdated handlers run is dropped.
                // ColorZones mirrors zones 1 and 4, so setting zone 1 updates zone 4, whose event
                // tries to set zone 1 again and is stopped here.
                if (this._inColorUpdateEvent)
                {
                    return;
                }
                SetValue(BackgroundColorProperty, ColorFromWF(value));
                // Raised on every accepted set, even when the color is unchanged; the arguments
                // carry the System.Drawing color as given.
                if(colorUpdated != null)
                {
                    _inColorUpdateEvent = true;
                    colorUpdated(this, new ColorZoneColorUpdatedEventArgs(this.ColorZoneID, value));
                    _inColorUpdateEvent = false;
                }
            }
        }

        // pure UI
        public Boolean UserMouseOver {
            get {
                return (Boolean)this.GetValue(UserMouseOverProperty);
            }
            set {
                SetValue(UserMouseOverProperty, value);
            }
        }

        public Boolean UserSelect {
            get {
                return (Boolean)this.GetValue(UserSelectProperty);
            }
            set {
                SetValue(UserSelectProperty, value);
            }
        }

        public Boolean AddGradient {
            get {
                return (Boolean)this.GetValue(AddGradientProperty);
            }
            set {
                SetValue(AddGradientProperty, value);
            }
        }

        public Visibility IsItemVisibile {
            get {
                return (Visibility)this.GetValue(IsItemVisibileProperty);
            }
            set {
                SetValue(IsItemVisibileProperty, value);
            }
        }

        /// <summary>
        /// Returns (0,0) for an empty or null collection. Otherwise it returns the smallest X and
        /// the smallest Y, which may come from different points.
        /// </summary>
        private Point GetMinXY(PointCollection lp) {
            Double minX = 0, minY = 0;

            if (lp != null && lp.Count > 0) {
                minX = lp[0].X;
                minY = lp[0].Y;
                foreach (Point p in lp) {
                    if (p.X < minX)
                        minX = p.X;
                    if (p.Y < minY)
                        minY = p.Y;
                }
            }

            return new Point(minX, minY);
        }

        /// <summary>
        /// Vertical extent, 0 for empty input or a single point.
        /// </summary>
        private Double GetH(PointCollection lp) {
            Double minY = 0, maxY = 0;

            if (lp != null && lp.Count > 0) {
                minY = lp[0].Y;
                maxY = lp[0].Y;
                foreach (Point p in lp) {
                    if (p.Y < minY)
                        minY = p.Y;
                    if (p.Y > maxY)
                        maxY = p.Y;
                }
            }

            return (maxY - minY);
        }

        /// <summary>
        /// Horizontal extent, computed like GetH on the X values.
        /// </summary>
        private Double GetW(PointCollection lp) {
            Double minX = 0, maxX = 0;

            if (lp != null && lp.Count > 0) {
                minX = lp[0].X;
                maxX = lp[0].X;
                foreach (Point p in lp) {
                    if (p.X < minX)
                        minX = p.X;
                    if (p.X > maxX)
                        maxX = p.X;
                }
            }

            return (maxX - minX);
        }

        /// <summary>
        /// The cast truncates toward zero, so an origin of 9.7 reads as 9 and -1.5 as -1.
        /// </summary>
        public int DX {
            get {
                return (int)this.x;
            }
        }

        public int DY {
            get {
                return (int)this.y;
            }
        }

        public Double W {
            get {
                return this.w;
            }
        }

        public Double H {
            get {
                return this.h;
            }
        }

        /// <summary>
        /// Plain field with no change notification, unlike the dependency-backed flags, so bindings
        /// do not see later changes. It starts true.
        /// </summary>
        public Boolean IsItemEnabled {
            get {
                return this.isItemEnabled;
            }
            set {
                this.isItemEnabled = value;
            }
        }

        public UInt32 ColorZoneID {
            get {
                return this.colorZoneID;
            }
        }

        public PointCollection PolygonPoints {
            get {
                return this.lp;
            }
        }

        /// <summary>
        /// Copies alpha, red, green and blue one channel at a time, so a round trip through
        /// ColorFromWF keeps all four byte values.
        /// </summary>
        public static System.Drawing.Color ColorFromWPF(Color c) {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Color ColorFromWF(System.Drawing.Color c) {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        private bool _inColorUpdateEvent;
        /// <summary>
        /// Backing delegate for ColorUpdated, invoked directly by the BackgroundColor setter.
        /// </summary>
        private EventHandler<ColorZoneColorUpdatedEventArgs> colorUpdated;
        public event EventHandler<ColorZoneColorUpdatedEventArgs> ColorUpdated {
            add {
                colorUpdated += value;
            }
            remove {
                colorUpdated -= value;
            }
        }
    }

    /// <summary>
    /// Carries the ID of the zone whose color changed and the new color in System.Drawing form.
    /// </summary>
    public class ColorZoneColorUpdatedEventArgs : EventArgs
    {
        public UInt32 ColorZoneID { get; private set; }
        public System.Drawing.Color NewColor { get; private set; }

        public ColorZoneColorUpdatedEventArgs(UInt32 colorZoneId, System.Drawing.Color newColor)
        {
            ColorZoneID = colorZoneId;
            NewColor = newColor;
        }
    }
}
