using System.Windows;

namespace BrateNix
{
    /// <summary>
    /// The start: the WPF application that hosts the engine and the configuration window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
        }
    }
}
