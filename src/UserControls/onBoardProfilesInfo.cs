// --------------------------------------------------------------------------------
// <summary>
// Contains more infomation onboard profile.
// </summary>
// --------------------------------------------------------------------------------

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using IxreRia;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;

using Localization;
using Utilities;


namespace BrateNix.UserControls

{
    /// <summary>
    /// One onboard profile slot. Its ID, fixed caption and enabled flag are set once at
    /// construction, while the display name is a dependency property, so bound views see later
    /// renames.
    /// </summary>
    public class OBProfile : DependencyObject
    {
        private object oBProfileID;
        private string oBprofileName;
        private bool creatingNew = false;
        private bool _enabled = true;
        /// <summary>
        /// myProfile becomes the slot ID and caption the fixed label. myEnabled feeds ItemEnabled,
        /// which has no setter, so it stays fixed for the object's life.
        /// </summary>
        public OBProfile(object myProfile, string caption, string name, bool myEnabled)
        {
            creatingNew = true;
            AplyNewValues(myProfile, caption, name);
            creatingNew = false;
            this._enabled = myEnabled;
        }

        /// <summary>
        /// The name goes through the OBProfileName setter, so it is stored in the dependency
        /// property rather than in a field.
        /// </summary>
        private void AplyNewValues(object myProfile, string caption, string name)
        {
            oBProfileID = myProfile;
            oBprofileName = caption;
            OBProfileName = name;
        }

        #region Properties
        public object OBProfileID
        {
            get { return this.oBProfileID; }
            set
            {
                this.oBProfileID = value;
            }
        }

        /// <summary>
        /// Returns the instance itself, so a binding can pass the whole slot object on as a value.
        /// </summary>
        public object OBObj
        {
            get { return this; }
        }
        public string OCaption
        {
            get { return this.oBprofileName; }
        }

        public bool ItemEnabled
        {
            get { return this._enabled; }
        }

        /// <summary>
        /// Backed by CaptionProperty. That property is registered under the name "OBProfileName",
        /// which must match this property's name for bindings to resolve.
        /// </summary>
        public string OBProfileName
        {
            get { return (string)GetValue(CaptionProperty); }
            set
            {
                SetValue(CaptionProperty, value);
            }
        }
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("OBProfileName", typeof(string), typeof(OBProfile), new UIPropertyMetadata(""));

        #endregion
    }

    /// <summary>
    /// The slot list shown for the current device. Each new collection overwrites the static
    /// Instance, so Instance refers to the most recently created one.
    /// </summary>
    public class OBProfiles : ObservableCollection<OBProfile>
    {
        public static OBProfiles Instance;

        public OBProfiles()
        {
            Instance = this;
            Update();
        }

        /// <summary>
        /// The list is cleared first, so it stays empty when there is no main GUI, no current
        /// profile, or a device ID matching neither prefix. Prefixes are compared
        /// case-insensitively.
        /// </summary>
        public void Update()
        {
            this.Clear();
            try
            {
                if (GuiManager.Instance.MainGui != null && GuiManager.Instance.MainGui.CurrentProfile != null && GuiManager.Instance.MainGui.CurrentProfile.Profile.Device.PhysicalID.StartsWith("VID_1038&PID_1361", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Slots 1 to 5 take their names from entries 1 to 5 of the name table, so the
                    // table needs at least six entries. Slot 1 is created disabled.
                    this.Add(new OBProfile(1, "PROFILE 1", BLManager.SenseiProfileNames[1], false));
                    this.Add(new OBProfile(2, "PROFILE 2", BLManager.SenseiProfileNames[2], true));
                    this.Add(new OBProfile(3, "PROFILE 3", BLManager.SenseiProfileNames[3], true));
                    this.Add(new OBProfile(4, "PROFILE 4", BLManager.SenseiProfileNames[4], true));
                    this.Add(new OBProfile(5, "PROFILE 5", BLManager.SenseiProfileNames[5], true));
                }
                else if (GuiManager.Instance.MainGui != null && GuiManager.Instance.MainGui.CurrentProfile != null && GuiManager.Instance.MainGui.CurrentProfile.Profile.Device.PhysicalID.StartsWith("VID_1038&PID_136B", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The second device prefix gets the same five-slot layout, with slot 1
                    // disabled, but takes its names from a different table.
                    this.Add(new OBProfile(1, "PROFILE 1", BLManager.MLGProfileNames[1], false));
                    this.Add(new OBProfile(2, "PROFILE 2", BLManager.MLGProfileNames[2], true));
                    this.Add(new OBProfile(3, "PROFILE 3", BLManager.MLGProfileNames[3], true));
                    this.Add(new OBProfile(4, "PROFILE 4", BLManager.MLGProfileNames[4], true));
                    this.Add(new OBProfile(5, "PROFILE 5", BLManager.MLGProfileNames[5], true));
                }
            }
            catch (Exception oEx)
            {
                // An exception, such as a null Profile or Device or a short name table, is logged
                // and shown to the user. Any slots already added stay in the list.
                LogWriter.LogSystem(oEx.ToString());
                MessageBox.Show(new LString("{eb3c090e-5ad3-45c4-aeb3-af286b3e1d35}", "No Such OBProfile").Translated);
            }
        }
        public void ManualUpdate(Mapping m, bool remove)
        {

        }
    }
}
