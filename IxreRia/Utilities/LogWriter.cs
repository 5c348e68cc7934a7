using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace Utilities
{
    public static class LogWriter
    {
        public static void LogSystem(string text)
        {
            throw new NotImplementedException();
        }
    }
}
