using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class ActionList : List<ActionAbstract>
    {
        public void AddAction(IxreRia.Actions.ActionAbstract action)
        {
            throw new NotImplementedException();
        }

        public IxreRia.Actions.ActionList Clone()
        {
            throw new NotImplementedException();
        }

        public static IxreRia.Actions.ActionList Combine(IxreRia.Actions.ActionList actionsToEdit, IxreRia.Actions.ActionList actionsToHide)
        {
            throw new NotImplementedException();
        }

        public static IxreRia.Actions.ActionList DeserializeFromCompactBinaryReader(System.IO.BinaryReader br)
        {
            throw new NotImplementedException();
        }

        public int LastEditorIndex { get; set; }

        public static void Resplit(IxreRia.Actions.ActionList actions, IxreRia.Actions.ActionList actionsToHide, out IxreRia.Actions.ActionList actionsPress, out IxreRia.Actions.ActionList actionsRelease)
        {
            throw new NotImplementedException();
        }

        public static void SerializeBinaryWriterCompact(IxreRia.Actions.ActionList actions, System.IO.BinaryWriter bw)
        {
            throw new NotImplementedException();
        }
    }
}
