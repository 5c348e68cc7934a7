using System.Collections.Generic;

namespace IxreRia.Actions
{
    /// <summary>
    /// The text a user reads for an action list, and where each action's part of it starts.
    /// </summary>
    public struct UserStringStruct
    {
        /// <summary>
        /// Boundaries of the parts of <see cref="UserString"/>: N entries give N-1 parts, part i runs from
        /// ColorIndex[i] to ColorIndex[i+1]. The editors shade every second part.
        /// </summary>
        public List<int> ColorIndex { get; set; }

        /// <summary>
        /// The whole text.
        /// </summary>
        public string UserString { get; set; }
    }
}
