using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceStandIn;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.Utils;
using Xunit;

// The engine keeps its data folder, devices and settings in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrateNix.Tests
{
    /// <summary>
    /// The fresh temp folder the engine tests run in: its "data" subfolder is the data folder, its device list says
    /// which stand-in devices are plugged in.
    /// </summary>
    internal static class TestDataFolder
    {
        /// <summary>
        /// Creates a fresh temp folder ("bnx-<paramref name="name"/>-...") and sets ConfigClass.DataFolder to its "data" subfolder.
        /// </summary>
        /// <returns>the temp folder</returns>
        internal static string Create(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "bnx-" + name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ConfigClass.DataFolder = Path.Combine(folder, "data");
            return folder;
        }

        /// <summary>
        /// Plugs in the stand-in devices of <paramref name="lines"/>: writes them as the device list in
        /// <paramref name="folder"/> and points StandInDevices.ListFile at it.
        /// </summary>
        internal static void Connect(string folder, params string[] lines)
        {
            string list = Path.Combine(folder, "ConnectedDevices.txt");
            File.WriteAllLines(list, lines);
            StandInDevices.ListFile = list;
        }

        /// <summary>
        /// Plugs in the stand-in devices of <paramref name="physicalIDs"/> (see <see cref="Connect"/>) and lists them,
        /// from their definitions, as BLManager's connected devices without starting the engine (no ComsManager).
        /// </summary>
        /// <returns>the definitions of all devices</returns>
        internal static List<Device> ConnectWithoutEngine(string folder, params string[] physicalIDs)
        {
            Connect(folder, physicalIDs);
            List<Device> devices = Device.GetAllDevices();
            BLManager.ComsManager = null;
            BLManager.ConnectedDevices = physicalIDs.Select(p => devices.Single(d => d.PhysicalID == p))
                .Select(d => new DeviceInfoStruct { ID = d.ID, PhysicalID = d.PhysicalID, DeviceType = d.DeviceType }).ToList();
            return devices;
        }
    }
}
