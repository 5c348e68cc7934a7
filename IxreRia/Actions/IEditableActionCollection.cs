namespace IxreRia.Actions
{
    /// <summary>
    /// What the key editor edits: the action lists of a key or library action and how its label looks.
    /// </summary>
    public interface IEditableActionCollection
    {
        /// <summary>
        /// The action lists.
        /// </summary>
        IxreRia.Actions.ActionListCollection ActionLists { get; set; }

        /// <summary>
        /// Colour of the key label's background.
        /// </summary>
        System.Drawing.Color BackgroundColor { get; set; }

        /// <summary>
        /// Font of the key label.
        /// </summary>
        System.Drawing.FontFamily FontFamily { get; set; }

        /// <summary>
        /// Font size of the key label.
        /// </summary>
        double FontSize { get; set; }

        /// <summary>
        /// Font style of the key label.
        /// </summary>
        System.Drawing.FontStyle FontStyle { get; set; }

        /// <summary>
        /// Font weight of the key label.
        /// </summary>
        IxreRia.BLManager.Entities.FontWeightEnum FontWeight { get; set; }

        /// <summary>
        /// Colour of the key label's text.
        /// </summary>
        System.Drawing.Color ForeColor { get; set; }

        /// <summary>
        /// Name shown on the key.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Tool tip of the key.
        /// </summary>
        string ToolTip { get; set; }
    }
}
