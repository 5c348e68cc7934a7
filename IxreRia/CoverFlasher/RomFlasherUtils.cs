using System;
using System.Windows.Threading;
using DeviceStandIn;
using IxreRia.FirmwareFlasher;

namespace IxreRia.CoverFlasher
{
    /// <summary>
    /// Keeps the ROM of the device covers current: finds a connected device whose cover ROM is older than the image shipped
    /// for it (Rom entries of Data/Firmware/Firmware.xml) and flashes the image.
    /// </summary>
    public static class RomFlasherUtils
    {
        /// <summary>
        /// Progress of flashing: fraction 0..1 of the step, the step, a message (for <see cref="Operations.Error"/>).
        /// </summary>
        /// <returns>false to stop flashing</returns>
        public delegate bool OnProgress(double progress, Operations operationID, string message);

        /// <summary>
        /// Steps of flashing.
        /// </summary>
        public enum Operations { Error, Verify, Writing }

        /// <summary>
        /// Element of the firmware list that names a cover ROM image.
        /// </summary>
        private const string Kind = "Rom";

        /// <summary>
        /// Raised by <see cref="CheckConnectedDevices"/> when a connected device's cover ROM is older than its image
        /// (sender: its PhysicalID). The GUI then offers to flash it.
        /// </summary>
        public static event EventHandler OnCheckFirmware;

        /// <summary>
        /// Checks the connected devices and raises <see cref="OnCheckFirmware"/> when a cover ROM needs flashing (call on
        /// start and when a device is connected, on the GUI thread: the handler shows a dialog).
        /// </summary>
        /// <returns>true when the event was raised</returns>
        public static bool CheckConnectedDevices()
        {
            return FirmwareImages.Offer(FindDevice(), OnCheckFirmware);
        }

        /// <summary>
        /// Flashes the cover ROM that needs the update: writes the image block by block and verifies it. Progress is
        /// reported on the calling thread.
        /// </summary>
        /// <returns>true when the image was written and verified; false when no cover needs it, flashing failed or
        /// <paramref name="onProgress"/> stopped it</returns>
        public static bool FlashFirmware(IxreRia.CoverFlasher.RomFlasherUtils.OnProgress onProgress, Dispatcher dispatcher)
        {
            Func<double, FirmwareImages.Step, string, bool> progress = (p, step, message) => onProgress == null ||
                onProgress(p, step == FirmwareImages.Step.Writing ? Operations.Writing : step == FirmwareImages.Step.Verifying ? Operations.Verify : Operations.Error, message);
            return FirmwareImages.Flash(Kind, FindDevice(), progress, "no cover needs an update", "the ROM image cannot be read",
                d => d.EraseRom, d => d.WriteRomBlock, d => d.ReadRom, d => d.FinishRom);
        }

        private static StandInDevice FindDevice()
        {
            return FirmwareImages.FindDevice(Kind, (d, version) => FirmwareImages.IsOlder(d.RomVersion, version));
        }
    }
}
