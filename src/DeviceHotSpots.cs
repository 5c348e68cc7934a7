using System;
using System.Collections.ObjectModel;
using BrateNix.UserControls;
using IxreRia.BLManager.Entities;

namespace BrateNix
{
    /// <summary>
    /// The keys of the device picture (the DeviceHotSpotList ObjectDataProvider of MainDevicePanel
    /// creates it). MainDevicePanel.LoadMappingByLayout fills it with one HotSpot per mapping.
    /// </summary>
    public class DeviceHotSpots : ObservableCollection<HotSpot>
    {
        private bool isLeftHand;

        /// <summary>
        /// The key that shows mapping: the one holding this very mapping, else the one holding a
        /// mapping of the same hotspot (that key on another layer). Null when there is none.
        /// </summary>
        public HotSpot FindHotSpot(Mapping mapping)
        {
            HotSpot found = null;
            if (mapping != null)
            {
                foreach (HotSpot spot in this)
                {
                    if (spot.MappingObj == mapping)
                    {
                        return spot;
                    }
                    if (found == null && spot.MappingObj != null && spot.MappingObj.HotspotID == mapping.HotspotID)
                    {
                        found = spot;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Left-handed view: each key that has a mirrored key (see ManualUpdate) exchanges its
        /// mapping with it, so it shows and edits the mapping the device runs on it in left-handed
        /// mode. Setting it back exchanges them again. Keys start right-handed when added, so set
        /// this after the keys are added; clearing the collection makes it right-handed again.
        /// </summary>
        public bool IsLeftHand
        {
            get { return isLeftHand; }
            set
            {
                if (value != isLeftHand)
                {
                    isLeftHand = value;
                    SwapMirrored();
                }
            }
        }

        /// <summary>
        /// Adds a key for mapping. With replace, the key already showing this mapping's hotspot takes
        /// the mapping instead, when there is one.
        /// </summary>
        public void ManualUpdate(Mapping mapping, bool replace)
        {
            HotSpot spot = replace ? FindHotSpot(mapping) : null;
            if (spot != null)
            {
                spot.MappingObj = mapping;
            }
            else
            {
                Add(new HotSpot(mapping));
            }
        }

        /// <summary>
        /// Adds a key for mapping whose left-handed counterpart is the key of mirroredMapping (null:
        /// the key has none and stays as it is).
        /// </summary>
        public void ManualUpdate(Mapping mapping, Mapping mirroredMapping)
        {
            HotSpot spot = new HotSpot(mapping);
            if (mirroredMapping != null)
            {
                spot.MirrorID = mirroredMapping.HotspotID;
            }
            Add(spot);
        }

        protected override void ClearItems()
        {
            foreach (HotSpot spot in this)
            {
                spot.Detach();
            }
            base.ClearItems();
            isLeftHand = false;
        }

        /// <summary>
        /// Exchanges the mappings of every pair of mirrored keys once (by position: Mono's
        /// DependencyObject has no Equals).
        /// </summary>
        private void SwapMirrored()
        {
            bool[] done = new bool[Count];
            for (int i = 0; i < Count; i++)
            {
                HotSpot spot = this[i];
                if (done[i] || spot.MirrorID == Guid.Empty || spot.MirrorID == spot.ID)
                {
                    continue;
                }
                for (int j = 0; j < Count; j++)
                {
                    HotSpot partner = this[j];
                    if (!done[j] && partner.ID == spot.MirrorID)
                    {
                        Mapping m = spot.MappingObj;
                        spot.MappingObj = partner.MappingObj;
                        partner.MappingObj = m;
                        done[i] = true;
                        done[j] = true;
                        break;
                    }
                }
            }
        }
    }
}
