using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class MouseMoveAction : ActionAbstract
    {
        public MouseMoveAction(double x, double y) { }
    }
}
