/*
 * Shows the color zones of a ColorZones collection, taken from the ColorsZoneList resource, and
 * lets the user recolor them. Clicking an item stores it in cz and opens a color picker in a
 * borderless modal window. When the picker reports a result, the chosen color goes into the zone
 * and OnColorChange fires with that zone as sender. A context menu copies and pastes a zone color
 * through a buffer held on this control's parent's parent. Mouse enter and leave set the hover
 * flag on every zone that shares an ID, and a selection change copies each zone's hover flag into
 * its UserSelect.
 */
using System.Windows.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace BrateNix.Apex
{
    /// <summary>
    /// Interaction logic for ApexZoneList.xaml
    /// </summary>
    public partial class ApexZoneList : UserControl
    {
        /// <summary>
        /// Looked up in the resources on every access. Every handler below casts its Data to
        /// ColorZones, so the resource must wrap that collection.
        /// </summary>
        internal ObjectDataProvider ColorsZoneList => (ObjectDataProvider)Resources["ColorsZoneList"];

        #region EVENT HANDLER
        // Advanced Color Picker UserControl Event
        public event EventHandler OnColorChange;
        #endregion

        #region Private Attribute
        /// <summary>
        /// Holds the zone clicked most recently. The picker's result handler and Button_Click both
        /// act on it.
        /// </summary>
        private ColorZone cz;
        Window _advancedPickerWindow;
        SolidColorBrush CurrentColor;
        /// <summary>
        /// Set when the context menu opens and read by MenuItem_Click.
        /// </summary>
        ColorZone copyColorZone;
        /// <summary>
        /// Copy and paste need this to be assigned, because ApexZoneList_ContextMenuOpening returns
        /// early while it is null.
        /// </summary>
        internal ColorZoneSliders parent;
        #endregion

        public ApexZoneList()
        {
            this.InitializeComponent();
            ListTop.SelectedIndex = -1;   
        }

        public ColorZone CZone
        {
            get { return cz; }
        }

        #region Event Handling
        /// <summary>
        /// Seeds the picker with the zone's current color and hosts it in a transparent window
        /// sized to its content and centred on the owner. ShowModal blocks, so this handler returns
        /// only after that window closes.
        /// </summary>
        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            cz = item.DataContext as ColorZone;

            var advancedColorPickerDialog = new CustomWPFColorPicker.AdvancedColorPickerDialog();
            advancedColorPickerDialog.SetColor(ColorFromWF(cz.ZoneColor));
            _advancedPickerWindow = new Window()
            {
                AllowsTransparency = true,
                Content = advancedColorPickerDialog,
                WindowStyle = System.Windows.WindowStyle.None,
                ShowInTaskbar = false,
                Background = new SolidColorBrush(Colors.Transparent),
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                WindowState = WindowState.Normal,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight
            };

            if (_advancedPickerWindow.IsVisible && Mouse.LeftButton == MouseButtonState.Pressed)
                _advancedPickerWindow.DragMove();
            // Escape closes the window without a dialog result, so the zone keeps its color.
            _advancedPickerWindow.KeyDown += AdvancedPickerPopUpKeyDown;

            advancedColorPickerDialog.DialogResultEvent += new EventHandler(AdvancedColorPickerDialogDialogResultEvent);
            // The window has no title bar, so the picker's own drag event moves it.
            advancedColorPickerDialog.Drag += new DragDeltaEventHandler(AdvancedColorPickerDialogDrag);

            ShowModal(this, _advancedPickerWindow);
        }

        private void AdvancedPickerPopUpKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _advancedPickerWindow.Close();
            }
        }

        private void AdvancedColorPickerDialogDrag(object sender, DragDeltaEventArgs e)
        {
            _advancedPickerWindow.DragMove();
        }

        /// <summary>
        /// Closes the window first so that it goes away on both paths. On Cancel the zone is left
        /// unchanged.
        /// </summary>
        private void AdvancedColorPickerDialogDialogResultEvent(object sender,EventArgs e)
        {
            //Close ColorPicker Dialog
            _advancedPickerWindow.Close();

            CustomWPFColorPicker.DialogEventArgs deq = (CustomWPFColorPicker.DialogEventArgs)e;

            //If DialogResult_Cancel 
            if (deq.DialogResult == CustomWPFColorPicker.DialogResult.Cancel) 
            {
                return;
            }

            CurrentColor = deq.SelectedColor;
            //Set Zone Color
            cz.ZoneColor = ColorFromWPF(CurrentColor.Color);
            //if zoneID = 5 we need to update other zones
            if (cz.ColorZoneID == 5)
            {
                // ColorZones adds three entries with ID 5, so all of them get the new color, the
                // clicked one included.
                SetColorToAllZones(5, ColorFromWPF(CurrentColor.Color));
            }
            //Delegate to notify new Color Change
            if (null != OnColorChange)
            {
                OnColorChange(cz, new EventArgs());
            }
        }

        /// <summary>
        /// Scans the whole bound collection and writes c into each zone whose ID equals id.
        /// </summary>
        private void SetColorToAllZones(uint id, System.Drawing.Color c)
        {
            ColorZones _list = (ColorZones)this.ColorsZoneList.Data;
            foreach (ColorZone zone in _list)
            {
                if (zone.ColorZoneID == id)
                {
                    zone.ZoneColor = c;
                }
            }
            _list = null;
        }

        /// <summary>
        /// Making the control's window the owner lets CenterOwner place the picker. ShowDialog then
        /// blocks until the picker closes.
        /// </summary>
        private static void ShowModal(UserControl control, Window advancedColorWindow)
        {
            var window = Window.GetWindow(control);
            advancedColorWindow.Owner = window;
            advancedColorWindow.ShowDialog();
        }

        /// <summary>
        /// Sets the last clicked zone's display color to Bisque and reports it. Until a zone has
        /// been clicked, this does nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (cz != null)
            {
                cz.BackgroundColor = ColorFromWPF(Colors.Bisque);
                //Delegate to notify new Color Change
                if (null != OnColorChange)
                {
                    OnColorChange(cz, new EventArgs());
                }             
            }
        }
        #endregion

        #region Util
        /// <summary>
        /// Copies the channels one to one, so WPF A=128, R=255, G=0, B=0 gives the same ARGB values
        /// here. ColorFromWF is the reverse.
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

        /// <summary>
        /// Installs ColorZoneCM and enables its second item, the paste entry, only if the parent's
        /// parent has a copied color.
        /// </summary>
        private void ApexZoneList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (parent == null)
            {
                return;
            }

            ListViewItem item = sender as ListViewItem;
            copyColorZone = item.DataContext as ColorZone;
            if (copyColorZone != null)
            {
                this.ListTop.ContextMenu = this.ListTop.Resources["ColorZoneCM"] as ContextMenu;

                //Need to check the menu state (if clipboard has any value)
                var paste = (MenuItem)this.ListTop.ContextMenu.Items[1];
                paste.IsEnabled = this.parent.parent.isCanPaste;
            }
        }

        /// <summary>
        /// Acts on the clicked item's Name. Copy stores ZoneColor and enables paste. Paste writes
        /// the stored color into the one zone under the menu and raises OnColorChange.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem m = sender as MenuItem;
            if (m != null)
            {
                if (m.Name.Equals("miCopy"))
                {
                    this.parent.parent.copiedColor = this.copyColorZone.ZoneColor;
                    this.parent.parent.isCanPaste = true;
                }
                else if (m.Name.Equals("miPaste"))
                {
                    this.copyColorZone.ZoneColor = this.parent.parent.copiedColor;
                    if (this.OnColorChange != null)
                    {
                        OnColorChange(copyColorZone, new EventArgs());
                    }
                }                        
            }
        }
       
        /// <summary>
        /// Hovering any ID-5 entry flags all three of them. ZoneList_MouseLeave clears the same
        /// set.
        /// </summary>
        private void ZoneList_MouseEnter(object sender, MouseEventArgs e)
        {
            ListViewItem item = (ListViewItem) sender;
            ColorZone c = item.DataContext as ColorZone;
            //Set to true from each cz Zone
            this.SetUserMouseOver(c.ColorZoneID, true);

            item = null;
            c= null;
        }

        private void ZoneList_MouseLeave(object sender, MouseEventArgs e)
        {
            ListViewItem item = (ListViewItem)sender;
            ColorZone c = item.DataContext as ColorZone;
            //Set to false from each cz Zone
            this.SetUserMouseOver(c.ColorZoneID, false);
            
            item = null;
            c = null;        
        }

        private void SetUserMouseOver(uint i, bool b)
        {
            ColorZones _list = (ColorZones)this.ColorsZoneList.Data;
            foreach (ColorZone zone in _list)
            {
                if (zone.ColorZoneID == i)
                {
                    zone.UserMouseOver = b;
                }
            }
            _list = null;
        }

        /// <summary>
        /// Each zone's UserSelect becomes its UserMouseOver value, so a change made while no zone
        /// is hovered leaves none selected.
        /// </summary>
        private void ZoneList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColorZones _list = (ColorZones)ColorsZoneList.Data;
            foreach (ColorZone zone in _list)
            {
                if (zone.UserMouseOver) 
                {
                    zone.UserSelect = true;
                }
                else
                {
                    zone.UserSelect = false;
                }
            }
            _list = null;
        }
    }
}
