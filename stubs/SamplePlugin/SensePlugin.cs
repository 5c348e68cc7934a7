// Stand-in for a device plug-in (ISSPlugin.ISSDevicePlugin) of the Sensei mouse (VID_1038&PID_1361): the engine
// loads it from the "Plugins" folder and the GUI asks it for the mouse's settings editor and custom-trigger editor.
using ISSPlugin;

namespace SamplePlugin
{
    /// <summary>
    /// The plug-in of the Sensei mouse: a settings editor (sensitivity, polling rate) and a custom-trigger editor
    /// (a button pressed a number of times).
    /// </summary>
    public class SensePlugin : ISSDevicePlugin
    {
        /// <summary>
        /// PhysicalID of the Sensei mouse.
        /// </summary>
        public string PhysicalID
        {
            get { return "VID_1038&PID_1361"; }
        }

        /// <summary>
        /// A new custom-trigger editor.
        /// </summary>
        public ISSEditor GetEditor()
        {
            return new ButtonTriggerEditor();
        }

        /// <summary>
        /// A new settings editor.
        /// </summary>
        public ISSSettingsEditor GetSettingsEditor()
        {
            return new MouseSettingsEditor();
        }
    }
}
