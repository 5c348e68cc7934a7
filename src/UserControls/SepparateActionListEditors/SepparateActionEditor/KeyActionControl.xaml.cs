/*
 * Edits a keyboard action through two combo boxes: the user picks a page, then an ID whose names
 * depend on that page, plus a key-down checkbox. Load copies the action into the controls, and
 * changing the page rebuilds the ID list. Selections are turned back into numbers by looking up
 * the displayed names in the same tables, which TryConvertID, IsValid and Save all rely on. Save
 * also works out a display name for the chosen key, depending on the page. Two flags stop OnChange
 * from firing while the code fills the controls itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxreRia.Actions;
using ZEngineLib.CommunicationsManager;
using Localization;
using Utilities;
using IxreRia;
using IxreRia.BLManager;

namespace BrateNix.UserControls.SepparateActionListEditors.SepparateActionEditor
{
    /// <summary>
    /// Interaction logic for KeyActionControl.xaml
    /// </summary>
    public partial class KeyActionControl : UserControl, IActionEditor
    {

        #region Fields
        /// <summary>
        /// The action last passed to Load; its HidId is reused as the preferred selection when the
        /// page changes, so Load must run before a page change is handled.
        /// </summary>
        KeyboardAction ka;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyActionControl"/> class.
        /// </summary>
        public KeyActionControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Load(ActionAbstract action)
        {
            // Set for the whole load so that checkbox and combo events raised while filling the
            // controls do not reach OnChange.
            this.ignoreChange = true;
            this.ka = (KeyboardAction)action;

            this.checkIsKeyDown.IsChecked = this.ka.PressKey;

            Populate(textKeyCharPage, HardcodedHIDNames.PageToName, this.ka.HidPage);
            // The page combo is filled first; the ID combo is then filled only with names valid
            // for the loaded page.
            Populate(textKeyCharNr, GetHIDNames(this.ka.HidPage), this.ka.HidId);
            this.ignoreChange = false;
        }

        /// <summary>
        /// Set only while Populate refills a combo, whereas ignoreChange covers the whole of Load.
        /// </summary>
        bool ignoreSelectionChange;
        bool ignoreChange;

        /// <summary>
        /// Replaces the combo's items with the dictionary's names in enumeration order and selects
        /// the one whose key equals selectedItemID; e.g. keys {4,5,6} with selectedItemID 5 select
        /// index 1. If no key matches, selectedIndex stays 0 and the first item is selected.
        /// </summary>
        private void Populate(ComboBox combo, Dictionary<uint, string> dictionary, uint selectedItemID)
        {
            this.ignoreSelectionChange = true;

            // Clearing and re-adding items raises SelectionChanged; the flag set above makes the
            // handlers ignore those events.
            combo.Items.Clear();
            int index = 0;
            int selectedIndex = 0;

            foreach (KeyValuePair<uint, string> pair in dictionary)
            {
                if (pair.Key == selectedItemID)
                {
                    selectedIndex = index;
                }

                combo.Items.Add(pair.Value);
                index++;
            }

            if (selectedIndex < 0)
            {
                combo.SelectedIndex = 0;
            }
            else
            {
                combo.SelectedIndex = selectedIndex;
            }

            this.ignoreSelectionChange = false;
        }

        /// <summary>
        /// Saves this instance
        /// </summary>
        /// <returns></returns>
        public ActionAbstract Save()
        {
            // Both numbers come from the combo selections; TryConvertID resolves the page again
            // itself to know which name table to search.
            uint id = TryConvertID().Value;
            uint page = TryConvertPage().Value;
            // This default name is kept when the page is not one of the cases below or no entry
            // matches the ID.
            string name = new LString("{72b6c4ee-fe5b-4912-b019-3db95b31a3a8}", "Reserved").Translated;

            switch (page)
            {
                case 7:
                    // For this page the name comes from a table chosen by the last two characters
                    // of the device's PhysicalID; for an ID ending "PID_0306" the suffix "06" is
                    // remapped to "23" before the lookup, while suffixes not listed are used
                    // unchanged.
                    string strID = BLManager.UserProfile.Profile.Device.PhysicalID.Substring(BLManager.UserProfile.Profile.Device.PhysicalID.Length - 2);
                    if (BLManager.UserProfile.Profile.Device.PhysicalID.Contains("PID_03"))
                    {
                        switch (strID)
                        {
                            case "06": strID = "23"; break;
                            case "05": strID = "21"; break;
                            case "07": strID = "22"; break;
                            case "08": strID = "24"; break;
                            case "09": strID = "53"; break;
                            case "0E": strID = "30"; break;
                            case "10": strID = "54"; break;
                            case "11": strID = "27"; break;
                            case "01": strID = "51"; break;
                        }
                    }
                    name = HIDNames_Standard.GetHIDName(strID, id);
                    break;
                case 12:
                    // Linear search: the first entry whose key equals the ID supplies the
                    // translated name, and the break only leaves the foreach, not the switch.
                    foreach (KeyValuePair<uint, LString> keyValuePair in HardcodedHIDNames.GetMMKeys())
                    {
                        if (keyValuePair.Key == id)
                        {
                            name = keyValuePair.Value.Translated;
                            break;
                        }
                    }
                    break;
                case 9:
                    foreach (KeyValuePair<uint, LString> keyValuePair in HardcodedHIDNames.GetMouseKeys())
                    {
                        if (keyValuePair.Key == id)
                        {
                            name = keyValuePair.Value.Translated;
                            break;
                        }
                    }
                    break;
            }

            return new KeyboardAction(page, id, checkIsKeyDown.IsChecked.Value, name, false);
        }

        private uint? TryConvertPage()
        {
            try
            {
                // Turns the selected page name back into its key; it returns null when no name
                // matches, and any exception is logged and also gives null.
                return this.GetItemValue(textKeyCharPage.SelectedItem, HardcodedHIDNames.PageToName);
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reverse lookup by display text that returns the key of the first entry whose value
        /// equals p. If two keys share a name, the first one enumerated wins.
        /// </summary>
        private uint? GetItemValue(object p, Dictionary<uint, string> dictionary)
        {
            string str = (string)p;
            foreach (KeyValuePair<uint, string> pair in dictionary)
            {
                if (pair.Value == str)
                {
                    return pair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new dictionary with only those entries of the page that HIDChecker accepts, so
        /// the ID combo and the reverse lookup in TryConvertID work on the same filtered set.
        /// </summary>
        private Dictionary<uint, string> GetHIDNames(uint page)
        {
            Dictionary<uint, string> dictionary = new Dictionary<uint, string>();
            foreach (KeyValuePair<uint, string> pair in HardcodedHIDNames.GetDictByPage(page))
            {
                if (HIDChecker.IsValid((int)pair.Key, (int)page))
                    dictionary.Add(pair.Key, pair.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// The ID is only meaningful within a page's table, so without a resolvable page selection
        /// this returns null.
        /// </summary>
        private uint? TryConvertID()
        {
            try
            {
                uint? page = TryConvertPage();
                if (!page.HasValue)
                {
                    return null;
                }
                return this.GetItemValue(textKeyCharNr.SelectedItem, GetHIDNames(page.Value));

            }
            catch (Exception ex)
            {
                LogWriter.LogSystem(ex.ToString());
                return null;
            }
        }

        #endregion

        #region IActionEditor Members
        /// <summary>
        /// Determines if the parameters of this instance form a valid action
        /// </summary>
        public bool IsValid()
        {
            // Needs both an ID and a page that resolve, then checks the pair with HIDChecker once
            // more.
            uint? id = TryConvertID();

            if (!id.HasValue)
            {
                return false;
            }

            uint? page = TryConvertPage();
            if (!page.HasValue)
            {
                return false;
            }


            return HIDChecker.IsValid((int)id.Value, (int)page.Value);
        }

        public event EventHandler OnChange;

        #endregion

        private void textKeyCharNr_TextChanged(object sender, TextChangedEventArgs e)
        {
            FireOnChange();
        }

        private void FireOnChange()
        {
            // Every change notification passes through here, so none escape while Load is running.
            if (this.ignoreChange)
            {
                return;
            }

            if (this.OnChange != null)
            {
                this.OnChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates this instance
        /// </summary>
        /// <returns>A ready to use action, with empty data.</returns>
        public ActionAbstract Create()
        {
            return new KeyboardAction();

        }

        /// <summary>
        /// Gets the name of the action template.
        /// Used when this action is being added to a list, so the user can decide which action to insert
        /// </summary>
        public string GetActionTemplateName()
        {
            return new LString("{f308a8c2-59f1-4a02-ab31-edddbd8bec58}", "Button Action").Translated;
        }

        /// <summary>
        /// Gets the type of the editor.
        /// It's only the type of the editing object, not this control.
        /// </summary>
        public Type GetEditorType()
        {
            return typeof(KeyboardAction);
        }

        private void textKeyCharNr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events raised while Populate or Load refill the combos.
            if (this.ignoreSelectionChange)
            {
                return;
            }

            if (this.ignoreChange)
            {
                return;
            }

            FireOnChange();
        }

        private void textKeyCharPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ignoreSelectionChange)
            {
                return;
            }

            if (this.ignoreChange)
            {
                return;
            }

            // Rebuilds the ID list for the newly chosen page, preferring the loaded action's ID;
            // if that ID is not in the new list, the first entry is selected.
            uint? page = TryConvertPage();
            Populate(textKeyCharNr, GetHIDNames(page.Value), this.ka.HidId);
            FireOnChange();
        }

        private void checkIsKeyDown_Checked(object sender, RoutedEventArgs e)
        {
            if (this.ignoreChange)
            {
                return;
            }

            FireOnChange();
        }
    }
}
