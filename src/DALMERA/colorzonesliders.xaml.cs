/*
 * Hosts a DALMERAZoneList in czGrid and serves as its own binding source, raising PropertyChanged
 * for six slider values, an intensity flag and "CZ". Color changes reported by the zone list and
 * selections in cmbEffects both end by raising "CZ". An effect selection also switches the zone
 * list's ColorZones data to the chosen color mode, and Load pushes a settings layer into that same
 * data. The constructor hooks the effect handler; passing false to
 * Start_cmbEffects_SelectionChanged unhooks it so the combo box can be set in code without a mode
 * update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IxreRia.Devices;
using System.Runtime.CompilerServices;

namespace BrateNix.DALMERA
{
    public partial class ColorZoneSliders : UserControl, INotifyPropertyChanged
    {

        #region PROPERTY_CHANGED

        // Declare the event
        public event PropertyChangedEventHandler PropertyChanged;

        // OnPropertyChanged Method 
        protected void OnPropertyChanged(string name)
        {
            // Copies the delegate to a local so an unsubscribe between the null check and the call
            // cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region SLIDER_VALUES

        //Variables for storing value of sliders
        private double z1 = 50;
        private double z2 = 40;
        private double z3 = 30;
        private double z4 = 20;
        private double z5 = 10;
        private double z0 = 10;

        #region Getters and Setters
        /// <summary>
        /// Each setter raises PropertyChanged even when the new value equals the old one.
        /// </summary>
        public double svZ1
        {
            get { return z1; }
            set { z1 = value; OnPropertyChanged("svZ1"); }
        }
        public double svZ2
        {
            get { return z2; }
            set { z2 = value; OnPropertyChanged("svZ2"); }
        }
        public double svZ3
        {
            get { return z3; }
            set { z3 = value; OnPropertyChanged("svZ3"); }
        }
        public double svZ4
        {
            get { return z4; }
            set { z4 = value; OnPropertyChanged("svZ4"); }
        }
        public double svZ5
        {
            get { return z5; }
            set { z5 = value; OnPropertyChanged("svZ5"); }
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
        #endregion

        #endregion

        public DALMERAZoneList czl;
        internal DALMERASettingsPanel parent;
        bool indIntensity;
        public bool IndIntensity
        {
            get { return indIntensity; }
            set
            {
                indIntensity = value; OnPropertyChanged("IndIntensity");
            }
        }

        /// <summary>
        /// InitializeComponent must run first so czGrid and cmbEffects exist. DataContext set to
        /// this lets XAML bindings resolve svZ* and IndIntensity on this control.
        /// </summary>
        public ColorZoneSliders(DALMERASettingsPanel asp)
        {
            InitializeComponent();
            parent = asp;
            this.DataContext = this;
            czl = new DALMERAZoneList();
            czl.parent = this;
            this.czGrid.Children.Add(czl);
            czl.OnColorChange += new EventHandler(czl_OnColorChange);

            Start_cmbEffects_SelectionChanged(true);
        }

        private void czl_OnColorChange(object sender, EventArgs e)
        {
            OnPropertyChanged("CZ");
        }

        /// <summary>
        /// Casts the zone list's provider data to ColorZones, which throws if the data is of
        /// another type.
        /// </summary>
        public void Load(DALMERASettings aps, uint layer)
        {
            ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate(aps, layer);
        }

        /// <summary>
        /// Climbs the logical Parent chain recursively, returning null once an element has no
        /// FrameworkElement parent.
        /// </summary>
        private Window GetParentWindow(FrameworkElement dependencyObject)
        {
            if (dependencyObject == null) { return null; }
            if (dependencyObject is Window) { return dependencyObject as Window; }
            return GetParentWindow(dependencyObject.Parent as FrameworkElement);
        }

        private void slZ0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// Unsubscribing with a new delegate works because delegates compare by target and method.
        /// Calling with true twice subscribes twice, so each selection would update twice.
        /// </summary>
        public void Start_cmbEffects_SelectionChanged(bool start)
        {
            if (start)
                cmbEffects.SelectionChanged += new SelectionChangedEventHandler(cmbEffects_SelectionChanged);
            else
                cmbEffects.SelectionChanged -= new SelectionChangedEventHandler(cmbEffects_SelectionChanged);
        }

        /// <summary>
        /// The selected item is cast to ComboBoxItem, so items of another type throw here.
        /// </summary>
        private void cmbEffects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null && cmb.SelectedItem != null && ((ComboBoxItem)cmb.SelectedItem).Tag != null)
            {
                // Tag holds the numeric value of DALMERAColorModeEnum (1, 2 and 4 to 7 in the
                // XAML). A non-numeric tag makes Convert throw.
                int a = Convert.ToInt32(((ComboBoxItem)cmb.SelectedItem).Tag.ToString().Trim());
                ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate((DALMERAColorModeEnum)a);
            }

            // Raised even when nothing valid was selected.
            OnPropertyChanged("CZ");
        }
    }
}
