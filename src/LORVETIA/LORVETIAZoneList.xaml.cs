/*
 * Shows the color zones held by the "ColorsZoneList" data provider resource and edits their
 * colors. Clicking an item opens a modal color picker; a confirmed color is written to that zone
 * and OnColorChange is raised. Copy and paste go through the owning settings panel, and hover and
 * selection flags are set on every zone with the hovered ID. ColorZone keeps its color as a WPF
 * dependency property but exposes it as a System.Drawing color, and it works out a padded bounding
 * box from its polygon. ColorZones builds six zones from default settings and switches their
 * visibility for each color mode.
 */
using System.Windows.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using IxreRia.Devices;

namespace BrateNix.LORVETIA
{
    /// <summary>
    /// Interaction logic for LORVETIAZoneList.xaml
    /// </summary>
    public partial class LORVETIAZoneList : UserControl
    {
        /// <summary>
        /// Looks up the resource on every access; its Data is cast to ColorZones wherever it is
        /// used.
        /// </summary>
        internal ObjectDataProvider ColorsZoneList => (ObjectDataProvider)Resources["ColorsZoneList"];

        /// <summary>
        /// Raised with the changed ColorZone as sender after a confirmed pick, the reset button and
        /// a paste.
        /// </summary>
        public event EventHandler OnColorChange;
        #region Private Fields

        /// <summary>
        /// Zone most recently clicked; null until the first click, then read by the dialog result
        /// handler and Button_Click.
        /// </summary>
        ColorZone cz;
        Window _advancedPickerWindow;
        internal ColorZoneSliders parent;
        SolidColorBrush CurrentColor;
        /// <summary>
        /// Zone under the context menu, captured when the menu opens and used by Copy and Paste.
        /// </summary>
        ColorZone copyColorZone;

        #endregion

        #region Constructor

        public LORVETIAZoneList()
        {
            InitializeComponent();
            ListTop.SelectedIndex = -1;
        }

        #endregion Constructor

        public ColorZone CZone
        {
            get { return cz; }
        }

        #region Context Menu

        /// <summary>
        /// Saves the clicked zone in cz so the result handler can write back to it, starts the
        /// picker at that zone's color, and wraps the picker in a borderless transparent window.
        /// ShowModal then blocks until the window closes.
        /// </summary>
        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            cz = item.DataContext as ColorZone;
                
            // HERE WE CALL THE WPF COLOR PICKER
            CustomWPFColorPicker.AdvancedColorPickerDialog SelectColor = new CustomWPFColorPicker.AdvancedColorPickerDialog();
            SelectColor.SetColor(ColorFromWF(cz.BackgroundColor));

            _advancedPickerWindow = new Window
            {
                AllowsTransparency = true,
                Content = SelectColor,
                WindowStyle = System.Windows.WindowStyle.None,
                ShowInTaskbar = false,
                Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent),
                Padding = new System.Windows.Thickness(0),
                Margin = new System.Windows.Thickness(0),
                WindowState = System.Windows.WindowState.Normal,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight
            };
            if (_advancedPickerWindow.IsVisible && Mouse.LeftButton == MouseButtonState.Pressed)
                _advancedPickerWindow.DragMove();
            _advancedPickerWindow.KeyDown += new KeyEventHandler(AdvancedPickerPopUpKeyDown);
            SelectColor.DialogResultEvent += new EventHandler(AdvancedColorPickerDialogDialogResultEvent);
            // The window has WindowStyle None and so no title bar, which is why the picker's drag
            // delta moves it.
            SelectColor.Drag += new System.Windows.Controls.Primitives.DragDeltaEventHandler(AdvancedColorPickerDialogDrag);

