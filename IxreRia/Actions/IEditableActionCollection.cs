using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public interface IEditableActionCollection
    {
        IxreRia.Actions.ActionListCollection ActionLists { get; set; }

        System.Drawing.Color BackgroundColor { get; set; }

        System.Drawing.FontFamily FontFamily { get; set; }

        double FontSize { get; set; }

        System.Drawing.FontStyle FontStyle { get; set; }

        IxreRia.BLManager.Entities.FontWeightEnum FontWeight { get; set; }

        System.Drawing.Color ForeColor { get; set; }

        string Name { get; set; }

        string ToolTip { get; set; }
    }
}
