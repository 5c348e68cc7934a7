namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Origin of an Action.
    /// </summary>
    public enum ActionStateEnum
    {
        /// <summary>A library action (single key, macro) or a key's default action: shared, never edited in place.</summary>
        Action,
        /// <summary>A device default action.</summary>
        Default,
        /// <summary>A disabled key.</summary>
        Disabled,
        /// <summary>An edited custom action.</summary>
        Edited,
        /// <summary>A custom action of the profile (made in this session or stored).</summary>
        ProfileAction
    }
}