            ShowModal(this, _advancedPickerWindow);
        }

        private void AdvancedPickerPopUpKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _advancedPickerWindow.Close();
            }
        }

        private void AdvancedColorPickerDialogDrag(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            _advancedPickerWindow.DragMove();
        }

        /// <summary>
        /// Closes the window before reading the result. The cast throws if the event args are some
        /// other type. A Cancel leaves cz unchanged and raises nothing. For zone ID 5 the color is
        /// also copied to every other zone with that ID.
        /// </summary>
        private void AdvancedColorPickerDialogDialogResultEvent(object sender, EventArgs e)
        {
            _advancedPickerWindow.Close();

            CustomWPFColorPicker.DialogEventArgs ee = (CustomWPFColorPicker.DialogEventArgs)e;
            
            if(ee.DialogResult == CustomWPFColorPicker.DialogResult.Cancel)
            {
                return;
            }
            CurrentColor = ee.SelectedColor;
            cz.BackgroundColor = ColorFromWPF(CurrentColor.Color);
            if (cz.ColorZoneID == 5)
            {
                SetColorToAllZones(5, ColorFromWPF(CurrentColor.Color));
            }

            if(OnColorChange != null)
            {
                 OnColorChange(cz, new EventArgs());
            }
        }
        /// <summary>
        /// Sets color c on every zone in the collection whose ID equals id.
        /// </summary>
        private void SetColorToAllZones(uint id, System.Drawing.Color c)
        {
            ColorZones cz = (ColorZones)this.ColorsZoneList.Data;

            foreach (ColorZone item in cz)
            {
                if (item.ColorZoneID == id)
                {
                    item.BackgroundColor = c;
                }
            }
            cz = null;
        }
        /// <summary>
        /// Owning the window lets CenterOwner center the picker over the control's window;
        /// ShowDialog returns only when the picker closes.
        /// </summary>
        private static void ShowModal(UserControl control, Window advancedColorWindow)
        {
            // Get the parent window of the control, and make it the owner of the modal dialog
            Window parentWindow = Window.GetWindow(control);
            advancedColorWindow.Owner = parentWindow;

            advancedColorWindow.ShowDialog();
        }

        /// <summary>
        /// Resets the last clicked zone to Bisque; does nothing if no zone has been clicked yet.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (cz != null)
            {
                cz.BackgroundColor = ColorFromWPF(System.Windows.Media.Colors.Bisque);
                if(OnColorChange != null)
                {
                    OnColorChange(cz, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Copies the four 8-bit channels, so conversion loses nothing either way: WPF A=255, R=10,
        /// G=20, B=30 gives the same ARGB as a System.Drawing color.
        /// </summary>
        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }


        #endregion Context Menu



        /// <summary>
        /// Does nothing until a parent is set. Items[1] of the "ColorZoneCM" menu is treated as the
        /// paste entry and is enabled only after a copy has set isCanPaste.
        /// </summary>
        private void LORVETIAZoneList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (parent == null) return;
            ListViewItem item = sender as ListViewItem;
            copyColorZone = item.DataContext as ColorZone;
            if (copyColorZone != null)
            {
                ListTop.ContextMenu = ListTop.Resources["ColorZoneCM"] as ContextMenu;
                MenuItem SubItem = (System.Windows.Controls.MenuItem)ListTop.ContextMenu.Items[1];
                SubItem.IsEnabled = parent.parent.isCanPaste;
            }
        }

        /// <summary>
        /// Dispatches on the item's Name. Copy only stores the color and raises no event. Paste
        /// overwrites the saved zone's color and notifies listeners.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem Item = sender as MenuItem;
            if (Item != null)
            {
                string name = Item.Name;
                if (name.Equals("miCopy"))
                {
                    parent.parent.copiedColor = copyColorZone.BackgroundColor;
                    parent.parent.isCanPaste = true;

                }
                else if (name.Equals("miPaste"))
                {
                    copyColorZone.BackgroundColor = parent.parent.copiedColor;

                    if(OnColorChange != null)
                    {
                        OnColorChange(copyColorZone, new EventArgs());
                    }
                }
            }
        }
        /// <summary>
        /// Flags the hovered zone by ID, so every zone sharing that ID lights up together; the
        /// leave handler clears the same flag.
        /// </summary>
        private void ZoneList_MouseEnter(object sender, MouseEventArgs e)
        {
            ListViewItem item = (ListViewItem)sender;
            ColorZone cz = item.DataContext as ColorZone;
            SetUserMouseOver(cz.ColorZoneID, true);
            item = null;
            cz = null;
        }
        private void ZoneList_MouseLeave(object sender, MouseEventArgs e)
        {
            ListViewItem item = (ListViewItem)sender;
            ColorZone cz = item.DataContext as ColorZone;
            SetUserMouseOver(cz.ColorZoneID, false);
            item = null;
            cz = null;
        }
        /// <summary>
        /// Sets UserMouseOver to b on every zone whose ID equals i.
        /// </summary>
        private void SetUserMouseOver(uint i, bool b)
        {
            ColorZones cz = (ColorZones)this.ColorsZoneList.Data;

            foreach (ColorZone item in cz)
            {
                if (item.ColorZoneID == i)
                {
                    item.UserMouseOver = b;
                }
            }
            cz = null;
        }
        /// <summary>
        /// Copies each zone's hover flag into UserSelect, so selection follows the zone under the
        /// mouse. If nothing is hovered, every zone ends up unselected.
        /// </summary>
        private void ZoneList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorZones cz = (ColorZones)this.ColorsZoneList.Data;
            foreach (ColorZone item in cz)
            {
                if (item.UserMouseOver == true)
                {
                    item.UserSelect = true;
                }
                else
                {
                    item.UserSelect = false;
                }

            }
            cz = null;
        }
    }

    [System.Xml.Serialization.XmlRoot(Namespace = "BrateNix.LORVETIA")]
    public class ColorZone : DependencyObject
    {
        /// <summary>
        /// Bounding box set once in the constructor and exposed through DX, DY, W and H.
        /// </summary>
        double x, y, w, h;
        uint colorZoneID;

        PointCollection lp;

        /// <summary>
        /// Plain field with no dependency property behind it, so bindings get no change
        /// notification from it.
        /// </summary>
        bool isItemEnabled = true;

        System.Windows.Visibility isItemVisibile;

        public class ColorZoneException : Exception
        {
            public ColorZoneException() : base() { }
        }
        /// <summary>
        /// Stored as a WPF Color with Gray as default; the CLR property converts to and from
        /// System.Drawing.Color.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(Color), typeof(ColorZone), new UIPropertyMetadata(Colors.Gray));
        public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(ColorZone), new UIPropertyMetadata(false));
        public static DependencyProperty UserSelectProperty = DependencyProperty.Register("UserSelect", typeof(bool), typeof(ColorZone), new UIPropertyMetadata(false));
        public static DependencyProperty AddGradientProperty = DependencyProperty.Register("AddGradient", typeof(bool), typeof(ColorZone), new UIPropertyMetadata(false));

        public static DependencyProperty IsItemVisibileProperty = DependencyProperty.Register("IsItemVisibile", typeof(System.Windows.Visibility), typeof(ColorZone), new UIPropertyMetadata(System.Windows.Visibility.Visible));
        /// <summary>
        /// Leaves lp null, the bounds zero and the ID zero.
        /// </summary>
        internal ColorZone() : base()
        { }
        /// <summary>
        /// A null point list becomes an empty collection. The box is padded: x = minX-1, y =
        /// minY-1, w = width+3, h = height+3. Points (10,20), (30,20), (30,50) give x=9, y=19,
        /// w=23, h=33. An empty list gives -1, -1, 3, 3.
        /// </summary>
        public ColorZone(uint zoneID, List<System.Windows.Point> Points, System.Drawing.Color zColor)
        {
            if (Points == null) Points = new List<System.Windows.Point>();
            lp = new PointCollection(Points);
            Point p = GetMinXY(lp);
            w = GetW(lp)+3;
            h = GetH(lp) + 3;
            x = p.X-1;
            y = p.Y-1;

            BackgroundColor = zColor;
            
            colorZoneID = zoneID;
        }

        public System.Drawing.Color BackgroundColor
        {
            get { return ColorFromWPF((Color)GetValue(BackgroundColorProperty)); }
            set { SetValue(BackgroundColorProperty, ColorFromWF(value)); }
        }
        public bool UserMouseOver
        {
            get { return (bool)GetValue(UserMouseOverProperty); }
            set { SetValue(UserMouseOverProperty, value); }
        }
        public bool UserSelect
        {
            get { return (bool)GetValue(UserSelectProperty); }
            set { SetValue(UserSelectProperty, value); }
        }
        public bool AddGradient
        {
            get { return (bool)GetValue(AddGradientProperty); }
            set { SetValue(AddGradientProperty, value); }
        }
        public System.Windows.Visibility IsItemVisibile
        {
            get { return (System.Windows.Visibility)GetValue(IsItemVisibileProperty); }
            set { SetValue(IsItemVisibileProperty, value); }
        }

        /// <summary>
        /// Starts from the first point and keeps the smaller X and Y; an empty or null collection
        /// gives (0,0).
        /// </summary>
        private Point GetMinXY(PointCollection lp)
        {
            double min_x = 0;
            double min_y = 0;
            if (lp != null && lp.Count > 0)
            {
                Point p1 = lp[0];
                min_x = p1.X;
                min_y = lp[0].Y;

                foreach (Point item in lp)
                {
                    if (item.X < min_x)
                    min_x = item.X;
                    if (item.Y < min_y)
                    min_y = item.Y;
                }
            }
            return new Point(min_x, min_y);
        }

        /// <summary>
        /// Height as max Y minus min Y; zero for an empty or null collection.
        /// </summary>
        private double GetH(PointCollection lp)
        {
            double min_y = 0;
            double max_y = 0;
            if (lp != null && lp.Count > 0)
            {
                Point p1 = lp[0];
                min_y = p1.Y;
                max_y = lp[0].Y;

                foreach (Point item in lp)
                {
                    if (item.Y < min_y)
                        min_y = item.Y;
                    if (item.Y > max_y)
                        max_y = item.Y;
                }
            }
            return (max_y - min_y);
        }

        /// <summary>
        /// Width as max X minus min X; zero for an empty or null collection.
        /// </summary>
        private double GetW(PointCollection lp)
        {
            double min_x = 0;
            double max_x = 0;
            if (lp != null && lp.Count > 0)
            {
                Point p1 = lp[0];
                min_x = p1.X;
                max_x = lp[0].X;

                foreach (Point item in lp)
                {
                    if (item.X < min_x)
                        min_x = item.X;
                    if (item.X > max_x)
                        max_x = item.X;
                }
            }
            return (max_x - min_x);
        }


        /// <summary>
        /// The cast truncates toward zero, so x = 9.7 gives 9 and x = -1 gives -1.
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

        public bool IsItemEnabled
        {
            get { return isItemEnabled; }
            set { isItemEnabled = value; }
        }
        public uint ColorZoneID
        {
            get { return colorZoneID; }
        }

        /// <summary>
        /// Returns the stored collection itself; changing its points does not update the bounds
        /// computed in the constructor.
        /// </summary>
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

    }



    /// <summary>
    /// Zones are kept in a fixed order, so positions 0 to 5 hold IDs 1 to 6. The mode switch relies
    /// on that order.
    /// </summary>
    public class ColorZones : ObservableCollection<ColorZone>
    {
        private LORVETIASettings aps;
        /// <summary>
        /// Fills the collection from a new settings object's first layer.
        /// </summary>
        public ColorZones()
        {
            aps = new LORVETIASettings();
            Update();
        }

        /// <summary>
        /// Clears the list, then adds the six zones in ID order; zone 6 reuses the first small
        /// zone's outline. An exception is caught, and the zones added before it stay in the list.
        /// </summary>
        private void Update()
        {
            Clear();
            try
            {
                Add(new ColorZone(1, LORVETIASettings.SmallZones[0], aps.Layers[0].Z1Color));
                Add(new ColorZone(2, LORVETIASettings.SmallZones[1], aps.Layers[0].Z2Color));
                Add(new ColorZone(3, LORVETIASettings.SmallZones[2], aps.Layers[0].Z3Color));
                Add(new ColorZone(4, LORVETIASettings.SmallDualZones[0], aps.Layers[0].DualModeColor1));
                Add(new ColorZone(5, LORVETIASettings.SmallDualZones[1], aps.Layers[0].DualModeColor2));
                Add(new ColorZone(6, LORVETIASettings.SmallZones[0], aps.Layers[0].GamingColor));
            }

            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Appends a zone, whose ID may repeat an existing one; an exception from the constructor
        /// or Add is caught and nothing is added.
        /// </summary>
        public void ManualUpdate(uint zID, List<System.Windows.Point> pl, System.Drawing.Color zc)
        {
            try
            {
                Add(new ColorZone(zID, pl, zc));
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works by position, not ID, so it needs at least six items or the indexer throws.
        /// DualColor shows positions 3 and 4 with gradients. Gaming shows only position 5. Audio
        /// hides all six. Any other mode shows positions 0 to 2.
        /// </summary>
        public void ManualUpdate(LORVETIAColorModeEnum colorMode)
        {
            //"1"->default, "2"->game, "3"->breathing, "4"->audio, "5"->wave, "6"->dual color
            if (colorMode == LORVETIAColorModeEnum.DualColor)
            {
                base[0].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[3].IsItemVisibile = System.Windows.Visibility.Visible;
                base[3].AddGradient = true;
                base[4].IsItemVisibile = System.Windows.Visibility.Visible;
                base[4].AddGradient = true;
                base[5].IsItemVisibile = System.Windows.Visibility.Hidden;
            }
            else if (colorMode == LORVETIAColorModeEnum.Gaming)
            {
                base[0].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[3].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[3].AddGradient = false;
                base[4].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[4].AddGradient = false;
                base[5].IsItemVisibile = System.Windows.Visibility.Visible;
            }
            else if (colorMode == LORVETIAColorModeEnum.Audio)
            {
                base[0].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[1].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[2].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[3].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[3].AddGradient = false;
                base[4].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[4].AddGradient = false;
                base[5].IsItemVisibile = System.Windows.Visibility.Hidden;
            }
            else
            {
                base[0].IsItemVisibile = System.Windows.Visibility.Visible;
                base[1].IsItemVisibile = System.Windows.Visibility.Visible;
                base[2].IsItemVisibile = System.Windows.Visibility.Visible;
                base[3].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[3].AddGradient = false;
                base[4].IsItemVisibile = System.Windows.Visibility.Hidden;
                base[4].AddGradient = false;
                base[5].IsItemVisibile = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Matches by ID, so order does not matter. Zones with IDs outside 1 to 6 are left
        /// untouched, and layer must index into ap.Layers.
        /// </summary>
        public void ManualUpdate(LORVETIASettings ap, uint layer)
        {
            foreach (ColorZone item in this)
            {
                if (item.ColorZoneID == 1)
                {
                    item.BackgroundColor = ap.Layers[layer].Z1Color;
                }
                else if (item.ColorZoneID == 2)
                {
                    item.BackgroundColor = ap.Layers[layer].Z2Color;
                }
                else if (item.ColorZoneID == 3)
                {
                    item.BackgroundColor = ap.Layers[layer].Z3Color;
                }
                else if (item.ColorZoneID == 4)
                {
                    item.BackgroundColor = ap.Layers[layer].DualModeColor1;
                }
                else if (item.ColorZoneID == 5)
                {
                    item.BackgroundColor = ap.Layers[layer].DualModeColor2;
                }
                else if (item.ColorZoneID == 6)
                {
                    item.BackgroundColor = ap.Layers[layer].GamingColor;
                }
            }
        }

    }

}
