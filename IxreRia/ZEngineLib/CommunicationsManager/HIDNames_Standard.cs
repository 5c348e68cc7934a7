using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace ZEngineLib.CommunicationsManager
{
    public static class HIDNames_Standard
    {
        public static string GetHIDName(string deviceId, uint hidId)
        {
            throw new NotImplementedException();
        }
    }
}
