/*
 * Hosts a zone list control, exposes six slider values and an intensity flag as bindable
 * properties, and sends the effect combo's choice on to the zone collection. The constructor
 * builds the list, registers itself as the list's parent, and relays the list's color edits as
 * "CZ" change notifications. Picking an effect turns the item's Tag into a color mode, which
 * switches which zones are shown. Load pushes one settings layer's colors into the zones. The
 * selection handler can be detached and reattached, so the combo can be changed without running
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IxreRia.Devices;

namespace BrateNix.LORVETIA
{
    /// <summary>
    /// Interaction logic for ColorZoneSliders.xaml
    /// </summary>
    public partial class ColorZoneSliders : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the event to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// Backing values for svZ1 to svZ0, which start at 50, 40, 30, 20, 10 and 10; the setters
        /// store any value without clamping.
        /// </summary>
        double z1 = 50, z2 = 40, z3 = 30, z4 = 20, z5 = 10, z0 = 10;
        /// <summary>
        /// Its parent field is set to this control, which lets the list's context menu reach the
        /// settings panel through parent.parent.
        /// </summary>
        public LORVETIAZoneList czl;

        /// <summary>
        /// InitializeComponent must run first because czGrid and cmbEffects come from the XAML.
        /// Setting DataContext to this makes XAML bindings resolve against the sv* and IndIntensity
        /// properties.
        /// </summary>
        public ColorZoneSliders(LORVETIASettingsPanel asp)
        {
            InitializeComponent();
            parent = asp;
            this.DataContext = this;
            czl = new LORVETIAZoneList();
            czl.parent = this;
            czGrid.Children.Add(czl);
            czl.OnColorChange += new EventHandler(czl_OnColorChange);
            Start_cmbEffects_SelectionChanged(true);
        }

        /// <summary>
        /// Relays any color edit in the zone list to this control's PropertyChanged subscribers
        /// under the name "CZ".
        /// </summary>
        private void czl_OnColorChange(object sender, EventArgs e)
        {
            OnPropertyChanged("CZ");
        }

        /// <summary>
        /// Copies the colors of the chosen layer into the zones by zone ID; layer must be a valid
        /// index into aps.Layers.
        /// </summary>
        public void Load(LORVETIASettings aps, uint layer)
        {
            ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate(aps, layer);
        }

        public double svZ1
        {
            get { return z1; }
            set
            {
                z1 = value;
                OnPropertyChanged("svZ1");
            }
        }
        public double svZ2
        {
            get { return z2; }
            set
            {
                z2 = value;
                OnPropertyChanged("svZ2");
            }
        }
        public double svZ3
        {
            get { return z3; }
            set
            {
                z3 = value;
                OnPropertyChanged("svZ3");
            }
        }
        public double svZ4
        {
            get { return z4; }
            set
            {
                z4 = value;
                OnPropertyChanged("svZ4");
            }
        }
        public double svZ5
        {
            get { return z5; }
            set
            {
                z5 = value;
                OnPropertyChanged("svZ5");
            }
        }
        public double svZ0
        {
            get { return z0; }
            set
            {
                z0 = value;
                OnPropertyChanged("svZ0");
            }
        }

        bool indIntensity = false;
        public bool IndIntensity
        {
            get { return indIntensity; }
            set
            {
                indIntensity = value;
                OnPropertyChanged("IndIntensity");
            }
        }


        /// <summary>
        /// Walks up the logical Parent chain until it finds a Window; returns null when the chain
        /// ends or reaches a parent that is not a FrameworkElement.
        /// </summary>
        private Window GetParentWindow(FrameworkElement dependencyObject)
        {
            if (dependencyObject == null)
                return null;
            if (dependencyObject is Window)
                return dependencyObject as Window;
            return GetParentWindow(dependencyObject.Parent as FrameworkElement);
        }
        private void slZ0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        /// <summary>
        /// The settings panel that owns this control; the zone list's copy and paste read and write
        /// its copiedColor and isCanPaste.
        /// </summary>
        internal LORVETIASettingsPanel parent;

        /// <summary>
        /// true attaches the handler and false detaches it. Removal works with a new delegate
        /// because delegates to the same method and target compare equal. Calling with true twice
        /// attaches it twice.
        /// </summary>
        public void Start_cmbEffects_SelectionChanged(bool start)
        {
            if(start)
                this.cmbEffects.SelectionChanged += new SelectionChangedEventHandler(cmbEffects_SelectionChanged);
            else
                this.cmbEffects.SelectionChanged -= new SelectionChangedEventHandler(cmbEffects_SelectionChanged);
        }
        /// <summary>
        /// The item's Tag is trimmed and parsed, so a Tag of " 6 " becomes mode 6. A Tag that is
        /// not numeric throws FormatException. "CZ" is raised even when no item or Tag is present.
        /// </summary>
        private void cmbEffects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null && cb.SelectedItem != null)
            {
                if (((ComboBoxItem)cb.SelectedItem).Tag != null)
                {
                    int indxMode = Convert.ToInt32(((ComboBoxItem)cb.SelectedItem).Tag.ToString().Trim());
                    ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate((LORVETIAColorModeEnum)indxMode);
                }
            }
            OnPropertyChanged("CZ");
        }
    }

}
