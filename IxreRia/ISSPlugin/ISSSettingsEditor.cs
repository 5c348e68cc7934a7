using System;

namespace ISSPlugin
{
    /// <summary>
    /// Editor of a device's settings (the settings panels of the GUI and of device plug-ins).
    /// </summary>
    public interface ISSSettingsEditor
    {
        /// <summary>
        /// Whether the user changed the settings since <see cref="Load"/>.
        /// </summary>
        bool IsEdited();

        /// <summary>
        /// Whether the edited settings are valid and can be saved.
        /// </summary>
        bool IsValidSaveState();

        /// <summary>
        /// Shows the settings of a profile (a settings object of the device, e.g. IxreRia.Devices.*Settings).
        /// </summary>
        void Load(object settings);

        /// <summary>
        /// Raised whenever the user changes a setting.
        /// </summary>
        event EventHandler OnStateChange;

        /// <summary>
        /// The edited settings, to be stored in the profile.
        /// </summary>
        object Save();
    }
}
