/*
 * Shows one layer's colour zones from the ColorsZoneList ObjectDataProvider resource, whose Data
 * is a ColorZones collection, and lets the user recolour them. Releasing the left button on an
 * item opens a borderless modal colour picker owned by the host window. An accepted colour is
 * written to that zone and reported through OnColorChange, with the zone as sender. The context
 * menu copies a zone's colour into the owning settings panel, reached through parent.parent, and
 * pastes it back, so a colour copied in one layer can be pasted in another. Hover marks every zone
 * sharing the hovered ID, and a selection change turns that hover state into UserSelect.
 */
namespace BrateNix.DALMERA {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Input;
    using CustomWPFColorPicker;

    public partial class DALMERAZoneList : UserControl {
        /// <summary>
        /// Looked up in Resources on each access, and every caller casts its Data to ColorZones.
        /// </summary>
        internal ObjectDataProvider ColorsZoneList => (ObjectDataProvider)Resources["ColorsZoneList"];

        /// <summary>
        /// The zone last clicked. It is null until the first click, and Button_Click does nothing
        /// until then.
        /// </summary>
        private ColorZone cz;

        public DALMERAZoneList() {
            this.InitializeComponent();
            // -1 leaves no item selected at start.
            this.ListTop.SelectedIndex = -1;
        }

        public ColorZone CZone {
            get {
                return this.cz;
            }
        }

        private Window _advancedPickerWindow = null;

        private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // The picker starts from the zone's current colour. DragMove needs the left button
            // held, so it is called only then, even though this handler runs on button release.
            // ShowModal blocks until the picker window closes.
            ListViewItem lvi = sender as ListViewItem;

            this.cz = lvi.DataContext as ColorZone;

            AdvancedColorPickerDialog advancedPicker = new AdvancedColorPickerDialog();
            advancedPicker.SetColor(ColorFromWF(this.cz.BackgroundColor));

            _advancedPickerWindow = new Window();
            _advancedPickerWindow.AllowsTransparency = true;
            _advancedPickerWindow.Content = advancedPicker;
            _advancedPickerWindow.WindowStyle = WindowStyle.None;
            _advancedPickerWindow.ShowInTaskbar = false;
            _advancedPickerWindow.Background = new SolidColorBrush(Colors.Transparent);
            _advancedPickerWindow.Padding = new Thickness(0);
            _advancedPickerWindow.Margin = new Thickness(0);
            _advancedPickerWindow.WindowState = WindowState.Normal;
            _advancedPickerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _advancedPickerWindow.SizeToContent = SizeToContent.WidthAndHeight;

            if (Mouse.LeftButton == MouseButtonState.Pressed)
                _advancedPickerWindow.DragMove();

            _advancedPickerWindow.KeyDown += this.AdvancedPickerPopUpKeyDown;
            advancedPicker.DialogResultEvent += this.AdvancedColorPickerDialogDialogResultEvent;
            advancedPicker.Drag += this.AdvancedColorPickerDialogDrag;
            ShowModal(this, _advancedPickerWindow);
        }

        private void AdvancedPickerPopUpKeyDown(object sender, KeyEventArgs e) {
            // Escape closes the picker without raising its result event, so the zone keeps its
            // colour.
            if (e.Key == Key.Escape) {
                _advancedPickerWindow.Close();
            }
        }

        private void AdvancedColorPickerDialogDrag(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
            _advancedPickerWindow.DragMove();
        }

        private void AdvancedColorPickerDialogDialogResultEvent(object sender, EventArgs e) {

            // The window is closed before the result is read, so it also closes on Cancel. An
            // accepted colour goes to the clicked zone, and if that zone has ID 5 the colour also
            // goes to every other zone with ID 5. OnColorChange is then raised once.
            _advancedPickerWindow.Close();
            DialogEventArgs dea = (DialogEventArgs)e;

            if (dea.DialogResult == DialogResult.Cancel) {
                return;
            }


            this.CurrentColor = dea.SelectedColor;

            this.cz.BackgroundColor = ColorFromWPF(this.CurrentColor.Color);

            if (this.cz.ColorZoneID == 5)
                SetColorToAllZones(5, ColorFromWPF(CurrentColor.Color));


            if (_OnColorChange != null) {
                _OnColorChange(this.cz, new System.EventArgs());
            }
        }

