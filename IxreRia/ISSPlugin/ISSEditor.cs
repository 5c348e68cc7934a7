using System;

namespace ISSPlugin
{
    /// <summary>
    /// Editor of a custom trigger, supplied by a device plug-in (the GUI shows it as a control).
    /// </summary>
    public interface ISSEditor
    {
        /// <summary>
        /// Whether the edited trigger is complete enough to be saved.
        /// </summary>
        bool IsValidSaveState();

        /// <summary>
        /// Shows a trigger (the value <see cref="Save"/> gave; null for a new one).
        /// </summary>
        void Load(object trigger);

        /// <summary>
        /// Raised whenever the user changes the trigger.
        /// </summary>
        event EventHandler OnStateChange;

        /// <summary>
        /// The edited trigger.
        /// </summary>
        object Save();
    }
}
