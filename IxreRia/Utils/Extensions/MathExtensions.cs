using System;
using System.Windows;

namespace IxreRia.Utils.Extensions
{
    /// <summary>
    /// Geometry helpers.
    /// </summary>
    public static class MathExtensions
    {
        /// <summary>
        /// Point at an angle on a circle; 0 degrees points right and the angle grows clockwise on screen
        /// (y grows downwards).
        /// </summary>
        public static Point GetPointOnCircle(double angleDegrees, double centerX, double centerY, double radius)
        {
            double radians = angleDegrees * Math.PI / 180.0;
            return new Point(centerX + radius * Math.Cos(radians), centerY + radius * Math.Sin(radians));
        }
    }
}
