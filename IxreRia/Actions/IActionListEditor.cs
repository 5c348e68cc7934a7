using System;

namespace IxreRia.Actions
{
    /// <summary>
    /// Editor of the press and release action lists of a key (or of one single-press list).
    /// </summary>
    public interface IActionListEditor
    {
        /// <summary>
        /// True when the lists shown can be handed to another editor without loss.
        /// </summary>
        bool IsDataValidForSwitching();

        /// <summary>
        /// True when the lists edited can be saved.
        /// </summary>
        bool IsValidSaveState();

        /// <summary>
        /// Raised when the edited lists change.
        /// </summary>
        event EventHandler OnStateChange;

        /// <summary>
        /// The edited press and release lists.
        /// </summary>
        void Save(out IxreRia.Actions.ActionList actionsPress, out IxreRia.Actions.ActionList actionsRelease);

        /// <summary>
        /// Moves the keyboard focus to the editor's first field.
        /// </summary>
        void SetInitialFocus();

        /// <summary>
        /// Shows the lists; <paramref name="doubleAction"/> is true when press and release are edited apart.
        /// </summary>
        void ShowActionList(IxreRia.Actions.ActionList actionsPress, IxreRia.Actions.ActionList actionsRelease, bool doubleAction);
    }
}
