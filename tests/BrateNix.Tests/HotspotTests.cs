using System;
using System.Collections.Generic;
using System.Linq;
using BrateNix.UserControls;
using IxreRia.BLManager.Entities;
using IxreRia.Devices;
using Xunit;
using Action = IxreRia.BLManager.Entities.Action;

namespace BrateNix.Tests
{
    /// <summary>
    /// The keys of the device picture (DeviceHotSpots/HotSpot), their list order and the FREE view
    /// model, driven the way MainDevicePanel and MainGuiWindow drive them.
    /// </summary>
    public class HotspotTests
    {
        private static Mapping NewMapping(string actionName)
        {
            return new Mapping { ID = Guid.NewGuid(), HotspotID = Guid.NewGuid(), IsOriginal = true, Action = new Action { Name = actionName } };
        }

        [Fact]
        public void LeftHandedViewExchangesMirroredKeysAndBack()
        {
            // LoadMappingByLayout adds the keys with their mirrors, then sets IsLeftHand.
            Mapping left = NewMapping("Left Click"), right = NewMapping("Right Click"), wheel = NewMapping("Wheel");
            DeviceHotSpots dhs = new DeviceHotSpots();
            dhs.ManualUpdate(left, right);
            dhs.ManualUpdate(right, left);
            dhs.ManualUpdate(wheel, null);
            HotSpot leftSpot = dhs[0], rightSpot = dhs[1];

            dhs.IsLeftHand = true;
            Assert.Same(right, leftSpot.MappingObj);
            Assert.Equal("Right Click", leftSpot.HLabel);
            Assert.Same(left, rightSpot.MappingObj);
            Assert.Equal("Wheel", dhs[2].HLabel);
            Assert.Equal(left.HotspotID, leftSpot.ID);
            // Drag and drop find the key that shows a mapping.
            Assert.Same(leftSpot, dhs.FindHotSpot(right));

            dhs.IsLeftHand = true;
            Assert.Same(right, leftSpot.MappingObj);
            dhs.IsLeftHand = false;
            Assert.Same(left, leftSpot.MappingObj);
            Assert.Equal("Left Click", leftSpot.HLabel);

            // A cleared collection is right-handed again, so a reload can set the flag anew.
            dhs.IsLeftHand = true;
            dhs.Clear();
            dhs.ManualUpdate(left, right);
            dhs.ManualUpdate(right, left);
            dhs.IsLeftHand = true;
            Assert.Same(right, dhs[0].MappingObj);
        }

        [Fact]
        public void KeyFollowsItsMappingAndDefaultRestore()
        {
            // A drop changes a mapping's action and assigns the same mapping again.
            Mapping m = NewMapping("A");
            DeviceHotSpots dhs = new DeviceHotSpots();
            dhs.ManualUpdate(m, false);
            HotSpot spot = dhs[0];
            Assert.False(spot.IsChanged);

            m.Action = new Action { Name = "Copy" };
            m.IsOriginal = false;
            spot.MappingObj = m;
            Assert.Equal("Copy", spot.HLabel);
            Assert.True(spot.IsChanged);

            // Another layer's mapping of the key is found through its hotspot; replace rebinds it.
            Mapping otherLayer = new Mapping { ID = Guid.NewGuid(), HotspotID = m.HotspotID, Alternator = 1, Action = new Action { Name = "Paste" } };
            Assert.Same(spot, dhs.FindHotSpot(otherLayer));
            dhs.ManualUpdate(otherLayer, true);
            Assert.Single(dhs);
            Assert.Equal("Paste", spot.HLabel);
            Assert.Null(dhs.FindHotSpot(NewMapping("B")));

            // "Default" shows the key as unchanged for that one refresh.
            m.IsOriginal = true;
            m.IsDirty = true;
            spot.MappingObj = m;
            Assert.True(spot.IsChanged);
            spot.RestoreMappToOriginal = true;
            spot.AplyNewValues(m.Action);
            Assert.False(spot.IsChanged);

            // The key editor's first edit of a library key hands its new custom action to the key's mapping.
            Action custom = new Action { Name = "Macro" };
            spot.AplyNewValues(custom);
            Assert.Same(custom, m.Action);
            // Its label follows the later edits of the action's name.
            custom.Name = "Fire";
            Assert.Equal("Fire", spot.HLabel);
        }

        [Fact]
        public void FreeViewFollowsTabAndShownJoystickMode()
        {
            // Radio buttons set the tab, combos the joystick modes.
            FreeDeviceModes modes = new FreeDeviceModes();
            List<string> raised = new List<string>();
            modes.PropertyChanged += (s, e) =>
            {
                raised.Add(e.PropertyName + ":" + modes.FreeDeviceTabSet + "/" + modes.FreeBtnTypeSet);
            };
            modes.FreeLeftJoyModeSet = FreeConstants.DirectionalAdjustmentModeEnum.EightDir;
            modes.FreeRightJoyModeSet = FreeConstants.DirectionalAdjustmentModeEnum.Mouse;
            Assert.Equal(FreeBtnType.None, modes.FreeBtnTypeSet);

            modes.FreeDeviceTabSet = FreeDeviceTabMode.LeftJoy;
            Assert.Equal(new[] { "FreeLeftJoyModeSet:Button/None", "FreeRightJoyModeSet:Button/None",
                "FreeDeviceTabSet:LeftJoy/LJoy8", "FreeBtnTypeSet:LeftJoy/LJoy8" }, raised);

            modes.FreeLeftJoyModeSet = FreeConstants.DirectionalAdjustmentModeEnum.FourDir;
            Assert.Equal(FreeBtnType.LJoyMouse, modes.FreeBtnTypeSet);
            modes.FreeDeviceTabSet = FreeDeviceTabMode.RightJoy;
            Assert.Equal(FreeBtnType.RJoyMouse, modes.FreeBtnTypeSet);
            modes.FreeRightJoyModeSet = FreeConstants.DirectionalAdjustmentModeEnum.EightDir;
            Assert.Equal(FreeBtnType.RJoy8, modes.FreeBtnTypeSet);

            raised.Clear();
            modes.FreeDeviceTabSet = FreeDeviceTabMode.RightJoy;
            modes.FreeLeftJoyModeSet = FreeConstants.DirectionalAdjustmentModeEnum.Mouse;
            Assert.Equal(new[] { "FreeLeftJoyModeSet:RightJoy/RJoy8" }, raised);
        }
    }
}
