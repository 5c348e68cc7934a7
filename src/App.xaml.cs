using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using BrateNix.CoverFlasher;
using BrateNix.FirmwareFlasher;
using IxreRia.BLManager;
using IxreRia.Utils;

namespace BrateNix
{
    /// <summary>
    /// The start: a tray application that initialises the engine, builds the GUI root and shows the
    /// configuration window; the tray menu reaches what only the host calls.
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private GuiManager guiManager;
        private NotifyIcon trayIcon;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Their static constructors subscribe to the engine's firmware checks, so they run first.
            RuntimeHelpers.RunClassConstructor(typeof(FlasherUtilsGUI).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(RomFlasherUtilsGUI).TypeHandle);

            BLManager.Init();
            guiManager = new GuiManager();
            guiManager.OnStatisticsStatusChange += active => trayIcon.Text = active ? "ENGINE - recording statistics" : "ENGINE";
            GuiManager.UpdateContextMenuStatus += (s, a) => Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (ToolStripItem item in trayIcon.ContextMenuStrip.Items)
                    item.Enabled = !GuiManager.DialogShowing;
            }));

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Open", null, (s, a) => guiManager.MainGuiShow());
            menu.Items.Add("Settings", null, (s, a) => GuiManager.ShowSettingsDialog());
            menu.Items.Add("Check for updates", null, (s, a) => GuiManager.RunCheckForUpdateApplication(true, null));
            // The update closes this window before restarting; with the main window closed, an unshown one stands in.
            menu.Items.Add("Update device data", null, (s, a) => GuiManager.RunCheckForDBUpdate(true, guiManager.MainGui ?? new Window()));
            // The window is closed first, so its close path offers to save before the application shuts down.
            menu.Items.Add("Exit", null, (s, a) => { guiManager.MainGui?.Close(); trayIcon.Dispose(); Shutdown(); });
            trayIcon = new NotifyIcon { Text = "ENGINE", ContextMenuStrip = menu, Visible = true };
            trayIcon.Icon = new System.Drawing.Icon(GetResourceStream(new Uri("pack://application:,,,/BrateNix;component/Themes/Images/good.ico")).Stream);
            trayIcon.DoubleClick += (s, a) => guiManager.MainGuiShow();

            // GuiState -1 records that the window was closed when the program last ran, 2 that it was maximized.
            if (ConfigClass.ConfData.GuiState == (int)WindowState.Maximized)
                guiManager.MainGuiShow(true, WindowState.Maximized);
            else if (ConfigClass.ConfData.GuiState != -1)
                guiManager.MainGuiShow();
        }
    }
}
