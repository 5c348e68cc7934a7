using System;
using System.Collections.Generic;
using System.Windows;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// The binding of one hotspot (key or button) to an Action on one layer of a profile. The base layer (0) holds a
    /// mapping for every hotspot; another layer holds only the mappings that override the base layer.
    /// </summary>
    public class Mapping
    {
        private IxreRia.BLManager.Entities.Action action;

        /// <summary>
        /// The action the key runs. Set to null (the GUI does so when it deletes a hot key's action), the key runs
        /// its <see cref="DefaultAction"/>.
        /// </summary>
        public IxreRia.BLManager.Entities.Action Action
        {
            get { return action ?? DefaultAction; }
            set { action = value; }
        }

        /// <summary>
        /// Layer (alternator) the mapping belongs to; for a hot key, its hot-key layer.
        /// </summary>
        public int Alternator { get; set; }

        /// <summary>
        /// The key's default action (from the device definition).
        /// </summary>
        public IxreRia.BLManager.Entities.Action DefaultAction { get; set; }

        /// <summary>
        /// HID usages of the key (the first is the key).
        /// </summary>
        public List<int> HID { get; set; }

        /// <summary>
        /// ID of the hotspot the mapping binds.
        /// </summary>
        public Guid HotspotID { get; set; }

        /// <summary>
        /// ID of the mapping.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Set when the mapping was removed from the profile.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Set when the mapping was changed since it was loaded or saved.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Set for a layer override made in this session.
        /// </summary>
        public bool IsFresh { get; set; }

        /// <summary>
        /// True for a hot-key mapping (kept in Profile.HotKeyLayers).
        /// </summary>
        public bool IsHotKey { get; set; }

        /// <summary>
        /// True while the key runs its default action.
        /// </summary>
        public bool IsOriginal { get; set; }

        /// <summary>
        /// Where the key label is drawn on the device picture.
        /// </summary>
        public Rect LabelRectangle { get; set; }

        /// <summary>
        /// HID page of the key.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// The profile the mapping belongs to.
        /// </summary>
        public IxreRia.BLManager.Entities.Profile Parent { get; set; }

        /// <summary>
        /// Outline of the hotspot on the device picture.
        /// </summary>
        public IEnumerable<Point> Points { get; set; }

        /// <summary>
        /// Kind of hotspot (see Hotspot.Type).
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Stores this mapping in its stored profile (replacing the stored mapping of the same hotspot and layer) and
        /// clears <see cref="IsDirty"/>. Nothing is stored for a default profile or a mapping without a profile.
        /// </summary>
        /// <param name="p0">true to store its custom action as well</param>
        public void Save(bool p0)
        {
            if (Parent == null)
            {
                return;
            }
            ProfileStore.Update(Parent.ID, Parent.DeviceID, file =>
            {
                LayerData layer = file.GetLayer(Alternator, IsHotKey);
                layer.Mappings.RemoveAll(m => m.HotspotID == HotspotID);
                if (!IsDeleted)
                {
                    layer.Mappings.Add(MappingData.From(this, Parent));
                }
                if (p0 && Action != null && Parent.Actions.Contains(Action))
                {
                    file.Actions.RemoveAll(a => a.ID == Action.ID);
                    file.Actions.Add(ActionData.From(Action));
                }
            });
            IsDirty = false;
            if (p0 && Action != null)
            {
                Action.IsDirty = false;
            }
        }
    }
}
