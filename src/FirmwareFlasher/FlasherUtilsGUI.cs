 /*
  * Shows the firmware flashing dialog modally, either on direct request or whenever FlasherUtils
  * raises OnCheckFirmware. A shared flag keeps a second dialog from opening while one is already
  * up.
  */
 namespace BrateNix.FirmwareFlasher {
    using BrateNix.FirmwareFlasher;
    using IxreRia.DownloaderEngine;
    using IxreRia.FirmwareFlasher;
    using System;
    using System.Resources;

    static class FlasherUtilsGUI
    {
        private static bool isRunning;

        /// <summary>
        /// The static constructor runs before the first use of any member of this class, so the
        /// event subscription only exists from then on.
        /// </summary>
        static FlasherUtilsGUI()
        {
            FlasherUtils.OnCheckFirmware += FlasherUtils_OnCheckFirmware;
        }

        static void FlasherUtils_OnCheckFirmware(object sender, EventArgs e)
        {
            CheckFirmware();
        }


        public static void CheckFirmware()
        {
            if (isRunning)
                return;

            isRunning = true;
            // ShowDialog blocks until the window closes, so isRunning stays true for the whole
            // flash. The argument false picks the normal flash rather than boot mode.
            new FlasherNotificationWindow(false) { ShowInTaskbar = false, Topmost = true }.ShowDialog();
            isRunning = false;
        }

        public static void CheckFirmwareBootMode()
        {
            if (isRunning)
                return;

            isRunning = true;
            // This is the same as CheckFirmware, except that true makes the window flash in boot
            // mode; both methods share the same isRunning guard.
            new FlasherNotificationWindow(true) { ShowInTaskbar = false, Topmost = true }.ShowDialog();
            isRunning = false;
        }


    }

}
