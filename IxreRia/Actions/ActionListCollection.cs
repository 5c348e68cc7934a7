using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxreRia.Actions
{
    /// <summary>
    /// The action lists of one key or action: either a press list and a release list (run when the key goes
    /// down and when it comes up) or one single-press list (run whole when the key goes down).
    /// XmlSerializer writes <see cref="Collection"/> through <see cref="Lists"/> (one "List" element per entry).
    /// </summary>
    public class ActionListCollection
    {
        /// <summary>
        /// Which list of the collection.
        /// </summary>
        public enum ActionListType { onPress, Press, Release, SinglePress }

        /// <summary>
        /// One entry of <see cref="Collection"/> as XmlSerializer writes it.
        /// </summary>
        public class ActionListEntry
        {
            /// <summary>
            /// Which list.
            /// </summary>
            [XmlAttribute]
            public ActionListType Type { get; set; }

            /// <summary>
            /// The list.
            /// </summary>
            public ActionList Actions { get; set; }
        }

        /// <summary>
        /// A collection with an empty press list and an empty release list.
        /// </summary>
        public ActionListCollection()
        {
            Collection = new Dictionary<ActionListType, ActionList>();
            Collection[ActionListType.Press] = new ActionList();
            Collection[ActionListType.Release] = new ActionList();
        }

        /// <summary>
        /// The lists by type. It holds Press and Release, or SinglePress (the key editor keeps one form only).
        /// </summary>
        [XmlIgnore]
        public Dictionary<IxreRia.Actions.ActionListCollection.ActionListType, IxreRia.Actions.ActionList> Collection { get; set; }

        /// <summary>
        /// <see cref="Collection"/> as an array, for XmlSerializer; setting it replaces the whole collection.
        /// </summary>
        [XmlElement("List")]
        public ActionListEntry[] Lists
        {
            get
            {
                List<ActionListEntry> entries = new List<ActionListEntry>();
                foreach (KeyValuePair<ActionListType, ActionList> pair in Collection)
                {
                    entries.Add(new ActionListEntry { Type = pair.Key, Actions = pair.Value });
                }
                return entries.ToArray();
            }
            set
            {
                Collection = new Dictionary<ActionListType, ActionList>();
                if (value != null)
                {
                    foreach (ActionListEntry entry in value)
                    {
                        Collection[entry.Type] = entry.Actions ?? new ActionList();
                    }
                }
            }
        }

        /// <summary>
        /// The press list (null when the collection holds none).
        /// </summary>
        [XmlIgnore]
        public IxreRia.Actions.ActionList press
        {
            get { return Get(ActionListType.Press); }
            set { Collection[ActionListType.Press] = value; }
        }

        /// <summary>
        /// The release list (null when the collection holds none).
        /// </summary>
        [XmlIgnore]
        public IxreRia.Actions.ActionList release
        {
            get { return Get(ActionListType.Release); }
            set { Collection[ActionListType.Release] = value; }
        }

        /// <summary>
        /// Sets the list of the given type, replacing the one there.
        /// </summary>
        public void Add(IxreRia.Actions.ActionListCollection.ActionListType type, IxreRia.Actions.ActionList list)
        {
            Collection[type] = list;
        }

        /// <summary>
        /// True when the collection is in the single-press form (it holds a SinglePress list).
        /// </summary>
        public bool IsSingleAction()
        {
            return Collection.ContainsKey(ActionListType.SinglePress);
        }

        /// <summary>
        /// True when the sequence press list + release list leaves no key down: every key pressed is released
        /// later, and no key is released that is not down at that point. Keys are told apart by HID page and id;
        /// a repeated press of a key that is down changes nothing. Null lists count as empty.
        /// </summary>
        public static bool CheckAllKeysReleased(IxreRia.Actions.ActionList actionsPress, IxreRia.Actions.ActionList actionsRelease)
        {
            HashSet<KeyIdentified> down = new HashSet<KeyIdentified>();
            foreach (ActionAbstract action in ActionList.Combine(actionsPress, actionsRelease))
            {
                KeyboardAction key = action as KeyboardAction;
                if (key == null)
                {
                    continue;
                }
                KeyIdentified id = new KeyIdentified(key.HidPage, key.HidId);
                if (key.PressKey)
                {
                    down.Add(id);
                }
                else if (!down.Remove(id))
                {
                    return false;
                }
            }
            return down.Count == 0;
        }

        private ActionList Get(ActionListType type)
        {
            ActionList list;
            Collection.TryGetValue(type, out list);
            return list;
        }
    }
}
