using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxreRia.Actions
{
    /// <summary>
    /// An ordered list of script actions, played from first to last, and the editor it was last edited with.
    /// XmlSerializer writes it whole (its actions and <see cref="LastEditorIndex"/>) through <see cref="IXmlSerializable"/>.
    /// </summary>
    public class ActionList : List<ActionAbstract>, IXmlSerializable
    {
        #region Binary type codes

        private const byte KeyboardCode = 1;
        private const byte DelayCode = 2;
        private const byte MouseMoveCode = 3;
        private const byte ClipboardCode = 4;
        private const byte ExternalCode = 5;
        private const byte SpecialCode = 6;

        #endregion

        private static XmlSerializer itemSerializer;
        private static XmlSerializerNamespaces itemNamespaces;

        /// <summary>
        /// An empty list, edited with no editor yet (<see cref="LastEditorIndex"/> -1).
        /// </summary>
        public ActionList()
        {
            LastEditorIndex = -1;
        }

        /// <summary>
        /// Index of the key editor that saved the list (CombinedActionEditorControl.Editors: 1 disable key,
        /// 2 launch program, 3 keypress macro, 4 text macro); -1 = none, the editor is chosen from the actions.
        /// </summary>
        public int LastEditorIndex { get; set; }

        /// <summary>
        /// Appends <paramref name="action"/>.
        /// </summary>
        public void AddAction(IxreRia.Actions.ActionAbstract action)
        {
            Add(action);
        }

        /// <summary>
        /// A deep copy: a new list of copied actions, with the same <see cref="LastEditorIndex"/>.
        /// </summary>
        public IxreRia.Actions.ActionList Clone()
        {
            ActionList copy = new ActionList();
            copy.LastEditorIndex = LastEditorIndex;
            foreach (ActionAbstract action in this)
            {
                copy.Add(action == null ? null : action.CloneAction());
            }
            return copy;
        }

        #region Press / release split

        /// <summary>
        /// The whole sequence an editor shows: the actions it edits followed by the actions it keeps aside
        /// (the press list followed by the release list). A new list; either argument may be null.
        /// </summary>
        public static IxreRia.Actions.ActionList Combine(IxreRia.Actions.ActionList actionsToEdit, IxreRia.Actions.ActionList actionsToHide)
        {
            ActionList result = new ActionList();
            if (actionsToEdit != null)
            {
                result.LastEditorIndex = actionsToEdit.LastEditorIndex;
                result.AddRange(actionsToEdit);
            }
            if (actionsToHide != null)
            {
                result.AddRange(actionsToHide);
            }
            return result;
        }

        /// <summary>
        /// Splits the sequence Combine(<paramref name="actions"/>, <paramref name="actionsToHide"/>) into what runs
        /// when the key goes down and what runs when it comes up: the press list ends with the last key press,
        /// the release list holds everything after it (so keys pressed last stay down while the key is held).
        /// A sequence without a key press goes wholly to the press list. Combine(press, release) gives the
        /// sequence back. The results are new lists; the arguments are not changed.
        /// </summary>
        public static void Resplit(IxreRia.Actions.ActionList actions, IxreRia.Actions.ActionList actionsToHide, out IxreRia.Actions.ActionList actionsPress, out IxreRia.Actions.ActionList actionsRelease)
        {
            ActionList all = Combine(actions, actionsToHide);
            int split = all.FindLastIndex(a => a is KeyboardAction && ((KeyboardAction)a).PressKey) + 1;
            if (split == 0)
            {
                split = all.Count;
            }

            actionsPress = new ActionList();
            actionsRelease = new ActionList();
            actionsPress.LastEditorIndex = all.LastEditorIndex;
            actionsRelease.LastEditorIndex = all.LastEditorIndex;
            actionsPress.AddRange(all.GetRange(0, split));
            actionsRelease.AddRange(all.GetRange(split, all.Count - split));
        }

        #endregion

        #region Compact binary form

        /// <summary>
        /// Writes <paramref name="actions"/> (null = empty) in the compact binary form: action count,
        /// LastEditorIndex, then per action a type code, its name and its fields. Several lists may follow
        /// each other in one stream; <see cref="DeserializeFromCompactBinaryReader"/> reads them back in order.
        /// </summary>
        public static void SerializeBinaryWriterCompact(IxreRia.Actions.ActionList actions, System.IO.BinaryWriter bw)
        {
            if (actions == null)
            {
                actions = new ActionList();
            }
            bw.Write(actions.Count);
            bw.Write(actions.LastEditorIndex);
            foreach (ActionAbstract action in actions)
            {
                if (action is KeyboardAction)
                {
                    KeyboardAction k = (KeyboardAction)action;
                    bw.Write(KeyboardCode);
                    WriteString(bw, k.GenericName);
                    bw.Write(k.HidPage);
                    bw.Write(k.HidId);
                    bw.Write(k.PressKey);
                }
                else if (action is DelayAction)
                {
                    bw.Write(DelayCode);
                    WriteString(bw, action.GenericName);
                    bw.Write(((DelayAction)action).Miliseconds);
                }
                else if (action is MouseMoveAction)
                {
                    MouseMoveAction m = (MouseMoveAction)action;
                    bw.Write(MouseMoveCode);
                    WriteString(bw, m.GenericName);
                    bw.Write(m.X);
                    bw.Write(m.Y);
                }
                else if (action is ClipboardAction)
                {
                    ClipboardAction c = (ClipboardAction)action;
                    bw.Write(ClipboardCode);
                    WriteString(bw, c.GenericName);
                    WriteString(bw, c.Command);
                    bw.Write(c.Delay);
                    SerializeBinaryWriterCompact(c.StartKey, bw);
                    SerializeBinaryWriterCompact(c.EndKey, bw);
                }
                else if (action is ExternalAction)
                {
                    bw.Write(ExternalCode);
                    WriteString(bw, action.GenericName);
                    WriteString(bw, ((ExternalAction)action).Command);
                }
                else if (action is SpecialAction)
                {
                    SpecialAction s = (SpecialAction)action;
                    bw.Write(SpecialCode);
                    WriteString(bw, s.GenericName);
                    bw.Write(s.SpecialHidID);
                    bw.Write(s.A);
                    bw.Write(s.B);
                }
                else
                {
                    throw new InvalidDataException("Action of unknown type: " + (action == null ? "null" : action.GetType().Name));
                }
            }
        }

        /// <summary>
        /// Reads one list written by <see cref="SerializeBinaryWriterCompact"/>. Throws
        /// (InvalidDataException, EndOfStreamException) on data that is not such a list.
        /// </summary>
        public static IxreRia.Actions.ActionList DeserializeFromCompactBinaryReader(System.IO.BinaryReader br)
        {
            int count = br.ReadInt32();
            if (count < 0)
            {
                throw new InvalidDataException("Negative action count");
            }
            ActionList actions = new ActionList();
            actions.LastEditorIndex = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                byte code = br.ReadByte();
                string name = ReadString(br);
                ActionAbstract action;
                switch (code)
                {
                    case KeyboardCode:
                        KeyboardAction k = new KeyboardAction();
                        k.HidPage = br.ReadUInt16();
                        k.HidId = br.ReadUInt16();
                        k.PressKey = br.ReadBoolean();
                        action = k;
                        break;
                    case DelayCode:
                        action = new DelayAction(br.ReadUInt32());
                        break;
                    case MouseMoveCode:
                        double x = br.ReadDouble();
                        action = new MouseMoveAction(x, br.ReadDouble());
                        break;
                    case ClipboardCode:
                        ClipboardAction c = new ClipboardAction();
                        c.Command = ReadString(br);
                        c.Delay = br.ReadInt32();
                        c.StartKey = DeserializeFromCompactBinaryReader(br);
                        c.EndKey = DeserializeFromCompactBinaryReader(br);
                        action = c;
                        break;
                    case ExternalCode:
                        action = new ExternalAction(ReadString(br), false);
                        break;
                    case SpecialCode:
                        uint hid = br.ReadUInt32();
                        uint a = br.ReadUInt32();
                        action = new SpecialAction(hid, a, br.ReadUInt32(), false);
                        break;
                    default:
                        throw new InvalidDataException("Unknown action type code " + code);
                }
                action.GenericName = name;
                actions.Add(action);
            }
            return actions;
        }

        private static void WriteString(BinaryWriter bw, string value)
        {
            bw.Write(value != null);
            if (value != null)
            {
                bw.Write(value);
            }
        }

        private static string ReadString(BinaryReader br)
        {
            return br.ReadBoolean() ? br.ReadString() : null;
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// Serialiser of one action: element "Action" with xsi:type naming the action class.
        /// </summary>
        private static XmlSerializer ItemSerializer
        {
            get
            {
                if (itemSerializer == null)
                {
                    itemNamespaces = new XmlSerializerNamespaces();
                    itemNamespaces.Add(string.Empty, string.Empty);
                    itemSerializer = new XmlSerializer(typeof(ActionAbstract), new XmlRootAttribute("Action"));
                }
                return itemSerializer;
            }
        }

        /// <summary>
        /// No schema (IXmlSerializable).
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the list from the element the reader stands on: attribute LastEditorIndex, one "Action" child per action.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Clear();
            string index = reader.GetAttribute("LastEditorIndex");
            LastEditorIndex = index == null ? -1 : XmlConvert.ToInt32(index);
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                Add((ActionAbstract)ItemSerializer.Deserialize(reader));
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes attribute LastEditorIndex and one "Action" child per action.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("LastEditorIndex", XmlConvert.ToString(LastEditorIndex));
            foreach (ActionAbstract action in this)
            {
                ItemSerializer.Serialize(writer, action, itemNamespaces);
            }
        }

        #endregion
    }
}
