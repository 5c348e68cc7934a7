/*
 * Tests MasterProfile and Profile against a data folder that TestDataFolder.ConnectWithoutEngine
 * builds, and Dev searches the device list it returns by physical ID. Most tests make a user
 * profile with NewProfile and change its mappings, actions, triggers or settings through the Key
 * and Macro helpers. They then save and load a new MasterProfile by ID to check what was stored.
 * Key finds a hotspot by name on the device picture and returns that key's mapping on a layer. The
 * tests show that this lookup falls back to the base mapping when the layer has no override.
 * Dispose nulls the static StandInDevices.ListFile and BLManager.ComsManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using IxreRia.Actions;
using IxreRia.BLManager;
using IxreRia.BLManager.Entities;
using IxreRia.Devices;
using IxreRia.Utils;
using Xunit;
using Action = IxreRia.BLManager.Entities.Action;

namespace BrateNix.Tests
{
    [Collection("Engine")]
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Only Sensei, D3Mouse and Apex are passed to ConnectWithoutEngine, yet Dev also finds
        /// GT70, GEMono, GT72 and Free in the list it returns.
        /// </summary>
        private const string Sensei = "VID_1038&PID_1361";
        private const string D3Mouse = "VID_1038&PID_1362";
        private const string Apex = "VID_1038&PID_1202";
        private const string GT70 = "VID_1038&PID_0303";
        private const string GEMono = "VID_1038&PID_0305";
        private const string GT72 = "VID_1038&PID_030B";
        private const string Free = "VID_21038&PID_1412";
        /// <summary>
        /// xUnit makes a new instance for each test, so the constructor fills this list again for
        /// every test.
        /// </summary>
        private readonly List<Device> devices;

        public ProfileTests()
        {
            devices = TestDataFolder.ConnectWithoutEngine(TestDataFolder.Create("profiles"), Sensei, D3Mouse, Apex);
        }

        public void Dispose()
        {
            StandInDevices.ListFile = null;
            BLManager.ComsManager = null;
        }

        private Device Dev(string physicalID)
        {
            // Single throws when no device, or more than one, has the ID, so a test that uses an
            // unknown ID fails here.
            return devices.Single(d => d.PhysicalID == physicalID);
        }

        private MasterProfile NewProfile(string physicalID, string name)
        {
            // The profile is named and given UserState before the asserted save, so reloads by ID
            // and the profile listing find it under that name.
            MasterProfile profile = MasterProfile.CreateMasterProfile(Dev(physicalID).ID);
            profile.Name = name;
            profile.State = ProfileStateEnum.UserState;
            Assert.True(profile.Save());
            return profile;
        }

        private static ProfileAction Macro(string name, int usage)
        {
            ProfileAction action = new ProfileAction { Name = name, IsDirty = true };
            // The press list and the release list each hold one KeyboardAction for the same usage
            // and differ only in the third argument. FirstKey reads the usage back from the press
            // list, so a stored macro can be recognised by its number.
            action.ActionLists.Collection[ActionListCollection.ActionListType.Press] = new ActionList { new KeyboardAction(7, (uint)usage, true, "k", false) };
            action.ActionLists.Collection[ActionListCollection.ActionListType.Release] = new ActionList { new KeyboardAction(7, (uint)usage, false, "k", false) };
            return action;
        }

        private static Mapping Key(MasterProfile profile, string hotspot, int layer = 0)
        {
            // Hotspot names must be unique on the picture. GetMappings(layer) returns the layer's
            // own mapping where one exists and the base mapping otherwise.
            Guid id = profile.Profile.Device.DevicePicture.Hotspots.Single(h => h.Name == hotspot).Id;
            return profile.Profile.GetMappings(layer).Single(m => m.HotspotID == id);
        }

        private static int FirstKey(Action action)
        {
            // Casts the first press entry to KeyboardAction and returns its HidId, which Macro
            // sets from usage: Macro("Macro", 5) gives 5.
            return ((KeyboardAction)action.ActionLists.Collection[ActionListCollection.ActionListType.Press][0]).HidId;
        }

        [Fact]
        public void EveryDeviceTheGuiChecksHasADefinitionWithLoadableDefaultProfiles()
        {
            string[] pids = { "0303", "0304", "0305", "0306", "0307", "0308", "0309", "030A", "030B", "1100", "1200", "1202", "1204",
                "1311", "1330", "1332", "1361", "1362", "136B", "136D", "136F", "1374", "1376", "1380", "1412" };
            // Each device is made the only connected one, so the listing returns its default
            // profile. The checks require every hotspot to have a nonzero page and a unique id,
            // and one mapping per hotspot across layer 0 and the first hot key layer. They require
            // settings for every non-mouse device except 1100, three hot key alternators for 1100
            // only, and a default profile that Delete refuses.
            foreach (string pid in pids)
            {
                // Contains matches the PID inside the full physical ID, and First takes the first
                // device that holds it.
                Device device = devices.First(d => d.PhysicalID.Contains("PID_" + pid));
                Assert.True(device.DevicePicture.Hotspots.Count > 0 && device.DevicePicture.Hotspots.All(h => h.Page != 0), pid);
                Assert.Equal(device.DevicePicture.Hotspots.Count, device.DevicePicture.Hotspots.Select(h => h.Id).Distinct().Count());
                BLManager.ConnectedDevices = new List<DeviceInfoStruct> { new DeviceInfoStruct { ID = device.ID, PhysicalID = device.PhysicalID } };
                ProfileInfoStruct info = MasterProfile.GetMasterProfilesForConnectedDevices().First(p => p.State == ProfileStateEnum.Default);
                Profile profile = new MasterProfile(info.ID, device.ID).Profile;
                int hotKeys = profile.HotKeyLayers != null ? profile.HotKeyLayers[0].Count : 0;
                Assert.Equal(device.DevicePicture.Hotspots.Count, profile.Layers[0].Count + hotKeys);
                Assert.Equal(pid != "1100" && device.DeviceType != DeviceType.MouseDevice, profile.Settings != null);
                Assert.Equal(pid == "1100" ? 3 : 0, profile.GetHotKeyAlternators().Count);
                Assert.False(MasterProfile.Delete(info.ID));
            }
        }

        [Fact]
        public void CreateRenameCopyAndDeleteAProfile()
        {
            MasterProfile profile = NewProfile(Sensei, "Mine");
            // The GUI files it under custom profiles (State Profile) and gives it the user menu (State User).
            Assert.Contains(MasterProfile.GetMasterProfilesForConnectedDevices(), p => p.ID == profile.ID && p.State == ProfileStateEnum.Profile
                && p.State == ProfileStateEnum.User && p.Name == "Mine");

            // RenameProfile works on the stored profile by ID, so the new name is checked through
            // a fresh load.
            Profile.RenameProfile(profile.ID, "Aim");
            Assert.Equal("Aim", new MasterProfile(profile.ID, Dev(Sensei).ID).Name);

            string name = "Aim";
            // The name comes back through ref made unique: "Aim" is taken, so the copy becomes
            // "Aim (2)" and gets a new ID.
            Guid copy = MasterProfile.CreateCopy(profile.ID, Dev(Sensei).ID, ref name);
            Assert.NotEqual(profile.ID, copy);
            Assert.Equal("Aim (2)", name);
            Assert.Equal(2, MasterProfile.GetMasterProfilesForConnectedDevices().Count(p => p.Name.StartsWith("Aim")));

            // The open profile turned into a copy gets a new ID and the next free name.
            profile = new MasterProfile(profile.ID, Dev(Sensei).ID);
            // Turning the loaded profile into a copy takes the next free suffix, "Aim (3)",
            // because "Aim" and "Aim (2)" already exist.
            profile.CreateCopy();
            Assert.Equal("Aim (3)", profile.Name);
            Assert.True(profile.Save());

            // Delete returns true only while the profile exists; a second call on the same ID
            // returns false.
            Assert.True(MasterProfile.Delete(copy));
            Assert.False(MasterProfile.Delete(copy));
            Assert.DoesNotContain(MasterProfile.GetMasterProfilesForConnectedDevices(), p => p.ID == copy);
        }

        [Fact]
        public void SaveAndReloadKeepMappingsActionsTriggersSettingsAndPrograms()
        {
            MasterProfile profile = NewProfile(Apex, "Keys");
            ProfileAction macro = Macro("Macro", 5);
            profile.Profile.Actions.Add(macro);
            Key(profile, "A").Action = macro;
            // An override of key B on layer 2: Alternator 2 matches the Layers index it is added
            // to, and Parent ties it to this profile.
            Mapping over = new ProfileMapping { ID = Guid.NewGuid(), HotspotID = Key(profile, "B").HotspotID, Alternator = 2, Parent = profile.Profile };
            over.Action = profile.Profile.GetSingleKeyKeyboardActions().First(a => a.Name == "Z");
            profile.Profile.Layers[2].Add(over);
            // A trigger whose action is a delay of 40; the reload checks both its data and the
            // delay value.
            profile.Profile.CustomTriggers.Add(new CustomTrigger { ID = Guid.NewGuid(), Name = "Trigger", TriggerData = "data", Action = new ActionList { new DelayAction(40) } });
            ApexSettings settings = (ApexSettings)profile.Profile.Settings;
            settings.Region = 3;
            settings.Layers[1].Z2Color = System.Drawing.Color.FromArgb(255, 1, 2, 3);
            profile.ActivationApps = new List<string> { "game.exe" };
            Assert.True(profile.Save());

            // Loads the saved profile again by ID and device, so the assertions below read stored
            // data and not the objects just edited.
            MasterProfile back = new MasterProfile(profile.ID, Dev(Apex).ID);
            Assert.Equal("Keys", back.Name);
            Assert.Equal(new[] { "game.exe" }, back.ActivationApps);
            Action stored = Key(back, "A").Action;
            Assert.Equal(macro.ID, stored.ID);
            // After the reload, the key's action is the same instance as the one in
            // Profile.Actions, so editing one edits both.
            Assert.Same(back.Profile.Actions.Single(), stored);
            Assert.Equal(5, FirstKey(stored));
            Assert.Equal("Z", Key(back, "B", 2).Action.Name);
            CustomTrigger trigger = back.Profile.CustomTriggers.Single();
            Assert.Equal("data", trigger.TriggerData);
            Assert.Equal(40u, ((DelayAction)trigger.Action[0]).Miliseconds);
            ApexSettings backSettings = (ApexSettings)back.Profile.Settings;
            Assert.Equal(3, backSettings.Region);
            // Compared through ToArgb, so only the channel values count and not how each Color was
            // built.
            Assert.Equal(System.Drawing.Color.FromArgb(255, 1, 2, 3).ToArgb(), backSettings.Layers[1].Z2Color.ToArgb());
        }

        [Fact]
        public void AMasterProfileHoldsOnePartPerDeviceUnderOneName()
        {
            MasterProfile onMouse = NewProfile(Sensei, "Both");
            Key(onMouse, "Button 4").Action = onMouse.Profile.GetSingleKeyKeyboardActions().First(a => a.Name == "Z");
            Assert.True(onMouse.Save());

            // The GUI selects the same profile with the keyboard: the keyboard's part, its defaults until saved.
            MasterProfile onKeyboard = new MasterProfile(onMouse.ID, Dev(Apex).ID);
            Assert.Equal(Dev(Apex).ID, onKeyboard.Profile.DeviceID);
            Assert.True(Key(onKeyboard, "Q").IsOriginal);
            Key(onKeyboard, "Q").Action = onKeyboard.Profile.GetSingleKeyKeyboardActions().First(a => a.Name == "Z");
            // The name belongs to the whole master profile. Renaming it through the keyboard part
            // shows when the mouse part loads, and the listing keeps one entry for the ID.
            onKeyboard.Name = "Shared";
            Assert.True(onKeyboard.Save());

            MasterProfile back = new MasterProfile(onMouse.ID, Dev(Sensei).ID);
            Assert.Equal("Shared", back.Name);
            Assert.Equal("Z", Key(back, "Button 4").Action.Name);
            Assert.Equal("Z", Key(new MasterProfile(onMouse.ID, Dev(Apex).ID), "Q").Action.Name);
            Assert.Single(MasterProfile.GetMasterProfilesForConnectedDevices(), p => p.ID == onMouse.ID);

            // A default profile with another device gives that device's default content under the default's name.
            MasterProfile wizard = new MasterProfile(new Guid("555217a0-a204-40da-928c-67f20645d455"), Dev(Apex).ID);
            Assert.Equal("Wizard", wizard.Name);
            Assert.Equal(ProfileStateEnum.Default, wizard.State);
            Assert.True(Key(wizard, "Q").IsOriginal);
        }

        [Fact]
        public void ReloadingAndResettingDiscardUnsavedEdits()
        {
            MasterProfile profile = NewProfile(Sensei, "Base");
            ProfileAction macro = Macro("Macro", 5);
            profile.Profile.Actions.Add(macro);
            Key(profile, "Button 4").Action = macro;
            CustomTrigger trigger = new CustomTrigger { ID = Guid.NewGuid(), Name = "Trigger", Action = new ActionList { new DelayAction(5) } };
            profile.Profile.CustomTriggers.Add(trigger);
            Assert.True(profile.Save());

            // Takes the trigger the profile holds after the save. ResetCustomTrigger brings back
            // its saved name and its single delay action after both were changed.
            trigger = profile.Profile.CustomTriggers.Single();
            trigger.Name = "Edited";
            trigger.Action.Clear();
            trigger.ResetCustomTrigger();
            Assert.Equal("Trigger", trigger.Name);
            Assert.Single(trigger.Action);
            CustomTrigger unsaved = new CustomTrigger { ID = Guid.NewGuid(), Action = new ActionList() };
            // This trigger was never saved, so resetting it leaves its action list null rather
            // than empty.
            unsaved.ResetCustomTrigger();
            Assert.Null(unsaved.Action);

            Action edited = Key(profile, "Button 4").Action;
            edited.Name = "Changed";
            // ResetAction puts back the saved name of an action that was edited in place.
            profile.Profile.ResetAction(edited);
            Assert.Equal("Macro", edited.Name);

            Mapping mapping = Key(profile, "Button 4");
            mapping.Action = null;
            // ResetMapping restores the saved binding after the action was cleared. The binding
            // has the macro's ID again, and IsOriginal is false because the saved binding is a
            // custom one.
            profile.Profile.ResetMapping(mapping);
            Assert.Equal(macro.ID, mapping.Action.ID);
            Assert.False(mapping.IsOriginal);

            Key(profile, "Button 5").Action = macro;
            profile.Profile.Actions.Add(Macro("Unsaved", 6));
            // ReloadProfile drops every unsaved change. Button 5 gets back its default action,
            // which is named after the key, and of the two actions only the saved macro remains.
            profile.Profile.ReloadProfile();
            Assert.True(Key(profile, "Button 5").IsOriginal);
            Assert.Equal("Button 5", Key(profile, "Button 5").Action.Name);
            Assert.Single(profile.Profile.Actions);

            // A key that was never stored on a layer goes back to its default.
            Mapping fresh = Key(profile, "Left Button");
            fresh.Action = macro;
            profile.Profile.ResetMapping(fresh);
            // Here ResetMapping returns the exact DefaultAction instance, not an equal copy.
            Assert.Same(fresh.DefaultAction, fresh.Action);
        }

        [Fact]
        public void ExportThenImportGivesAnEqualProfileUnderANewID()
        {
            MasterProfile profile = NewProfile(Sensei, "Shared");
            profile.Profile.Actions.Add(Macro("Macro", 7));
            Key(profile, "Right Button").Action = profile.Profile.Actions[0];
            profile.Profile.IsLeftHanded = true;
            Assert.True(profile.Save());

            Guid id;
            // Export gives bytes that Import stores as a new profile. The source still holds the
            // name "Shared", so the import is named "Shared (2)" and gets the state Profile.
            Assert.True(MasterProfile.Import(MasterProfile.Export(profile.ID), out id));
            Assert.NotEqual(profile.ID, id);
            MasterProfile imported = new MasterProfile(id, Guid.Empty);
            Assert.Equal("Shared (2)", imported.Name);
            Assert.Equal(ProfileStateEnum.Profile, imported.State);
            Assert.True(imported.Profile.IsLeftHanded);
            Assert.Equal(7, FirstKey(Key(imported, "Right Button").Action));
            // Layer 0 must list the same action IDs in the same order as the source.
            Assert.Equal(profile.Profile.Layers[0].Select(m => m.Action.ID), imported.Profile.Layers[0].Select(m => m.Action.ID));

            // Three bytes that are not an export make Import return false and set id to
            // Guid.Empty.
            Assert.False(MasterProfile.Import(new byte[] { 1, 2, 3 }, out id));
            Assert.Equal(Guid.Empty, id);
        }

        [Fact]
        public void AMappingOnAnotherLayerOverridesOnlyThatLayer()
        {
            MasterProfile profile = NewProfile(Apex, "Layers");
            Mapping baseKey = Key(profile, "Q");
            // The override is on layer 1 only, and its macro is not added to Profile.Actions.
            ProfileMapping over = new ProfileMapping { ID = Guid.NewGuid(), HotspotID = baseKey.HotspotID, Alternator = 1, Parent = profile.Profile, Action = Macro("L2", 9) };
            profile.Profile.Layers[1].Add(over);

            // Q on layer 2 and W on layer 1 return the base instances. Layer 1 has as many
            // mappings as layer 0 because the override takes Q's place and adds no key.
            Assert.Same(over, Key(profile, "Q", 1));
            Assert.Same(baseKey, Key(profile, "Q", 0));
            Assert.Same(baseKey, Key(profile, "Q", 2));
            Assert.Same(Key(profile, "W", 0), Key(profile, "W", 1));
            Assert.Equal(profile.Profile.Layers[0].Count, profile.Profile.GetMappings(1).Count);
            Assert.Equal(4, profile.Profile.Alternators.Count);
        }

        [Fact]
        public void DeletingAnActionRebindsItsKeysToTheirDefaults()
        {
            MasterProfile profile = NewProfile(Sensei, "Delete");
            ProfileAction macro = Macro("Macro", 5);
            profile.Profile.Actions.Add(macro);
            Key(profile, "Button 4").Action = macro;
            Assert.True(profile.Save());

            Action stored = profile.Profile.Actions.Single();
            // Marking the stored action deleted and calling UpdateMapping returns a mapping bound
            // to its DefaultAction and flagged both original and dirty. After the save, the reload
            // shows the action gone and the key original.
            stored.IsDeleted = true;
            Mapping mapping = Key(profile, "Button 4");
            Mapping rebound = profile.Profile.UpdateMapping(ref mapping);
            Assert.Same(rebound.DefaultAction, rebound.Action);
            Assert.True(rebound.IsOriginal && rebound.IsDirty);
            Assert.True(profile.Save());

            MasterProfile back = new MasterProfile(profile.ID, Guid.Empty);
            Assert.Empty(back.Profile.Actions);
            Assert.True(Key(back, "Button 4").IsOriginal);

            // The GUI unbinds a hot key's deleted action by setting it to null: the key runs its default.
            mapping = Key(back, "Button 4");
            // After Action is set to null, the getter returns the DefaultAction instance.
            mapping.Action = null;
            Assert.Same(mapping.DefaultAction, mapping.Action);
            // "Create Copy" of a library action casts the copy to ProfileAction.
            Assert.IsType<ProfileAction>(back.Profile.GetMacroActions()[0].Clone());
            Assert.IsType<ProfileAction>(back.Profile.GetSingleKeyKeyboardActions()[0].Clone());
        }

        [Fact]
        public void ActionNamesAreMadeUniqueWithinTheProfile()
        {
            MasterProfile profile = NewProfile(Sensei, "Names");
            ProfileAction first = Macro("Macro", 4);
            profile.Profile.Actions.Add(first);
            // Spaces at either end are trimmed, and the action's own ID is ignored, so "Macro"
            // stays free for that action.
            Assert.Equal("Macro", profile.Profile.GetUniqueActionName(" Macro ", first.ID, 100));
            // Matching ignores case: "macro" collides with "Macro" and gets the first free suffix
            // but keeps the caller's casing.
            Assert.Equal("macro (2)", profile.Profile.GetUniqueActionName("macro", Guid.NewGuid(), 100));
            profile.Profile.Actions.Add(Macro("Macro (2)", 5));
            // "Macro" and "Macro (2)" are both taken, so asking for "Macro (2)" gives "Macro (3)"
            // on the same base name.
            Assert.Equal("Macro (3)", profile.Profile.GetUniqueActionName("Macro (2)", Guid.NewGuid(), 100));
            // The limit counts the suffix too: with 7 characters, " (2)" takes 4, which leaves
            // "Mac" from the name.
            Assert.Equal("Mac (2)", profile.Profile.GetUniqueActionName("Macro", Guid.NewGuid(), 7));
            // A deleted action no longer blocks its name.
            first.IsDeleted = true;
            Assert.Equal("Macro", profile.Profile.GetUniqueActionName("Macro", Guid.NewGuid(), 100));
        }

        [Fact]
        public void OnBoardUploadThenDownloadRoundTripsThroughTheDevice()
        {
            MasterProfile source = NewProfile(Sensei, "A very long profile name");
            source.Profile.Actions.Add(Macro("Macro", 8));
            Key(source, "Middle Button").Action = source.Profile.Actions[0];
            // The content goes to slot 2 of the device. The slot name keeps only the first 16
            // characters, "A very long prof".
            source.Profile.UploadContentToSensei(2);
            Assert.Equal("A very long prof", StandInDevices.Find(Sensei).SlotNames[2]);

            MasterProfile target = NewProfile(Sensei, "New Profile");
            // Downloading the slot into another profile replaces its name and its keys, and a
            // fresh load shows that the result was stored.
            target.Profile.DownloadContentFromSensei(2);
            MasterProfile back = new MasterProfile(target.ID, Guid.Empty);
            Assert.Equal("A very long prof", back.Name);
            Assert.Equal(8, FirstKey(Key(back, "Middle Button").Action));

            Assert.Throws<InvalidOperationException>(() => target.Profile.DownloadContentFromSensei(4));
            // Once the device is disconnected, an upload throws as well.
            StandInDevices.Disconnect(Sensei);
            Assert.Throws<InvalidOperationException>(() => source.Profile.UploadContentToSensei(3));
        }

        [Fact]
        public void ActivatingAProfileRecordsItAndSendsItsSettingsToTheDevice()
        {
            // A CommunicationsManager is set so that SetActive reaches the device; Dispose sets it
            // back to null.
            BLManager.ComsManager = new IxreRia.CommunicationsManager.CommunicationsManager.CommunicationsManager();
            MasterProfile profile = NewProfile(Apex, "Active");
            profile.SetActive(true);
            StandInDevice keyboard = StandInDevices.Find(Apex);
            Assert.Equal(profile.ID, keyboard.ActiveProfile);
            Assert.IsType<ApexSettings>(keyboard.Settings);
            // The device holds its own ApexSettings object and not the profile's instance.
            Assert.NotSame(profile.Profile.Settings, keyboard.Settings);
            Assert.Equal(profile.ID, MasterProfile.GetActiveProfileID(Dev(Apex).ID));
            // Activating the profile also records it in UserSettings as the last selected profile.
            Assert.Equal(profile.ID, UserSettings.LastSelectedProfile);

            // Deleting the active profile sets the device's active profile ID back to Guid.Empty.
            MasterProfile.Delete(profile.ID);
            Assert.Equal(Guid.Empty, MasterProfile.GetActiveProfileID(Dev(Apex).ID));
        }

        [Fact]
        public void ClassProfilesOfTheD3MouseAreReadOnlyDefaults()
        {
            Guid wizard = new Guid("555217a0-a204-40da-928c-67f20645d455");
            Assert.Contains(MasterProfile.GetMasterProfilesForConnectedDevices(), p => p.ID == wizard && p.State == ProfileStateEnum.Default);
            // The D3 mouse's part of this default profile comes with Button 4 bound to an action
            // named "1" instead of its original, and Save refuses it.
            MasterProfile profile = new MasterProfile(wizard, Dev(D3Mouse).ID);
            Mapping button = Key(profile, "Button 4");
            Assert.Equal("1", button.Action.Name);
            Assert.False(button.IsOriginal);
            Assert.False(profile.Save());
            // The flag stays true while some key holds a left click. It turns false once Left
            // Button takes the right button's action.
            Assert.True(profile.IsLeftClickPresentInMapping);
            Key(profile, "Left Button").Action = Key(profile, "Right Button").Action;
            Assert.False(profile.IsLeftClickPresentInMapping);
        }

        [Fact]
        public void LeftAndRightButtonsMirrorEachOther()
        {
            MasterProfile profile = NewProfile(Sensei, "Mirror");
            // Left and right buttons mirror each other; a key with no mirror, such as Middle
            // Button, gives Guid.Empty.
            Assert.Equal(Key(profile, "Right Button").ID, profile.Profile.GetMirroredMappingID(Key(profile, "Left Button").ID));
            Assert.Equal(Guid.Empty, profile.Profile.GetMirroredMappingID(Key(profile, "Middle Button").ID));
        }

        [Fact]
        public void KeyColoursComeFromTheZoneAndLayerOfTheSettings()
        {
            // Not saved: the colour lookups below read this settings object directly, so each edit
            // takes effect at once.
            MasterProfile profile = MasterProfile.CreateMasterProfile(Dev(GT70).ID);
            LORVETIASettings settings = (LORVETIASettings)profile.Profile.Settings;
            settings.Layers[1].Z1Color = System.Drawing.Color.FromArgb(255, 10, 0, 0);
            settings.Layers[1].Z3Color = System.Drawing.Color.FromArgb(255, 0, 0, 30);
            // Each lookup takes the layer, the value 7 and the key's first HID. Q falls in zone 1
            // and Backspace in zone 3, which each read back through the one channel its zone
            // colour sets.
            Assert.Equal(10, profile.Profile.GetGT70KeyColor(1, 7, Key(profile, "Q").HID[0]).Value.R);
            Assert.Equal(30, profile.Profile.GetGT70KeyColor(1, 7, Key(profile, "Backspace").HID[0]).Value.B);
            // Gaming mode replaces the zone colour with GamingColor for the same key.
            settings.Layers[1].ColorMode = LORVETIAColorModeEnum.Gaming;
            settings.Layers[1].GamingColor = System.Drawing.Color.FromArgb(255, 0, 77, 0);
            Assert.Equal(77, profile.Profile.GetGT70KeyColor(1, 7, Key(profile, "Backspace").HID[0]).Value.G);
            // A GT70 profile has no Apex settings, so the Apex lookup gives null.
            Assert.Null(profile.Profile.GetApexKeyColor(0, 7, 4));

            // Apex: the left column, then four columns of zones 1-4.
            profile = MasterProfile.CreateMasterProfile(Dev(Apex).ID);
            ApexLayer apex = ((ApexSettings)profile.Profile.Settings).Layers[2];
            apex.Z1Color = Shade(1);
            apex.Z2Color = Shade(2);
            apex.Z3Color = Shade(3);
            apex.Z4Color = Shade(4);
            apex.Z5Color = Shade(5);
            // Shade gives each zone its own red value, so the red channel names the zone: Esc
            // reads 5, and Q, T, O and Enter read 1 to 4.
            Assert.Equal(new[] { 5, 1, 2, 3, 4 }, new[] { "Esc", "Q", "T", "O", "Enter" }.Select(k => (int)profile.Profile.GetApexKeyColor(2, 7, Key(profile, k).HID[0]).Value.R));

            // MSIGEMono: the right half shows zone 2's brightness.
            profile = MasterProfile.CreateMasterProfile(Dev(GEMono).ID);
            ((MSIGEMonoSettings)profile.Profile.Settings).Layers[1].Z2Intensity = 40;
            // Zone 2 at intensity 40 gives 102, that is 40% of 255; Q, outside zone 2, reads the
            // full 255.
            Assert.Equal(255, profile.Profile.GetGEMonoKeyColor(1, 7, Key(profile, "Q").HID[0]).Value.R);
            Assert.Equal(102, profile.Profile.GetGEMonoKeyColor(1, 7, Key(profile, "Enter").HID[0]).Value.R);

            // IXNORIX: zone colours, or one colour in the gaming, dual and intro effects.
            profile = MasterProfile.CreateMasterProfile(Dev(GT72).ID);
            IXNORIXLayer gt72 = ((IXNORIXSettings)profile.Profile.Settings).Layers[3];
            gt72.Z1And4Color = Shade(1);
            gt72.Z3Color = Shade(3);
            gt72.GamingColor = Shade(8);
            gt72.DualModeColor1 = Shade(6);
            int q = Key(profile, "Q").HID[0], enter = Key(profile, "Enter").HID[0];
            // In zone mode Q shows Z1And4Color (red 1) and Enter shows Z3Color (red 3). Gaming3
            // and Dual_Color switch Enter to GamingColor and DualModeColor1, and Full_Color_Intro
            // switches it to white.
            Assert.Equal(new[] { 1, 3 }, new[] { q, enter }.Select(k => (int)profile.Profile.GetGT72KeyColor(3, 7, k).Value.R));
            gt72.ColorMode = IXNORIXColorModeEnum.Gaming3;
            Assert.Equal(8, profile.Profile.GetGT72KeyColor(3, 7, enter).Value.R);
            gt72.ColorMode = IXNORIXColorModeEnum.Dual_Color;
            Assert.Equal(6, profile.Profile.GetGT72KeyColor(3, 7, enter).Value.R);
            gt72.ColorMode = IXNORIXColorModeEnum.Full_Color_Intro;
            Assert.Equal(System.Drawing.Color.White.ToArgb(), profile.Profile.GetGT72KeyColor(3, 7, enter).Value.ToArgb());
        }

        /// <summary>
        /// Marks a colour by its red channel alone, so the assertions can read back which zone
        /// colour a key got.
        /// </summary>
        private static System.Drawing.Color Shade(int red)
        {
            return System.Drawing.Color.FromArgb(255, red, 0, 0);
        }

        [Fact]
        public void GamepadPresetsRemapTheStickDirections()
        {
            MasterProfile profile = MasterProfile.CreateMasterProfile(Dev(Free).ID);
            // Preset 1 binds LS Up to Up and A to Space and marks LS Up dirty; preset 0 puts back
            // the original W binding.
            FREEPresets.RemapByPreset(profile.Profile, 1);
            Assert.Equal("Up", Key(profile, "LS Up").Action.Name);
            Assert.True(Key(profile, "LS Up").IsDirty);
            Assert.Equal("Space", Key(profile, "A").Action.Name);
            FREEPresets.RemapByPreset(profile.Profile, 0);
            Assert.True(Key(profile, "LS Up").IsOriginal);
            Assert.Equal("W", Key(profile, "LS Up").Action.Name);
        }

        [Fact]
        public void StoredMacrosReloadAsCustomActionsThatTheMacroLimitCounts()
        {
            MasterProfile profile = NewProfile(Sensei, "Count");
            profile.Profile.Actions.Add(Macro("Macro", 5));
            // The check runs on a fresh load, so the state it reads is that of the stored macro
            // and not of the instance just added.
            Assert.True(profile.Save());
            // MainGuiWindow.ActionCountAlert counts the actions of State ProfileAction against the 300-macro limit.
            Assert.Equal(ActionStateEnum.ProfileAction, new MasterProfile(profile.ID, Dev(Sensei).ID).Profile.Actions.Single().State);
        }
    }
}
