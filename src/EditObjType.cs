namespace BrateNix
{
    /// <summary>
    /// What the key editor currently edits: an action of the actions tree or a hotspot mapping.
    /// </summary>
    public enum EditObjType
    {
        Action,
        HotSpot
    }
}
