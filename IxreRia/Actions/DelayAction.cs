using Localization;

namespace IxreRia.Actions
{
    /// <summary>
    /// A wait between two actions, in milliseconds.
    /// </summary>
    public class DelayAction : ActionAbstract
    {
        /// <summary>
        /// A wait of 0 ms.
        /// </summary>
        public DelayAction() { }

        /// <summary>
        /// A wait of <paramref name="miliseconds"/> ms.
        /// </summary>
        public DelayAction(uint miliseconds)
        {
            Miliseconds = miliseconds;
        }

        /// <summary>
        /// Length of the wait in milliseconds.
        /// </summary>
        public uint Miliseconds { get; set; }

        /// <summary>
        /// "Delay 50 ms".
        /// </summary>
        public override string ToReadableString()
        {
            return string.Format(new LString("{a18c1562-9a88-4e6c-9c07-9cdc8dfa21b8}", "Delay {0} ms").Translated, Miliseconds);
        }
    }
}
