/*
 * Declares static routed commands owned by CustomWindowCommands for minimizing, maximizing and
 * showing option panels. They carry no logic, so each one does something only where a
 * CommandBinding handles it.
 */
using System.Windows.Input;

namespace BrateNix
{
    public class CustomWindowCommands
	{
        public static readonly ICommand MinimizeWindow = new RoutedCommand("MinimizeWindowCommand", typeof(CustomWindowCommands));
		public static readonly ICommand MaximizeWindow = new RoutedCommand("MaximizeWindowCommand", typeof(CustomWindowCommands));
		public static readonly ICommand DisplayOfficeButtonOptions = new RoutedCommand("DisplayOfficeButtonOptions", typeof(CustomWindowCommands));

		/// <summary>
		/// The name strings only label the commands; bindings match on these static instances.
		/// </summary>
		public static readonly ICommand DisplayTalriRoConfig = new RoutedCommand("DisplayTalriRoConfig", typeof(CustomWindowCommands));
		public static readonly ICommand DisplayTalriRoStat = new RoutedCommand("DisplayTalriRoStat", typeof(CustomWindowCommands));
		public static readonly ICommand DisplayTalriRoRss = new RoutedCommand("DisplayTalriRoRss", typeof(CustomWindowCommands));
	}
}
