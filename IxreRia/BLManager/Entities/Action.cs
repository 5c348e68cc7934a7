using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.BLManager.Entities
{
    public class Action : IxreRia.Actions.IEditableActionCollection, INotifyPropertyChanged
    {
        public IxreRia.Actions.ActionListCollection ActionLists { get; set; }

        public System.Drawing.Color BackgroundColor { get; set; }

        public IxreRia.BLManager.Entities.Action Clone()
        {
            throw new NotImplementedException();
        }

        public System.Drawing.FontFamily FontFamily { get; set; }

        public double FontSize { get; set; }

        public System.Drawing.FontStyle FontStyle { get; set; }

        public IxreRia.BLManager.Entities.FontWeightEnum FontWeight { get; set; }

        public System.Drawing.Color ForeColor { get; set; }

        public Guid ID { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsDirty { get; set; }

        public bool IsFresh { get; set; }

        public string Name { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Save(bool p0, Guid userProfileId)
        {
            throw new NotImplementedException();
        }

        public IxreRia.BLManager.Entities.ActionStateEnum State { get; set; }

        public string ToolTip { get; set; }
    }
}
