/*
 * Models one coloured zone of a device drawing: a polygon given as points, a padded bounding box
 * computed from them, a numeric zone ID and a colour. The colour and the hover, selection,
 * gradient and visibility flags are WPF dependency properties, so bindings see their changes. The
 * colour is exposed as System.Drawing.Color and converted to and from the stored WPF type on every
 * get and set. Geometry and ID are computed only by the public constructor and are read-only
 * afterwards.
 */
namespace BrateNix.DALMERA {
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Windows;
    using System.Windows.Media;

    [XmlRootAttribute(Namespace = "BrateNix.DALMERA")]
    public class ColorZone : System.Windows.DependencyObject {
        // Position and size of zone
        private double x,
            y,
            w,
            h;
        // Color of zone.
        public System.Drawing.Color BackgroundColor {
            get {
                // Each read builds a new System.Drawing.Color from the stored WPF colour's ARGB
                // channels.
                return ColorFromWPF((System.Windows.Media.Color)GetValue(BackgroundColorProperty));
            }
            set {
                SetValue(BackgroundColorProperty, ColorFromWF(value));
            }
        }
        /// <summary>
        /// Assigned only in the public constructor. The settings panel maps IDs 1 to 6 to a layer's
        /// colour fields, and the zone list acts on every zone sharing an ID together.
        /// </summary>
        private uint colorZoneID;

        /// <summary>
        /// Stored as a WPF Color, not a System.Drawing.Color. A zone built by the internal
        /// constructor keeps the Gray default.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ColorZone), new UIPropertyMetadata(System.Windows.Media.Colors.Gray));

        /// <summary>
        /// The zone list sets this on every zone whose ID matches the hovered item, and reads it
        /// back when the selection changes.
        /// </summary>
        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));
        
        public bool UserMouseOver {
            get {
                return (Boolean)GetValue(UserMouseOverProperty);
            }
            set {
                SetValue(UserMouseOverProperty, value);
            }
        }
        /// <summary>
        /// The zone list sets this on each selection change to match UserMouseOver at that moment.
        /// </summary>
        public static DependencyProperty UserSelectProperty = DependencyProperty.Register("UserSelect", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));

        public bool UserSelect {
            get {
                return (Boolean)GetValue(UserSelectProperty);
            }
            set {
                SetValue(UserSelectProperty, value);
            }
        }

        public static DependencyProperty AddGradientProperty = DependencyProperty.Register("AddGradient", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));

        public bool AddGradient {
            get {
                return (Boolean)GetValue(AddGradientProperty);
            }
            set {
                SetValue(AddGradientProperty, value);
            }
        }


        public static DependencyProperty IsItemVisibileProperty = DependencyProperty.Register("IsItemVisibile", typeof(Visibility), typeof(ColorZone), new UIPropertyMetadata(System.Windows.Visibility.Visible));

        public Visibility IsItemVisibile
        {
            get
            {
                return (Visibility)GetValue(IsItemVisibileProperty);
            }
            set
            {
                SetValue(IsItemVisibileProperty, value);
            }
        }
        // List of polygon's points in ZoneColor's entry.
        private System.Windows.Media.PointCollection lp;

        // Default constructor
        internal ColorZone() {

        }

        /// <summary>
        /// A null Points is treated as an empty list. The box is the points' extent padded by 1 on
        /// the left and top and by 2 on the right and bottom. For example, points (10,20), (30,25)
        /// and (15,40) give x 9, y 19, w 23 and h 23. With no points the minimum is (0,0), so x and
        /// y are -1 and w and h are 3.
        /// </summary>
        public ColorZone(uint zoneID, List<System.Windows.Point> Points, System.Drawing.Color zColor) {
            if (Points == null) {
                Points = new List<System.Windows.Point>();
            }
            this.lp = new System.Windows.Media.PointCollection(Points);
            System.Windows.Point p = GetMinXY(lp);

            this.w = this.GetW(this.lp) + 3;
            this.h = this.GetH(this.lp) + 3;

            this.x = p.X - 1;
            this.y = p.Y - 1;

            this.BackgroundColor = zColor;
            this.colorZoneID = zoneID;
        }

        /// <summary>
        /// Starts from the first point rather than from zero, so all-positive coordinates still
        /// give their true minimum. A null or empty collection gives (0,0).
        /// </summary>
        private System.Windows.Point GetMinXY(System.Windows.Media.PointCollection lp) {
            double x = 0;
            double y = 0;
            if (lp != null) {
                if (lp.Count > 0) {
                    x = lp[0].X;
                    y = lp[0].Y;
                    foreach (System.Windows.Point p in lp) {
                        if (p.X < x)
                            x = p.X;
                        if (p.Y < y)
                            y = p.Y;
                    }
                }
            }
            return new System.Windows.Point(x, y);
        }

        /// <summary>
        /// Returns max Y minus min Y. A single point or an empty collection gives 0, which the
        /// constructor turns into a height of 3.
        /// </summary>
        private double GetH(System.Windows.Media.PointCollection lp) {
            double y = 0;
            double max = 0;
            if (lp != null) {
                if (lp.Count > 0) {
                    y = lp[0].Y;
                    max = lp[0].Y;
                    foreach (System.Windows.Point p in lp) {
                        if (p.Y < y)
                            y = p.Y;
                        if (p.Y > max)
                            max = p.Y;
                    }
                }
            }
            return max - y;
        }
        /// <summary>
        /// Same as GetH, on the X axis.
        /// </summary>
        private double GetW(System.Windows.Media.PointCollection lp) {
            double x = 0;
            double max = 0;
            if (lp != null) {
                if (lp.Count > 0) {
                    x = lp[0].X;
                    max = lp[0].X;
                    foreach (System.Windows.Point p in lp) {
                        if (p.X < x)
                            x = p.X;
                        if (p.X > max)
                            max = p.X;
                    }
                }
            }
            return max - x;
        }

        // Returns position's X-axis of ColorZone.
        public int DX {
            get {
                // The cast truncates toward zero, so 9.7 gives 9 and -0.5 gives 0, while W and H
                // stay fractional.
                return (int)this.x;
            }
        }

        // Returns position's Y-axis of ColorZone.
        public int DY {
            get {
                return (int)this.y;
            }
        }

        // Returns width of ColorZone.
        public double W {
            get {
                return this.w;
            }
        }

        // Returns height of ColorZone.
        public double H {
            get {
                return this.h;
            }
        }

        // Returns ColorZoneID
        public uint ColorZoneID {
            get {
                return this.colorZoneID;
            }
        }

        // Returns List of points making polygon.
        public System.Windows.Media.PointCollection PolygonPoints {
            get {
                // Returns the field itself, so changes made through it change this zone's polygon.
                // It is null for a zone made with the internal constructor.
                return this.lp;
            }
        }



        /// <summary>
        /// Copies alpha and the three colour channels unchanged, so a round trip through
        /// ColorFromWF keeps the same ARGB values.
        /// </summary>
        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c) {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c) {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        private Boolean isItemEnabled = true;

        /// <summary>
        /// A plain field rather than a dependency property, so setting it raises no change
        /// notification to bindings.
        /// </summary>
        public Boolean IsItemEnabled
        {
            get
            {
                return this.isItemEnabled;
            }
            set
            {
                this.isItemEnabled = value;
            }
        }

        public class ColorZoneException : Exception {

            public ColorZoneException() : base() {
            }

        }
    }
}
