using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DeviceStandIn;
using IxreRia.Utils;
using Utilities;

namespace IxreRia.FirmwareFlasher
{
    /// <summary>
    /// The firmware and cover-ROM images of the devices (Data/Firmware/Firmware.xml, read through
    /// ConfigClass.GetDataFile) and the check and flash routines both flashers use.
    /// </summary>
    internal static class FirmwareImages
    {
        /// <summary>
        /// Bytes written and verified at a time.
        /// </summary>
        internal const int BlockSize = 64;

        /// <summary>
        /// Kind of a step reported by <see cref="WriteAndVerify"/>.
        /// </summary>
        internal enum Step { Writing, Verifying, Error }

        /// <summary>
        /// The image a list entry names (hex text file beside the list), or null when it cannot be read.
        /// </summary>
        private static byte[] Load(XElement entry, string physicalID)
        {
            try
            {
                StringBuilder hex = new StringBuilder();
                foreach (string line in File.ReadAllLines(ConfigClass.GetDataFile("Data/Firmware/" + (string)entry.Attribute("File"))))
                {
                    if (!line.TrimStart().StartsWith("#"))
                    {
                        hex.Append(new string(line.Where(c => !char.IsWhiteSpace(c)).ToArray()));
                    }
                }
                byte[] image = new byte[hex.Length / 2];
                for (int i = 0; i < image.Length; i++)
                {
                    image[i] = byte.Parse(hex.ToString(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
                return hex.Length % 2 == 0 && image.Length > 0 ? image : null;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Firmware image of " + physicalID + " could not be read: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// True when <paramref name="deviceVersion"/> is older than <paramref name="imageVersion"/> (dotted numbers,
        /// e.g. "1.9" is older than "1.10"; other text is compared as text).
        /// </summary>
        internal static bool IsOlder(string deviceVersion, string imageVersion)
        {
            Version device, image;
            if (Version.TryParse(deviceVersion ?? "", out device) && Version.TryParse(imageVersion ?? "", out image))
            {
                return device < image;
            }
            return string.CompareOrdinal(deviceVersion ?? "", imageVersion ?? "") < 0;
        }

        /// <summary>
        /// A connected device with a readable image of <paramref name="kind"/> listed for which <paramref name="needsImage"/>
        /// (device, listed version) holds, or null.
        /// </summary>
        internal static StandInDevice FindDevice(string kind, Func<StandInDevice, string, bool> needsImage)
        {
            return StandInDevices.Connected.FirstOrDefault(d =>
            {
                XElement entry = FindEntry(kind, d.PhysicalID);
                string version = entry == null ? null : (string)entry.Attribute("Version");
                return version != null && needsImage(d, version) && Load(entry, d.PhysicalID) != null;
            });
        }

        /// <summary>
        /// Raises <paramref name="handler"/> (sender: the device's PhysicalID) when there is a device.
        /// </summary>
        /// <returns>true when there is a device</returns>
        internal static bool Offer(StandInDevice device, EventHandler handler)
        {
            if (device == null)
            {
                return false;
            }
            if (handler != null)
            {
                handler(device.PhysicalID, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Flashes the image of <paramref name="kind"/> listed for <paramref name="device"/> into the memory that
        /// <paramref name="erase"/>, <paramref name="write"/> and <paramref name="read"/> pick of it, then lets
        /// <paramref name="finish"/> set the listed version. A missing device or image is reported as <see cref="Step.Error"/>
        /// with the given message; after a failed write the old version stays, so the next check offers flashing again.
        /// </summary>
        /// <returns>true when the image was written and verified</returns>
        internal static bool Flash(string kind, StandInDevice device, Func<double, Step, string, bool> progress, string noDeviceMessage,
                                   string noImageMessage, Func<StandInDevice, Action<int>> erase, Func<StandInDevice, Action<int, byte[]>> write,
                                   Func<StandInDevice, Func<int, int, byte[]>> read, Func<StandInDevice, Action<string>> finish)
        {
            XElement entry = device == null ? null : FindEntry(kind, device.PhysicalID);
            byte[] image = entry == null ? null : Load(entry, device.PhysicalID);
            if (image == null)
            {
                progress(0, Step.Error, device == null ? noDeviceMessage : noImageMessage);
                return false;
            }
            if (!WriteAndVerify(image, erase(device), write(device), read(device), progress))
            {
                return false;
            }
            finish(device)((string)entry.Attribute("Version"));
            return true;
        }

        /// <summary>
        /// Erases the device memory, writes the image block by block, reads it back and compares it. Each block is reported
        /// through <paramref name="progress"/> (fraction 0..1 of the step, step, message); when it returns false the
        /// routine stops. A verification failure or a device error is reported as <see cref="Step.Error"/>.
        /// </summary>
        /// <returns>true when the whole image was written and verified</returns>
        internal static bool WriteAndVerify(byte[] image, Action<int> erase, Action<int, byte[]> write, Func<int, int, byte[]> read,
                                            Func<double, Step, string, bool> progress)
        {
            try
            {
                erase(image.Length);
                for (int offset = 0; offset < image.Length; offset += BlockSize)
                {
                    int length = Math.Min(BlockSize, image.Length - offset);
                    byte[] block = new byte[length];
                    Buffer.BlockCopy(image, offset, block, 0, length);
                    write(offset, block);
                    if (!progress((double)(offset + length) / image.Length, Step.Writing, ""))
                    {
                        return false;
                    }
                }
                for (int offset = 0; offset < image.Length; offset += BlockSize)
                {
                    int length = Math.Min(BlockSize, image.Length - offset);
                    if (!progress((double)offset / image.Length, Step.Verifying, ""))
                    {
                        return false;
                    }
                    byte[] block = read(offset, length);
                    for (int i = 0; i < length; i++)
                    {
                        if (block[i] != image[offset + i])
                        {
                            string message = string.Format(CultureInfo.InvariantCulture, "verification failed at byte {0}", offset + i);
                            LogWriter.LogSystem("Flashing: " + message);
                            progress((double)offset / image.Length, Step.Error, message);
                            return false;
                        }
                    }
                }
                progress(1, Step.Verifying, "");
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Flashing failed: " + ex.Message);
                progress(0, Step.Error, ex.Message);
                return false;
            }
        }

        private static XElement FindEntry(string kind, string physicalID)
        {
            try
            {
                XDocument list = XDocument.Load(ConfigClass.GetDataFile("Data/Firmware/Firmware.xml"));
                return list.Root.Elements(kind).FirstOrDefault(e => string.Equals((string)e.Attribute("PhysicalID"), physicalID, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Firmware list could not be read: " + ex.Message);
                return null;
            }
        }
    }
}
