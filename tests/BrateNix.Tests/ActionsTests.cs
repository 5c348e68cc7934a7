/*
 * Round-trip and validation tests for action lists. Lists are built in code, split and recombined
 * into press and release halves, checked for unreleased keys, turned into JSON, display text, XML
 * and compact binary, and read back. Equality is judged by comparing the compact binary bytes of
 * both sides rather than by comparing objects. The last test checks that the name tables used by
 * the key editor only list valid usages under unique names.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using IxreRia.Actions;
using Xunit;
using ZEngineLib.CommunicationsManager;

namespace BrateNix.Tests
{
    public class ActionsTests
    {
        /// <summary>
        /// The action's name is looked up in HardcodedHIDNames, so every key built here carries the
        /// name the table gives for that page and id.
        /// </summary>
        private static KeyboardAction Key(uint page, uint id, bool press)
        {
            return new KeyboardAction(page, id, press, HardcodedHIDNames.GetName(page, id), false);
        }

        /// <summary>
        /// The compact binary form of a list: equal bytes mean equal actions and fields.
        /// </summary>
        private static byte[] Bytes(params ActionList[] lists)
        {
            // All lists go into one stream in argument order, so Bytes(press, release) also checks
            // which half each action landed in, not just the overall sequence.
            MemoryStream mem = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(mem);
            foreach (ActionList list in lists)
            {
                ActionList.SerializeBinaryWriterCompact(list, bw);
            }
            bw.Flush();
            return mem.ToArray();
        }

        private static ActionList Recorded()
        {
            // Ctrl+C as the recorder writes it with delays on.
            return new ActionList
            {
                new DelayAction(10), Key(7, 0xE0, true), new DelayAction(20), Key(7, 0x06, true),
                new DelayAction(30), Key(7, 0x06, false), new DelayAction(40), Key(7, 0xE0, false)
            };
        }

        private static ActionList Mixed()
        {
            // The command mixes quotes, an ampersand, angle brackets and a non-ASCII letter, so
            // each text format must escape and restore them exactly.
            ClipboardAction clip = new ClipboardAction { Command = "say \"hi\" & <ok> \u00e9", Delay = 250 };
            clip.StartKey.Add(Key(7, 0x28, true));
            clip.StartKey.Add(Key(7, 0x28, false));
            clip.EndKey.Add(Key(12, 0xE9, true));
            clip.EndKey.Add(Key(12, 0xE9, false));
            return new ActionList
            {
                Key(9, 1, true), new DelayAction(5), Key(9, 1, false), clip,
                new ExternalAction("\"C:\\Program Files\\app.exe\" -x", false),
                new MouseMoveAction(-3.5, 12), new SpecialAction(3, 1, 70000, false)
            };
        }

        [Fact]
        public void RecordedSequenceResplitsAtLastPressAndCombinesBack()
        {
            ActionList recorded = Recorded();
            byte[] before = Bytes(recorded);
            ActionList press, release;
            // KeyboardRecorderControl.Save after a recording: everything is in the edited list.
            ActionList.Resplit(recorded, new ActionList(), out press, out release);

            // The last press in the eight actions is at index 3, so press takes the first four
            // (delay 10, press, delay 20, press) and release begins with the delay of 30 that
            // follows.
            Assert.Equal(4, press.Count);
            Assert.True(((KeyboardAction)press.Last()).PressKey);
            Assert.IsType<DelayAction>(release[0]);
            Assert.Equal(Bytes(recorded), Bytes(ActionList.Combine(press, release)));
            // The snapshot taken before Resplit shows that splitting leaves its input list
            // unchanged.
            Assert.Equal(before, Bytes(recorded));

            // Shown again (press edited, release aside) and saved unchanged: the same split.
            ActionList press2, release2;
            // Splitting an already split pair again must give the same halves, so that saving an
            // unchanged macro does not move actions between them.
            ActionList.Resplit(press, release, out press2, out release2);
            Assert.Equal(Bytes(press, release), Bytes(press2, release2));

            // No key press at all: the whole list runs on press.
            ActionList.Resplit(new ActionList { new ExternalAction("a.exe", false) }, null, out press, out release);
            Assert.Single(press);
            Assert.Empty(release);
        }

        [Fact]
        public void CheckAllKeysReleasedWantsEveryPressedKeyReleased()
        {
            ActionList press, release;
            // With a null release list, the whole recorded list is split here as well.
            ActionList.Resplit(Recorded(), null, out press, out release);
            Assert.True(ActionListCollection.CheckAllKeysReleased(press, release));
            // An empty press list with a null release list counts as all keys released.
            Assert.True(ActionListCollection.CheckAllKeysReleased(new ActionList(), null));

            // Ctrl left down.
            Assert.False(ActionListCollection.CheckAllKeysReleased(press, new ActionList { release[0], release[1], release[2] }));
            // A key released that was never pressed.
            Assert.False(ActionListCollection.CheckAllKeysReleased(new ActionList { Key(7, 4, false) }, new ActionList()));
            // Same usage id on another page is another key.
            Assert.False(ActionListCollection.CheckAllKeysReleased(new ActionList { Key(7, 1, true) }, new ActionList { Key(9, 1, false) }));
        }

        [Fact]
        public void JsonTextReadsBackToEqualList()
        {
            ActionList list = Mixed();
            string json = ActionListParser.JSONFromData(list);
            Assert.Equal(Bytes(list), Bytes(ActionListParser.DataFromJSON(json)));
            // A null list turns into text that reads back as an empty list, not null.
            Assert.Empty(ActionListParser.DataFromJSON(ActionListParser.JSONFromData(null)));
        }

        [Theory]
        [InlineData("[{\"Type\": \"Keyboard\", \"HidId\": 4")]
        [InlineData("{\"Type\": \"Delay\"}")]
        [InlineData("[{\"Type\": \"Teleport\"}]")]
        [InlineData("[{\"HidId\": 4}]")]
        [InlineData("[{\"Type\": \"Keyboard\", \"Colour\": 4}]")]
        [InlineData("[{\"Type\": \"Keyboard\", \"HidId\": \"A\"}]")]
        [InlineData("[{\"Type\": \"Keyboard\", \"HidPage\": 70000}]")]
        [InlineData("[{\"Type\": \"Delay\", \"Miliseconds\": 1.5}]")]
        [InlineData("[{\"Type\": \"Clipboard\", \"StartKey\": [{\"Type\": \"Delay\", \"Miliseconds\": -1}]}]")]
        [InlineData("[] x")]
        public void BadJsonTextIsRefused(string text)
        {
            // TextActionListEditor.CheckIsValid shows the exception's message.
            FormatException ex = Assert.Throws<FormatException>(() => ActionListParser.DataFromJSON(text));
            // Every row must fail with FormatException: cut-off text, an object where a list is
            // expected, an unknown type, a missing Type, an unknown field, a text id, a page that
            // is too large, a fractional delay, a negative delay nested in StartKey, and trailing
            // text.
            Assert.False(string.IsNullOrEmpty(ex.Message));
        }

        [Fact]
        public void UserStringNamesKeysByHidNamesInShadedParts()
        {
            ActionList list = new ActionList
            {
                new KeyboardAction(7, 0x04, true, "wrong", false), new DelayAction(50), new KeyboardAction(7, 0x04, false, null, false),
                Key(9, 1, true), Key(12, 0xCD, false)
            };
            UserStringStruct us = new ActionListParser().UserStringFromData(list);

            // ColorIndex holds the start offset of each shaded part plus a final end offset, so
            // for five actions it has six entries, and part i is the trimmed text between entries
            // i and i+1.
            string[] parts = Enumerable.Range(0, us.ColorIndex.Count - 1)
                .Select(i => us.UserString.Substring(us.ColorIndex[i], us.ColorIndex[i + 1] - us.ColorIndex[i]).Trim()).ToArray();
            // The name "wrong" and the null name given to the first and third actions are ignored,
            // because both parts read "A" from the HID table.
            Assert.Equal(new[] { "A\u2193", "50 ms", "A\u2191", "Left Button\u2193", "Play/Pause\u2191" }, parts);
            Assert.Equal(us.UserString.Length, us.ColorIndex.Last());
            // An empty list still gives a single offset of 0.
            Assert.Equal(new[] { 0 }, new ActionListParser().UserStringFromData(new ActionList()).ColorIndex);
        }

        [Fact]
        public void ClipboardAndExternalActionsKeepFieldsThroughXmlSerializer()
        {
            ActionListCollection coll = new ActionListCollection();
            ActionList single = Mixed();
            single.LastEditorIndex = 4;
            // Removing the Press and Release entries leaves only SinglePress, which is the state
            // IsSingleAction checks for after the round trip.
            coll.Collection.Remove(ActionListCollection.ActionListType.Press);
            coll.Collection.Remove(ActionListCollection.ActionListType.Release);
            coll.Add(ActionListCollection.ActionListType.SinglePress, single);

            XmlSerializer xs = new XmlSerializer(typeof(ActionListCollection));
            StringWriter sw = new StringWriter();
            xs.Serialize(sw, coll);
            ActionListCollection back = (ActionListCollection)xs.Deserialize(new StringReader(sw.ToString()));

            Assert.True(back.IsSingleAction());
            // Deserializing must not create the press list for a single-action collection.
            Assert.Null(back.press);
            ActionList read = back.Collection[ActionListCollection.ActionListType.SinglePress];
            // LastEditorIndex is an editor field that must survive XML serialization along with
            // the actions.
            Assert.Equal(4, read.LastEditorIndex);
            Assert.Equal(Bytes(single), Bytes(read));
            ClipboardAction clip = (ClipboardAction)read[3];
            Assert.Equal("say \"hi\" & <ok> \u00e9", clip.Command);
            Assert.Equal(0xE9, ((KeyboardAction)clip.EndKey[0]).HidId);
            Assert.Equal("\"C:\\Program Files\\app.exe\" -x", ((ExternalAction)read[4]).Command);
        }

        [Fact]
        public void CompactBinaryListsReadBackInOrder()
        {
            // KeyboardRecorderControl copies press and release back to back into one stream.
            ActionList press = Mixed();
            ActionList release = new ActionList { Key(7, 0x2C, false) };
            press.LastEditorIndex = 3;
            // Each DeserializeFromCompactBinaryReader call must read exactly one list and leave
            // the stream at the next one, or release2 would be read from the wrong position.
            BinaryReader br = new BinaryReader(new MemoryStream(Bytes(press, release)));
            ActionList press2 = ActionList.DeserializeFromCompactBinaryReader(br);
            ActionList release2 = ActionList.DeserializeFromCompactBinaryReader(br);

            // The compact form carries LastEditorIndex as well as the actions.
            Assert.Equal(3, press2.LastEditorIndex);
            ClipboardAction clip = (ClipboardAction)press2[3];
            Assert.Equal("say \"hi\" & <ok> \u00e9", clip.Command);
            Assert.Equal(250, clip.Delay);
            Assert.Equal(2, clip.StartKey.Count);
            Assert.Equal("\"C:\\Program Files\\app.exe\" -x", ((ExternalAction)press2[4]).Command);
            Assert.Equal(Bytes(press, release), Bytes(press2, release2));

            // Pasted text that is no action list fails (the recorder shows "Error pasting data").
            Assert.ThrowsAny<Exception>(() => ActionList.DeserializeFromCompactBinaryReader(new BinaryReader(new MemoryStream(new byte[] { 1, 0, 0, 0, 255, 255, 255, 255, 99 }))));
        }

        [Fact]
        public void KeyEditorPageListsHoldValidUsagesWithUniqueNames()
        {
            // Every page that has a display name is checked, so adding a page to PageToName brings
            // its table under these rules.
            foreach (uint page in HardcodedHIDNames.PageToName.Keys)
            {
                var names = HardcodedHIDNames.GetDictByPage(page);
                Assert.NotEmpty(names);
                // KeyActionControl maps a chosen name back to its id, so names must not repeat.
                Assert.Equal(names.Count, names.Values.Distinct().Count());
                Assert.All(names.Keys, id => Assert.True(HIDChecker.IsValid((int)id, (int)page)));
            }
            Assert.Equal("Enter", HIDNames_Standard.GetHIDName("00", 0x28));
            // Edge cases the checker must refuse: usage 0 and 0xA5 on page 7, and usage 4 on page
            // 8.
            Assert.False(HIDChecker.IsValid(0, 7));
            Assert.False(HIDChecker.IsValid(0xA5, 7));
            Assert.False(HIDChecker.IsValid(4, 8));
        }
    }
}
