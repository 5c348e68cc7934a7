using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using DeviceStandIn;
using IxreRia.CoverFlasher;
using IxreRia.Devices;
using IxreRia.DownloaderDB;
using IxreRia.DownloaderEngine;
using IxreRia.FirmwareFlasher;
using IxreRia.Utils;
using Xunit;

namespace BrateNix.Tests
{
    /// <summary>
    /// The engine state these tests change is static, so the class joins the "Engine" collection,
    /// and TestDataFolder turns off parallel test runs.
    /// </summary>
    [Collection("Engine")]
    public class SettingsAndUpdateTests : IDisposable
    {
        /// <summary>
        /// WriteImages gives this device the Firmware entry, so FlasherUtils checks and flashes it.
        /// </summary>
        private const string ApexRaw = "VID_1038&PID_1200";
        /// <summary>
        /// WriteImages gives this device the Rom entry, so RomFlasherUtils handles it.
        /// </summary>
        private const string Mouse = "VID_1038&PID_1361";
        private readonly string folder;
        private readonly string feed;

        public SettingsAndUpdateTests()
        {
            folder = TestDataFolder.Create("upd");
            feed = Path.Combine(folder, "feed");
            Directory.CreateDirectory(feed);
            // UpdateClient takes the feed as a plain folder path, while DBUpdateClient gets the
            // same folder as a file URI. Both clients therefore read the version files the tests
            // write into "feed".
            ConfigClass.ConfData.UpdateUrl = feed;
            ConfigClass.ConfData.DBUpdateUrl = new Uri(feed).AbsoluteUri;
            TestDataFolder.Connect(folder, ApexRaw, Mouse);
        }

