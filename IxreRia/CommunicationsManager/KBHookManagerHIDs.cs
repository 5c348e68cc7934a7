using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DeviceStandIn;
using IxreRia.Actions;
using IxreRia.Utils;
using ZEngineLib.CommunicationsManager;

namespace IxreRia.CommunicationsManager
{
    /// <summary>
    /// The macro recorder: while hooked, the key reports of the connected devices are appended to
    /// <see cref="StartAction"/> as KeyboardActions (with the DelayActions between them when
    /// <see cref="DelayRecord"/> is on). Mouse buttons are recorded only in mouse mode. Events are raised on
    /// the thread that started the hook.
    /// </summary>
    public class KBHookManagerHIDs
    {
        /// <summary>HID usage page of mouse buttons.</summary>
        private const int MouseButtonPage = 0x09;

        private readonly object sync = new object();
        private readonly HashSet<int> pressedKeys = new HashSet<int>();
        private readonly Stopwatch clock = new Stopwatch();
        private SynchronizationContext context;
        private bool hooked;
        private bool mouseMode;
        private bool firstKey;

        /// <summary>
        /// Creates an unhooked recorder.
        /// </summary>
        public KBHookManagerHIDs() { }

        /// <summary>
        /// When true, the time between two recorded keys is recorded as a DelayAction.
        /// </summary>
        public bool DelayRecord { get; set; }

        /// <summary>
        /// List the recorded actions are appended to (the editor's list, shared by reference).
        /// </summary>
        public IxreRia.Actions.ActionList StartAction { get; set; }

        /// <summary>
        /// Raised before the first key of a recording session is appended (the editor clears its list).
        /// </summary>
        public event EventHandler FirstKeyLogged;

        /// <summary>
        /// Raised after each recorded key.
        /// </summary>
        public event EventHandler KeyLogged;

        /// <summary>
        /// True while recording; setting it starts or ends the hook.
        /// </summary>
        public bool Hooked
        {
            get { return hooked; }
            set
            {
                if (value)
                {
                    StartHook();
                }
                else
                {
                    EndHook();
                }
            }
        }

        /// <summary>
        /// Starts a recording session: key reports are recorded from now on.
        /// </summary>
        public void StartHook()
        {
            lock (sync)
            {
                if (hooked)
                {
                    return;
                }
                hooked = true;
                firstKey = true;
                pressedKeys.Clear();
                context = SynchronizationContext.Current;
                StandInDevices.KeyReport += StandInDevices_KeyReport;
            }
        }

        /// <summary>
        /// Ends the recording session.
        /// </summary>
        public void EndHook()
        {
            lock (sync)
            {
                if (!hooked)
                {
                    return;
                }
                StandInDevices.KeyReport -= StandInDevices_KeyReport;
                hooked = false;
                context = null;
            }
        }

        /// <summary>
        /// Mouse mode: mouse buttons (HID page 9) are recorded too.
        /// </summary>
        public void SetMouseMode(bool on)
        {
            mouseMode = on;
        }

        private void StandInDevices_KeyReport(StandInDevice device, int page, int usage, bool pressed)
        {
            SSUtil.RunOn(context, () => Record(page, usage, pressed), true);
        }

        /// <summary>
        /// Appends one key report. Repeated presses of a held key and releases of keys pressed before the
        /// session are skipped, so every recorded release follows its press.
        /// </summary>
        private void Record(int page, int usage, bool pressed)
        {
            bool first;
            uint delay;
            lock (sync)
            {
                if (!hooked || (page == MouseButtonPage && !mouseMode) || StartAction == null)
                {
                    return;
                }
                int key = StandInDevice.CounterKey(page, usage);
                if (pressed ? !pressedKeys.Add(key) : !pressedKeys.Remove(key))
                {
                    return;
                }
                first = firstKey;
                firstKey = false;
                delay = first ? 0 : (uint)clock.ElapsedMilliseconds;
                clock.Restart();
            }
            if (first)
            {
                FirstKeyLogged?.Invoke(this, EventArgs.Empty);
            }
            else if (DelayRecord)
            {
                StartAction.Add(new DelayAction(delay));
            }
            StartAction.Add(new KeyboardAction((uint)page, (uint)usage, pressed, HardcodedHIDNames.GetName((ushort)page, (ushort)usage), false));
            KeyLogged?.Invoke(this, EventArgs.Empty);
        }
    }
}
