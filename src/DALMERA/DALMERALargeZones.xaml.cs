/*
 * Models large polygonal color zones for a WPF control and keeps them in a three-item collection
 * that follows a settings layer. The user control exposes its "ColorsZoneListLarge" resource. Each
 * ColorZoneLarge stores its polygon, a padded bounding box and a background color. That color is
 * held as a WPF Color but read and written as System.Drawing.Color. ColorZonesLarge builds three
 * zones from DALMERASettings.LargeZones with layer 0 colors, and ManualUpdate(layer, settings)
 * later recolors or hides those same three items by the layer's color mode, so it needs items 0 to
 * 2 to exist.
 */
using System.Windows.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using IxreRia.Devices;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace BrateNix.DALMERA
{
    /// <summary>
    /// Interaction logic for DALMERALargeZones.xaml
    /// </summary>
    /// 

    public partial class DALMERALargeZones : UserControl
    {
        /// <summary>
        /// Casts whatever the "ColorsZoneListLarge" resource holds; a resource of another type
        /// makes the cast throw.
        /// </summary>
        internal ObjectDataProvider ColorsZoneListLarge => (ObjectDataProvider)Resources["ColorsZoneListLarge"];

        public DALMERALargeZones()
        {
            InitializeComponent();
        }
    }

    [XmlRootAttribute(Namespace = "BrateNix.DALMERA")]
    public class ColorZoneLarge : DependencyObject
    {
        /// <summary>
        /// Visibility is bindable per zone so ManualUpdate can hide single zones without removing
        /// them from the collection.
        /// </summary>
        public static DependencyProperty IsItemVisibileProperty = DependencyProperty.Register("IsItemVisibile", typeof(Visibility), typeof(ColorZoneLarge), new UIPropertyMetadata(Visibility.Visible));
        public Visibility IsItemVisibile { get { return (Visibility)GetValue(IsItemVisibileProperty); } set { SetValue(IsItemVisibileProperty, value); } }

        /// <summary>
        /// The dependency property stores a WPF Color while the CLR wrapper below speaks
        /// System.Drawing.Color, so XAML bindings see the WPF value and code sees the converted
        /// one.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(Color), typeof(ColorZoneLarge), new UIPropertyMetadata(Colors.Gray));
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return ColorFromWPF((Color)GetValue(BackgroundColorProperty));
            }
            set
            {
                SetValue(BackgroundColorProperty, ColorFromWF(value));
            }
        }

        public static readonly DependencyProperty ZoneBrightnessProperty = DependencyProperty.Register("ZoneBrightness", typeof(int), typeof(ColorZoneLarge), new UIPropertyMetadata(0));
        public int ZoneBrightness { get { return (int)GetValue(ZoneBrightnessProperty); }
            set { SetValue(ZoneBrightnessProperty, value); }
        }

        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(ColorZoneLarge), new UIPropertyMetadata(false));
        public bool UserMouseOver { get { return (bool)GetValue(UserMouseOverProperty); } set { SetValue(UserMouseOverProperty, value); } }

        /// <summary>
        /// Bounding box of the polygon, set only by the public constructor; the internal
        /// constructor leaves all four at zero and lp null.
        /// </summary>
        private double x, y, w, h;
        private Guid colorZoneID;
        private int brightness;
        public class ColorZoneException : Exception
        {
            public ColorZoneException() { }
        }
        BitmapImage biSource = new BitmapImage();

        internal ColorZoneLarge() { }
        /// <summary>
        /// A null point list is treated as empty, giving a 3 by 3 box at (-1, -1).
        /// </summary>
        public ColorZoneLarge(Guid zoneID, List<Point> Points, System.Drawing.Color zoneColor)
        {
            if (Points == null)
                Points = new List<Point>();
            lp = new PointCollection(Points);
            var a = GetMinXY(lp);
            // The box starts one unit before the smallest coordinate and is three units wider and
            // taller than the span. For points (10,20), (30,20) and (30,50): min is (10,20), w =
            // 20 + 3 = 23, h = 30 + 3 = 33, x = 9, y = 19.
            w = GetW(lp) + 3; h = GetH(lp) + 3; x = a.X - 1; y = a.Y - 1;

            BackgroundColor = zoneColor;
            colorZoneID = zoneID;
        }

        /// <summary>
        /// Seeds both minima from the first point rather than zero, so all-positive or negative
        /// coordinates give the true minimum; null or empty input yields (0,0).
        /// </summary>
        private Point GetMinXY(PointCollection lp)
        {
            double minX = 0, minY = 0;
            if (lp != null)
            {
                if (lp.Count > 0)
                {
                    minX = lp[0].X;
                    minY = lp[0].Y;
                    foreach (var p in lp)
                    {
                        minX = p.X < minX ? p.X : minX;
                        minY = p.Y < minY ? p.Y : minY;
                    }
                }
            }
            return new Point(minX, minY);
        }

        /// <summary>
        /// Vertical span max minus min, seeded from the first point; null or empty input yields 0,
        /// and a single point also yields 0.
        /// </summary>
        private double GetH(PointCollection lp)
        {
            double minY = 0, maxY = 0;
            if (lp != null)
            {
                if (lp.Count > 0)
                {
                    minY = lp[0].Y;
                    maxY = lp[0].Y;
                    foreach (var p in lp)
                    {
                        minY = p.Y < minY ? p.Y : minY;
                        maxY = p.Y > maxY ? p.Y : maxY;
                    }
                }
            }
            return maxY - minY;
        }

        /// <summary>
        /// Horizontal span computed the same way as GetH, 0 for null, empty or single-point input.
        /// </summary>
        private double GetW(PointCollection lp)
        {
            double minX = 0, maxX = 0;
            if (lp != null)
            {
                if (lp.Count > 0)
                {
                    minX = lp[0].X;
                    maxX = lp[0].X;
                    foreach (var p in lp)
                    {
                        minX = p.X < minX ? p.X : minX;
                        maxX = p.X > maxX ? p.X : maxX;
                    }
                }
            }
            return maxX - minX;
        }

        /// <summary>
        /// The cast truncates toward zero: 9.7 gives 9 and -1.5 gives -1.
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

        public System.Windows.Media.PointCollection PolygonPoints
        {
            get
            {
                return lp;
            }
        }

        public BitmapImage ImgSource { get { return biSource; } }

        private PointCollection lp;

        /// <summary>
        /// Copies alpha and each 8-bit channel one to one, so converting there and back with
        /// ColorFromWF returns the same ARGB values.
        /// </summary>
        public static System.Drawing.Color ColorFromWPF(Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Color ColorFromWF(System.Drawing.Color c)
        {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }
    
    //Collection class for storing one layer of large zones
    public class ColorZonesLarge : ObservableCollection<ColorZoneLarge>
    {
        DALMERASettings aps;
        public ColorZonesLarge()
        {
            // The initial colours come from layer 0 of a newly constructed DALMERASettings, not
            // from any loaded settings.
            aps = new DALMERASettings();
            Update();
        }

        /// <summary>
        /// Clears first so the collection never mixes old and new zones. An exception from a
        /// missing LargeZones entry or layer is swallowed, leaving only the zones added before it.
        /// </summary>
        private void Update()
        {
            Clear();
            try
            {
                Add(new ColorZoneLarge(Guid.NewGuid(), DALMERASettings.LargeZones[0], aps.Layers[0].Z1Color));
                Add(new ColorZoneLarge(Guid.NewGuid(), DALMERASettings.LargeZones[1], aps.Layers[0].Z2Color));
                Add(new ColorZoneLarge(Guid.NewGuid(), DALMERASettings.LargeZones[2], aps.Layers[0].Z3Color));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Appends a fourth or later zone rather than replacing one; any exception from building it
        /// is swallowed and nothing is added.
        /// </summary>
        public void ManualUpdate(Guid zID, List<Point> pl, System.Drawing.Color zc)
        {
            try
            {
                Add(new ColorZoneLarge(zID, pl, zc));           
            }
            catch (Exception) { }
        }

        public void ManualUpdate(uint layer, DALMERASettings settings)
        {
            // Resets all three to visible first so zones hidden by an earlier GAMING update
            // reappear when the mode changes.
            this[0].IsItemVisibile = Visibility.Visible;
            this[1].IsItemVisibile = Visibility.Visible;
            this[2].IsItemVisibile = Visibility.Visible;

            // DUAL_COLOR paints all three zones with DualModeColor1.
            if (settings.Layers[layer].ColorMode == DALMERAColorModeEnum.DUAL_COLOR)
            {
                Items[0].BackgroundColor = settings.Layers[layer].DualModeColor1;
                Items[1].BackgroundColor = settings.Layers[layer].DualModeColor1;
                Items[2].BackgroundColor = settings.Layers[layer].DualModeColor1;
            }
            else if (settings.Layers[layer].ColorMode == DALMERAColorModeEnum.GAMING)
            {
                // GAMING colors only the first zone; zones 1 and 2 keep their previous colors but
                // are hidden.
                Items[0].BackgroundColor = settings.Layers[layer].GamingColor;
                Items[1].IsItemVisibile = Visibility.Hidden;
                Items[2].IsItemVisibile = Visibility.Hidden;
            }
            else if (settings.Layers[layer].ColorMode == DALMERAColorModeEnum.BREATHING)
            {
                // BREATHING shows all three zones as opaque white.
                Items[0].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
                Items[1].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
                Items[2].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
            }
            else
            {
                // Any other mode uses the layer's separate Z1 to Z3 colors.
                Items[0].BackgroundColor = settings.Layers[layer].Z1Color;
                Items[1].BackgroundColor = settings.Layers[layer].Z2Color;
                Items[2].BackgroundColor = settings.Layers[layer].Z3Color;
            }
        }
    }

}
