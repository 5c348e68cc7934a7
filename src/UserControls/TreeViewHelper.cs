using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace BrateNix.UserControls
{
    public static class TreeViewHelper
    {
        public static void BringIntoViewItem(System.Windows.Controls.TreeView treeView, object item)
        {
            throw new NotImplementedException();
        }

        public static void ExpandAll(System.Windows.Controls.TreeView treeView)
        {
            throw new NotImplementedException();
        }

        public static void SelectItem(System.Windows.Controls.TreeView treeView, object item)
        {
            throw new NotImplementedException();
        }
    }
}
