namespace ISSPlugin
{
    /// <summary>
    /// A device plug-in: an assembly in the plug-in folder whose public class implements this interface gives the
    /// GUI the editors of one device (BLManager.Plugins keeps it under <see cref="PhysicalID"/>).
    /// </summary>
    public interface ISSDevicePlugin
    {
        /// <summary>
        /// PhysicalID of the device the plug-in serves (e.g. "VID_1038&amp;PID_1361").
        /// </summary>
        string PhysicalID { get; }

        /// <summary>
        /// A new editor of the device's custom triggers.
        /// </summary>
        ISSPlugin.ISSEditor GetEditor();

        /// <summary>
        /// A new editor of the device's settings; the GUI keeps one per device and loads each profile's settings into it.
        /// </summary>
        ISSPlugin.ISSSettingsEditor GetSettingsEditor();
    }
}
