using Localization;

namespace IxreRia.Actions
{
    /// <summary>
    /// Starts a program: <see cref="Command"/> is its path (quoted when it holds a space), optionally with arguments.
    /// </summary>
    public class ExternalAction : ActionAbstract
    {
        /// <summary>
        /// An action with an empty command.
        /// </summary>
        public ExternalAction()
        {
            Command = string.Empty;
        }

        /// <summary>
        /// An action that starts <paramref name="command"/>.
        /// </summary>
        /// <param name="command">Path of the program.</param>
        /// <param name="reserved">Not used; every caller passes false.</param>
        public ExternalAction(string command, bool reserved)
        {
            Command = command;
        }

        /// <summary>
        /// Path of the program (and arguments).
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// "Run C:\app.exe".
        /// </summary>
        public override string ToReadableString()
        {
            return string.Format(new LString("{090197e1-fcb0-4675-bb4e-189625907b36}", "Run {0}").Translated, Command);
        }
    }
}
