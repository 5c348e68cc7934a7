namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// Kind of a tree node: a category header or an item below it.
    /// </summary>
    public enum NodeType
    {
        /// <summary>An item (device, profile or action).</summary>
        Child,
        /// <summary>A category header.</summary>
        Header
    }
}
