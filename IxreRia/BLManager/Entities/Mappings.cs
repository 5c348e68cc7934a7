using System;
using System.Collections.Generic;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// The mappings of one layer, also indexable by hotspot ID.
    /// </summary>
    public class Mappings : List<Mapping>
    {
        /// <summary>
        /// The mapping of a hotspot (null when the layer has none). Setting replaces it, or adds it when missing.
        /// </summary>
        public IxreRia.BLManager.Entities.Mapping this[Guid hotspotId]
        {
            get
            {
                return Find(m => m.HotspotID == hotspotId);
            }
            set
            {
                int index = FindIndex(m => m.HotspotID == hotspotId);
                if (index >= 0)
                {
                    this[index] = value;
                }
                else
                {
                    Add(value);
                }
            }
        }
    }
}
