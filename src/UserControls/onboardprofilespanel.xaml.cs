/*
 * Hosts the onboard profiles panel; the constructor only loads the layout defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IxreRia;
using IxreRia.BLManager.Entities;
using Localization;

namespace BrateNix.UserControls
{
   /// <summary>
   /// Interaction logic for OnboardProfilesPanel.xaml
   /// </summary>
   public partial class OnboardProfilesPanel : UserControl
   {
      public OnboardProfilesPanel()
      {
         this.InitializeComponent();
      }

   }
}
