/*
 * Draws the large color zones and keeps them in step with a settings layer. Each zone stores a
 * polygon and works out a padded bounding box from its points. Its background color is kept in a
 * dependency property as a WPF color but read and written as a System.Drawing color. The
 * collection builds three zones with new Guids from layer 0 of a fresh settings object. The layer
 * overload of ManualUpdate then sets which zones show and what color they take, based on that
 * layer's color mode. The control exposes the XAML resource that provides this collection.
 */
using System.Windows.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxreRia.Devices;
using System.Xml.Serialization;
using System.Printing;

namespace BrateNix.MSIGEColor
{
    /// <summary>
    /// Interaction logic for MSIGEColorLargeZones.xaml
    /// </summary>

    public partial class MSIGEColorLargeZones : UserControl
    {
        /// <summary>
        /// Looked up in the control's resources by key on every access. The key must match the
        /// resource declared in the XAML.
        /// </summary>
        internal ObjectDataProvider ColorsZoneListLarge => (ObjectDataProvider)Resources["ColorsZoneListLarge"];

        public MSIGEColorLargeZones()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Sets the XML namespace used when a zone is written as a root element by XmlSerializer.
    /// </summary>
    [XmlRootAttribute(Namespace = "BrateNix.MSIGEColor")]
    public class ColorZoneLarge : DependencyObject
    {
        //the rectangle's properties
        public static DependencyProperty IsItemVisibileProperty = DependencyProperty.Register("IsItemVisibile",
                                                                                    typeof(Visibility),
                                                                                    typeof(ColorZoneLarge),
                                                                                    new UIPropertyMetadata(Visibility.Visible));
        public Visibility IsItemVisibile
        {
            get
            {
                return (Visibility)this.GetValue(IsItemVisibileProperty);
            }
            set
            {
                SetValue(IsItemVisibileProperty, value);
            }
        }

        /// <summary>
        /// Holds the color as a WPF Color so that XAML can bind to it. The default is gray until a
        /// color is set.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ColorZoneLarge), new UIPropertyMetadata(Colors.Gray));

        /// <summary>
        /// Converts on every get and set. The alpha and the red, green and blue channels are copied
        /// one-to-one, so a round trip keeps all four bytes.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get { return ColorFromWPF((System.Windows.Media.Color)this.GetValue(BackgroundColorProperty)); }
            set { SetValue(BackgroundColorProperty, ColorFromWF(value)); }
        }

        public static readonly DependencyProperty ZoneBrightnessProperty =
            DependencyProperty.Register("ZoneBrightness", typeof(int), typeof(ColorZoneLarge), new UIPropertyMetadata(0));

        public int ZoneBrightness
        {
            get { return (int)this.GetValue(ZoneBrightnessProperty); }
            set { SetValue(ZoneBrightnessProperty, value); }
        }

        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver",
                                                                                            typeof(bool),
                                                                                            typeof(ColorZoneLarge),
                                                                                            new UIPropertyMetadata(false));
        public bool UserMouseOver
        {
            get
            {
                return (bool)this.GetValue(UserMouseOverProperty);
            }
            set
            {
                SetValue(UserMouseOverProperty, value);
            }
        }

        /// <summary>
        /// A new, empty BitmapImage is created for each zone and returned as is.
        /// </summary>
        BitmapImage biSource = new System.Windows.Media.Imaging.BitmapImage();
        public BitmapImage ImgSource { get { return biSource; } }

        /// <summary>
        /// Bounding box of the polygon, padded. They are set once in the public constructor and
        /// stay zero when the internal constructor is used.
        /// </summary>
        private double x, y, w, h;
        private Guid colorZoneID;
        private System.Windows.Media.PointCollection lp;
        private int brightness;

        /// <summary>
        /// Takes the smallest X and the smallest Y separately, so the result may not be one of the
        /// points. A null or empty collection gives (0,0).
        /// </summary>
        private System.Windows.Point GetMinXY(System.Windows.Media.PointCollection lp)
        {
            double mx = 0, my = 0;

            if (lp != null && lp.Count > 0)
            {
                mx = lp[0].X;
                my = lp[0].Y;
                foreach (System.Windows.Point p in lp)
                {
                    if (p.X < mx)
                        mx = p.X;
                    if (p.Y < my)
                        my = p.Y;
                }
            }
            return new System.Windows.Point(mx, my);
        }

        /// <summary>
        /// Height is the highest Y minus the lowest Y. It is 0 for a null, empty or single-point
        /// collection. GetW does the same with X.
        /// </summary>
        private double GetH(System.Windows.Media.PointCollection lp)
        {
            double mn = 0, mx = 0;

            if (lp != null && lp.Count > 0)
            {
                mn = lp[0].Y;
                mx = lp[0].Y;
                foreach (System.Windows.Point p in lp)
                {
                    if (p.Y < mn)
                        mn = p.Y;
                    if (p.Y > mx)
                        mx = p.Y;
                }
            }
            return mx - mn;
        }

