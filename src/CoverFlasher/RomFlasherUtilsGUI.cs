/*
 * Shows the firmware flashing dialog whenever RomFlasherUtils raises OnCheckFirmware.
 * CheckFirmware opens it as a modal, topmost window and ignores any call made while one is already
 * showing.
 */
namespace BrateNix.CoverFlasher
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using IxreRia.CoverFlasher;

    static class RomFlasherUtilsGUI
    {
        private static bool isRunning;

        /// <summary>
        /// The subscription starts only when the class is first used, because that is when the
        /// static constructor runs.
        /// </summary>
        static RomFlasherUtilsGUI()
        {
            RomFlasherUtils.OnCheckFirmware += RomFlasherUtils_OnCheckFirmware;
        }

        private static void RomFlasherUtils_OnCheckFirmware(object sender, System.EventArgs e)
        {
            CheckFirmware();
        }

        public static void CheckFirmware()
        {
            if (isRunning)
            {
                return;
            }
            isRunning = true;
            CoverFlasherNotificationWindow win = new CoverFlasherNotificationWindow();
            win.ShowInTaskbar = false;
            win.Topmost = true;
            // ShowDialog blocks until the window closes, so isRunning stays set for the whole
            // dialog.
            win.ShowDialog();

            isRunning = false;
        }

    }
}
