/*
 * Hosts an IXNORIXZoneList inside czGrid and acts as its own DataContext, so XAML bindings read
 * and write the six slider values and the intensity flag through properties that raise
 * PropertyChanged. Selecting an item in cmbEffects turns the item's Tag into an
 * IXNORIXColorModeEnum and passes it to the ColorZones object behind the zone list. Load passes a
 * settings object and layer to that same object. Colour changes reported by the zone list and
 * every effect selection both raise a "CZ" notification.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using BrateNix.Settings;

using Localization;
using IxreRia.Devices;



namespace BrateNix.IXNORIX
{
    public partial class ColorZoneSliders   :   UserControl, INotifyPropertyChanged
    {
        #region Events ...
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when at least one handler is attached; name must match the bound
        /// property's name for a binding to refresh.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region local variables ...
        public IXNORIXZoneList czl;
        internal IXNORIXSettingsPanel parent;

        /// <summary>
        /// Backing values for svZ1 to svZ5 and svZ0, starting at 50, 40, 30, 20, 10 and 10.
        /// </summary>
        double z1= 50.0,z2 =40.0,z3=30.0,z4 = 20.0,z5 = 10.0,z0= 10.0;
        bool indIntensity = false;
        #endregion

        #region init ...
        /// <summary>
        /// InitializeComponent must run first, because czGrid and cmbEffects are only populated
        /// once the XAML is loaded.
        /// </summary>
        public ColorZoneSliders(IXNORIXSettingsPanel asp)
        {
            InitializeComponent();
            parent = asp;
            DataContext = this;
            czl = new IXNORIXZoneList();
            czl.grandparent =  asp;
            czGrid.Children.Add(czl);
            // Every zone list colour change is re-raised here as a "CZ" property change.
            czl.OnColorChange += new EventHandler(czl_OnColorChange);

            Start_cmbEffects_SelectionChanged(true);
        }
        #endregion init ...

        #region Ind brightness update ....
        void czl_OnColorChange(object sender, EventArgs e)
        {
            OnPropertyChanged("CZ");
        }
        #endregion



        /// <summary>
        /// ColorsZoneList.Data must hold a ColorZones instance, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void Load(IXNORIXSettings aps, uint layer)
        {
            ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate(aps, layer);
        }

        #region public properties ....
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
            set { z0 = value; OnPropertyChanged("svZ0"); }
        }

        public bool IndIntensity
        {
            get { return indIntensity; }
            set { indIntensity = value; OnPropertyChanged("IndIntensity"); }
        }

        #endregion

        #region helper functions ....
        /// <summary>
        /// Walks the logical Parent chain recursively and returns null once a parent is missing or
        /// is not a FrameworkElement.
        /// </summary>
        System.Windows.Window GetParentWindow(FrameworkElement dependencyObject)
        {
            if (dependencyObject == null)
                return null;
            if (dependencyObject is System.Windows.Window)
            {
                return dependencyObject as System.Windows.Window;
            }
            return GetParentWindow(
                dependencyObject.Parent as FrameworkElement);
        }
        #endregion

        private void slZ0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        #region select effect handling
        /// <summary>
        /// Passing false removes one matching subscription, because delegates for the same target
        /// and method compare equal; passing true twice makes the handler run twice per selection.
        /// </summary>
        public void Start_cmbEffects_SelectionChanged(bool start)
        {
            if (start)
                cmbEffects.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbEffects_SelectionChanged);
            else
                cmbEffects.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbEffects_SelectionChanged);
        }

        private void cmbEffects_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox cmbo = sender as ComboBox;
            // Every selected item must be a ComboBoxItem or the cast throws; a Tag of " 2 " is
            // trimmed to "2", parsed to 2 and cast to enum value 2.
            if (cmbo != null && cmbo.SelectedItem != null && ((ComboBoxItem)cmbo.SelectedItem).Tag != null)
            {
                // The numeric Tag on each ComboBoxItem is cast straight to IXNORIXColorModeEnum. A
                // non-numeric Tag throws FormatException, and there is no item tagged 4.
                Int32 selectedMode = Convert.ToInt32(((ComboBoxItem)cmbo.SelectedItem).Tag.ToString().Trim());
                ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate((IXNORIXColorModeEnum)selectedMode);

            }
            // Raised even when the guard fails, for example when the selection is cleared.
            OnPropertyChanged("CZ");

        }
        #endregion

    }
}
