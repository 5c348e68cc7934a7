/*
 * Code-behind for the list where the user edits zone colors. Releasing the left button on an item
 * opens a borderless picker window as a modal dialog. The picker's result handler writes the
 * chosen color to the clicked zone and raises OnColorChange. A context menu copies one zone's
 * color into fields of the grandparent panel and pastes it onto another zone. Hover and selection
 * handlers reach the whole ColorZones collection through ColorsZoneList.Data, flagging the zone
 * under the mouse together with its partner (1 with 4, 5 with 6).
 */
namespace BrateNix.IXNORIX {
    #region

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using CustomWPFColorPicker;

    #endregion

    public partial class IXNORIXZoneList : UserControl {
        #region

        private EventHandler onColorChange;
        /// <summary>
        /// The zone last clicked. It is read by the picker's result handler and by Button_Click,
        /// which does nothing until a click has set it.
        /// </summary>
        private ColorZone cz;
        private Window _advancedPickerWindow;
        /// <summary>
        /// Set from outside. While it is null, the context menu handler returns before attaching a
        /// menu.
        /// </summary>
        internal IXNORIXSettingsPanel grandparent;
        private SolidColorBrush CurrentColor;
        /// <summary>
        /// The zone under the right-click, captured when the context menu opens and used by the
        /// copy and paste items.
        /// </summary>
        private ColorZone copyColorZone;

        #endregion

        public event EventHandler OnColorChange {
            add {
                onColorChange += value;
            }
            remove {
                onColorChange -= value;
            }
        }

        public IXNORIXZoneList() {
            this.InitializeComponent();
            // -1 clears any selection, so no zone starts out selected.
            this.ListTop.SelectedIndex = -1;
        }

        public ColorZone CZone {
            get {
                return cz;
            }
        }

        private void item_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e) {
            var item = sender as ListViewItem;
            cz = item.DataContext as ColorZone;
            var advancedPicker = new AdvancedColorPickerDialog();

            // Seeds the picker with the zone's current color.
            advancedPicker.SetColor(ColorFromWF(cz.BackgroundColor));

            this._advancedPickerWindow = new Window {
                                                        AllowsTransparency = true,
                                                        Content = advancedPicker,
                                                        WindowStyle = WindowStyle.None,
                                                        ShowInTaskbar = false,
                                                        Background = new SolidColorBrush(Colors.Transparent),
                                                        Padding = new Thickness(0),
                                                        Margin = new Thickness(0),
                                                        WindowState = WindowState.Normal,
                                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                        SizeToContent = SizeToContent.WidthAndHeight
                                                    };
            if (this._advancedPickerWindow.IsVisible && Mouse.LeftButton == MouseButtonState.Pressed)
                this._advancedPickerWindow.DragMove();
            // Escape closes the window without a dialog result, so the zone keeps its color.
            this._advancedPickerWindow.KeyDown += this.AdvancedPickerPopUpKeyDown;

            advancedPicker.DialogResultEvent += this.AdvancedColorPickerDialogDialogResultEvent;
            advancedPicker.Drag += this.AdvancedColorPickerDialogDrag;

            // ShowDialog blocks here until the picker window closes.
            ShowModal(this, this._advancedPickerWindow);
        }

