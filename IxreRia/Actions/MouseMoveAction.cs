using Localization;

namespace IxreRia.Actions
{
    /// <summary>
    /// A relative move of the mouse pointer.
    /// </summary>
    public class MouseMoveAction : ActionAbstract
    {
        /// <summary>
        /// A move by 0, 0; for XmlSerializer.
        /// </summary>
        public MouseMoveAction() { }

        /// <summary>
        /// A move by <paramref name="x"/>, <paramref name="y"/>.
        /// </summary>
        public MouseMoveAction(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Horizontal distance.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Vertical distance.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// "Move mouse 10, -5".
        /// </summary>
        public override string ToReadableString()
        {
            return string.Format(new LString("{f0ce8cc7-9d0f-498f-a536-dcae2cb2edca}", "Move mouse {0}, {1}").Translated, X, Y);
        }
    }
}
