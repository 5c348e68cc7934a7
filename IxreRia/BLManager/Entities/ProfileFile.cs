using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using IxreRia.Actions;
using Utilities;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A master profile as stored in the data folder (Profiles/&lt;id&gt;.xml) and exported (.ssf): its ID, name, state
    /// and programs, and one part (a <see cref="ProfileFile"/>) per device it was saved with.
    /// </summary>
    [XmlRoot("MasterProfile")]
    public class MasterProfileFile
    {
        /// <summary>
        /// An empty master profile file.
        /// </summary>
        public MasterProfileFile()
        {
            ActivationApps = new List<string>();
            Parts = new List<ProfileFile>();
        }

        /// <summary>ID of the master profile.</summary>
        [XmlAttribute]
        public Guid ID { get; set; }

        /// <summary>Name of the master profile.</summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>Default or Profile.</summary>
        [XmlAttribute]
        public ProfileStateEnum State { get; set; }

        /// <summary>Programs that activate the profile.</summary>
        [XmlArrayItem("App")]
        public List<string> ActivationApps { get; set; }

        /// <summary>The part of each device (name, state and programs are those of the master).</summary>
        [XmlElement("Profile")]
        public List<ProfileFile> Parts { get; set; }

        /// <summary>
        /// The part of a device (of Guid.Empty: the first part), filled with the master's ID, name, state and
        /// programs; null when there is none.
        /// </summary>
        internal ProfileFile Part(Guid deviceId)
        {
            ProfileFile part = deviceId == Guid.Empty ? Parts.FirstOrDefault() : Parts.FirstOrDefault(p => p.DeviceID == deviceId);
            if (part != null)
            {
                part.ID = ID;
                part.Name = Name;
                part.State = State;
                part.ActivationApps = new List<string>(ActivationApps ?? new List<string>());
            }
            return part;
        }

        /// <summary>
        /// Puts <paramref name="part"/> in place of the part of its device.
        /// </summary>
        internal void SetPart(ProfileFile part)
        {
            Parts.RemoveAll(p => p.DeviceID == part.DeviceID);
            Parts.Add(part);
        }
    }

    /// <summary>
    /// The part of a master profile for one device (its mappings, actions, custom triggers, settings and modes), also
    /// written alone to an on-board slot.
    /// </summary>
    [XmlRoot("Profile")]
    public class ProfileFile
    {
        /// <summary>
        /// An empty profile file.
        /// </summary>
        public ProfileFile()
        {
            ActivationApps = new List<string>();
            Actions = new List<ActionData>();
            Layers = new List<LayerData>();
            CustomTriggers = new List<CustomTriggerData>();
        }

        /// <summary>ID of the master profile.</summary>
        [XmlAttribute]
        public Guid ID { get; set; }

        /// <summary>Name of the master profile.</summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>ID of the device definition.</summary>
        [XmlAttribute]
        public Guid DeviceID { get; set; }

        /// <summary>Default or Profile.</summary>
        [XmlAttribute]
        public ProfileStateEnum State { get; set; }

        /// <summary>Left-handed mode.</summary>
        [XmlAttribute]
        public bool IsLeftHanded { get; set; }

        /// <summary>Game mode.</summary>
        [XmlAttribute]
        public bool IsInGameMode { get; set; }

        /// <summary>Programs that activate the profile.</summary>
        [XmlArrayItem("App")]
        public List<string> ActivationApps { get; set; }

        /// <summary>The device settings model.</summary>
        public ObjectData Settings { get; set; }

        /// <summary>The custom actions.</summary>
        public List<ActionData> Actions { get; set; }

        /// <summary>The mappings of every layer and hot-key layer.</summary>
        public List<LayerData> Layers { get; set; }

        /// <summary>The custom triggers.</summary>
        public List<CustomTriggerData> CustomTriggers { get; set; }

        /// <summary>
        /// The stored layer (hot-key layer), added when missing.
        /// </summary>
        internal LayerData GetLayer(int index, bool hotKey)
        {
            LayerData layer = FindLayer(index, hotKey);
            if (layer == null)
            {
                layer = new LayerData { Index = index, HotKey = hotKey };
                Layers.Add(layer);
            }
            return layer;
        }

        /// <summary>
        /// The stored layer (hot-key layer), or null.
        /// </summary>
        internal LayerData FindLayer(int index, bool hotKey)
        {
            return Layers.FirstOrDefault(l => l.Index == index && l.HotKey == hotKey);
        }
    }

    /// <summary>
    /// A stored action.
    /// </summary>
    public class ActionData
    {
        /// <summary>ID.</summary>
        [XmlAttribute]
        public Guid ID { get; set; }

        /// <summary>Name.</summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>Tooltip (null for none).</summary>
        public string ToolTip { get; set; }

        /// <summary>Font family name.</summary>
        [XmlAttribute]
        public string FontFamily { get; set; }

        /// <summary>Font size.</summary>
        [XmlAttribute]
        public double FontSize { get; set; }

        /// <summary>Font style.</summary>
        [XmlAttribute]
        public System.Drawing.FontStyle FontStyle { get; set; }

        /// <summary>Font weight.</summary>
        [XmlAttribute]
        public FontWeightEnum FontWeight { get; set; }

        /// <summary>Label background as AARRGGBB.</summary>
        [XmlAttribute]
        public string BackgroundColor { get; set; }

        /// <summary>Label text colour as AARRGGBB.</summary>
        [XmlAttribute]
        public string ForeColor { get; set; }

        /// <summary>The action lists.</summary>
        public ActionListCollection ActionLists { get; set; }

        /// <summary>
        /// The stored form of an action.
        /// </summary>
        internal static ActionData From(Action action)
        {
            return new ActionData
            {
                ID = action.ID,
                Name = action.Name,
                ToolTip = action.ToolTip,
                FontFamily = action.FontFamilyName,
                FontSize = action.FontSize,
                FontStyle = action.FontStyle,
                FontWeight = action.FontWeight,
                BackgroundColor = action.BackgroundColor.ToArgb().ToString("X8", CultureInfo.InvariantCulture),
                ForeColor = action.ForeColor.ToArgb().ToString("X8", CultureInfo.InvariantCulture),
                ActionLists = action.ActionLists
            };
        }

        /// <summary>
        /// The action: a custom action (ProfileAction, State ProfileAction) or a shared one (Action, State Action).
        /// </summary>
        internal Action ToAction(bool custom)
        {
            Action action = custom ? new ProfileAction() : new Action();
            action.ID = ID;
            action.Name = Name;
            action.ToolTip = ToolTip;
            action.FontFamilyName = FontFamily;
            action.FontSize = FontSize;
            action.FontStyle = FontStyle;
            action.FontWeight = FontWeight;
            action.BackgroundColor = ColorOf(BackgroundColor, action.BackgroundColor);
            action.ForeColor = ColorOf(ForeColor, action.ForeColor);
            action.ActionLists = ActionLists ?? new ActionListCollection();
            action.State = custom ? ActionStateEnum.ProfileAction : ActionStateEnum.Action;
            action.IsFresh = false;
            action.IsDirty = false;
            return action;
        }

        private static System.Drawing.Color ColorOf(string text, System.Drawing.Color fallback)
        {
            int argb;
            return text != null && int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb) ? System.Drawing.Color.FromArgb(argb) : fallback;
        }
    }

    /// <summary>
    /// A stored mapping: hotspot, the action's ID and, for an action that is neither a custom action of the profile nor
    /// a library or default action, the action itself.
    /// </summary>
    public class MappingData
    {
        /// <summary>ID of the mapping.</summary>
        [XmlAttribute]
        public Guid ID { get; set; }

        /// <summary>ID of the hotspot.</summary>
        [XmlAttribute]
        public Guid HotspotID { get; set; }

        /// <summary>ID of the action.</summary>
        [XmlAttribute]
        public Guid ActionID { get; set; }

        /// <summary>The action when the profile cannot find it by ID (else null).</summary>
        public ActionData Action { get; set; }

        /// <summary>
        /// The stored form of a mapping of <paramref name="profile"/>; a missing or deleted action is stored as the
        /// default action.
        /// </summary>
        internal static MappingData From(Mapping mapping, Profile profile)
        {
            Action action = mapping.Action == null || mapping.Action.IsDeleted ? mapping.DefaultAction : mapping.Action;
            MappingData data = new MappingData { ID = mapping.ID, HotspotID = mapping.HotspotID };
            if (action != null)
            {
                data.ActionID = action.ID;
                if (!profile.Actions.Any(a => a.ID == action.ID) && !profile.IsSharedAction(action))
                {
                    data.Action = ActionData.From(action);
                }
            }
            return data;
        }
    }

    /// <summary>
    /// The stored mappings of one layer or hot-key layer.
    /// </summary>
    public class LayerData
    {
        /// <summary>
        /// An empty layer.
        /// </summary>
        public LayerData()
        {
            Mappings = new List<MappingData>();
        }

        /// <summary>Layer (alternator) number.</summary>
        [XmlAttribute]
        public int Index { get; set; }

        /// <summary>True for a hot-key layer.</summary>
        [XmlAttribute]
        public bool HotKey { get; set; }

        /// <summary>The mappings.</summary>
        [XmlElement("Mapping")]
        public List<MappingData> Mappings { get; set; }
    }

    /// <summary>
    /// A stored custom trigger.
    /// </summary>
    public class CustomTriggerData
    {
        /// <summary>ID.</summary>
        [XmlAttribute]
        public Guid ID { get; set; }

        /// <summary>Name.</summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>The plug-in's trigger data.</summary>
        public ObjectData TriggerData { get; set; }

        /// <summary>The actions of the trigger.</summary>
        public ActionList Action { get; set; }
    }

    /// <summary>
    /// An object of any XML-serialisable class (a settings model, a plug-in's trigger data): its class name and its
    /// XmlSerializer form.
    /// </summary>
    public class ObjectData
    {
        /// <summary>Full name of the class.</summary>
        [XmlAttribute]
        public string Type { get; set; }

        /// <summary>The object as XmlSerializer writes it.</summary>
        [XmlAnyElement]
        public XmlElement Value { get; set; }

        /// <summary>
        /// The stored form of an object (null for null, or for an object XmlSerializer cannot write, which is logged).
        /// </summary>
        internal static ObjectData From(object value)
        {
            if (value == null)
            {
                return null;
            }
            try
            {
                XmlDocument document = new XmlDocument();
                using (XmlWriter writer = document.CreateNavigator().AppendChild())
                {
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                }
                return new ObjectData { Type = value.GetType().FullName, Value = document.DocumentElement };
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile data of type " + value.GetType().FullName + " not stored: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The object (null when its class is not loaded or it cannot be read, which is logged).
        /// </summary>
        internal object ToObject()
        {
            Type type = FindType(Type);
            if (type == null || Value == null)
            {
                LogWriter.LogSystem("Profile data of type " + Type + " not read: unknown type");
                return null;
            }
            try
            {
                return new XmlSerializer(type).Deserialize(new XmlNodeReader(Value));
            }
            catch (Exception ex)
            {
                LogWriter.LogSystem("Profile data of type " + Type + " not read: " + ex.Message);
                return null;
            }
        }

        private static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Type type = System.Type.GetType(name);
            if (type == null)
            {
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            return type;
        }
    }
}
