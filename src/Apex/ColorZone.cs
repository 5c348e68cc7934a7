/*
 * Models polygon zones that know their own bounding box. Each constructor keeps the points as a
 * PointCollection and computes a padded box once, exposed as DX, DY, W and H. ColorZone has a
 * numeric ID, a ZoneColor held in a plain field, and dependency properties for display color,
 * hover and selection. ColorZoneLarge uses the same geometry with a Guid ID, a display color, a
 * brightness and a hover flag. Display colors are stored as WPF colors and converted to and from
 * System.Drawing.Color at each property accessor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Windows.Controls;
using IxreRia.Devices;

namespace BrateNix.Apex
{
    /// <summary>
    /// Only the registered dependency properties can notify bindings. The ID, the geometry fields
    /// and ZoneColor are plain fields and raise no change events.
    /// </summary>
    [XmlRoot(Namespace = "BrateNix.Apex")]
    public class ColorZone : DependencyObject
    {
        #region Public Class
        public class ColorZoneException : Exception { }
        #endregion

        #region Private Attribute
        //Position
        private double x;
        private double y;

        // dimensions
        private double w;
        private double h;

        // zone ID
        private uint colorZoneID;

        //list of Points
        private PointCollection lp;

        //Enable/ disable item
        private bool isItemEnabled = true;

        //Zone Color - System.Drawing
        private System.Drawing.Color zoneColor;
        #endregion

        #region Public Attribute
        /// <summary>
        /// ApexZoneList sets this from the hover flag whenever the list selection changes.
        /// </summary>
        public Boolean UserSelect
        {
            get { return (Boolean)GetValue(UserSelectProperty); }
            set { SetValue(UserSelectProperty, value); }
        }
        #endregion

        // Background Color - WPF
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ColorZone), new UIPropertyMetadata(Colors.Gray));
        /// <summary>
        /// Stored as a WPF Color whose default is gray. Each get and set converts it, so callers
        /// use System.Drawing.Color while bindings see the WPF value.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get { return ColorFromWPF((System.Windows.Media.Color)GetValue(BackgroundColorProperty)); }
            set { SetValue(BackgroundColorProperty, ColorFromWF(value)); }
        }

        // User hover over zone
        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));
        /// <summary>
        /// Set for every zone that shares the hovered zone's ID.
        /// </summary>
        public Boolean UserMouseOver
        {
            get { return (Boolean)GetValue(UserMouseOverProperty); }
            set { SetValue(UserMouseOverProperty, value); }
        }

        public static DependencyProperty UserSelectProperty = DependencyProperty.Register("UserSelect", typeof(Boolean), typeof(ColorZone), new UIPropertyMetadata(false));

        #region Constructor

        /// <summary>
        /// Leaves the point list null, the geometry zero and the display color at its gray default.
        /// </summary>
        internal ColorZone() { /* nothing */ }
        /// <summary>
        /// A null list is treated as empty. For points (10,20), (30,25) and (15,40) the extent is
        /// 20 by 20, so W=23, H=23, DX=9 and DY=19. That leaves a margin of 1 before the points and
        /// 2 after. With no points, W=H=3 and DX=DY=-1.
        /// </summary>
        public ColorZone(uint zoneID,List<Point> Points, System.Drawing.Color zColor, System.Drawing.Color displayColor)
        {
            if (Points == null)
            {
                Points = new List<Point>();
            }

            this.lp = new PointCollection(Points);

            Point _p = GetMinXY(this.lp);
            this.w = GetW(this.lp)+3;
            this.h = GetH(this.lp)+3;

            this.x = _p.X - 1;
            this.y = _p.Y - 1;
            
            this.BackgroundColor = displayColor;
            this.zoneColor = zColor;
            this.colorZoneID = zoneID;
        }

        /// <summary>
        /// The minimum X and minimum Y are found separately and may come from different points. A
        /// null or empty list gives (0,0).
        /// </summary>
        private Point GetMinXY(PointCollection lp)
        {
            double minX = 0;
            double minY = 0;

            if (lp != null && lp.Count > 0)
            {
                minX = lp[0].X;
                minY = lp[0].Y;

                foreach(Point p in lp)
                {
                   if(p.X < minX)
                       minX = p.X;

                    if(p.Y < minY)
                        minY = p.Y;
                }

            }
            return new Point(minX, minY);
        }

        /// <summary>
        /// Both the minimum and maximum start at the first point, so a single point or an empty
        /// list gives 0.
        /// </summary>
        private double GetH(PointCollection lp)
        {
            double minY = 0;
            double maxY = 0;

            if (lp != null && lp.Count > 0)
            {
                minY = lp[0].Y;
                maxY = lp[0].Y;

                foreach(Point p in lp)
                {
                    if(p.Y < minY)
                        minY = p.Y;

                    if(p.Y > maxY)
                        maxY = p.Y;
                }      
            }
            return (maxY - minY);
        }

        /// <summary>
        /// The same method as GetH, applied to X.
        /// </summary>
        private double GetW(PointCollection lp)
        {
            double minX = 0;
            double maxX = 0;

            if (lp != null && lp.Count > 0)
            {
                minX = lp[0].X;
                maxX = lp[0].X;

                foreach(Point p in lp)
                {
                    if(p.X < minX)
                        minX = p.X;

                    if(p.X > maxX)
                        maxX = p.X;
                }      
            }
            return (maxX - minX);
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Copies the ARGB channels without change. The BackgroundColor accessors use these.
        /// </summary>
        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        #endregion

        #region Properties
        //Zone Position
        public int DX
        {
            // The int cast truncates toward zero, so 9.7 gives 9 and -1.5 gives -1.
            get
            {
                return (int)x;
            }
        }

        public int DY
        {
            get
            {
                return (int)y;
            }
        }

        //Zone Width
        public double W
        {
            get
            {
                return w;
            }
        }

        public double H
        {
            get
            {
                return h;
            }
        }

        public bool IsItemEnabled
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

        /// <summary>
        /// One ID can belong to several zones. ApexZoneList groups zones by it for recoloring and
        /// hover.
        /// </summary>
        public uint ColorZoneID
        {
            get
            {
                return colorZoneID;
            }
        }

        // -----------------------
        public System.Drawing.Color ZoneColor
        {
            // Kept apart from BackgroundColor, so the stored color and the displayed color can
            // differ.
            get
            {
                return this.zoneColor;
            }
            set
            {
                this.zoneColor = value;
            }
        }

        /// <summary>
        /// Returns the collection built in the constructor. Editing it does not recompute DX, DY, W
        /// or H.
        /// </summary>
        public PointCollection PolygonPoints
        {
            get
            {
                return this.lp;
            }
        }
        #endregion
    }

    /// <summary>
    /// Uses the same box rules as ColorZone, but has a Guid ID, and its single color becomes only
    /// the display color.
    /// </summary>
    [XmlRoot(Namespace = "BrateNix.Apex")]
    public class ColorZoneLarge : DependencyObject
    {
        #region Public Class
        public class ColorZoneException : Exception { }
        #endregion

        #region Private Attribute
        //Position
        private double x;
        private double y;

        // dimensions
        private double w;
        private double h;

        // zone ID
        private Guid colorZoneID;

        //Image Source 
        private BitmapImage biSource = new BitmapImage();

        // list of Points
        private PointCollection lp;

        //ZoneBrightness
        private int brightness = 0;
        #endregion

        #region Constructor

        /// <summary>
        /// Leaves the points null, the geometry zero and the image an empty BitmapImage.
        /// </summary>
        internal ColorZoneLarge() { /* nothing */ }
        /// <summary>
        /// A null list is treated as empty. The box is the points' extent plus 3, shifted back by
        /// 1.
        /// </summary>
        public ColorZoneLarge(Guid zoneID, List<Point> Points, System.Drawing.Color zoneColor)
        {
            if (Points == null)
            {
                Points = new List<Point>();
            }

            this.lp = new PointCollection(Points);

            Point _p = GetMinXY(this.lp);
            this.w = GetW(this.lp)+3;
            this.h = GetH(this.lp)+3;

            this.x = _p.X - 1;
            this.y = _p.Y - 1;

            this.BackgroundColor = zoneColor;
            this.colorZoneID = zoneID;
        }

        private Point GetMinXY(PointCollection lp)
        {
            double minX = 0;
            double minY = 0;

            if (lp != null && lp.Count > 0)
            {
                minX = lp[0].X;
                minY = lp[0].Y;

                foreach(Point p in lp)
                {
                   if(p.X < minX)
                       minX = p.X;

                    if(p.Y < minY)
                        minY = p.Y;
                }

            }
            return new Point(minX, minY);
        }

        private double GetH(PointCollection lp)
        {
            double minY = 0;
            double maxY = 0;

            if (lp != null && lp.Count > 0)
            {
                minY = lp[0].Y;
                maxY = lp[0].Y;

                foreach(Point p in lp)
                {
                    if(p.Y < minY)
                        minY = p.Y;

                    if(p.Y > maxY)
                        maxY = p.Y;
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

                foreach(Point p in lp)
                {
                    if(p.X < minX)
                        minX = p.X;

                    if(p.X > maxX)
                        maxX = p.X;
                }
            }
            return (maxX - minX);
        }
        #endregion

        #region Background Color

        /// <summary>
        /// Gray by default. The accessor below converts it to System.Drawing.Color.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ColorZoneLarge), new UIPropertyMetadata(Colors.Gray));
        public System.Drawing.Color BackgroundColor
        {
            get { return ColorFromWPF((System.Windows.Media.Color)GetValue(BackgroundColorProperty)); }
            set { SetValue(BackgroundColorProperty, ColorFromWF(value)); }
        }
        #endregion

        #region Public Static Methods
        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        #endregion

        #region Properties
        //Zone Position
        public int DX
        {
            get
            {
                return (int)x;
            }
        }

        public int DY
        {
            get
            {
                return (int)y;
            }
        }

        //Zone Width
        public double W
        {
            get
            {
                return w;
            }
        }

        public double H
        {
            get
            {
                return h;
            }
        }

        public Guid ColorZoneID
        {
            get
            {
                return colorZoneID;
            }
        }

        public PointCollection PolygonPoints
        {
            get
            {
                return this.lp;
            }
        }

        /// <summary>
        /// Defaults to 0. Nothing here checks the range, so any int is stored.
        /// </summary>
        public static readonly DependencyProperty ZoneBrightnessProperty =
          DependencyProperty.Register("ZoneBrightness", typeof(int), typeof(ColorZoneLarge), new UIPropertyMetadata(0));
        public int ZoneBrightness
        {
            get { return (int)GetValue(ZoneBrightnessProperty); }
            set { SetValue(ZoneBrightnessProperty, value); }
        }

        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(Boolean), typeof(ColorZoneLarge), new UIPropertyMetadata(false));
        public Boolean UserMouseOver
        {
            get { return (Boolean)GetValue(UserMouseOverProperty); }
            set { SetValue(UserMouseOverProperty, value); }
        }

        public BitmapImage ImgSource 
        {
            get { return this.biSource; }
        }

        #endregion

    }
}
