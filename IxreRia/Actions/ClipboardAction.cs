using Localization;

namespace IxreRia.Actions
{
    /// <summary>
    /// A text macro: the keys of <see cref="StartKey"/>, then the text <see cref="Command"/> pasted through the
    /// clipboard, then the keys of <see cref="EndKey"/>; <see cref="Delay"/> ms pass between the steps.
    /// </summary>
    public class ClipboardAction : ActionAbstract
    {
        /// <summary>
        /// An empty text with no start or end keys and no delay.
        /// </summary>
        public ClipboardAction()
        {
            Command = string.Empty;
            StartKey = new ActionList();
            EndKey = new ActionList();
        }

        /// <summary>
        /// The text to paste (at most 100 characters in the editor).
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// Wait between the steps in milliseconds (0 to 60000 in the editor).
        /// </summary>
        public int Delay { get; set; }

        /// <summary>
        /// Key sequence played before the text.
        /// </summary>
        public IxreRia.Actions.ActionList StartKey { get; set; }

        /// <summary>
        /// Key sequence played after the text (the whole sequence, press and release actions in order).
        /// </summary>
        public IxreRia.Actions.ActionList EndKey { get; set; }

        /// <summary>
        /// "Type text "hello"".
        /// </summary>
        public override string ToReadableString()
        {
            return string.Format(new LString("{23789311-edd5-437c-8c31-c6c1350ea2e1}", "Type text \"{0}\"").Translated, Command);
        }

        internal override ActionAbstract CloneAction()
        {
            ClipboardAction copy = (ClipboardAction)base.CloneAction();
            copy.StartKey = StartKey == null ? null : StartKey.Clone();
            copy.EndKey = EndKey == null ? null : EndKey.Clone();
            return copy;
        }
    }
}
