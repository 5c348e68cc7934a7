using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils
{
    public static class SSTips
    {
        public static string GetSSTipsImage(Guid id)
        {
            throw new NotImplementedException();
        }

        public static string GetSSTipsLink(Guid id)
        {
            throw new NotImplementedException();
        }

        public static string GetSSTipsLinkName(Guid id)
        {
            throw new NotImplementedException();
        }

        public static string GetSSTipsText(Guid id)
        {
            throw new NotImplementedException();
        }

        public static bool IsTipAvailable(Guid id)
        {
            throw new NotImplementedException();
        }

        public static List<object> TipsItems { get; set; }
    }
}
