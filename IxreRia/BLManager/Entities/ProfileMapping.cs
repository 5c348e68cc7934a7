namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A mapping that belongs to a profile's layer (every mapping the profiles make and load is one).
    /// </summary>
    public class ProfileMapping : Mapping
    {
    }
}
