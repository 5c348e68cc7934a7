using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public static class SSUtil
    {
        public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            throw new NotImplementedException();
        }

        public static bool IsTalriRoActive()
        {
            throw new NotImplementedException();
        }
    }
}
