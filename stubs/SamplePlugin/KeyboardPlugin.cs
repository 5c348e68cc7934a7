// Stand-in for a device plug-in (ISSPlugin.ISSDevicePlugin) of a keyboard (VID_1038&PID_1600): the engine loads it
// from the "Plugins" folder and the GUI asks it for the keyboard's settings editor and custom-trigger editor.
using ISSPlugin;

namespace SamplePlugin
{
    /// <summary>
    /// The plug-in of the keyboard: a settings editor (brightness, polling rate) and a custom-trigger editor
    /// (a key pressed a number of times).
    /// </summary>
    public class KeyboardPlugin : ISSDevicePlugin
    {
        /// <summary>
        /// PhysicalID of the keyboard.
        /// </summary>
        public string PhysicalID
        {
            get { return "VID_1038&PID_1600"; }
        }

        /// <summary>
        /// A new custom-trigger editor.
        /// </summary>
        public ISSEditor GetEditor()
        {
            return new KeyTriggerEditor();
        }

        /// <summary>
        /// A new settings editor.
        /// </summary>
        public ISSSettingsEditor GetSettingsEditor()
        {
            return new KeyboardSettingsEditor();
        }
    }
}
