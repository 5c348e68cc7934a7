using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using IxreRia;


namespace BrateNix.Apex
{
    /// <summary>
    /// Interaction logic for ApexLargeZones.xaml
    /// </summary>
    public partial class ApexLargeZones : UserControl
    {
        internal ObjectDataProvider ColorsZoneListLarge => (ObjectDataProvider)Resources["ColorsZoneListLarge"];

        public ApexLargeZones()
        {
            // Loads the XAML, including the ColorsZoneListLarge provider the list binds to.
            InitializeComponent();

        }
    }
}
