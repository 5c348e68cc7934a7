using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace ZEngineLib.CommunicationsManager
{
    public static class HIDChecker
    {
        public static bool IsValid(int hidId, int hidPage)
        {
            throw new NotImplementedException();
        }
    }
}
