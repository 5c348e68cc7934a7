using System;
using System.Collections.Generic;
using System.ComponentModel;
using IxreRia.Actions;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// A named action a key runs: its action lists (press/release or a single list) and how its key label looks
    /// (font and colours). Library and default actions are shared (State Action); custom actions belong to one profile.
    /// </summary>
    public class Action : IxreRia.Actions.IEditableActionCollection, INotifyPropertyChanged
    {
        /// <summary>Font of a new action's label.</summary>
        internal const string DefaultFontName = "Segoe UI";

        private string name = string.Empty;
        private string toolTip;
        private string fontFamilyName = DefaultFontName;
        private double fontSize = 12;
        private System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
        private FontWeightEnum fontWeight = FontWeightEnum.Normal;
        private System.Drawing.Color backgroundColor = System.Drawing.Color.FromArgb(255, 40, 40, 40);
        private System.Drawing.Color foreColor = System.Drawing.Color.WhiteSmoke;

        /// <summary>
        /// A new action with a new ID and empty press and release lists.
        /// </summary>
        public Action()
        {
            ID = Guid.NewGuid();
            ActionLists = new ActionListCollection();
        }

        /// <summary>
        /// Raised when a shown property (name, tooltip, font, colours) changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The action lists (Press and Release, or SinglePress).
        /// </summary>
        public IxreRia.Actions.ActionListCollection ActionLists { get; set; }

        /// <summary>
        /// Background colour of the key label.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; OnPropertyChanged("BackgroundColor"); }
        }

        /// <summary>
        /// Font of the key label. Built from the stored family name when read.
        /// </summary>
        public System.Drawing.FontFamily FontFamily
        {
            get
            {
                try
                {
                    return new System.Drawing.FontFamily(fontFamilyName);
                }
                catch (ArgumentException)
                {
                    return System.Drawing.FontFamily.GenericSansSerif;
                }
            }
            set
            {
                fontFamilyName = value != null ? value.Name : DefaultFontName;
                OnPropertyChanged("FontFamily");
            }
        }

        /// <summary>
        /// Family name of <see cref="FontFamily"/> (what profiles store).
        /// </summary>
        public string FontFamilyName
        {
            get { return fontFamilyName; }
            set { fontFamilyName = string.IsNullOrEmpty(value) ? DefaultFontName : value; OnPropertyChanged("FontFamily"); }
        }

        /// <summary>
        /// Font size of the key label.
        /// </summary>
        public double FontSize
        {
            get { return fontSize; }
            set { fontSize = value; OnPropertyChanged("FontSize"); }
        }

        /// <summary>
        /// Font style of the key label.
        /// </summary>
        public System.Drawing.FontStyle FontStyle
        {
            get { return fontStyle; }
            set { fontStyle = value; OnPropertyChanged("FontStyle"); }
        }

        /// <summary>
        /// Font weight of the key label.
        /// </summary>
        public IxreRia.BLManager.Entities.FontWeightEnum FontWeight
        {
            get { return fontWeight; }
            set { fontWeight = value; OnPropertyChanged("FontWeight"); }
        }

        /// <summary>
        /// Text colour of the key label.
        /// </summary>
        public System.Drawing.Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnPropertyChanged("ForeColor"); }
        }

        /// <summary>
        /// ID of the action; mappings refer to it.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Set when the user deleted the action; it is not stored and its keys fall back to their defaults.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Set when the action was edited since it was loaded or saved.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Set for an action made in this session (nothing stored to go back to).
        /// </summary>
        public bool IsFresh { get; set; }

        /// <summary>
        /// Name of the action (the key label).
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value ?? string.Empty; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Origin of the action.
        /// </summary>
        public IxreRia.BLManager.Entities.ActionStateEnum State { get; set; }

        /// <summary>
        /// Tooltip of the key label (null for none).
        /// </summary>
        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; OnPropertyChanged("ToolTip"); }
        }

        /// <summary>
        /// A copy with its own action lists, of the same class, with the same ID (callers give a copy a new ID).
        /// </summary>
        public IxreRia.BLManager.Entities.Action Clone()
        {
            Action copy = (Action)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.ActionLists = CopyLists(ActionLists);
            return copy;
        }

        /// <summary>
        /// Stores the action in the stored profile <paramref name="userProfileId"/> (replacing the stored action with
        /// the same ID) and clears <see cref="IsDirty"/>. Nothing is stored for a default or unknown profile.
        /// </summary>
        /// <param name="p0">unused</param>
        /// <param name="userProfileId">ID of the master profile the action belongs to</param>
        public void Save(bool p0, Guid userProfileId)
        {
            ProfileStore.Update(userProfileId, file =>
            {
                file.Actions.RemoveAll(a => a.ID == ID);
                if (!IsDeleted)
                {
                    file.Actions.Add(ActionData.From(this));
                }
            });
            IsDirty = false;
        }

        /// <summary>
        /// Takes over name, tooltip, font, colours and (a copy of) the action lists of <paramref name="source"/>.
        /// </summary>
        internal void CopyContentFrom(Action source)
        {
            Name = source.Name;
            ToolTip = source.ToolTip;
            FontFamilyName = source.FontFamilyName;
            FontSize = source.FontSize;
            FontStyle = source.FontStyle;
            FontWeight = source.FontWeight;
            BackgroundColor = source.BackgroundColor;
            ForeColor = source.ForeColor;
            ActionLists = CopyLists(source.ActionLists);
        }

        /// <summary>
        /// True when one of the action lists presses the key (page, usage).
        /// </summary>
        internal bool PressesKey(int page, int usage)
        {
            if (ActionLists == null || ActionLists.Collection == null)
            {
                return false;
            }
            foreach (ActionList list in ActionLists.Collection.Values)
            {
                if (list == null)
                {
                    continue;
                }
                foreach (ActionAbstract item in list)
                {
                    KeyboardAction key = item as KeyboardAction;
                    if (key != null && key.PressKey && key.HidPage == page && key.HidId == usage)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Action lists holding the given press and release lists.
        /// </summary>
        internal static ActionListCollection NewLists(ActionList press, ActionList release)
        {
            return new ActionListCollection { press = press, release = release };
        }

        /// <summary>
        /// A deep copy of action lists (null for null).
        /// </summary>
        internal static ActionListCollection CopyLists(ActionListCollection source)
        {
            if (source == null)
            {
                return null;
            }
            ActionListCollection copy = new ActionListCollection();
            copy.Collection = new Dictionary<ActionListCollection.ActionListType, ActionList>();
            if (source.Collection != null)
            {
                foreach (KeyValuePair<ActionListCollection.ActionListType, ActionList> pair in source.Collection)
                {
                    copy.Collection[pair.Key] = pair.Value != null ? pair.Value.Clone() : null;
                }
            }
            return copy;
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/>.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
