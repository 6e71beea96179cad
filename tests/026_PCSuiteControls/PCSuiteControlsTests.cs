/*
 * Tests three things. First, adding, selecting and removing in the list manager model. Second,
 * selection in the controller message list loaded from a tab-separated offline file. Third,
 * per-axis saving of snapshot slot flags. The list model asks its owner for each new item through
 * an event and reports selection and removal through events; the snapshot handler stores its flags
 * under a key and the current axis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PCSuiteControls;
using PCSuiteControls.ControllerMessageList;
using PCSuiteControls.ListManager;
using SyvaZo.Services;
using Xunit;

namespace Tests.PCSuiteControlsTests
{
    public class ListManagerModelTests
    {
        [Fact]
        public void AddsWhatTheOwnerGivesUpToTheLimit()
        {
            var model = new ListManagerModel(2);
            int next = 0;
            // The handler returns item1, then null on its second call, then item3, because next is
            // compared before it is incremented.
            model.RequestItemToAdd += () => next++ == 1 ? null : (object)$"item{next}";
            var selected = new List<object>();
            model.SelectedItemChanged += selected.Add;

            Assert.True(model.AddItem());
            // The owner refuses the second request.
            Assert.False(model.AddItem());
            Assert.True(model.AddItem());
            // The fourth call fails because the list already holds its limit of two.
            Assert.False(model.AddItem());

            Assert.Equal(new[] { "item1", "item3" }, model.GetCastedItemsList<string>());
            // Each added item becomes selected, so the last one added, at index 1, ends up
            // selected.
            Assert.Equal(1, model.ListSelectedIndex);
            Assert.Equal(new object[] { "item1", "item3" }, selected);
        }

        [Fact]
        public void RemovingKeepsTheLastItemWhenAskedAndReportsEachRemoval()
        {
            var model = new ListManagerModel(int.MaxValue) { DontRemoveLast = true };
            model.InitList(new[] { "a", "b", "c" });
            var removed = new List<object>();
            model.ItemRemoved += removed.Add;

            model.RemoveItems(new object[] { "b" });
            Assert.Equal("c", model.ListSelectedItem);

            model.RemoveItems(new object[] { "a", "c" });
            // With DontRemoveLast, asking for a and c removes only a and keeps c as the one
            // remaining item. Only actual removals are reported.
            Assert.Equal(new object[] { "b", "a" }, removed);
            Assert.Equal(new[] { "c" }, model.GetCastedItemsList<string>());

            model.RemoveAll();
            Assert.Empty(model.ListItems);
            Assert.Null(model.ListSelectedItem);
            // RemoveAll ignores DontRemoveLast: it empties the list, clears the selection and
            // reports c as the third removal.
            Assert.Equal(3, removed.Count);
        }
    }

    public class ControllerMessageListMTests
    {
        private static ControllerMessagesContainer LoadOffline()
        {
            string file = Path.GetTempFileName();
            // The '#' line is a header, and each other line holds one message's columns separated
            // by tabs.
            File.WriteAllText(file,
                "# mnemonic\tcan\ttype\tflags\tmaxIdx\tmin\tmax\tdefault\n" +
                "MotorOn\t10\tint\tA\t0\t0\t1\t0\n" +
                "PosRef\t20\tlong\tA\t4\t-100\t100\t0\n");
            var container = new ControllerMessagesContainer();
            // An empty string from InitContainerFromFile means the file loaded.
            Assert.Equal("", container.InitContainerFromFile(file));
            File.Delete(file);
            return container;
        }

        [Fact]
        public void SelectsByMnemonicOrCanCodeAndClearsOnUnknown()
        {
            var list = new ControllerMessageListM();
            list.RefreshControllerData(LoadOffline());
            var events = new List<MessageData>();
            list.MessageSelectionChangedEvent += events.Add;

            // The mnemonic lookup ignores case.
            list.SetSelectionByMnemonic("posref");
            Assert.Equal("PosRef", list.SelectedMessage.Mnemonic);
            list.SetSelectionByCanCode(10);
            Assert.Equal("MotorOn", list.SelectedMessage.Mnemonic);
            list.SetSelectionByCanCode(99);
            Assert.Null(list.SelectedMessage);

            // Every selection change raises the event, including the clear to null for an unknown
            // CAN code.
            Assert.Equal(new[] { "PosRef", "MotorOn", null }, events.ConvertAll(m => m?.Mnemonic));
            list.ClearLists();
            Assert.Empty(list.Messages);
        }
    }

    public class SnapshotConfigHandlerTests
    {
        [Fact]
        public void SlotEnableFlagsAreSavedPerAxisAndReadBack()
        {
            // A fresh GUID in the key keeps values saved by earlier runs or other tests from being
            // read back.
            string key = "Tests_Snapshot_" + Guid.NewGuid().ToString("N");
            var writer = new SnapshotConfigHandler(3) { Axis = "B" };
            writer.IsParamsSelectionsEnable[0] = true;
            writer.IsParamsSelectionsEnable[2] = true;
            writer.SaveIsParamSelectionEnable(key);

            var reader = new SnapshotConfigHandler(3) { Axis = "B" };
            reader.LoadIsParamSelectionEnable(key);
            Assert.Equal(new[] { true, false, true }, reader.IsParamsSelectionsEnable);

            // Another axis has its own flags, none stored yet.
            var otherAxis = new SnapshotConfigHandler(3) { Axis = "C" };
            otherAxis.LoadIsParamSelectionEnable(key);
            Assert.Equal(new[] { false, false, false }, otherAxis.IsParamsSelectionsEnable);
        }

        [Fact]
        public void FlagsSavedForFewerSlotsFillTheFirstSlots()
        {
            string key = "Tests_Snapshot_" + Guid.NewGuid().ToString("N");
            var writer = new SnapshotConfigHandler(2) { Axis = "A" };
            writer.IsParamsSelectionsEnable[1] = true;
            writer.SaveIsParamSelectionEnable(key);

            var reader = new SnapshotConfigHandler(3) { Axis = "A" };
            reader.LoadIsParamSelectionEnable(key);
            // The two saved flags fill slots 0 and 1, and the third slot stays false.
            Assert.Equal(new[] { false, true, false }, reader.IsParamsSelectionsEnable);
        }
    }
}
