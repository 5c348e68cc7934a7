using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DeviceStandIn;
using IxreRia.Actions;
using IxreRia.Devices;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// The content of a master profile for one device: the mappings of every layer (layer 0 holds every key; another
    /// layer holds only its overrides) and hot-key layer, the custom actions, the custom triggers, the device settings
    /// model and the left-hand and game modes. It keeps the stored state it was loaded from, to which Reset* and
    /// ReloadProfile go back.
    /// </summary>
    public class Profile
    {
        private readonly Dictionary<Guid, Action> shared = new Dictionary<Guid, Action>();
        private readonly List<Action> macros = new List<Action>();
        private readonly List<Action> keyboardKeys = new List<Action>();
        private readonly List<Action> mouseKeys = new List<Action>();
        private byte[] stored;

        /// <summary>
        /// A profile of <paramref name="device"/> with the content of <paramref name="file"/>, which becomes its stored state.
        /// </summary>
        internal Profile(Device device, ProfileFile file)
        {
            Device = device;
            DeviceID = device.ID;
            BuildLibrary();
            Restore(ProfileStore.Serialize(file));
        }

        /// <summary>The custom actions of the profile.</summary>
        public List<IxreRia.BLManager.Entities.Action> Actions { get; set; }

        /// <summary>Names of the layers (keys 0 to Count-1).</summary>
        public Dictionary<int, string> Alternators { get; set; }

        /// <summary>The custom triggers.</summary>
        public List<IxreRia.BLManager.Entities.CustomTrigger> CustomTriggers { get; set; }

        /// <summary>The device the profile is for.</summary>
        public IxreRia.BLManager.Entities.Device Device { get; set; }

        /// <summary>ID of the device definition.</summary>
        public Guid DeviceID { get; set; }

        /// <summary>The mappings of the hot-key layers (each complete), or null for a device without hot keys.</summary>
        public Dictionary<int, IxreRia.BLManager.Entities.Mappings> HotKeyLayers { get; set; }

        /// <summary>ID of the master profile.</summary>
        public Guid ID { get; set; }

        /// <summary>True when the device has a game mode.</summary>
        public bool IfCanBeInGameMode { get; set; }

        /// <summary>True when the device can be used left-handed.</summary>
        public bool IfCanBeLeftHanded { get; set; }

        /// <summary>Game mode.</summary>
        public bool IsInGameMode { get; set; }

        /// <summary>Left-handed mode (mirrored buttons).</summary>
        public bool IsLeftHanded { get; set; }

        /// <summary>The mappings of every layer: layer 0 holds a mapping for every key, the others their overrides.</summary>
        public Dictionary<int, IxreRia.BLManager.Entities.Mappings> Layers { get; set; }

        /// <summary>ID of the master profile (same as <see cref="ID"/>).</summary>
        public Guid ProfileID
        {
            get { return ID; }
            set { ID = value; }
        }

        /// <summary>The device settings model (ApexSettings, FREESettings, a plug-in's settings ...).</summary>
        public object Settings { get; set; }

        /// <summary>The master profile this profile belongs to.</summary>
        internal MasterProfile Master { get; set; }

        #region Store

        /// <summary>
        /// Renames a stored master profile (for every device; a default profile cannot be renamed).
        /// </summary>
        public static void RenameProfile(Guid id, string name)
        {
            ProfileStore.UpdateMaster(id, master => master.Name = name);
        }

        /// <summary>
        /// Goes back to the stored profile (the stored file, or the definition of a default profile), discarding the
        /// edits made since it was loaded or saved.
        /// </summary>
        public void ReloadProfile()
        {
            Guid id = ID;
            ProfileFile file = ProfileStore.ReadPart(id, DeviceID);
            Restore(file != null ? ProfileStore.Serialize(file) : stored);
            ID = id;
        }

        /// <summary>
        /// The profile file of the current content (name, state and programs come from the master profile).
        /// </summary>
        internal ProfileFile ToFile()
        {
            ProfileFile file = new ProfileFile { ID = ID, DeviceID = DeviceID, IsLeftHanded = IsLeftHanded, IsInGameMode = IsInGameMode };
            if (Master != null)
            {
                file.Name = Master.Name;
                file.State = Master.State == ProfileStateEnum.Default ? ProfileStateEnum.Default : ProfileStateEnum.Profile;
                file.ActivationApps = Master.ActivationApps != null ? new List<string>(Master.ActivationApps) : new List<string>();
            }
            file.Settings = ObjectData.From(Settings);
            file.Actions = Actions.Where(a => !a.IsDeleted).Select(ActionData.From).ToList();
            AddLayers(file, Layers, false);
            AddLayers(file, HotKeyLayers, true);
            foreach (CustomTrigger trigger in CustomTriggers)
            {
                file.CustomTriggers.Add(new CustomTriggerData { ID = trigger.ID, Name = trigger.Name, TriggerData = ObjectData.From(trigger.TriggerData), Action = trigger.Action });
            }
            return file;
        }

        /// <summary>
        /// Makes <paramref name="data"/> (the bytes of the file just stored) the stored state.
        /// </summary>
        internal void MarkSaved(byte[] data)
        {
            stored = data;
            Actions.RemoveAll(a => a.IsDeleted);
            foreach (Action action in Actions)
            {
                action.IsDirty = false;
                action.IsFresh = false;
            }
            foreach (Mapping mapping in AllMappings())
            {
                mapping.IsDirty = false;
                mapping.IsFresh = false;
            }
            foreach (CustomTrigger trigger in CustomTriggers)
            {
                trigger.Parent = this;
            }
        }

        /// <summary>
        /// True for a library action or a key's default action of this profile.
        /// </summary>
        internal bool IsSharedAction(Action action)
        {
            Action known;
            return shared.TryGetValue(action.ID, out known) && known == action;
        }

        /// <summary>
        /// The stored form of a custom trigger (a new object), or null when it was never stored.
        /// </summary>
        internal CustomTrigger GetStoredCustomTrigger(Guid id)
        {
            CustomTriggerData data = StoredFile().CustomTriggers.FirstOrDefault(t => t.ID == id);
            return data != null ? NewTrigger(data) : null;
        }

        private ProfileFile StoredFile()
        {
            return ProfileStore.Deserialize(stored);
        }

        private void AddLayers(ProfileFile file, Dictionary<int, Mappings> layers, bool hotKey)
        {
            if (layers == null)
            {
                return;
            }
            foreach (KeyValuePair<int, Mappings> layer in layers.OrderBy(l => l.Key))
            {
                LayerData data = file.GetLayer(layer.Key, hotKey);
                data.Mappings.AddRange(layer.Value.Where(m => !m.IsDeleted).Select(m => MappingData.From(m, this)));
            }
        }

        /// <summary>
        /// Loads the content of a stored profile file (its bytes become the stored state).
        /// </summary>
        private void Restore(byte[] data)
        {
            stored = data;
            ProfileFile file = StoredFile();
            ID = file.ID;
            IfCanBeLeftHanded = Device.CanBeLeftHanded;
            IfCanBeInGameMode = Device.CanBeInGameMode;
            IsLeftHanded = IfCanBeLeftHanded && file.IsLeftHanded;
            IsInGameMode = IfCanBeInGameMode && file.IsInGameMode;
            Settings = file.Settings != null ? file.Settings.ToObject() : null;
            Actions = file.Actions.Select(a => a.ToAction(true)).ToList();
            Dictionary<Guid, Action> embedded = new Dictionary<Guid, Action>();

            Alternators = new Dictionary<int, string>();
            Layers = new Dictionary<int, Mappings>();
            string layerName = new global::Localization.LString("{0c6b0d36-4a7e-4f7a-9a1c-3e2f8f1b6d10}", "Layer").Translated;
            for (int layer = 0; layer < Device.LayerCount; layer++)
            {
                Alternators[layer] = layerName + " " + (layer + 1);
                Layers[layer] = LoadLayer(file.FindLayer(layer, false), layer, false, layer == 0, embedded);
            }
            HotKeyLayers = null;
            if (Device.HotKeyLayerCount > 0)
            {
                HotKeyLayers = new Dictionary<int, Mappings>();
                for (int layer = 0; layer < Device.HotKeyLayerCount; layer++)
                {
                    HotKeyLayers[layer] = LoadLayer(file.FindLayer(layer, true), layer, true, true, embedded);
                }
            }
            CustomTriggers = file.CustomTriggers.Select(NewTrigger).ToList();
        }

        /// <summary>
        /// The mappings of a layer: with <paramref name="complete"/> one for every hotspot (the stored one, else the
        /// default), else only the stored ones.
        /// </summary>
        private Mappings LoadLayer(LayerData data, int layer, bool hotKey, bool complete, Dictionary<Guid, Action> embedded)
        {
            Mappings mappings = new Mappings();
            foreach (Hotspot hotspot in Device.DevicePicture.Hotspots.Where(h => h.IsHotKey == hotKey))
            {
                MappingData stored = data != null ? data.Mappings.FirstOrDefault(m => m.HotspotID == hotspot.Id) : null;
                if (stored != null || complete)
                {
                    mappings.Add(NewMapping(hotspot, layer, hotKey, stored, embedded));
                }
            }
            return mappings;
        }

        private Mapping NewMapping(Hotspot hotspot, int layer, bool hotKey, MappingData data, Dictionary<Guid, Action> embedded)
        {
            ProfileMapping mapping = new ProfileMapping
            {
                HotspotID = hotspot.Id,
                Alternator = layer,
                IsHotKey = hotKey,
                HID = new List<int> { hotspot.Key },
                Page = hotspot.Page,
                Points = hotspot.Coordinates,
                LabelRectangle = hotspot.LabelRectangle,
                Type = hotspot.Type,
                Parent = this,
                DefaultAction = DefaultActionOf(hotspot)
            };
            if (data == null)
            {
                mapping.ID = MappingID(hotspot.Id, layer, hotKey);
                mapping.Action = mapping.DefaultAction;
                mapping.IsOriginal = true;
            }
            else
            {
                mapping.ID = data.ID;
                mapping.Action = FindAction(data.ActionID, data.Action, embedded) ?? mapping.DefaultAction;
                mapping.IsOriginal = mapping.Action == mapping.DefaultAction;
            }
            return mapping;
        }

        private Action FindAction(Guid id, ActionData data, Dictionary<Guid, Action> embedded)
        {
            Action action = Actions.FirstOrDefault(a => a.ID == id);
            if (action == null && !shared.TryGetValue(id, out action) && data != null && !embedded.TryGetValue(id, out action))
            {
                action = data.ToAction(false);
                embedded[id] = action;
            }
            return action;
        }

        private CustomTrigger NewTrigger(CustomTriggerData data)
        {
            return new CustomTrigger
            {
                ID = data.ID,
                Name = data.Name,
                TriggerData = data.TriggerData != null ? data.TriggerData.ToObject() : null,
                Action = data.Action,
                Parent = this
            };
        }

        private IEnumerable<Mapping> AllMappings()
        {
            IEnumerable<Mapping> mappings = Layers.Values.SelectMany(l => l);
            return HotKeyLayers != null ? mappings.Concat(HotKeyLayers.Values.SelectMany(l => l)) : mappings;
        }

        #endregion

        #region Library

        /// <summary>
        /// The library actions (single keys and macros) and the default actions of the keys, shared by the mappings of
        /// this profile (State Action: the GUI edits a copy). Library actions are ProfileAction objects, as the GUI's
        /// "Create Copy" of a library action casts its copy to ProfileAction.
        /// </summary>
        private void BuildLibrary()
        {
            foreach (KeyValuePair<string, int> key in KeyNames.All)
            {
                Action action = KeyAction(key.Key, key.Value >> 16, key.Value & 0xFFFF);
                (key.Value >> 16 == KeyNames.MousePage ? mouseKeys : keyboardKeys).Add(action);
            }
            string[][] shortcuts = { new[] { "Copy", "C" }, new[] { "Cut", "X" }, new[] { "Paste", "V" }, new[] { "Undo", "Z" }, new[] { "Redo", "Y" }, new[] { "Select All", "A" } };
            foreach (string[] shortcut in shortcuts)
            {
                int page, usage;
                KeyNames.TryGetKey(shortcut[1], out page, out usage);
                ActionList press = new ActionList { Key(KeyNames.KeyboardPage, 224, true, "Left Ctrl"), Key(page, usage, true, shortcut[1]) };
                ActionList release = new ActionList { Key(page, usage, false, shortcut[1]), Key(KeyNames.KeyboardPage, 224, false, "Left Ctrl") };
                macros.Add(Share(new ProfileAction { ID = KeyNames.StableGuid("macro/" + shortcut[0]), Name = shortcut[0], ActionLists = Action.NewLists(press, release) }));
            }
        }

        private Action KeyAction(string name, int page, int usage)
        {
            ActionList press = new ActionList { Key(page, usage, true, name) };
            ActionList release = new ActionList { Key(page, usage, false, name) };
            return Share(new ProfileAction { ID = KeyActionID(page, usage), Name = name, ActionLists = Action.NewLists(press, release) });
        }

        private static KeyboardAction Key(int page, int usage, bool press, string name)
        {
            return new KeyboardAction((uint)page, (uint)usage, press, name, false);
        }

        /// <summary>
        /// ID of the library action of a key (page, usage).
        /// </summary>
        private static Guid KeyActionID(int page, int usage)
        {
            return KeyNames.StableGuid("key/" + page + ":" + usage);
        }

        /// <summary>
        /// ID of the mapping of a hotspot on a layer (hot-key layer) while it is not stored with an ID of its own.
        /// </summary>
        private static Guid MappingID(Guid hotspotId, int layer, bool hotKey)
        {
            return KeyNames.StableGuid(hotspotId + "/" + layer + "/" + hotKey);
        }

        private Action Share(Action action)
        {
            action.State = ActionStateEnum.Action;
            action.IsFresh = false;
            shared[action.ID] = action;
            return action;
        }

        /// <summary>
        /// The library action of a key name, or null.
        /// </summary>
        private Action LibraryKey(string name)
        {
            int page, usage;
            Action action;
            return KeyNames.TryGetKey(name, out page, out usage) && shared.TryGetValue(KeyActionID(page, usage), out action) ? action : null;
        }

        /// <summary>
        /// The default action of a hotspot: the library action of its default key, or a disabled key.
        /// </summary>
        private Action DefaultActionOf(Hotspot hotspot)
        {
            Action action = LibraryKey(hotspot.DefaultKey);
            if (action == null && !shared.TryGetValue(KeyNames.StableGuid("default/" + hotspot.Id), out action))
            {
                action = Share(new Action { ID = KeyNames.StableGuid("default/" + hotspot.Id), Name = hotspot.Name });
            }
            return action;
        }

        /// <summary>
        /// The key mappings of a default profile: the hotspots whose key differs from the hotspot's default key.
        /// </summary>
        internal static void AddDefaultKeys(ProfileFile file, Device device, DefaultProfileDefinition definition)
        {
            LayerData layer = file.GetLayer(0, false);
            foreach (KeyValuePair<string, string> key in definition.Keys)
            {
                Hotspot hotspot = device.DevicePicture.Hotspots.FirstOrDefault(h => string.Equals(h.Name, key.Key, StringComparison.OrdinalIgnoreCase));
                int page, usage;
                if (hotspot != null && KeyNames.TryGetKey(key.Value, out page, out usage))
                {
                    layer.Mappings.Add(new MappingData
                    {
                        ID = MappingID(hotspot.Id, 0, false),
                        HotspotID = hotspot.Id,
                        ActionID = KeyActionID(page, usage)
                    });
                }
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// The custom actions (a new list).
        /// </summary>
        public List<IxreRia.BLManager.Entities.Action> GetCustomActions()
        {
            return new List<Action>(Actions);
        }

        /// <summary>
        /// The library macros (a new list).
        /// </summary>
        public List<IxreRia.BLManager.Entities.Action> GetMacroActions()
        {
            return new List<Action>(macros);
        }

        /// <summary>
        /// The library's single keyboard keys (a new list).
        /// </summary>
        public List<IxreRia.BLManager.Entities.Action> GetSingleKeyKeyboardActions()
        {
            return new List<Action>(keyboardKeys);
        }

        /// <summary>
        /// The library's single mouse buttons (a new list).
        /// </summary>
        public List<IxreRia.BLManager.Entities.Action> GetSingleKeyMouseActions()
        {
            return new List<Action>(mouseKeys);
        }

        /// <summary>
        /// The name, trimmed and cut to maxLength, or numbered " (2)", " (3)", ... when another custom action of the
        /// profile (not <paramref name="actionId"/>, not deleted) has it (case ignored).
        /// </summary>
        public string GetUniqueActionName(string name, Guid actionId, int maxLength)
        {
            return ProfileStore.UniqueName(name, Actions.Where(a => a.ID != actionId && !a.IsDeleted).Select(a => a.Name), maxLength);
        }

        /// <summary>
        /// Undoes the edits of a custom action: name, tooltip, font, colours and lists as stored. An action that was
        /// never stored is left as it is.
        /// </summary>
        public void ResetAction(IxreRia.BLManager.Entities.Action action)
        {
            ActionData data = StoredFile().Actions.FirstOrDefault(a => a.ID == action.ID);
            if (data != null)
            {
                action.CopyContentFrom(data.ToAction(true));
                action.IsDirty = false;
                action.IsDeleted = false;
            }
        }

        #endregion

        #region Mappings

        /// <summary>
        /// The mappings shown on a layer: its own mappings, and the base layer's mappings of the keys it does not
        /// override (a new list).
        /// </summary>
        public List<IxreRia.BLManager.Entities.Mapping> GetMappings(int layer)
        {
            List<Mapping> mappings = new List<Mapping>();
            Mappings own;
            if (layer == 0 || !Layers.TryGetValue(layer, out own))
            {
                own = new Mappings();
            }
            foreach (Mapping mapping in Layers[0])
            {
                Mapping overriding = own.FirstOrDefault(m => m.HotspotID == mapping.HotspotID && !m.IsDeleted);
                mappings.Add(overriding ?? mapping);
            }
            mappings.AddRange(own.Where(m => !m.IsDeleted && Layers[0][m.HotspotID] == null));
            return mappings;
        }

        /// <summary>
        /// Names of the hot-key layers (empty for a device without hot keys).
        /// </summary>
        public Dictionary<int, string> GetHotKeyAlternators()
        {
            Dictionary<int, string> names = new Dictionary<int, string>();
            string hotKeys = new global::Localization.LString("{7f3d2a19-8c4b-4e0f-b5a6-2d9e1c7b4a38}", "Hot Keys").Translated;
            for (int layer = 0; layer < Device.HotKeyLayerCount; layer++)
            {
                names[layer] = hotKeys + " " + (layer + 1);
            }
            return names;
        }

        /// <summary>
        /// ID of the mapping of the hotspot that mirrors the mapping's hotspot (left-handed use), on the same layer or
        /// else the base layer; Guid.Empty when there is none.
        /// </summary>
        public Guid GetMirroredMappingID(Guid mappingId)
        {
            Mapping mapping = AllMappings().FirstOrDefault(m => m.ID == mappingId);
            Hotspot hotspot = mapping != null ? Device.DevicePicture.Hotspots[mapping.HotspotID] : null;
            Hotspot mirror = hotspot != null && hotspot.Mirror != null ? Device.DevicePicture.Hotspots.FirstOrDefault(h => h.Name == hotspot.Mirror) : null;
            if (mirror == null)
            {
                return Guid.Empty;
            }
            Mapping mirrored = mapping.IsHotKey ? HotKeyLayers[mapping.Alternator][mirror.Id] : Layers[mapping.Alternator][mirror.Id] ?? Layers[0][mirror.Id];
            return mirrored != null ? mirrored.ID : Guid.Empty;
        }

        /// <summary>
        /// Undoes the edits of a mapping: its action (a custom action with its stored content) and flags as stored; a
        /// mapping that was never stored goes back to its default action.
        /// </summary>
        public void ResetMapping(IxreRia.BLManager.Entities.Mapping mapping)
        {
            ProfileFile file = StoredFile();
            LayerData layer = file.FindLayer(mapping.Alternator, mapping.IsHotKey);
            MappingData data = layer != null ? layer.Mappings.FirstOrDefault(m => m.HotspotID == mapping.HotspotID) : null;
            if (data == null)
            {
                mapping.Action = mapping.DefaultAction;
                mapping.IsOriginal = true;
            }
            else
            {
                ActionData actionData = file.Actions.FirstOrDefault(a => a.ID == data.ActionID);
                Action action = Actions.FirstOrDefault(a => a.ID == data.ActionID);
                if (actionData != null)
                {
                    if (action == null)
                    {
                        action = actionData.ToAction(true);
                        Actions.Add(action);
                    }
                    else
                    {
                        action.CopyContentFrom(actionData.ToAction(true));
                    }
                    action.IsDirty = false;
                    action.IsDeleted = false;
                }
                else if (!shared.TryGetValue(data.ActionID, out action))
                {
                    action = data.Action != null ? data.Action.ToAction(false) : mapping.DefaultAction;
                }
                mapping.Action = action;
                mapping.IsOriginal = action == mapping.DefaultAction;
            }
            mapping.IsDirty = false;
            mapping.IsDeleted = false;
        }

        /// <summary>
        /// Rebinds a mapping whose action was deleted (or is missing) to its default action, marked original and dirty.
        /// </summary>
        /// <returns>the mapping</returns>
        public IxreRia.BLManager.Entities.Mapping UpdateMapping(ref IxreRia.BLManager.Entities.Mapping mapping)
        {
            if (mapping.Action == null || mapping.Action.IsDeleted)
            {
                mapping.Action = mapping.DefaultAction;
                mapping.IsOriginal = true;
                mapping.IsDirty = true;
            }
            return mapping;
        }

        /// <summary>
        /// Maps the gamepad's sticks by a preset: 0 the default keys, 1 the arrow keys on the left stick and W A S D on
        /// the right stick, 2 W A S D on both sticks' directions with the numbers 1-4 when pressed.
        /// </summary>
        internal void ApplyFreePreset(int preset)
        {
            string[][] presets =
            {
                null,
                new[] { "Up", "Right", "Down", "Left", "Page Up", "End", "Page Down", "Home", "W", "D", "S", "A", "T", "H", "G", "F" },
                new[] { "W", "D", "S", "A", "1", "2", "3", "4", "W", "D", "S", "A", "1", "2", "3", "4" }
            };
            if (preset < 0 || preset >= presets.Length)
            {
                return;
            }
            int[] types = { 1, 2, 3, 4, 5, 6, 7, 8, 11, 12, 13, 14, 15, 16, 17, 18 };
            foreach (Mapping mapping in Layers[0])
            {
                int index = Array.IndexOf(types, mapping.Type);
                Action action = presets[preset] == null || index < 0 ? mapping.DefaultAction : LibraryKey(presets[preset][index]);
                if (action != null && mapping.Action != action)
                {
                    mapping.Action = action;
                    mapping.IsOriginal = action == mapping.DefaultAction;
                    mapping.IsDirty = true;
                }
            }
        }

        #endregion

        #region Key colours

        /// <summary>Colour of a key of the Apex keyboard on a layer (null without Apex settings or key).</summary>
        public System.Drawing.Color? GetApexKeyColor(int layout, int page, int hid)
        {
            ApexSettings settings = Settings as ApexSettings;
            return KeyColor(settings != null ? settings.Layers : null, ApexSettings.LargeZones, layout, page, hid, (layer, zone, left) =>
            {
                System.Drawing.Color[] colors = { layer.Z5Color, layer.Z1Color, layer.Z2Color, layer.Z3Color, layer.Z4Color, layer.Z5Color, layer.Z5Color };
                return zone >= 0 && zone < colors.Length ? colors[zone] : layer.Z1Color;
            });
        }

        /// <summary>Colour of a key of the MSIGEColor keyboard on a layer.</summary>
        public System.Drawing.Color? GetGEColorKeyColor(int layout, int page, int hid)
        {
            return ThreeZoneColor(Settings as MSIGEColorSettings, MSIGEColorSettings.LargeZones, layout, page, hid, layer => layer.ColorModeValue);
        }

        /// <summary>Colour (backlight brightness) of a key of the MSIGEMono keyboard on a layer.</summary>
        public System.Drawing.Color? GetGEMonoKeyColor(int layout, int page, int hid)
        {
            MSIGEMonoSettings settings = Settings as MSIGEMonoSettings;
            return KeyColor(settings != null ? settings.Layers : null, MSIGEMonoSettings.LargeZones, layout, page, hid,
                (layer, zone, left) => zone == 1 ? layer.Z2DisplayColor : layer.Z1DisplayColor);
        }

        /// <summary>Colour of a key of the DALMERA keyboard on a layer.</summary>
        public System.Drawing.Color? GetGSKeyColor(int layout, int page, int hid)
        {
            return ThreeZoneColor(Settings as DALMERASettings, DALMERASettings.LargeZones, layout, page, hid, layer => layer.ColorModeValue);
        }

        /// <summary>Colour of a key of the LORVETIA keyboard on a layer.</summary>
        public System.Drawing.Color? GetGT70KeyColor(int layout, int page, int hid)
        {
            return ThreeZoneColor(Settings as LORVETIASettings, LORVETIASettings.LargeZones, layout, page, hid, layer => layer.ColorModeValue);
        }

        /// <summary>Colour of a key of the IXNORIX keyboard on a layer.</summary>
        public System.Drawing.Color? GetGT72KeyColor(int layout, int page, int hid)
        {
            IXNORIXSettings settings = Settings as IXNORIXSettings;
            return KeyColor(settings != null ? settings.Layers : null, IXNORIXSettings.LargeZones, layout, page, hid, (layer, zone, left) =>
            {
                if (layer.ColorMode == IXNORIXColorModeEnum.Gaming3 || layer.ColorMode == IXNORIXColorModeEnum.Gaming)
                {
                    return layer.GamingColor;
                }
                if (layer.ColorMode == IXNORIXColorModeEnum.Dual_Color)
                {
                    return layer.DualModeColor1;
                }
                if (layer.ColorMode == IXNORIXColorModeEnum.Full_Color_Intro)
                {
                    return System.Drawing.Color.White;
                }
                System.Drawing.Color[] colors = { layer.Z1And4Color, layer.Z2Color, layer.Z3Color };
                return colors[Math.Max(0, Math.Min(zone, colors.Length - 1))];
            });
        }

        /// <summary>
        /// Colour of a key of the three-zone keyboards by the layer's mode (<paramref name="mode"/>): 2 the gaming colour,
        /// 6 the two dual colours (left and right half), else the colour of the key's zone.
        /// </summary>
        private System.Drawing.Color? ThreeZoneColor<TLayer>(LayeredSettings<TLayer> settings, List<List<Point>> zones, int layout, int page, int hid, Func<TLayer, int> mode)
            where TLayer : ThreeZoneColorLayer, new()
        {
            return KeyColor(settings != null ? settings.Layers : null, zones, layout, page, hid, (layer, zone, left) =>
            {
                int colorMode = mode(layer);
                if (colorMode == 2)
                {
                    return layer.GamingColor;
                }
                if (colorMode == 6)
                {
                    return left ? layer.DualModeColor1 : layer.DualModeColor2;
                }
                System.Drawing.Color[] colors = { layer.Z1Color, layer.Z2Color, layer.Z3Color };
                return colors[Math.Max(0, Math.Min(zone, 2))];
            });
        }

        /// <summary>
        /// Finds the key's hotspot, the zone (of <paramref name="zones"/>) holding its centre, or else the nearest zone,
        /// and the settings' layer (the layout's, else layer 0), and lets <paramref name="pick"/> choose the colour
        /// (layer, zone index, key in the left half). Null without settings, layer or hotspot.
        /// </summary>
        private System.Drawing.Color? KeyColor<TLayer>(Dictionary<uint, TLayer> layers, List<List<Point>> zones, int layout, int page, int hid, Func<TLayer, int, bool, System.Drawing.Color> pick)
            where TLayer : class
        {
            Hotspot hotspot = Device.FindHotspot(page, hid);
            TLayer layer;
            if (hotspot == null || layers == null || !layers.TryGetValue((uint)layout, out layer) && !layers.TryGetValue(0u, out layer) || layer == null)
            {
                return null;
            }
            List<Point> outline = hotspot.Coordinates.ToList();
            Point centre = new Point(outline.Average(p => p.X), outline.Average(p => p.Y));
            int zone = -1;
            double nearest = double.MaxValue;
            for (int i = 0; zones != null && i < zones.Count; i++)
            {
                Rect bounds = Bounds(zones[i]);
                if (bounds.Contains(centre))
                {
                    zone = i;
                    break;
                }
                Vector distance = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2) - centre;
                if (distance.Length < nearest)
                {
                    nearest = distance.Length;
                    zone = i;
                }
            }
            return pick(layer, zone, centre.X < Device.DevicePicture.Width / 2.0);
        }

        private static Rect Bounds(List<Point> outline)
        {
            double left = outline.Min(p => p.X), top = outline.Min(p => p.Y);
            return new Rect(left, top, outline.Max(p => p.X) - left, outline.Max(p => p.Y) - top);
        }

        #endregion

        #region On-board profiles

        /// <summary>
        /// Writes the profile (its current content) into on-board slot <paramref name="onBoardProfileId"/> of the
        /// connected device, named after the master profile (16 characters at most).
        /// </summary>
        /// <exception cref="InvalidOperationException">the device is not connected</exception>
        public void UploadContentToSensei(uint onBoardProfileId)
        {
            StandInDevice device = ConnectedDevice();
            ProfileFile file = ToFile();
            string name = file.Name ?? string.Empty;
            device.Slots[(int)onBoardProfileId] = ProfileStore.Serialize(file);
            device.SlotNames[(int)onBoardProfileId] = name.Length > 16 ? name.Substring(0, 16) : name;
        }

        /// <summary>
        /// Reads on-board slot <paramref name="onBoardProfileId"/> of the connected device into this profile
        /// (mappings, actions, triggers, settings, modes), names the master profile after the slot (made unique) and
        /// stores it.
        /// </summary>
        /// <exception cref="InvalidOperationException">the device is not connected, or the slot holds no profile</exception>
        public void DownloadContentFromSensei(uint onBoardProfileId)
        {
            StandInDevice device = ConnectedDevice();
            byte[] data;
            if (!device.Slots.TryGetValue((int)onBoardProfileId, out data) || data == null || data.Length == 0)
            {
                throw new InvalidOperationException("On-board slot " + onBoardProfileId + " is empty.");
            }
            ProfileFile file = ProfileStore.Deserialize(data);
            file.ID = ID;
            file.DeviceID = DeviceID;
            Restore(ProfileStore.Serialize(file));
            foreach (Mapping mapping in AllMappings())
            {
                mapping.IsDirty = true;
            }
            string slotName;
            if (Master != null)
            {
                if (device.SlotNames.TryGetValue((int)onBoardProfileId, out slotName) && !string.IsNullOrEmpty(slotName))
                {
                    Master.Name = MasterProfile.UniqueName(slotName, ID);
                }
                Master.Save();
            }
        }

        private StandInDevice ConnectedDevice()
        {
            StandInDevice device = StandInDevices.Find(Device.PhysicalID);
            if (device == null)
            {
                throw new InvalidOperationException("The device " + Device.PhysicalID + " is not connected.");
            }
            return device;
        }

        #endregion
    }
}
