using Localization;

namespace IxreRia.Actions
{
    /// <summary>
    /// A device-specific command <see cref="SpecialHidID"/> with two parameters <see cref="A"/> and <see cref="B"/>.
    /// </summary>
    public class SpecialAction : ActionAbstract
    {
        /// <summary>
        /// Command 0 with parameters 0, 0.
        /// </summary>
        public SpecialAction() { }

        /// <summary>
        /// Creates the command <paramref name="specialHidID"/> with parameters <paramref name="a"/>, <paramref name="b"/>.
        /// </summary>
        /// <param name="reserved">Not used; every caller passes false.</param>
        public SpecialAction(uint specialHidID, uint a, uint b, bool reserved)
        {
            SpecialHidID = specialHidID;
            A = a;
            B = b;
        }

        /// <summary>
        /// First parameter.
        /// </summary>
        public uint A { get; set; }

        /// <summary>
        /// Second parameter.
        /// </summary>
        public uint B { get; set; }

        /// <summary>
        /// The command.
        /// </summary>
        public uint SpecialHidID { get; set; }

        /// <summary>
        /// "Special 3 (1, 2)".
        /// </summary>
        public override string ToReadableString()
        {
            return string.Format(new LString("{b1a0774a-f690-4a3b-986d-1e69ea1186e1}", "Special {0} ({1}, {2})").Translated, SpecialHidID, A, B);
        }
    }
}
