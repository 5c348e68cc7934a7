/*
 * Code-behind for a control that places a color-zone list inside its grid and shows six zone
 * slider values plus an intensity flag as bindable properties. Choosing an effect in the combo box
 * turns the item's numeric Tag into a color mode. That mode is passed to the zone collection
 * behind the list, which switches zone visibility, and then a "CZ" change is raised. Color changes
 * inside the list are reported as "CZ" changes through the same PropertyChanged path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IxreRia.Devices;


namespace BrateNix.MSIGEColor
{
    /// <summary>
    /// Interaction logic for ColorZoneSliders.xaml
    /// </summary>
    public partial class ColorZoneSliders : UserControl, INotifyPropertyChanged
    {
        public ColorZoneSliders(MSIGEColorSettingsPanel asp)
        {
            // Must run before the constructor uses czGrid or cmbEffects, because those controls
            // are created from the XAML here.
            InitializeComponent();
            parent = asp;
            DataContext = this;

            // The list gets a reference back to this control before it is added to the grid. Its
            // color-change event is forwarded as a "CZ" change.
            czl = new MSIGEColorZoneList();
            czl.parent = this;
            czGrid.Children.Add(czl);
            czl.OnColorChange += new EventHandler(czl_OnColorChange);
            // Subscribes the effect handler. Calling this again with true adds a second
            // subscription, and the handler then runs twice per selection. Passing false removes
            // one subscription.
            Start_cmbEffects_SelectionChanged(true);
        }

        void czl_OnColorChange(object sender, EventArgs e)
        {
            OnPropertyChanged("CZ");
        }

        #region Event Raiser
        public event PropertyChangedEventHandler PropertyChanged;

        public MSIGEColorZoneList czl;
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        //Set layer
        public void Load(MSIGEColorSettings aps, uint layer)
        {
            ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate(aps, layer);
        }

        /// <summary>
        /// Slider starting values. Each setter raises a change named after its own property so that
        /// bindings refresh.
        /// </summary>
        private double z1 = 50;
        public double svZ1
        {
            set { z1 = value; OnPropertyChanged("svZ1"); }
            get { return z1; }
        }
        private double z2 = 40;
        public double svZ2
        {
            set { z2 = value; OnPropertyChanged("svZ2"); }
            get { return z2; }
        }
        private double z3 = 30;
        public double svZ3
        {
            set { z3 = value; OnPropertyChanged("svZ3"); }
            get { return z3; }
        }
        private double z4 = 20;
        public double svZ4
        {
            set { z4 = value; OnPropertyChanged("svZ4"); }
            get { return z4; }
        }
        private double z5 = 10;
        public double svZ5
        {
            set { z5 = value; OnPropertyChanged("svZ5"); }
            get { return z5; }
        }
        private double z0 = 10;
        public double svZ0
        {
            set { z0 = value; OnPropertyChanged("svZ0"); }
            get { return z0; }
        }
        bool indIntensity=false;
        internal MSIGEColorSettingsPanel parent;
        public bool IndIntensity
        {
            set { indIntensity = value; OnPropertyChanged("IndIntensity"); }
            get { return indIntensity; }
        }

        /// <summary>
        /// Walks up the logical Parent chain recursively and returns the first Window found. It
        /// returns null if the chain ends first or goes through a parent that is not a
        /// FrameworkElement.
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

        public void Start_cmbEffects_SelectionChanged(bool start)
        {
            if (start)
                cmbEffects.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbEffects_SelectionChanged);
            else
                cmbEffects.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbEffects_SelectionChanged);

        }
        
        private void cmbEffects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cBox = sender as ComboBox;
            if (cBox != null && cBox.SelectedItem != null)
            {
                if (((ComboBoxItem)cBox.SelectedItem).Tag != null)
                {
                    // Convert.ToInt32 throws a FormatException if the Tag text is not an integer.
                    // The number is cast straight to the mode enum, so a value with no matching
                    // member falls through to the default three-zone view.
                    Int32 selection = Convert.ToInt32(((ComboBoxItem)cBox.SelectedItem).Tag.ToString().Trim());
                    ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate((MSIGEColorColorModeEnum)(selection));
                }
            }
            // Raised even when there was no selection or the item had no Tag, so bindings to CZ
            // refresh every time.
            OnPropertyChanged("CZ");
        }
    }
}
