/*
 * A dialog for choosing a region for a device and sending the chosen region ID to
 * BLManager.ComsManager when the user confirms. The constructor fills regionCmb from
 * BLManager.SSERegions and preselects key 1. A language change refreshes those translations and
 * rebuilds the list, keeping the selected region by its tag. The close button parses the selected
 * tag and sends it with one of two setters, chosen by DeviceID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxreRia.BLManager;
using Localization;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Interaction logic for RegionInputWindow.xaml
    /// </summary>
    public partial class RegionInputWindow : CustomDialog
    {
        
        #region Fields
        private bool _isLoading = false;
        #endregion

        #region Properties
        /// <summary>
        /// Picks the setter in closeBtn_Click: 4608 and 4610 each lead to a call, and any other
        /// value sends nothing.
        /// </summary>
        public int DeviceID { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="deviceID"></param>
        public RegionInputWindow(int deviceID)
        {  
            InitializeComponent();

            // Keeps the title and region names in step with the UI language while the dialog is
            // open.
            Translator.LanguageChanged += new EventHandler(Translator_LanguageChanged);
            this.Title = Translator.TranslateForward(new Guid("38ef97ce-4f49-47bf-9d66-71abedf983d2"), "");

            DeviceID = deviceID;
            regionCmb.Items.Clear();
            foreach (KeyValuePair<int, string> pair in BLManager.SSERegions)
            {
                ComboBoxItem item = new ComboBoxItem();
                // The key is stored as a string in Tag so closeBtn_Click can parse it back; if no
                // key equals 1, nothing starts selected.
                item.Tag = pair.Key.ToString();
                item.Content = pair.Value;
                item.IsSelected = pair.Key == 1;
                regionCmb.Items.Add(item);
            }       
        }
        #endregion

        #region Event handlers
        private void Translator_LanguageChanged(object sender, EventArgs e)
        {
            // The translations are refreshed before the rebuild so the new items carry the new
            // names.
            BLManager.RefreshSSERegionsTranslations();
            object selectedItem = this.regionCmb.SelectedItem;
            // The selection is kept by tag, not by index: if tag "3" was selected it stays
            // selected, and with no selection the list falls back to key "1".
            string selectedRegion = selectedItem == null ? "1" : ((ComboBoxItem)selectedItem).Tag.ToString();

            this._isLoading = true;
            this.regionCmb.Items.Clear();
            foreach (KeyValuePair<int, string> pair in BLManager.SSERegions)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = pair.Key.ToString();
                item.Content = pair.Value;
                item.IsSelected = pair.Key.ToString() == selectedRegion;
                regionCmb.Items.Add(item);
            }
            this.Title = Translator.TranslateForward(new Guid("38ef97ce-4f49-47bf-9d66-71abedf983d2"), "");
            this._isLoading = false;
          
           
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            // byte.Parse throws for a key outside 0 to 255, so region keys must fit in a byte.
            byte myRegion = byte.Parse(((ComboBoxItem)this.regionCmb.SelectedItem).Tag.ToString());
            if (DeviceID == 4608)
            {
                BLManager.ComsManager.SetApexRawRegionID(myRegion, false);
            }            
            else if (DeviceID == 4610)
            {
                BLManager.ComsManager.SetApexRegionID(myRegion, false);
            }
            this.Close();
            this.Hide();

        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Of the two buttons, only cancel sets DialogResult.
            this.DialogResult = false;
            this.Close();
            this.Hide();
        }

        #endregion
    }
}
