/*
 * Defines a user control that exposes its "ColorsZoneListLarge" ObjectDataProvider resource, plus
 * the zone model behind it. ColorZoneLarge is a DependencyObject for one polygon zone; its
 * constructor derives a padded bounding box from the points. It stores its colour as a WPF Color
 * while exposing it as System.Drawing.Color. ColorZonesLarge is an observable collection that
 * builds three zones from IXNORIXSettings.LargeZones and layer 0 colours. Its ManualUpdate then
 * recolours or hides those three by position, according to a layer's ColorMode.
 */
using System.Windows.Data;
using System;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;


using IxreRia.Devices;
using System.Windows.Media.Imaging;

namespace BrateNix.IXNORIX
{
    public partial class IXNORIXLargeZones : UserControl
    {
        /// <summary>
        /// Looks the resource up on every access; a missing key yields null, and an entry of
        /// another type throws on the cast.
        /// </summary>
        internal ObjectDataProvider ColorsZoneListLarge => (ObjectDataProvider)Resources["ColorsZoneListLarge"];

        #region init ..
        public IXNORIXLargeZones()
        {


            InitializeComponent();
        }
        #endregion
    }

    [XmlRoot(Namespace = "BrateNix.IXNORIX")]
    public class ColorZoneLarge :   DependencyObject
    {
        #region Local Variables ..
        /// <summary>
        /// x and y are the bounding box's top-left corner minus 1; w and h are its extent plus 3.
        /// </summary>
        Double x, y, w, h;
        Guid colorZoneID;
        System.Windows.Media.PointCollection lp;
        int brightness;
        System.Windows.Media.Imaging.BitmapImage biSource = new System.Windows.Media.Imaging.BitmapImage();
        public class ColorZoneException : System.Exception
        {
            public ColorZoneException()
            {

            }
        }
        #endregion

        #region Init ...
        /// <summary>
        /// only called by the Serializer, not from code directly
        /// </summary>
        internal ColorZoneLarge()
        {
        }

        /// <summary>
        /// With points (10,20), (30,25) and (15,40) the minimum is (10,20), w = 20 + 3 = 23, h = 20
        /// + 3 = 23, x = 9 and y = 19; null points become an empty list, giving x = y = -1 and w =
        /// h = 3.
        /// </summary>
        public ColorZoneLarge(Guid zoneID, List<Point> Points, System.Drawing.Color zoneColor)
        {
            if (Points == null)
                Points = new List<Point>();

            // PointCollection copies the points, so later changes to the caller's list do not
            // reach the zone.
            lp = new System.Windows.Media.PointCollection(Points);
            Point minp = GetMinXY(lp);

            w = GetW(lp) + 3;
            h = GetH(lp) + 3;

            x = minp.X - 1;
            y = minp.Y - 1;

            BackgroundColor = zoneColor;
            colorZoneID = zoneID;
        }
        #endregion

        #region DependencyProperty Members

        /// <summary>
        /// Defaults to Visible; ColorZonesLarge.ManualUpdate resets all three zones to Visible
        /// before a Gaming mode hides two of them.
        /// </summary>
        public System.Windows.Visibility IsItemVisibile 
        {
            get { return (System.Windows.Visibility) GetValue(IsItemVisibileProperty); }
            set { SetValue(IsItemVisibileProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsItemVisibile.  This enables animation, styling, binding, etc...
        public static System.Windows.DependencyProperty IsItemVisibileProperty =
            System.Windows.DependencyProperty.Register("IsItemVisibile", typeof(System.Windows.Visibility),
            typeof(ColorZoneLarge), new System.Windows.UIPropertyMetadata(System.Windows.Visibility.Visible));



        /// <summary>
        /// The colour is kept as a WPF Color, and its A, R, G and B bytes are converted one to one
        /// in each direction. The getter builds the value with FromArgb, so it never compares equal
        /// to a named System.Drawing colour such as Color.Red. The default is Colors.Gray.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get { return ColorFromWPF( (Color) GetValue(BackgroundColorProperty)); }
            set { SetValue(BackgroundColorProperty, ColorFromWF(value)); }
        }

        // Using a DependencyProperty as the backing store for BackgroundColor.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty BackgroundColorProperty =
            System.Windows.DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ColorZoneLarge),
            new System.Windows.UIPropertyMetadata(Colors.Gray));




