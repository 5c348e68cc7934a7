using System;
using System.Collections.Generic;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// The hotspots of a device picture, also indexable by hotspot ID.
    /// </summary>
    public class HotspotCollection : List<Hotspot>
    {
        /// <summary>
        /// The hotspot with that ID (null when there is none).
        /// </summary>
        public IxreRia.BLManager.Entities.Hotspot this[Guid id]
        {
            get { return Find(h => h.Id == id); }
        }
    }
}
