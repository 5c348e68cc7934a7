using System;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A category of the action, device and profile trees (a header node).
    /// </summary>
    public class Category
    {
        /// <summary>
        /// ID of the category (Guid.Empty for the categories the GUI makes on the fly).
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Name shown on the header.
        /// </summary>
        public string Name { get; set; }
    }
}