        public void Dispose()
        {
            // Clears the list before the folder goes, so the engine no longer reads a device list
            // from the deleted folder.
            StandInDevices.ListFile = null;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UpdateChecksCompareTheFeedVersionAndFailWithoutAReadableFeed()
        {
            Version current = UpdateClient.CurrentVersion;
            string engineFile = Path.Combine(feed, UpdateClient.VersionFile);
            File.WriteAllText(engineFile, "# program feed\n" + new Version(current.Major, current.Minor + 1) + "\n");
            Assert.True(UpdateClient.NewUpdateAvailable(true));
            // An equal version is no update.
            File.WriteAllText(engineFile, current.ToString());
            Assert.False(UpdateClient.NewUpdateAvailable(false));
            // A failed manual check throws (the GUI then reports the error, not "up-to-date"); an automatic one gives null.
            File.WriteAllText(engineFile, "<html>not found</html>");
            Assert.ThrowsAny<Exception>(() => UpdateClient.NewUpdateAvailable(true));
            Assert.Null(UpdateClient.NewUpdateAvailable(false));
            // A feed folder that doesn't exist makes the manual check throw, just like a feed it
            // can't read.
            ConfigClass.ConfData.UpdateUrl = Path.Combine(folder, "missing");
            Assert.ThrowsAny<Exception>(() => UpdateClient.NewUpdateAvailable(true));
            ConfigClass.ConfData.UpdateUrl = "";
            Assert.Null(UpdateClient.NewUpdateAvailable(false));

            // Data: compared with the version recorded in the data folder.
            File.WriteAllText(Path.Combine(feed, DBUpdateClient.VersionFile), "2.0");
            // The installed data version lives in the "Data" subfolder of the data folder. Here
            // 1.5 is older than the feed's 2.0, so an update is found.
            Directory.CreateDirectory(Path.Combine(ConfigClass.DataFolder, "Data"));
            File.WriteAllText(Path.Combine(ConfigClass.DataFolder, "Data", DBUpdateClient.VersionFile), "1.5");
            Assert.True(DBUpdateClient.NewUpdateAvailable(false));
            File.WriteAllText(Path.Combine(ConfigClass.DataFolder, "Data", DBUpdateClient.VersionFile), "2.0");
            Assert.False(DBUpdateClient.NewUpdateAvailable(false));
            ConfigClass.ConfData.DBUpdateUrl = "";
            // An empty data URL gives null even with true passed, while UpdateClient throws in its
            // manual check.
            Assert.Null(DBUpdateClient.NewUpdateAvailable(true));
        }

        /// <summary>
        /// Feed data version and package, built from a folder of plain files.
        /// </summary>
        private void WritePackage(string version, params string[] pathsAndContents)
        {
            File.WriteAllText(Path.Combine(feed, DBUpdateClient.VersionFile), version);
            // Each version gets its own source folder, so the 3.2 package holds only the files
            // given for it and none left over from 3.1.
            string source = Path.Combine(folder, "package-" + version);
            // The arguments alternate between a relative path and its content. An odd count runs
            // past the end at i + 1.
            for (int i = 0; i < pathsAndContents.Length; i += 2)
            {
                string path = Path.Combine(source, pathsAndContents[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, pathsAndContents[i + 1]);
            }
            string zip = Path.Combine(feed, DBUpdateClient.PackageFile);
            // The zip is removed first because ZipFile.CreateFromDirectory won't overwrite an
            // existing file.
            File.Delete(zip);
            ZipFile.CreateFromDirectory(source, zip);
        }

        [Fact]
        public void DataUpdateWritesThePackageIntoTheDataFolderAndStopsWhenAsked()
        {
            WritePackage("3.1", "Devices.xml", "<Devices />", "Firmware/Notes.txt", "new");
            List<DBUpdateClient.Operations> steps = new List<DBUpdateClient.Operations>();
            // The callback returns true to go on and records each reported operation.
            Assert.True(DBUpdateClient.DownloadUpdate((p, op) => { steps.Add(op); return true; }));
            string data = Path.Combine(ConfigClass.DataFolder, "Data");
            Assert.Equal("<Devices />", File.ReadAllText(Path.Combine(data, "Devices.xml")));
            // GetDataFile maps the relative "Data/..." path into the data folder.
            Assert.Equal(Path.Combine(data, "Firmware", "Notes.txt"), ConfigClass.GetDataFile("Data/Firmware/Notes.txt"));
            Assert.Equal(new Version(3, 1), DBUpdateClient.InstalledVersion);
            Assert.False(DBUpdateClient.NewUpdateAvailable(false));
            // Distinct keeps the order of first appearance, so this checks the order in which the
            // phases start.
            Assert.Equal(new[] { DBUpdateClient.Operations.Downloading, DBUpdateClient.Operations.Extracting, DBUpdateClient.Operations.ReadingDBfile,
                DBUpdateClient.Operations.WritingDBfile, DBUpdateClient.Operations.Applying }, steps.Distinct().ToArray());

            // Cancelled while extracting: nothing is written, the installed version stays.
            WritePackage("3.2", "Devices.xml", "<Devices>changed</Devices>");
            // Returning false at the first Extracting report cancels the update, and
            // DownloadUpdate then returns false.
            Assert.False(DBUpdateClient.DownloadUpdate((p, op) => op != DBUpdateClient.Operations.Extracting));
            Assert.Equal("<Devices />", File.ReadAllText(Path.Combine(data, "Devices.xml")));
            Assert.Equal(new Version(3, 1), DBUpdateClient.InstalledVersion);
        }

        private static byte[] WriteImages(string firmwareVersion, int firmwareSize, string romVersion)
        {
            // Byte i is (i*7+3) mod 256. For example, byte 0 is 3 and byte 40 is 283, which wraps
            // to 27.
            byte[] image = Enumerable.Range(0, firmwareSize).Select(i => (byte)(i * 7 + 3)).ToArray();
            string dir = Path.Combine(ConfigClass.DataFolder, "Data", "Firmware");
            Directory.CreateDirectory(dir);
            // BitConverter gives "03-0A-…", and taking out the dashes leaves the plain hex
            // "030A…", placed after a comment line.
            File.WriteAllText(Path.Combine(dir, "fw.hex"), "# test image\n" + BitConverter.ToString(image).Replace("-", ""));
            // The IDs contain "&", which must be escaped inside an XML attribute. Both entries
            // name fw.hex, so the ROM is checked against the same image.
            File.WriteAllText(Path.Combine(dir, "Firmware.xml"), "<FirmwareImages><Firmware PhysicalID=\"" + ApexRaw.Replace("&", "&amp;") + "\" Version=\""
                + firmwareVersion + "\" File=\"fw.hex\" /><Rom PhysicalID=\"" + Mouse.Replace("&", "&amp;") + "\" Version=\"" + romVersion + "\" File=\"fw.hex\" /></FirmwareImages>");
            return image;
        }

        [Fact]
        public void FirmwareIsOfferedForOldVersionsOrBootLoaderModeThenWrittenAndVerified()
        {
            byte[] image = WriteImages("1.10", 200, "0.5");
            StandInDevice keyboard = StandInDevices.Find(ApexRaw);
            // Read as versions, 1.10 is newer than 1.9 because minor 10 is greater than 9, so the
            // firmware is offered.
            keyboard.FirmwareVersion = "1.9";
            List<object> raised = new List<object>();
            // The sender is recorded, and the test expects it to be the device's physical ID.
            EventHandler onCheck = (s, e) => raised.Add(s);
            FlasherUtils.OnCheckFirmware += onCheck;
            try
            {
                Assert.True(FlasherUtils.CheckConnectedDevices());
                Assert.Equal(new object[] { ApexRaw }, raised);

                // Verification failure: the device memory changes after writing; flashing reports it and the device stays
                // in its boot loader, which the next check offers again.
                List<FlasherUtils.Operations> ops = new List<FlasherUtils.Operations>();
                Assert.False(FlasherUtils.FlashFirmware((p, op, m) =>
                {
                    // Only the first Verifying report flips byte 150 of the device memory. That
                    // byte is 29 in the image and becomes 226, so the read-back no longer matches.
                    if (op == FlasherUtils.Operations.Verifying && !ops.Contains(op))
                    {
                        keyboard.Firmware[150] ^= 0xFF;
                    }
                    ops.Add(op);
                    return true;
                }, null));
                // A failed flash ends with a Message report.
                Assert.Equal(FlasherUtils.Operations.Message, ops.Last());
                Assert.True(keyboard.BootLoaderMode);
                // Now the version is already current, so only the boot loader mode makes the next
                // check offer the firmware.
                keyboard.FirmwareVersion = "1.10";
                Assert.True(FlasherUtils.CheckConnectedDevices());

                Assert.True(FlasherUtils.FlashFirmwareBootMode((p, op, m) => true, null));
                // A boot-mode flash writes the whole image, clears the boot loader mode and sets
                // the version from Firmware.xml.
                Assert.Equal(image, keyboard.Firmware);
                Assert.False(keyboard.BootLoaderMode);
                Assert.Equal("1.10", keyboard.FirmwareVersion);
                // After a good flash the check finds nothing to offer.
                Assert.False(FlasherUtils.CheckConnectedDevices());
                Assert.False(FlasherUtils.FlashFirmware(null, null));
            }
            finally
            {
                // OnCheckFirmware is static, so the handler is removed even on failure. Otherwise
                // later tests would keep adding to this list.
                FlasherUtils.OnCheckFirmware -= onCheck;
            }

            // Cover ROM of the mouse: older version -> offered, written and verified.
            StandInDevice mouse = StandInDevices.Find(Mouse);
            // Version 0.4 is older than the listed 0.5.
            mouse.RomVersion = "0.4";
            Assert.True(RomFlasherUtils.CheckConnectedDevices());
            List<RomFlasherUtils.Operations> romOps = new List<RomFlasherUtils.Operations>();
            Assert.True(RomFlasherUtils.FlashFirmware((p, op, m) => { romOps.Add(op); return true; }, null));
            // The ROM equals the firmware image because both entries name fw.hex.
            Assert.Equal(image, mouse.Rom);
            Assert.Equal("0.5", mouse.RomVersion);
            Assert.Contains(RomFlasherUtils.Operations.Writing, romOps);
            Assert.Contains(RomFlasherUtils.Operations.Verify, romOps);
            // After the write the ROM version is 0.5, so nothing is offered.
            Assert.False(RomFlasherUtils.CheckConnectedDevices());
        }

        [Fact]
        public void FirmwareWhoseImageCannotBeReadIsNotOffered()
        {
            WriteImages("1.10", 200, "0.5");
            // Without its hex file the image can't be read. The older device version alone then
            // doesn't make the check offer anything.
            File.Delete(Path.Combine(ConfigClass.DataFolder, "Data", "Firmware", "fw.hex"));
            StandInDevices.Find(ApexRaw).FirmwareVersion = "1.9";
            Assert.False(FlasherUtils.CheckConnectedDevices());
        }
    }
}
