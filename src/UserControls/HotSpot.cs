using System;
using System.Windows;
using IxreRia.BLManager.Entities;
using Action = IxreRia.BLManager.Entities.Action;

namespace BrateNix.UserControls
{
    /// <summary>
    /// One key of the device picture in MainDevicePanel (an item of DeviceHotSpots). It shows the
    /// mapping it holds: the label comes from the mapping's action. The values the item
    /// templates bind (MappingObj, HLabel, HLabelW, UserMouseOver, FreeAutoCorner) are dependency
    /// properties, so the lists follow their changes. Only WindowsBase types are kept, so the class
    /// also loads where PresentationCore is missing.
    /// </summary>
    public class HotSpot : DependencyObject
    {
        #region Dependency properties

        public static readonly DependencyProperty MappingObjProperty = DependencyProperty.Register("MappingObj", typeof(Mapping), typeof(HotSpot), new PropertyMetadata(null));

        public static readonly DependencyProperty HLabelProperty = DependencyProperty.Register("HLabel", typeof(string), typeof(HotSpot), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty HLabelWProperty = DependencyProperty.Register("HLabelW", typeof(double), typeof(HotSpot), new PropertyMetadata((double)40));

        public static readonly DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(HotSpot), new PropertyMetadata(false));

        public static readonly DependencyProperty FreeAutoCornerProperty = DependencyProperty.Register("FreeAutoCorner", typeof(bool), typeof(HotSpot), new PropertyMetadata(false));

        public static readonly DependencyProperty IsChangedProperty = DependencyProperty.Register("IsChanged", typeof(bool), typeof(HotSpot), new PropertyMetadata(false));

        #endregion

        private Action shownAction;

        /// <summary>
        /// A spot for the key of mapping; ID is the mapping's HotspotID and stays with the spot when
        /// another mapping is put on it.
        /// </summary>
        public HotSpot(Mapping mapping)
        {
            ID = mapping.HotspotID;
            MappingObj = mapping;
        }

        /// <summary>
        /// The mapping the key shows and edits (the item templates put it in the Tag of the key).
        /// Every assignment, even of the same mapping, shows its action again, because callers
        /// change a mapping's action and then assign it.
        /// </summary>
        public Mapping MappingObj
        {
            get { return (Mapping)GetValue(MappingObjProperty); }
            set
            {
                SetValue(MappingObjProperty, value);
                if (value != null)
                {
                    AplyNewValues(value.Action);
                }
            }
        }

        /// <summary>
        /// The text of the key: the name of its action.
        /// </summary>
        public string HLabel
        {
            get { return (string)GetValue(HLabelProperty); }
            set { SetValue(HLabelProperty, value); }
        }

        /// <summary>
        /// Width of the label in the key list; MainDevicePanel gives every label the widest one.
        /// </summary>
        public double HLabelW
        {
            get { return (double)GetValue(HLabelWProperty); }
            set { SetValue(HLabelWProperty, value); }
        }

        /// <summary>
        /// True while the mouse is over the key in either list (drives the hover border).
        /// </summary>
        public bool UserMouseOver
        {
            get { return (bool)GetValue(UserMouseOverProperty); }
            set { SetValue(UserMouseOverProperty, value); }
        }

        /// <summary>
        /// True for a FREE joystick corner that the auto-corner option fills (shown dimmed).
        /// </summary>
        public bool FreeAutoCorner
        {
            get { return (bool)GetValue(FreeAutoCornerProperty); }
            set { SetValue(FreeAutoCornerProperty, value); }
        }

        /// <summary>
        /// True while the key no longer has its original assignment: its mapping is an override or
        /// has unsaved changes. An AplyNewValues run with RestoreMappToOriginal set clears it.
        /// </summary>
        public bool IsChanged
        {
            get { return (bool)GetValue(IsChangedProperty); }
            set { SetValue(IsChangedProperty, value); }
        }

        /// <summary>
        /// Hotspot ID of the key on the picture.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// FREE filter group of the key (0 buttons, 1/2 left stick, 4/5 right stick), set by
        /// MainDevicePanel.PrepareFreeHotspots.
        /// </summary>
        public int HotSpotType { get; set; }

        /// <summary>
        /// Set by callers around one AplyNewValues call when the key went back to its default
        /// action: the key is then shown as unchanged.
        /// </summary>
        public bool RestoreMappToOriginal { get; set; }

        /// <summary>
        /// Hotspot ID of the key that mirrors this one in left-handed mode (Guid.Empty: none).
        /// </summary>
        internal Guid MirrorID { get; set; }

        /// <summary>
        /// Puts action on the key: it becomes the action of the key's mapping (the key editor's
        /// first edit of a library key hands its new custom action over this way), and its name
        /// is shown, and follows the key editor's later edits of it. A null action
        /// leaves the key as it is.
        /// </summary>
        public void AplyNewValues(Action action)
        {
            if (action == null)
            {
                return;
            }
            if (shownAction != action)
            {
                Detach();
                shownAction = action;
                action.PropertyChanged += ShownAction_PropertyChanged;
            }
            ShowAction(action);

            Mapping m = MappingObj;
            if (m != null)
            {
                m.Action = action;
            }
            IsChanged = !RestoreMappToOriginal && m != null && (!m.IsOriginal || m.IsDirty);
        }

        /// <summary>
        /// Stops following the shown action (DeviceHotSpots calls it when it drops its keys).
        /// </summary>
        internal void Detach()
        {
            if (shownAction != null)
            {
                shownAction.PropertyChanged -= ShownAction_PropertyChanged;
                shownAction = null;
            }
        }

        private void ShownAction_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender == shownAction)
            {
                ShowAction(shownAction);
            }
        }

        private void ShowAction(Action action)
        {
            HLabel = action.Name ?? string.Empty;
        }
    }
}