        private double GetW(System.Windows.Media.PointCollection lp)
        {
            double mn = 0, mx = 0;

            if (lp != null && lp.Count > 0)
            {
                mn = lp[0].X;
                mx = lp[0].X;
                foreach (System.Windows.Point p in lp)
                {
                    if (p.X < mn)
                        mn = p.X;
                    if (p.X > mx)
                        mx = p.X;
                }
            }
            return mx - mn;
        }

        /// <summary>
        /// Leaves PolygonPoints null and every dimension zero.
        /// </summary>
        internal ColorZoneLarge() { }
        /// <summary>
        /// A null point list becomes an empty polygon with a 3×3 box at (−1,−1).
        /// </summary>
        public ColorZoneLarge(Guid zoneID, List<Point> Points, System.Drawing.Color zoneColor)
        {
            if (Points == null)
                Points = new List<Point>();

            lp = new System.Windows.Media.PointCollection(Points);
            System.Windows.Point lt = GetMinXY(lp);//upper left corner
            // Pads by 1 on the left and top and 2 on the right and bottom. For example, points
            // (10,20), (30,20) and (30,40) give x=9, y=19, W=23 and H=23.
            w = GetW(lp) + 3;
            h = GetH(lp) + 3;
            x = lt.X - 1;
            y = lt.Y - 1;

            BackgroundColor = zoneColor;
            colorZoneID = zoneID;
        }

        public class ColorZoneException : Exception
        {
            public ColorZoneException()
            { }
        }

        /// <summary>
        /// The int cast truncates toward zero, so 9.7 becomes 9 and −0.5 becomes 0.
        /// </summary>
        public int DX { get { return (int)x; } }

        public int DY { get { return (int)y; } }

        public double W { get { return w; } }

        public double H { get { return h; } }

        #region public props
        public Guid ColorZoneID { get { return colorZoneID; } }
        public System.Windows.Media.PointCollection PolygonPoints { get { return lp; } }
        #endregion

        #region Colors
        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        #endregion
    }

    /// <summary>
    /// Holds the three large zones in a fixed order. The layer overload of ManualUpdate indexes
    /// them by position, so it needs at least three items.
    /// </summary>
    public class ColorZonesLarge : ObservableCollection<ColorZoneLarge>
    {
        MSIGEColorSettings aps;

        public ColorZonesLarge()
        {
            aps = new MSIGEColorSettings();
            Update();
        }

        //using the activeprofilesettings Z1->Z3
        private void Update()
        {
            // Clearing first stops repeated builds from stacking zones. Each build creates new
            // Guids, so IDs are not kept between rebuilds.
            Clear();
            // Any exception is swallowed, which can leave fewer than three zones.
            try
            {
                //main layer
                this.Add(new ColorZoneLarge(Guid.NewGuid(), MSIGEColorSettings.LargeZones[0], aps.Layers[0].Z1Color));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), MSIGEColorSettings.LargeZones[1], aps.Layers[0].Z2Color));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), MSIGEColorSettings.LargeZones[2], aps.Layers[0].Z3Color));
            }
            catch (Exception)
            {/*do nothing*/}
        }

        public void ManualUpdate(Guid zID, System.Collections.Generic.List<Point> pl, System.Drawing.Color zc)
        {
            try
            {
                Add(new ColorZoneLarge(zID, pl, zc));
            }
            catch (Exception)
            {/*do nothing*/}
        }

        public void ManualUpdate(uint layer, MSIGEColorSettings settings)
        {
            // Visibility is reset first so that zones hidden by an earlier gaming mode reappear
            // when the mode changes.
            this[0].IsItemVisibile = System.Windows.Visibility.Visible;
            this[1].IsItemVisibile = System.Windows.Visibility.Visible;
            this[2].IsItemVisibile = System.Windows.Visibility.Visible;

            if (settings.Layers[layer].ColorMode == MSIGEColorColorModeEnum.msGaysDualMode)
            {
                // In this mode all three zones take the first dual color. DualModeColor2 is not
                // used here.
                this.Items[0].BackgroundColor = settings.Layers[layer].DualModeColor1; this.Items[1].BackgroundColor = settings.Layers[layer].DualModeColor1; this.Items[2].BackgroundColor = settings.Layers[layer].DualModeColor1;
            }
            else if (settings.Layers[layer].ColorMode == MSIGEColorColorModeEnum.msGamingMode)
            {
                // Only the first zone shows, with the gaming color. The other two are hidden and
                // keep whatever color they had before.
                this.Items[0].BackgroundColor = settings.Layers[layer].GamingColor;
                this.Items[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                this.Items[2].IsItemVisibile = System.Windows.Visibility.Hidden;
            }
            else if (settings.Layers[layer].ColorMode == MSIGEColorColorModeEnum.msAudioMode)
            {
                // The three-argument FromArgb uses full alpha, so all three zones turn opaque
                // white.
                this.Items[0].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255); this.Items[1].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255); this.Items[2].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
            }
            else
            {
                // Any other mode gives each zone its own color from the layer, in order.
                this.Items[0].BackgroundColor = settings.Layers[layer].Z1Color;
                this.Items[1].BackgroundColor = settings.Layers[layer].Z2Color;
                this.Items[2].BackgroundColor = settings.Layers[layer].Z3Color;
            }
        }
    }
}
