using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Utils.Extensions
{
    public static class MathExtensions
    {
        public static Point GetPointOnCircle(double angleDegrees, double centerX, double centerY, double radius)
        {
            throw new NotImplementedException();
        }
    }
}
