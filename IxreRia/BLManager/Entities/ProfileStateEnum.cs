namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Origin of a master profile.
    /// </summary>
    public enum ProfileStateEnum
    {
        /// <summary>A default profile shipped with the device definitions (read-only).</summary>
        Default,
        /// <summary>A stored user profile.</summary>
        Profile,
        /// <summary>A user profile: the same value as <see cref="Profile"/> (the GUI files a profile of either name as a user profile).</summary>
        User = Profile,
        /// <summary>A user profile just made, not stored yet (stored as <see cref="Profile"/>).</summary>
        UserState
    }
}
