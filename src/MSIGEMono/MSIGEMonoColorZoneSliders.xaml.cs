/*
 * A panel of two zone-intensity values that binds to itself. It raises PropertyChanged on every
 * set of svZ1 or svZ2, so the settings panel that created and subscribed to it hears each slider
 * change.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BrateNix.MSIGEMono {
    /// <summary>
    /// Interaction logic for MSIGEMonoColorZoneSliders.xaml
    /// </summary>
    public partial class MSIGEMonoColorZoneSliders : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal MSIGEMonoSettingsPanel parent;

        public MSIGEMonoColorZoneSliders(MSIGEMonoSettingsPanel pelravelSp) {
            this.InitializeComponent();
            this.parent = pelravelSp;
            // Binding to itself lets the XAML bind directly to svZ1 and svZ2.
            this.DataContext = this;
        }

        protected void OnPropertyChanged(string name) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Starts at 50 (and svZ2 at 40) until the settings panel copies a layer's intensities in;
        /// setters notify even when the value is unchanged.
        /// </summary>
        double z1 = 50;
        public double svZ1 {
            get { return z1; }
            set { z1 = value; OnPropertyChanged("svZ1"); }
        }

        double z2 = 40;
        public double svZ2 {
            get { return z2; }
            set { z2 = value; OnPropertyChanged("svZ2"); }
        }
    }
}
