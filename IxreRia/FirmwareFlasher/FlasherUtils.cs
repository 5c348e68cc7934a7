using System;
using System.Windows.Threading;
using DeviceStandIn;

namespace IxreRia.FirmwareFlasher
{
    /// <summary>
    /// Keeps the firmware of the connected devices current: finds a device whose firmware is older than the image shipped
    /// for it (Data/Firmware/Firmware.xml) or that is stuck in its boot loader, and flashes the image.
    /// </summary>
    public static class FlasherUtils
    {
        /// <summary>
        /// Progress of flashing: fraction 0..1 of the step, the step, a message (for <see cref="Operations.Message"/>).
        /// </summary>
        /// <returns>false to stop flashing</returns>
        public delegate bool OnProgress(double progress, Operations operationID, string message);

        /// <summary>
        /// Steps of flashing.
        /// </summary>
        public enum Operations { Message, Verifying, Writing }

        /// <summary>
        /// Element of the firmware list that names a device's firmware image.
        /// </summary>
        private const string Kind = "Firmware";

        /// <summary>
        /// Raised by <see cref="CheckConnectedDevices"/> when a connected device needs new firmware or is in boot-loader
        /// mode (sender: its PhysicalID). The GUI then offers to flash it.
        /// </summary>
        public static event EventHandler OnCheckFirmware;

        /// <summary>
        /// Checks the connected devices and raises <see cref="OnCheckFirmware"/> when one of them needs flashing (call on
        /// start and when a device is connected, on the GUI thread: the handler shows a dialog).
        /// </summary>
        /// <returns>true when the event was raised</returns>
        public static bool CheckConnectedDevices()
        {
            return FirmwareImages.Offer(FindDevice(false), OnCheckFirmware);
        }

        /// <summary>
        /// Flashes the device that needs new firmware (or is in boot-loader mode): writes the image block by block and
        /// verifies it. Progress is reported on the calling thread (the dispatcher is not needed for that).
        /// </summary>
        /// <returns>true when the image was written and verified; false when no device needs it, flashing failed or
        /// <paramref name="onProgress"/> stopped it</returns>
        public static bool FlashFirmware(IxreRia.FirmwareFlasher.FlasherUtils.OnProgress onProgress, Dispatcher dispatcher)
        {
            return Flash(onProgress, false);
        }

        /// <summary>
        /// Flashes a device that is in boot-loader mode (e.g. after an interrupted update), as <see cref="FlashFirmware"/>.
        /// </summary>
        public static bool FlashFirmwareBootMode(IxreRia.FirmwareFlasher.FlasherUtils.OnProgress onProgress, Dispatcher dispatcher)
        {
            return Flash(onProgress, true);
        }

        /// <summary>
        /// A connected device with a readable image listed: in boot-loader mode, or (unless <paramref name="bootModeOnly"/>)
        /// with older firmware.
        /// </summary>
        private static StandInDevice FindDevice(bool bootModeOnly)
        {
            return FirmwareImages.FindDevice(Kind, (d, version) => d.BootLoaderMode || (!bootModeOnly && FirmwareImages.IsOlder(d.FirmwareVersion, version)));
        }

        private static bool Flash(OnProgress onProgress, bool bootMode)
        {
            Func<double, FirmwareImages.Step, string, bool> progress = (p, step, message) => onProgress == null ||
                onProgress(p, step == FirmwareImages.Step.Writing ? Operations.Writing : step == FirmwareImages.Step.Verifying ? Operations.Verifying : Operations.Message, message);
            return FirmwareImages.Flash(Kind, FindDevice(bootMode), progress, "no device needs a firmware update", "the firmware image cannot be read",
                d => d.EraseFirmware, d => d.WriteFirmwareBlock, d => d.ReadFirmware, d => d.FinishFirmware);
        }
    }
}
