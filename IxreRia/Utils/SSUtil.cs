using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace IxreRia.Utils
{
    /// <summary>
    /// Small helpers of the engine.
    /// </summary>
    public static class SSUtil
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        /// <summary>
        /// Runs <paramref name="action"/> on <paramref name="target"/>, the context of the GUI's thread, waiting for it
        /// (<paramref name="wait"/>) or not; directly when there is no context or the caller is on it already.
        /// </summary>
        internal static void RunOn(System.Threading.SynchronizationContext target, Action action, bool wait)
        {
            if (target == null || target == System.Threading.SynchronizationContext.Current)
            {
                action();
            }
            else if (wait)
            {
                target.Send(state => action(), null);
            }
            else
            {
                target.Post(state => action(), null);
            }
        }

        /// <summary>
        /// Copies the rest of <paramref name="input"/> to <paramref name="output"/>.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[32768];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Whether the program is the active application (its window is the foreground window), i.e. whether
        /// the keys typed now go to it. False where this cannot be asked (no Windows desktop).
        /// </summary>
        public static bool IsTalriRoActive()
        {
            try
            {
                IntPtr window = GetForegroundWindow();
                if (window == IntPtr.Zero)
                {
                    return false;
                }
                uint processId;
                GetWindowThreadProcessId(window, out processId);
                return processId == (uint)Process.GetCurrentProcess().Id;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