        private void SetColorToAllZones(UInt32 id, System.Drawing.Color c) {
            // Sets every zone in the bound collection whose ID equals id, the clicked zone
            // included.
            ColorZones cz = (ColorZones)ColorsZoneList.Data;
            foreach (ColorZone czz in cz) {
                if (czz.ColorZoneID == id) {
                    czz.BackgroundColor = c;
                }
            }
            cz = null;
        }

        private static void ShowModal(UserControl control, Window advancedColorWindow) {
            // Setting Owner to the control's window lets CenterOwner centre the picker on it.
            Window window = Window.GetWindow(control);
            advancedColorWindow.Owner = window;
            advancedColorWindow.ShowDialog();
        }


        private System.Windows.Media.SolidColorBrush CurrentColor;

        #region event

        private EventHandler _OnColorChange;

        public event EventHandler OnColorChange {
            add {
                this._OnColorChange += value;
            }
            remove {
                this._OnColorChange -= value;
            }
        }
        
        #endregion

        internal ColorZoneSliders parent;

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // Sets the last clicked zone to Bisque and reports it the same way as a picked colour.
            if (cz != null)
            {
                cz.BackgroundColor = ColorFromWPF(System.Windows.Media.Colors.Bisque);
                if (_OnColorChange != null)
                {
                    _OnColorChange(cz, new System.EventArgs());
                }
            }
        }



        public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
        {
            // Same channel copy as the ColorZone converters.
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        private ColorZone copyColorZone; 
        private void DALMERAZoneList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Without a parent the handler returns early and leaves the menu as it was. The menu
            // item at index 1 is treated as Paste and is enabled only after a Copy in any zone
            // list of the same settings panel.
            if (parent == null)
                return;

            ListViewItem lvi = sender as ListViewItem;

            this.copyColorZone = lvi.DataContext as ColorZone;
            if (copyColorZone != null)
            {
                ListTop.ContextMenu = ListTop.Resources["ColorZoneCM"] as ContextMenu;
                MenuItem pasteItem = (MenuItem)ListTop.ContextMenu.Items[1];
                pasteItem.IsEnabled = parent.parent.isCanPaste;
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Items are told apart by Name, and both act on the zone remembered when the menu
            // opened. Copy only stores the colour in the panel and enables Paste, so it raises no
            // event. Paste changes the zone and raises OnColorChange.
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                if (mi.Name.Equals("miCopy"))
                {
                    parent.parent.copiedColor = copyColorZone.BackgroundColor;
                    parent.parent.isCanPaste = true;
                }
                if (mi.Name.Equals("miPaste"))
                {
                    copyColorZone.BackgroundColor = parent.parent.copiedColor;
                    if (_OnColorChange != null)
                    {
                        _OnColorChange(copyColorZone, new System.EventArgs());
                    }
                }
            }

        }

        private void ZoneList_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
           
            ListViewItem lvi = (ListViewItem)sender;

            ColorZone cz = lvi.DataContext as ColorZone;

            SetUserMouseOver(cz.ColorZoneID, true);
            lvi = null;
            cz = null;
        }
        private void ZoneList_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {

            ListViewItem lvi = (ListViewItem)sender;

            ColorZone cz = lvi.DataContext as ColorZone;
            SetUserMouseOver(cz.ColorZoneID, false);
            lvi = null;
            cz = null;
        }

        private void SetUserMouseOver(uint i, bool b)
        {
            // Applies b to every zone with ID i, so zones sharing an ID change hover state
            // together.
            ColorZones cz = (ColorZones)ColorsZoneList.Data;
           
            foreach (ColorZone czz in cz)
            {
                if (czz.ColorZoneID == i)
                {
                    czz.UserMouseOver = b;
                }
            }
            cz = null;
        }

        private void ZoneList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each zone's UserSelect is set to its UserMouseOver. Only zones under the pointer
            // when the selection changes become selected, and all others are cleared, even when
            // the change is made without the mouse.
            ColorZones cz = (ColorZones)ColorsZoneList.Data;

            foreach (ColorZone czz in cz)
            {
                if (czz.UserMouseOver)
                {
                    czz.UserSelect = true;
                }
                else
                {
                    czz.UserSelect = false;
                }
            }
            cz = null;
        }
    }
}
