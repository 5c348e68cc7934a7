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
        /// <summary>A stored custom action of the profile (edited in place).</summary>
        Edited,
        /// <summary>A custom action made in this session.</summary>
        ProfileAction
    }
}
