using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;

namespace IxreRia.CommunicationsManager
{
    public class KBHookManagerHIDs
    {
        public KBHookManagerHIDs() { }

        public bool DelayRecord { get; set; }

        public void EndHook()
        {
            throw new NotImplementedException();
        }

        public event EventHandler FirstKeyLogged;

        public bool Hooked { get; set; }

        public event EventHandler KeyLogged;

        public void SetMouseMode(bool on)
        {
            throw new NotImplementedException();
        }

        public IxreRia.Actions.ActionList StartAction { get; set; }

        public void StartHook()
        {
            throw new NotImplementedException();
        }
    }
}
