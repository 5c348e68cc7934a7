/*
 * Converts action lists to two text forms: a readable line with part boundaries for the user, and
 * a JSON array that reads back through a small built-in reader. Writing reflects over each
 * action's public read/write properties, emits them as JSON fields, skips null values and recurses
 * into nested action lists. Reading runs the other way: JsonReader turns the text into
 * dictionaries, lists, strings, doubles and booleans. ToActionList, ToAction and ToValue then map
 * those onto new action objects, passing a location string down so every FormatException says
 * where it failed. A JsonReader holds only the text and a cursor, so each parse needs its own
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Localization;

namespace IxreRia.Actions
{
    /// <summary>
    /// Turns action lists into text and back: the text a user reads for a list (<see cref="UserStringFromData"/>)
    /// and the JSON text the script editor shows and reads (<see cref="JSONFromData"/>, <see cref="DataFromJSON"/>).
    /// The JSON form is an array with one object per action: "Type" (Keyboard, Delay, MouseMove, Clipboard,
    /// External, Special) and the action's properties, e.g.
    /// <c>[{"Type": "Keyboard", "HidPage": 7, "HidId": 4, "PressKey": true, "GenericName": "A"}, {"Type": "Delay", "Miliseconds": 50}]</c>.
    /// </summary>
    public class ActionListParser
    {
        /// <summary>
        /// These are the only types DataFromJSON can create. A "Type" value matches one by class
        /// name with or without the "Action" suffix, so "Delay" and "DelayAction" both give
        /// DelayAction.
        /// </summary>
        private static readonly Type[] ActionTypes =
        {
            typeof(KeyboardAction), typeof(DelayAction), typeof(MouseMoveAction),
            typeof(ClipboardAction), typeof(ExternalAction), typeof(SpecialAction)
        };

        /// <summary>
        /// Creates a parser.
        /// </summary>
        public ActionListParser() { }

        #region User string

        /// <summary>
        /// The text a user reads for <paramref name="actions"/>: one part per action, separated by spaces
        /// (a key press "A↓", a release "A↑", a delay "50 ms", any other action its readable text), and the
        /// boundaries of the parts in <see cref="UserStringStruct.ColorIndex"/> (0, end of part 1, end of part 2, ...).
        /// </summary>
        public IxreRia.Actions.UserStringStruct UserStringFromData(IxreRia.Actions.ActionList actions)
        {
            // The part texts and their boundaries are built together, so text.Length at each step
            // is the position recorded in index.
            StringBuilder text = new StringBuilder();
            List<int> index = new List<int> { 0 };
            if (actions != null)
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    ActionAbstract action = actions[i];
                    // A null entry gives neither a part nor a boundary, so it leaves no trace in
                    // the string or in ColorIndex.
                    if (action == null)
                    {
                        continue;
                    }
                    // The separating space is counted into the previous part, so that part's end
                    // moves past it. "A↓" then "A↑" gives index [0, 2] and then [0, 3, 5], so each
                    // boundary is also where the next part starts.
                    if (text.Length > 0)
                    {
                        text.Append(' ');
                        index[index.Count - 1] = text.Length;
                    }
                    text.Append(UserPart(action));
                    index.Add(text.Length);
                }
            }
            return new UserStringStruct { UserString = text.ToString(), ColorIndex = index };
        }

        private static string UserPart(ActionAbstract action)
        {
            KeyboardAction key = action as KeyboardAction;
            if (key != null)
            {
                // A press gets a down arrow and a release gets an up arrow, appended to the key's
                // name.
                return key.KeyName + (key.PressKey ? "\u2193" : "\u2191");
            }
            DelayAction delay = action as DelayAction;
            if (delay != null)
            {
                // The unit text goes through the localization lookup, so its wording can change
                // with the language. {0} takes the delay's Miliseconds.
                return string.Format(new LString("{e06640f8-c483-46ed-9758-8d2db72789ba}", "{0} ms").Translated, delay.Miliseconds);
            }
            return action.ToReadableString();
        }

        #endregion

        #region JSON

        /// <summary>
        /// The JSON text of <paramref name="actions"/> (null = empty list "[]"), one action a line.
        /// </summary>
        public static string JSONFromData(IxreRia.Actions.ActionList actions)
        {
            // Null and empty both give "[]". Otherwise each action goes on its own line, indented
            // two spaces, with CRLF line breaks.
            if (actions == null || actions.Count == 0)
            {
                return "[]";
            }
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < actions.Count; i++)
            {
                // Two actions give "[\r\n  {...},\r\n  {...}\r\n]", with the comma leading each
                // line after the first.
                sb.Append(i == 0 ? "\r\n  " : ",\r\n  ");
                WriteAction(sb, actions[i]);
            }
            return sb.Append("\r\n]").ToString();
        }

        /// <summary>
        /// Reads the list from its JSON text; blank text is an empty list. Text that is not such a list
        /// (bad JSON, an unknown type or field, a value of the wrong kind or out of range) throws a
        /// FormatException whose message says what and where.
        /// </summary>
        public static IxreRia.Actions.ActionList DataFromJSON(string text)
        {
            if (text == null || text.Trim().Length == 0)
            {
                return new ActionList();
            }
            JsonReader reader = new JsonReader(text);
            object value = reader.ReadValue();
            reader.ExpectEnd();
            return ToActionList(value, "the text");
        }

        private static void WriteAction(StringBuilder sb, ActionAbstract action)
        {
            // A null entry is written as the JSON literal null and gets no object.
            if (action == null)
            {
                sb.Append("null");
                return;
            }
            string name = action.GetType().Name;
            sb.Append("{\"Type\": ");
            // The "Action" suffix is dropped, so "KeyboardAction" becomes "Keyboard". ToAction
            // accepts either form.
            WriteString(sb, name.EndsWith("Action") ? name.Substring(0, name.Length - 6) : name);
            // Every public read/write property becomes a field, including GenericName from the
            // base class. Null values are left out, so on reading those properties keep whatever
            // the constructor gave them.
            foreach (PropertyInfo property in Properties(action.GetType()))
            {
                object value = property.GetValue(action, null);
                if (value == null)
                {
                    continue;
                }
                sb.Append(", ");
                WriteString(sb, property.Name);
                sb.Append(": ");
                // A nested list, such as a clipboard action's StartKey or EndKey, is written
                // inline on one line as a bare array. Its LastEditorIndex is not written, so a
                // list read back from JSON has -1.
                if (value is ActionList)
                {
                    ActionList list = (ActionList)value;
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        sb.Append(i == 0 ? "" : ", ");
                        WriteAction(sb, list[i]);
                    }
                    sb.Append(']');
                }
                else if (value is string)
                {
                    WriteString(sb, (string)value);
                }
                else if (value is bool)
                {
                    sb.Append((bool)value ? "true" : "false");
                }
                else if (value is double)
                {
                    // The "R" format writes a double that parses back to the same value. The
                    // invariant culture keeps the decimal point as '.' in every locale.
                    sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
                }
                else
                {
                    // Remaining values, such as the integer HID fields, are written with the
                    // invariant culture so that no local number formatting appears.
                    sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            sb.Append('}');
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// The public read/write properties of an action type: the fields of its JSON object.
        /// </summary>
        private static List<PropertyInfo> Properties(Type type)
        {
            List<PropertyInfo> result = new List<PropertyInfo>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because they need arguments. Properties without a setter
                // are left out of the JSON, and on reading ToAction rejects them as unknown
                // fields.
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    result.Add(property);
                }
            }
            return result;
        }

        private static ActionList ToActionList(object value, string where)
        {
            // JsonReader returns arrays as List<object>, so any other value here is rejected.
            List<object> items = value as List<object>;
            if (items == null)
            {
                throw new FormatException(string.Format("{0}: a list of actions [ ... ] is expected", where));
            }
            ActionList list = new ActionList();
            for (int i = 0; i < items.Count; i++)
            {
                // Locations use 1-based numbers, for example "the text, action 2". A nested list
                // extends its parent's location, as in "the text, action 1, StartKey, action 3".
                list.Add(ToAction(items[i], string.Format("{0}, action {1}", where, i + 1)));
            }
            return list;
        }

        private static ActionAbstract ToAction(object value, string where)
        {
            Dictionary<string, object> fields = value as Dictionary<string, object>;
            if (fields == null)
            {
                throw new FormatException(where + ": an action { ... } is expected");
            }
            object typeName;
            // A non-string Type, such as a number, is reported the same way as a missing one.
            if (!fields.TryGetValue("Type", out typeName) || !(typeName is string))
            {
                throw new FormatException(where + ": \"Type\" is missing");
            }
            Type type = Array.Find(ActionTypes, t => t.Name == (string)typeName + "Action" || t.Name == (string)typeName);
            if (type == null)
            {
                throw new FormatException(string.Format("{0}: unknown action type \"{1}\"", where, typeName));
            }
            // Activator needs a public parameterless constructor on each action type. Fields
            // absent from the JSON keep the constructor's values.
            ActionAbstract action = (ActionAbstract)Activator.CreateInstance(type);
            List<PropertyInfo> properties = Properties(type);
            // Fields are applied in text order. Duplicate names have already been rejected by the
            // reader.
            foreach (KeyValuePair<string, object> field in fields)
            {
                if (field.Key == "Type")
                {
                    continue;
                }
                PropertyInfo property = properties.Find(p => p.Name == field.Key);
                if (property == null)
                {
                    throw new FormatException(string.Format("{0}: unknown field \"{1}\"", where, field.Key));
                }
                // The field name is appended to the location, for example "the text, action 1,
                // HidId".
                property.SetValue(action, ToValue(field.Value, property.PropertyType, where + ", " + field.Key), null);
            }
            return action;
        }

        private static object ToValue(object value, Type type, string where)
        {
            if (type == typeof(ActionList))
            {
                // JSON null for a list field gives an empty list rather than null.
                return value == null ? new ActionList() : ToActionList(value, where);
            }
            if (type == typeof(string))
            {
                // null is accepted for a text field and leaves it null.
                if (value != null && !(value is string))
                {
                    throw new FormatException(where + ": a text \"...\" is expected");
                }
                return value;
            }
            if (type == typeof(bool))
            {
                // Only a JSON boolean is accepted, so 0 and 1 are rejected for a bool field.
                if (!(value is bool))
                {
                    throw new FormatException(where + ": true or false is expected");
                }
                return value;
            }
            // Every other property type is treated as numeric, and JsonReader delivers all numbers
            // as double.
            if (!(value is double))
            {
                throw new FormatException(where + ": a number is expected");
            }
            double number = (double)value;
            // Integer targets need a whole value: 4 or 4.0 is accepted, and 4.5 is rejected.
            if (type != typeof(double) && number != Math.Floor(number))
            {
                throw new FormatException(where + ": a whole number is expected");
            }
            try
            {
                // ChangeType throws OverflowException when the value does not fit the target type,
                // for example 70000 for a ushort field. It is rethrown as a FormatException with
                // the location.
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                throw new FormatException(string.Format("{0}: {1} is out of range", where, number.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Reads JSON values: objects (Dictionary), arrays (List), strings, numbers (double), true, false, null.
        /// </summary>
        private class JsonReader
        {
            /// <summary>
            /// The text never changes. pos is the index of the first character not yet consumed,
            /// and every reading method advances it.
            /// </summary>
            private readonly string text;
            private int pos;

            public JsonReader(string text)
            {
                this.text = text;
            }

            /// <summary>
            /// The value's kind is chosen by its first non-space character, with literals and
            /// numbers tried after the brackets and quotes.
            /// </summary>
            public object ReadValue()
            {
                SkipSpace();
                if (pos >= text.Length)
                {
                    throw Error("unexpected end of text");
                }
                char c = text[pos];
                if (c == '{')
                {
                    pos++;
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    // Next consumes the closing brace if it is there, so "{}" gives an empty
                    // dictionary without entering the loop.
                    if (!Next('}'))
                    {
                        do
                        {
                            SkipSpace();
                            if (pos >= text.Length || text[pos] != '"')
                            {
                                throw Error("a field name \"...\" is expected");
                            }
                            string key = ReadString();
                            // A repeated field name is an error rather than a silent overwrite.
                            if (obj.ContainsKey(key))
                            {
                                throw Error("field \"" + key + "\" appears twice");
                            }
                            Expect(':');
                            obj[key] = ReadValue();
                        }
                        while (Next(','));
                        Expect('}');
                    }
                    return obj;
                }
                if (c == '[')
                {
                    pos++;
                    List<object> array = new List<object>();
                    if (!Next(']'))
                    {
                        do
                        {
                            array.Add(ReadValue());
                        }
                        while (Next(','));
                        Expect(']');
                    }
                    return array;
                }
                if (c == '"')
                {
                    return ReadString();
                }
                // Word compares only the exact letters, so in "trueX" it reads true and leaves "X"
                // for the caller. A later Expect or ExpectEnd then reports it.
                if (Word("true"))
                {
                    return true;
                }
                if (Word("false"))
                {
                    return false;
                }
                if (Word("null"))
                {
                    return null;
                }
                // A number is the longest run of sign, digit, point and exponent characters,
                // parsed as a double. "-1.5e3" gives -1500, while a run like "1-2" fails to parse.
                int start = pos;
                while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
                {
                    pos++;
                }
                double number;
                if (pos == start || !double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    // pos is reset so that the error's line and column point at the start of the
                    // bad token.
                    pos = start;
                    throw Error(string.Format("unexpected character '{0}'", text[start]));
                }
                return number;
            }

            public void ExpectEnd()
            {
                // Only whitespace may follow the top-level value.
                SkipSpace();
                if (pos < text.Length)
                {
                    throw Error(string.Format("unexpected character '{0}' after the end", text[pos]));
                }
            }

            private string ReadString()
            {
                StringBuilder sb = new StringBuilder();
                // This skips the opening quote, which callers have already checked.
                pos++;
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        throw Error("unterminated text");
                    }
                    char c = text[pos++];
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= text.Length)
                    {
                        throw Error("unterminated text");
                    }
                    char e = text[pos++];
                    switch (e)
                    {
                        case '"': case '\\': case '/': sb.Append(e); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                throw Error("bad \\u escape");
                            }
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default:
                            throw Error("bad escape \\" + e);
                    }
                }
            }

            private bool Word(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) == 0)
                {
                    pos += word.Length;
                    return true;
                }
                return false;
            }

            private bool Next(char c)
            {
                // Whitespace is skipped before the check, and c is consumed only when it is the
                // next character.
                SkipSpace();
                if (pos < text.Length && text[pos] == c)
                {
                    pos++;
                    return true;
                }
                return false;
            }

            private void Expect(char c)
            {
                if (!Next(c))
                {
                    throw Error(string.Format("'{0}' is expected", c));
                }
            }

            private void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
            }

            private FormatException Error(string what)
            {
                int line = 1;
                int column = 1;
                for (int i = 0; i < pos && i < text.Length; i++)
                {
                    if (text[i] == '\n')
                    {
                        line++;
                        column = 1;
                    }
                    else
                    {
                        column++;
                    }
                }
                return new FormatException(string.Format("{0} (line {1}, column {2})", what, line, column));
            }
        }

        #endregion
    }
}
