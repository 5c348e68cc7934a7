using System.Xml.Serialization;

namespace IxreRia.Actions
{
    /// <summary>
    /// Base class of all script actions (one step of a key's press, release or single-press list).
    /// Every subclass is listed here so that XmlSerializer writes and reads it through this type.
    /// </summary>
    [XmlInclude(typeof(KeyboardAction))]
    [XmlInclude(typeof(DelayAction))]
    [XmlInclude(typeof(MouseMoveAction))]
    [XmlInclude(typeof(ClipboardAction))]
    [XmlInclude(typeof(ExternalAction))]
    [XmlInclude(typeof(SpecialAction))]
    public abstract class ActionAbstract
    {
        /// <summary>
        /// Display name of the action; for a key action the name of the key (e.g. "A", "Left Button").
        /// </summary>
        public string GenericName { get; set; }

        /// <summary>
        /// One line describing the action, as the advanced macro editor lists it (e.g. "Press A").
        /// </summary>
        public abstract string ToReadableString();

        /// <summary>
        /// A copy of this action that shares no editable state with it.
        /// </summary>
        internal virtual ActionAbstract CloneAction()
        {
            return (ActionAbstract)MemberwiseClone();
        }
    }
}
