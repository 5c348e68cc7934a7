// Stand-in for the key and button reports a real device sends while the user types and clicks: on Windows, the keys
// pressed on this computer's keyboard and the mouse buttons clicked are reported as the key reports (HID page 7 and
// page 9) of ONE stand-in device, the first connected device (the first line of ConnectedDevices.txt), so that no
// report is duplicated across devices. Low-level hooks watch the input; they never block or swallow it. Elsewhere
// (Mono on Linux, where the tests run) nothing is installed. A gamepad in measure mode reports the host's XInput sticks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// Reports this computer's keyboard keys and mouse buttons as key reports of the first connected device, and its
    /// game controller's sticks as joystick reports of the gamepad in measure mode.
    /// </summary>
    internal static class HostInput
    {
        private const int MouseButtonPage = 0x09;

        // Windows virtual-key code -> HID keyboard usage (page 7); 0 = not reported.
        private static readonly byte[] usages = BuildTable();

        // Keypad keys with Num Lock off arrive as navigation keys without the extended flag: virtual key, keypad usage.
        private static readonly int[] keypadKeys =
        {
            0x2D, 0x62, 0x23, 0x59, 0x28, 0x5A, 0x22, 0x5B, 0x25, 0x5C, 0x0C, 0x5D,
            0x27, 0x5E, 0x24, 0x5F, 0x26, 0x60, 0x21, 0x61, 0x2E, 0x63
        };

        // Kept in static fields so the garbage collector never frees the callbacks Windows holds.
        private static HookProc keyboardProc;
        private static HookProc mouseProc;
        private static bool started;

        private static readonly object joystickSync = new object();
        private static Timer joystickTimer;
        private static int xinput; // 0 xinput1_4.dll, 1 xinput9_1_0.dll, 2 neither is there
        private static long lastSticks;

        private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("xinput1_4.dll", EntryPoint = "XInputGetState")]
        private static extern int XInputGetState14(int userIndex, out XInputState state);

        [DllImport("xinput9_1_0.dll", EntryPoint = "XInputGetState")]
        private static extern int XInputGetState910(int userIndex, out XInputState state);

        [StructLayout(LayoutKind.Sequential)]
        private struct XInputState
        {
            public int PacketNumber;
            public short Buttons;
            public byte LeftTrigger;
            public byte RightTrigger;
            public short ThumbLX;
            public short ThumbLY;
            public short ThumbRX;
            public short ThumbRY;
        }

        /// <summary>
        /// Installs the hooks once, on Windows, from the first thread that reads the connected devices (the UI
        /// thread, which pumps the messages the hooks are called through). A thread that is not STA (a worker
        /// thread, which pumps no messages) is passed over, as hooks on it would stall the computer's input.
        /// </summary>
        internal static void Start()
        {
            if (started || Environment.OSVersion.Platform != PlatformID.Win32NT
                || Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                return;
            }
            started = true;
            keyboardProc = KeyboardHook;
            mouseProc = MouseHook;
            IntPtr module = GetModuleHandle(null);
            SetWindowsHookEx(13, keyboardProc, module, 0);
            SetWindowsHookEx(14, mouseProc, module, 0);
        }

        private static IntPtr KeyboardHook(int code, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                // KBDLLHOOKSTRUCT: vkCode, scanCode, flags (0x01 extended, 0x10 injected, 0x80 key up).
                if (code >= 0)
                {
                    int flags = Marshal.ReadInt32(lParam, 8);
                    int usage = (flags & 0x10) == 0
                        ? ToUsage(Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4), (flags & 0x01) != 0) : 0;
                    if (usage != 0)
                    {
                        Report(StandInDevice.KeyboardPage, usage, (flags & 0x80) == 0);
                    }
                }
            }
            catch
            {
                // A hook callback must never throw; the key reaches its window all the same.
            }
            return CallNextHookEx(IntPtr.Zero, code, wParam, lParam);
        }

        private static IntPtr MouseHook(int code, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                // MSLLHOOKSTRUCT: pt (8 bytes), mouseData (high word: X button 1 or 2), flags (0x01 injected).
                if (code >= 0 && (Marshal.ReadInt32(lParam, 12) & 0x01) == 0)
                {
                    int message = wParam.ToInt32();
                    switch (message)
                    {
                        case 0x201: // WM_LBUTTONDOWN, WM_LBUTTONUP
                        case 0x202:
                            Report(MouseButtonPage, 1, message == 0x201);
                            break;
                        case 0x204: // WM_RBUTTONDOWN, WM_RBUTTONUP
                        case 0x205:
                            Report(MouseButtonPage, 2, message == 0x204);
                            break;
                        case 0x207: // WM_MBUTTONDOWN, WM_MBUTTONUP
                        case 0x208:
                            Report(MouseButtonPage, 3, message == 0x207);
                            break;
                        case 0x20B: // WM_XBUTTONDOWN, WM_XBUTTONUP
                        case 0x20C:
                            int button = (Marshal.ReadInt32(lParam, 8) >> 16) & 0xFFFF;
                            if (button == 1 || button == 2)
                            {
                                Report(MouseButtonPage, 3 + button, message == 0x20B);
                            }
                            break;
                    }
                }
            }
            catch
            {
                // A hook callback must never throw; the click reaches its window all the same.
            }
            return CallNextHookEx(IntPtr.Zero, code, wParam, lParam);
        }

        /// <summary>
        /// Starts polling the host's game controller (on Windows, about 30 times a second) when a device turns measure
        /// mode on; the polling stops by itself once no connected device is in measure mode.
        /// </summary>
        internal static void StartJoystick()
        {
            lock (joystickSync)
            {
                if (joystickTimer == null && xinput < 2 && Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    lastSticks = -1;
                    joystickTimer = new Timer(PollJoystick, null, 0, 33);
                }
            }
        }

        /// <summary>The gamepad in measure mode reports the controller's sticks when they move (Y grows down).</summary>
        private static void PollJoystick(object state)
        {
            if (!Monitor.TryEnter(joystickSync))
            {
                return; // the previous poll is still running
            }
            try
            {
                StandInDevice pad = StandInDevices.Connected.FirstOrDefault(d => d.MeasureMode);
                XInputState controller;
                if (pad == null || !ReadController(out controller))
                {
                    if (pad == null || xinput == 2)
                    {
                        joystickTimer?.Dispose();
                        joystickTimer = null;
                    }
                    return;
                }
                // -32768..32767 -> -127..127 (truncating towards 0, so -32768 gives -127 as well).
                int x = controller.ThumbLX * 127 / 32767, y = -(controller.ThumbLY * 127 / 32767);
                int rx = controller.ThumbRX * 127 / 32767, ry = -(controller.ThumbRY * 127 / 32767);
                long sticks = (((x + 128L) * 256 + y + 128) * 256 + rx + 128) * 256 + ry + 128;
                if (sticks != lastSticks)
                {
                    lastSticks = sticks;
                    pad.SendJoystick(x, y, rx, ry);
                }
            }
            catch
            {
                // A timer callback must never throw; the next poll tries again.
            }
            finally
            {
                Monitor.Exit(joystickSync);
            }
        }

        /// <summary>Reads the first XInput controller; false when it is not connected or XInput is missing.</summary>
        private static bool ReadController(out XInputState controller)
        {
            controller = default(XInputState);
            while (xinput < 2)
            {
                try
                {
                    int error = xinput == 0 ? XInputGetState14(0, out controller) : XInputGetState910(0, out controller);
                    return error == 0;
                }
                catch (DllNotFoundException)
                {
                    xinput++;
                }
                catch (EntryPointNotFoundException)
                {
                    xinput++;
                }
            }
            return false;
        }

        /// <summary>The first connected device reports the key (a repeat while held is passed on as is).</summary>
        private static void Report(int page, int usage, bool pressed)
        {
            IList<StandInDevice> devices = StandInDevices.Connected;
            if (devices.Count > 0)
            {
                devices[0].SendKey(page, usage, pressed);
            }
        }

        private static int ToUsage(int vk, int scanCode, bool extended)
        {
            if (vk == 0x10) // VK_SHIFT: right Shift has scan code 0x36
            {
                return scanCode == 0x36 ? 0xE5 : 0xE1;
            }
            if (vk == 0x11 || vk == 0x12 || vk == 0x0D) // VK_CONTROL, VK_MENU, VK_RETURN: right ones / keypad Enter are extended
            {
                return extended ? (vk == 0x11 ? 0xE4 : vk == 0x12 ? 0xE6 : 0x58) : usages[vk];
            }
            if (!extended)
            {
                for (int i = 0; i < keypadKeys.Length; i += 2)
                {
                    if (keypadKeys[i] == vk)
                    {
                        return keypadKeys[i + 1];
                    }
                }
            }
            return vk >= 0 && vk < usages.Length ? usages[vk] : 0;
        }

        private static byte[] BuildTable()
        {
            byte[] table = new byte[256];
            for (int i = 0; i < 26; i++)
            {
                table[0x41 + i] = (byte)(0x04 + i); // A-Z
            }
            for (int i = 0; i < 9; i++)
            {
                table[0x31 + i] = (byte)(0x1E + i); // 1-9
                table[0x61 + i] = (byte)(0x59 + i); // keypad 1-9
            }
            for (int i = 0; i < 12; i++)
            {
                table[0x70 + i] = (byte)(0x3A + i); // F1-F12
                table[0x7C + i] = (byte)(0x68 + i); // F13-F24
            }
            int[] pairs =
            {
                0x30, 0x27, 0x0D, 0x28, 0x1B, 0x29, 0x08, 0x2A, 0x09, 0x2B, 0x20, 0x2C,  // 0, Enter, Esc, Backspace, Tab, Space
                0xBD, 0x2D, 0xBB, 0x2E, 0xDB, 0x2F, 0xDD, 0x30, 0xDC, 0x31, 0xBA, 0x33,  // - = [ ] \ ;
                0xDE, 0x34, 0xC0, 0x35, 0xBC, 0x36, 0xBE, 0x37, 0xBF, 0x38, 0xE2, 0x64,  // ' ` , . / non-US \
                0x14, 0x39, 0x2C, 0x46, 0x91, 0x47, 0x13, 0x48, 0x2D, 0x49, 0x24, 0x4A,  // Caps, PrtSc, Scroll, Pause, Ins, Home
                0x21, 0x4B, 0x2E, 0x4C, 0x23, 0x4D, 0x22, 0x4E, 0x27, 0x4F, 0x25, 0x50,  // PgUp, Del, End, PgDn, Right, Left
                0x28, 0x51, 0x26, 0x52, 0x90, 0x53, 0x6F, 0x54, 0x6A, 0x55, 0x6D, 0x56,  // Down, Up, Num Lock, keypad / * -
                0x6B, 0x57, 0x60, 0x62, 0x6E, 0x63, 0x5D, 0x65,                          // keypad + 0 ., Menu/Application
                0xA2, 0xE0, 0xA0, 0xE1, 0xA4, 0xE2, 0x5B, 0xE3,                          // left Ctrl, Shift, Alt, Win
                0xA3, 0xE4, 0xA1, 0xE5, 0xA5, 0xE6, 0x5C, 0xE7, 0x11, 0xE0, 0x12, 0xE2   // right Ctrl, Shift, Alt, Win; Ctrl, Alt
            };
            for (int i = 0; i < pairs.Length; i += 2)
            {
                table[pairs[i]] = (byte)pairs[i + 1];
            }
            return table;
        }
    }
}
