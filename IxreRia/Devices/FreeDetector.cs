using System;
using System.Threading;
using DeviceStandIn;
using IxreRia.Utils;

namespace IxreRia.Devices
{
    /// <summary>
    /// Watches the FREE gamepad: in measure mode the pad reports its raw joystick positions, which are passed on
    /// through <see cref="FreeJoystickMoved"/> (on the thread that turned measure mode on).
    /// </summary>
    public static class FreeDetector
    {
        private const string FreePid = "PID_1412";
        private static readonly object sync = new object();
        private static bool measuring;
        private static SynchronizationContext context;

        /// <summary>
        /// Raw joystick positions while measuring: device (its PID), left x, left y, right x, right y.
        /// </summary>
        public static event Action<uint, int, int, int, int> FreeJoystickMoved;

        /// <summary>
        /// Turns measure mode (raw joystick reporting) of the connected FREE pads on or off.
        /// </summary>
        public static void SetMesureMode(bool on)
        {
            lock (sync)
            {
                foreach (StandInDevice device in StandInDevices.Connected)
                {
                    if (IsFree(device))
                    {
                        device.MeasureMode = on;
                    }
                }
                if (on == measuring)
                {
                    return;
                }
                measuring = on;
                if (on)
                {
                    context = SynchronizationContext.Current;
                    StandInDevices.JoystickReport += StandInDevices_JoystickReport;
                }
                else
                {
                    StandInDevices.JoystickReport -= StandInDevices_JoystickReport;
                    context = null;
                }
            }
        }

        private static bool IsFree(StandInDevice device)
        {
            return device.PhysicalID != null && device.PhysicalID.ToUpperInvariant().Contains(FreePid);
        }

        private static void StandInDevices_JoystickReport(StandInDevice device, int x, int y, int rx, int ry)
        {
            if (!measuring || !IsFree(device))
            {
                return;
            }
            const uint pid = 0x1412;
            SSUtil.RunOn(context, () => FreeJoystickMoved?.Invoke(pid, x, y, rx, ry), false);
        }
    }
}
