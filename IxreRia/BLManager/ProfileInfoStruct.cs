using System;

namespace IxreRia.BLManager
{
    /// <summary>
    /// Lightweight descriptor of a master profile, for lists and drag and drop.
    /// </summary>
    public struct ProfileInfoStruct
    {
        /// <summary>
        /// ID of the master profile.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Name of the master profile.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether it is a default (shipped) or a user profile.
        /// </summary>
        public IxreRia.BLManager.Entities.ProfileStateEnum State { get; set; }
    }
}
