/*
 * A user control whose code-behind only loads its XAML and exposes the ObjectDataProvider kept in
 * its resources under the key ColorsZoneListLarge.
 */
using System.Windows.Data;
using IxreRia.Devices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace BrateNix.LORVETIA {
    /// <summary>
    /// Interaction logic for LORVETIALargeZones.xaml
    /// </summary>
    public partial class LORVETIALargeZones : UserControl   {
        internal ObjectDataProvider ColorsZoneListLarge => (ObjectDataProvider)Resources["ColorsZoneListLarge"];


        public LORVETIALargeZones() {
            this.InitializeComponent();
        }

    }
}
