/*
 * Defines a user control that exposes its ColorsZoneListLarge resource, a zone item holding a
 * polygon with its padded bounding box and colors, and an observable list of two such zones. Each
 * ColorZoneLarge computes its box once, in its constructor, from the points it is given. The WPF
 * color lives in a dependency property for binding, while callers read and write System.Drawing
 * colors. ColorZonesLarge builds two zones from the large-zone shapes and the layer 0 colors of
 * fresh default settings. Its layer overload recolors them later by position.
 */
using System.Windows.Data;
using IxreRia.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace BrateNix.MSIGEMono
{
    /// <summary>
    /// Interaction logic for MSIGEMonoLargeZones.xaml
    /// </summary>
    public partial class MSIGEMonoLargeZones : UserControl   {
        internal ObjectDataProvider ColorsZoneListLarge => (ObjectDataProvider)Resources["ColorsZoneListLarge"];


        public MSIGEMonoLargeZones() {
            InitializeComponent();
        }

    }
    /// <summary>
    /// XML serialization of this type places its root element in the BrateNix.MSIGEMono namespace.
    /// </summary>
    [XmlRoot(Namespace = "BrateNix.MSIGEMono")]
    public class ColorZoneLarge : DependencyObject
    {

        public class ColorZoneException : Exception
        {
            public ColorZoneException() : base() { }
        }

        private double x;
        private double y;
        private double w;
        private double h;
        private Guid colorZoneID;
        private PointCollection lp;
        private int brightness;
        private BitmapImage biSource = new BitmapImage();

        internal ColorZoneLarge() { }

        /// <summary>
        /// Holds the WPF color behind BackgroundColor; it stays gray until the constructor sets it.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
          DependencyProperty.Register("BackgroundColor", typeof(Color), typeof(ColorZoneLarge),
            new UIPropertyMetadata(Colors.Gray));

        public static readonly DependencyProperty ZoneBrightnessProperty =
         DependencyProperty.Register("ZoneBrightness", typeof(int), typeof(ColorZoneLarge),
           new UIPropertyMetadata(0));




        /// <summary>
        /// A null point list is treated as empty. Worked example: points (10,20), (40,20) and
        /// (40,60) give a minimum of (10,20), W = 30+3 = 33, H = 40+3 = 43, x = 9 and y = 19. The
        /// box therefore starts one unit above and left of the polygon and ends two units past it
        /// (9+33 = 42 against a maximum of 40). An empty list gives x = y = -1 and W = H = 3.
        /// </summary>
        public ColorZoneLarge(Guid zoneID, List<Point> Points, System.Drawing.Color zoneColor)
        {
            if (Points == null)
                Points = new List<Point>();

            lp = new PointCollection(Points);

            Point minPoint = GetMinXY(lp);
            w = GetW(lp) + 3;
            h = GetH(lp) + 3;
            x = minPoint.X - 1;
            y = minPoint.Y - 1;
            this.BackgroundColor = zoneColor;
            this.colorZoneID = zoneID;
        }


  
        /// <summary>
        /// Converts on every access. Bindings see the WPF color stored in BackgroundColorProperty,
        /// while code sees a System.Drawing color. All four ARGB channels pass through unchanged.
        /// </summary>
        public System.Drawing.Color BackgroundColor {
            get { return ColorFromWPF((Color)GetValue(BackgroundColorProperty)); }
            set { SetValue(BackgroundColorProperty, ColorFromWF(value)); }
        }

        public int ZoneBrightness {
            get { return (int)GetValue(ZoneBrightnessProperty); }
            set { SetValue(ZoneBrightnessProperty, value); }
        }

        public static DependencyProperty UserMouseOverProperty =
         DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(ColorZoneLarge),
           new UIPropertyMetadata(false));

        public bool UserMouseOver {
            get { return (bool)GetValue(UserMouseOverProperty); }
            set { SetValue(UserMouseOverProperty, value); }
        }

        public BitmapImage ImgSource {
            get { return biSource; }
        }

        /// <summary>
        /// Takes the smallest X and the smallest Y separately, so they may come from different
        /// points; null or empty input gives (0,0).
        /// </summary>
        private Point GetMinXY(PointCollection lp)
        {
            double minX = 0;
            double minY = 0;

            if (lp != null && lp.Count > 0)
            {
                minX = lp[0].X;
                minY = lp[0].Y;

                foreach (Point p in lp)
                {
                    if (p.X < minX)
                        minX = p.X;

                    if (p.Y < minY)
                        minY = p.Y;
                }
            }
            return new Point(minX, minY);
        }

        /// <summary>
        /// Vertical extent, max Y minus min Y; it is 0 for null, empty or single-point input.
        /// </summary>
        private double GetH(PointCollection lp)
        {
            double minH = 0;
            double maxH = 0;

            if (lp != null && lp.Count > 0)
            {
                minH = lp[0].Y;
                maxH = lp[0].Y;

                foreach (Point p in lp)
                {
                    if (p.Y < minH)
                        minH = p.Y;

                    if (p.Y > maxH)
                        maxH = p.Y;
                }
            }
            return maxH - minH;
        }

        /// <summary>
        /// Horizontal extent, computed the same way from X.
        /// </summary>
        private double GetW(PointCollection lp)
        {
            double minW = 0;
            double maxW = 0;

            if (lp != null && lp.Count > 0)
            {
                minW = lp[0].X;
                maxW = lp[0].X;

                foreach (Point p in lp)
                {
                    if (p.X < minW)
                        minW = p.X;

                    if (p.X > maxW)
                        maxW = p.X;
                }
            }
            return maxW - minW;
        }


        /// <summary>
        /// The int cast truncates toward zero, so x = 9.7 gives 9 and x = -1.5 gives -1.
        /// </summary>
        public int DX { get { return (int)x; } }

        public int DY { get { return (int)y; } }

        public double W { get { return w; } }

        public double H { get { return h; } }

        public Guid ColorZoneID { get { return colorZoneID; } }

        public PointCollection PolygonPoints { get { return lp; } }

        public static System.Drawing.Color ColorFromWPF(Color c) {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Color ColorFromWF(System.Drawing.Color c) {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }

    }

    public class ColorZonesLarge : ObservableCollection<ColorZoneLarge>
    {
        private MSIGEMonoSettings aps;
        public ColorZonesLarge()
        {
            aps = new MSIGEMonoSettings();
            Update();
        }
        /// <summary>
        /// Each zone gets a new Guid, so IDs differ between instances of this list. An exception
        /// stops the filling silently and can leave fewer than two zones.
        /// </summary>
        private void Update()
        {
            this.Clear();
            try {
                this.Add(new ColorZoneLarge(Guid.NewGuid(), IxreRia.Devices.MSIGEMonoSettings.LargeZones[0], aps.Layers[0].Z1DisplayColor));
                this.Add(new ColorZoneLarge(Guid.NewGuid(), IxreRia.Devices.MSIGEMonoSettings.LargeZones[1], aps.Layers[0].Z2DisplayColor));
            } catch (Exception) {

            }
        }
        /// <summary>
        /// Appends a zone; a failure is swallowed, so nothing is added.
        /// </summary>
        public void ManualUpdate(Guid zID, List<Point> pl, System.Drawing.Color zc)
        {
            try {
                this.Add(new ColorZoneLarge(zID, pl, zc));
            } catch (Exception) {

            }
        }

        /// <summary>
        /// Recolors strictly by position. Item 0 gets the layer's Z1DisplayColor and item 1 its
        /// Z2DisplayColor. It throws when fewer than two items exist.
        /// </summary>
        public void ManualUpdate(uint layer, MSIGEMonoSettings settings) {
            this.Items[0].BackgroundColor = settings.Layers[layer].Z1DisplayColor;
            this.Items[1].BackgroundColor = settings.Layers[layer].Z2DisplayColor;
        }
    }
}
