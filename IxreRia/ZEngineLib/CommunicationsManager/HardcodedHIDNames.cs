using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace ZEngineLib.CommunicationsManager
{
    public static class HardcodedHIDNames
    {
        public static Dictionary<uint, string> GetDictByPage(uint page)
        {
            throw new NotImplementedException();
        }

        public static Dictionary<uint, Localization.LString> GetMMKeys()
        {
            throw new NotImplementedException();
        }

        public static Dictionary<uint, Localization.LString> GetMouseKeys()
        {
            throw new NotImplementedException();
        }

        public static Dictionary<uint, string> PageToName { get; set; }
    }
}