        /// <summary>
        /// Defaults to 0; the value is not coerced, so any int is accepted.
        /// </summary>
        public int ZoneBrightness 
        {
            get { return (int)GetValue(ZoneBrightnessProperty); }
            set { SetValue(ZoneBrightnessProperty, value); }
        }


        // Using a DependencyProperty as the backing store for ZoneBrightness.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty ZoneBrightnessProperty =
            System.Windows.DependencyProperty.Register("ZoneBrightness", typeof(int),
            typeof(ColorZoneLarge), new System.Windows.UIPropertyMetadata(0));


        public bool UserMouseOver 
        {
            get { return (bool) GetValue(UserMouseOverProperty); }
            set { SetValue(UserMouseOverProperty, value); }
        }


        // Using a DependencyProperty as the backing store for UserMouseOver.  This enables animation, styling, binding, etc...
        public static System.Windows.DependencyProperty UserMouseOverProperty =
            System.Windows.DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(ColorZoneLarge),
            new System.Windows.UIPropertyMetadata(false));

        #endregion

        #region public members ..
        public System.Windows.Media.Imaging.BitmapImage ImgSource
        {
            get { return biSource; }
        }



        #endregion public members ..
        #region helper methods
        /// <summary>
        /// Returns (0,0) for a null or empty collection; otherwise X and Y are separate minimums
        /// that may come from different points.
        /// </summary>
        System.Windows.Point GetMinXY(System.Windows.Media.PointCollection lp)
        {
            double minx = 0, miny = 0;
            if (lp != null && lp.Count > 0)
            {
                minx = lp[0].X;
                miny = lp[0].Y;
                foreach (System.Windows.Point tp in lp)
                {
                    if (tp.X < minx)
                        minx = tp.X;
                    if (tp.Y < miny)
                        miny = tp.Y;
                }

            }

            return new System.Windows.Point(minx, miny);
        }

        /// <summary>
        /// Returns 0 for a null or empty collection or a single point; otherwise the maximum Y
        /// minus the minimum Y.
        /// </summary>
        double GetH(System.Windows.Media.PointCollection lp)
        {
            double miny = 0, maxy = 0;
            if (lp != null && lp.Count > 0)
            {
                miny = lp[0].Y;
                maxy = lp[0].Y;
                foreach (System.Windows.Point tp in lp)
                {
                    if (tp.Y < miny)
                        miny = tp.Y;
                    if (tp.Y > maxy)
                        maxy = tp.Y;

                }
            }
            return maxy - miny;

        }

        /// <summary>
        /// Same as GetH but over X, so a vertical line of points has width 0.
        /// </summary>
        double GetW(System.Windows.Media.PointCollection lp)
        {
            double minx = 0, maxx = 0;
            if (lp != null && lp.Count > 0)
            {
                minx = lp[0].X;
                maxx = lp[0].X;
                foreach (System.Windows.Point tp in lp)
                {
                    if (tp.X < minx)
                        minx = tp.X;
                    if (tp.X > maxx)
                        maxx = tp.X;

                }
            }
            return maxx - minx;
        }

        /// <summary>
        /// The cast truncates toward zero: x = 9.7 gives 9, x = -1 gives -1 and x = -0.5 gives 0.
        /// </summary>
        public int DX {
            get
        { return (int)x;
            }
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
            get { return lp; }
        }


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
    /// Callers rely on index order: item 0 is LargeZones[0], item 1 is LargeZones[1] and item 2 is
    /// LargeZones[2].
    /// </summary>
    public class ColorZonesLarge : System.Collections.ObjectModel.ObservableCollection<ColorZoneLarge>
    {
        /// <summary>
        /// A fresh settings object made by the constructor; only its layer 0 colours are read, by
        /// Update.
        /// </summary>
        IxreRia.Devices.IXNORIXSettings aps;

