/*
 * A WPF user control that holds six slider values (z0 to z5) and an intensity flag, raising
 * PropertyChanged on every set so that bindings against this control refresh. The constructor
 * builds an IXNORIXZoneList, gives it the settings panel, places it in czGrid and relays its color
 * changes as a "CZ" notification. Load and the effect combo both push their input into the zone
 * list's ColorZones data: Load pushes saved settings, and the combo pushes the selected color
 * mode. The combo handler is attached in the constructor and can be detached or reattached later.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BrateNix;
using IxreRia.Devices;

namespace BrateNix.IXNORIX
{
    /// <summary>
    /// Interaction logic for SleepColorZoneSliders.xaml
    /// </summary>
    public partial class SleepColorZoneSliders : UserControl, INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
            
        }

        public IXNORIXZoneList czl;
        internal IXNORIXSettingsPanel parent;
        /// <summary>
        /// These are the initial values the svZ getters return until a setter runs.
        /// </summary>
        private Double z1 = 50, z2 = 40, z3 = 30, z4 = 20, z5 = 10, z0 = 10;
        private bool indIntensity;

        public event PropertyChangedEventHandler PropertyChanged;

        public SleepColorZoneSliders(IXNORIXSettingsPanel asp)
        {
            InitializeComponent();
            parent = asp;
            // Bindings in the XAML resolve against this control's own properties.
            DataContext = this;
            czl = new IXNORIXZoneList();
            czl.grandparent = asp;
            czGrid.Children.Add(czl);
            // Each zone color change becomes a "CZ" property change, so anything bound to CZ
            // refreshes.
            czl.OnColorChange += new EventHandler(czl_OnColorChange);
            // The handler dereferences czl, so it is attached only after czl exists.
            Start_cmbEffects_SelectionChanged(true);
        }

        private void czl_OnColorChange(object sender, EventArgs e)
        {
            OnPropertyChanged("CZ");
        }

        public void Load(IXNORIXSettings aps)
        {
            ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate(aps, 4);
        }

        #region Z1 Getter Setter

        /// <summary>
        /// The setters never compare with the old value, so assigning the same number still raises
        /// PropertyChanged.
        /// </summary>
        public Double svZ1
        {
            get { return z1; }
            set
            {
                z1 = value;
                OnPropertyChanged("svZ1");
            }
        }
        #endregion

        #region Z2 Getter Setter

        public Double svZ2
        {
            get { return z2; }
            set
            {
                z2 = value;
                OnPropertyChanged("svZ2");
            }
        }
        #endregion

        #region Z3 Getter Setter

        public Double svZ3
        {
            get { return z3; }
            set
            {
                z3 = value;
                OnPropertyChanged("svZ3");
            }
        }
        #endregion

        #region Z4 Getter Setter

        public Double svZ4
        {
            get { return z4; }
            set
            {
                z4 = value;
                OnPropertyChanged("svZ4");
            }
        }
        #endregion

        #region Z5 Getter Setter

        public Double svZ5
        {
            get { return z5; }
            set
            {
                z5 = value;
                OnPropertyChanged("svZ5");
            }
        }
        #endregion

        #region Z0 Getter Setter

        public Double svZ0
        {
            get { return z0; }
            set
            {
                z0 = value;
                OnPropertyChanged("svZ0");
            }
        }
        #endregion

        #region IndIntensity Getter Setter

        public Boolean IndIntensity
        {
            get { return indIntensity; }
            set
            {
                indIntensity = value;
                OnPropertyChanged("IndIntensity");
            }
        }
        #endregion
        /// <summary>
        /// Recursively walks the logical Parent chain until it reaches a Window. It returns null
        /// when a parent is null or is not a FrameworkElement.
        /// </summary>
        private Window GetParentWindow(FrameworkElement dependencyObject)
        {
            if (dependencyObject == null)
            {
                return null;
            }
            else
            {
                if (dependencyObject is Window)
                {
                    return dependencyObject as Window;
                }
                else
                {
                    return GetParentWindow(dependencyObject.Parent as FrameworkElement);
                }
            }
        }

        private void slZ0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        /// <summary>
        /// Passing true adds the handler and false removes it. Removing with a new delegate works
        /// because delegates compare equal by target and method. Passing true twice attaches the
        /// handler twice.
        /// </summary>
        public void Start_cmbEffects_SelectionChanged(bool start)
        {
            if (start)
            {
                this.cmbEffects.SelectionChanged += new SelectionChangedEventHandler(cmbEffects_SelectionChanged);
            }
            else
            {
                this.cmbEffects.SelectionChanged -= new SelectionChangedEventHandler(cmbEffects_SelectionChanged);
            }
        }
        /// <summary>
        /// The nested checks skip an event from a non-ComboBox sender, an event with no selection,
        /// and an item without a Tag. The cast to ComboBoxItem assumes the items are ComboBoxItems.
        /// </summary>
        private void cmbEffects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            if (cbx != null)
            {
                if (cbx.SelectedItem != null)
                {
                    if (((ComboBoxItem)cbx.SelectedItem).Tag != null)
                    {
                        // Each item's Tag (0 to 3 in the XAML) is cast straight to
                        // IXNORIXColorModeEnum, so the tags must match that enum's numbering; a
                        // non-numeric Tag makes Convert.ToInt32 throw FormatException.
                        int value = Convert.ToInt32(((ComboBoxItem)cbx.SelectedItem).Tag.ToString().Trim());
                        ((ColorZones)czl.ColorsZoneList.Data).ManualUpdate((IXNORIXColorModeEnum)value);
                    }
                }
            }
            // This line runs even when the checks above skipped the mode update, so "CZ" is raised
            // on every selection change.
            OnPropertyChanged("CZ");
        }

    }
}