        private void AdvancedPickerPopUpKeyDown(Object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                this._advancedPickerWindow.Close();
            }
        }

        private void AdvancedColorPickerDialogDrag(Object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            this._advancedPickerWindow.DragMove();
        }

        private void AdvancedColorPickerDialogDialogResultEvent(Object sender, EventArgs e) {
            //Hide the popup
            this._advancedPickerWindow.Close();

            // The window is already closed at this point, on Cancel as well. A cancelled result
            // changes nothing and raises no event.
            var args = (DialogEventArgs)e;

            if (args.DialogResult == DialogResult.Cancel)
                return;

            this.CurrentColor = args.SelectedColor;
            this.cz.BackgroundColor = ColorFromWPF(this.CurrentColor.Color);

            // For zone 9, the color is also written to every zone in the bound collection that
            // carries ID 9.
            if(cz.ColorZoneID == 9)
                SetColorToAllZones(9, ColorFromWPF(CurrentColor.Color));

            if (this.onColorChange != null)
                this.onColorChange(this.cz, new EventArgs());
        }

        /// <summary>
        /// Matches by ID over ColorsZoneList.Data cast to ColorZones; the cast throws if the data
        /// is of another type.
        /// </summary>
        private void SetColorToAllZones(uint id, System.Drawing.Color c) {
            ColorZones cz = (ColorZones)ColorsZoneList.Data;
            foreach (ColorZone zone in cz) {
                if(zone.ColorZoneID == id)
                    zone.BackgroundColor = c;
            }
            cz = null;
        }

        private static void ShowModal(UserControl control, Window advancedColorWindow) {

            Window window = Window.GetWindow(control);
            // Setting Owner lets WindowStartupLocation.CenterOwner center the picker over the
            // hosting window.
            advancedColorWindow.Owner = window;
            advancedColorWindow.ShowDialog();

        }

        private void Button_Click(Object sender, RoutedEventArgs e) {
            if (this.cz != null) {
                this.cz.BackgroundColor = ColorFromWPF(Colors.Bisque);
                if (this.onColorChange != null)
                    this.onColorChange(this.cz, new EventArgs());
            }
        }

        public static System.Drawing.Color ColorFromWPF(Color c) {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static Color ColorFromWF(System.Drawing.Color c) {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        private void IXNORIXZoneList_ContextMenuOpening(Object sender, ContextMenuEventArgs e) {
            if (grandparent == null)
                return;

            var item = sender as ListViewItem;
            copyColorZone = item.DataContext as ColorZone;

            if (copyColorZone != null) {
                // The menu is attached to ListTop only once a zone is found. Its second item is
                // taken as the paste entry, so the resource needs at least two items in that
                // order.
                ListTop.ContextMenu = ListTop.Resources["ColorZoneCM"] as ContextMenu;

                MenuItem pasteItem = (MenuItem) this.ListTop.ContextMenu.Items[1];
                // Paste stays disabled until a copy has set isCanPaste on the grandparent.
                pasteItem.IsEnabled = grandparent.isCanPaste;

            }
        }

        private void MenuItem_Click(Object sender, RoutedEventArgs e) {
            var m = sender as MenuItem;
            if (m != null) {
                // Items are told apart by Name. Copy stores the color on the grandparent, and a
                // later paste reads it from there.
                if (m.Name.Equals("miCopy")) {
                    this.grandparent.copiedColor = copyColorZone.BackgroundColor;
                    this.grandparent.isCanPaste = true;
                } else if(m.Name.Equals("miPaste")) {
                    // If the zone belongs to a ColorZones collection, its partner (1/4 or 5/6)
                    // takes the pasted color too, through the collection's handler.
                    copyColorZone.BackgroundColor = grandparent.copiedColor;
                    if (onColorChange != null)
                        onColorChange(copyColorZone, new EventArgs());
                }
            }
        }

        private void ZoneList_MouseEnter(Object sender, MouseEventArgs e) {

            var li = (ListViewItem)sender;
            var cz = li.DataContext as ColorZone;

            SetUserMouseOver(cz.ColorZoneID, true);

            li = null;
            cz = null;
        }

        private void ZoneList_MouseLeave(Object sender, MouseEventArgs e) {
            var li = (ListViewItem)sender;
            var cz = li.DataContext as ColorZone;

            SetUserMouseOver(cz.ColorZoneID, false);

            li = null;
            cz = null;
        }

        /// <summary>
        /// Example: hovering zone 5 sets UserMouseOver on zones 5 and 6, and leaving clears both.
        /// </summary>
        private void SetUserMouseOver(uint i, bool b) {

            ColorZones cz = (ColorZones)ColorsZoneList.Data;
            foreach (ColorZone zone in cz) {
                if(zone.ColorZoneID == i)
                    zone.UserMouseOver = b;

                if(i == 1 && zone.ColorZoneID == 4 || i == 4 && zone.ColorZoneID == 1)
                    zone.UserMouseOver = b;

                if (i == 5 && zone.ColorZoneID == 6 || i == 6 && zone.ColorZoneID == 5)
                    zone.UserMouseOver = b;
            }

            cz = null;
        }

        private void ZoneList_SelectionChanged(Object sender, SelectionChangedEventArgs e) {
            ColorZones cz = (ColorZones)ColorsZoneList.Data;
            // Copies hover into selection for every zone, so a selection change marks the hovered
            // zone and its partner and clears all others.
            foreach (ColorZone zone in cz) {
                if (zone.UserMouseOver)
                    zone.UserSelect = true;
                else
                    zone.UserSelect = false;
            }
            cz = null;
        }
    }
}
