using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.Actions
{
    public class ActionListCollection
    {
        public enum ActionListType { onPress, Press, Release, SinglePress }

        public void Add(IxreRia.Actions.ActionListCollection.ActionListType type, IxreRia.Actions.ActionList list)
        {
            throw new NotImplementedException();
        }

        public static bool CheckAllKeysReleased(IxreRia.Actions.ActionList actionsPress, IxreRia.Actions.ActionList actionsRelease)
        {
            throw new NotImplementedException();
        }

        public Dictionary<IxreRia.Actions.ActionListCollection.ActionListType, IxreRia.Actions.ActionList> Collection { get; set; }

        public bool IsSingleAction()
        {
            throw new NotImplementedException();
        }

        public IxreRia.Actions.ActionList press { get; set; }

        public IxreRia.Actions.ActionList release { get; set; }
    }
}