        /// <summary>
        /// The parameterless constructor is needed because the XAML ObjectDataProvider creates this
        /// collection from its type. It always starts from a new IXNORIXSettings, so the first
        /// colours come from layer 0 of that object.
        /// </summary>
        public ColorZonesLarge()
        {
            aps = new IxreRia.Devices.IXNORIXSettings();
            Update();
        }

        /// <summary>
        /// Initial engine update based on static class variables; typically called in init
        /// </summary>
        void Update()
        {
            // Clear first so a rebuild doesn't append a second set of zones. If an exception is
            // swallowed partway, the list holds fewer than three zones and ManualUpdate(uint,
            // IXNORIXSettings) will then throw.
            this.Clear();
            try
            {
                // Each Add raises CollectionChanged, so bound views pick up each zone as it is
                // added.
                this.Add(new ColorZoneLarge(System.Guid.NewGuid(), IXNORIXSettings.LargeZones[0],  aps.Layers[0].Z1And4Color));
                this.Add(new ColorZoneLarge(System.Guid.NewGuid(), IXNORIXSettings.LargeZones[1],  aps.Layers[0].Z2Color));
                this.Add(new ColorZoneLarge(System.Guid.NewGuid(), IXNORIXSettings.LargeZones[2],  aps.Layers[0].Z3Color));

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends after the three built zones, so the new zone sits at index 3 or higher and the
        /// layer-based ManualUpdate never recolours it; any exception from building it is
        /// discarded.
        /// </summary>
        public void ManualUpdate(Guid zID, List<Point> pl, System.Drawing.Color zc)
        {
            try
            {
                this.Add(new ColorZoneLarge(zID,pl,zc));
            }
            catch (Exception)
            {
            }

        }



         /// <summary>
        /// manual (none initial) update to engine based on layer and settings
        /// </summary>
        public void ManualUpdate(uint layer, IXNORIXSettings settings)
        {
            // Visibility is reset first so that zones hidden by an earlier Gaming update reappear
            // in other modes. These changes go through dependency properties, so bindings refresh
            // without any CollectionChanged event.
            base.Items[0].IsItemVisibile = System.Windows.Visibility.Visible;
            base.Items[1].IsItemVisibile = System.Windows.Visibility.Visible;
            base.Items[2].IsItemVisibile = System.Windows.Visibility.Visible;

            switch (settings.Layers[layer].ColorMode)
            {
                case IxreRia.Devices.IXNORIXColorModeEnum.Dual_Color:
                    this.Items[0].BackgroundColor = settings.Layers[layer].DualModeColor1;
                    this.Items[1].BackgroundColor = settings.Layers[layer].DualModeColor1;
                    this.Items[2].BackgroundColor = settings.Layers[layer].DualModeColor1;
                    break;
                // Only zone 0 gets the gaming colour; zones 1 and 2 keep their previous colours
                // but are hidden.
                case IxreRia.Devices.IXNORIXColorModeEnum.Gaming:
                    this.Items[0].BackgroundColor = settings.Layers[layer].GamingColor;
                    this.Items[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                    this.Items[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                    break;
                case IxreRia.Devices.IXNORIXColorModeEnum.Full_Color_Intro:
                    // FromArgb with three arguments sets alpha to 255, so all three zones become
                    // opaque white.
                    this.Items[0].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
                    this.Items[1].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
                    this.Items[2].BackgroundColor = System.Drawing.Color.FromArgb(255, 255, 255);
                    break;
                default:
                    // Every mode not matched above uses the per-zone colours, with zone 0 taking
                    // Z1And4Color.
                    this.Items[0].BackgroundColor = settings.Layers[layer].Z1And4Color;
                    this.Items[1].BackgroundColor = settings.Layers[layer].Z2Color;
                    this.Items[2].BackgroundColor = settings.Layers[layer].Z3Color;
                    break;
            }
        }
    }
}
