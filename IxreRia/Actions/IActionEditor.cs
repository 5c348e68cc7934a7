using System;

namespace IxreRia.Actions
{
    /// <summary>
    /// Editor of one action in the advanced macro editor (one editor per action type).
    /// </summary>
    public interface IActionEditor
    {
        /// <summary>
        /// A new action of the edited type with empty data.
        /// </summary>
        IxreRia.Actions.ActionAbstract Create();

        /// <summary>
        /// Name of the action type, shown when an action is to be added.
        /// </summary>
        string GetActionTemplateName();

        /// <summary>
        /// Type of the action this editor edits.
        /// </summary>
        Type GetEditorType();

        /// <summary>
        /// True when the editor's fields form a valid action.
        /// </summary>
        bool IsValid();

        /// <summary>
        /// Shows <paramref name="action"/> in the editor.
        /// </summary>
        void Load(IxreRia.Actions.ActionAbstract action);

        /// <summary>
        /// Raised when the user changes a field.
        /// </summary>
        event EventHandler OnChange;

        /// <summary>
        /// A new action built from the editor's fields (call when <see cref="IsValid"/> is true).
        /// </summary>
        IxreRia.Actions.ActionAbstract Save();
    }
}
