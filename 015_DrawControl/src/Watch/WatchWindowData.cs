/*
 * Holds one watch window's ordered list of watched entries and its window index, and copies,
 * edits, refreshes and persists that list. The copy constructor builds new entry objects, so a
 * backup made from it shares no DrawEntryM with the live list. UpdateEntriesAddress looks each
 * entry's address up again in DCControl.DBFileData and drops any entry that no longer resolves.
 * SaveToXml writes a WatchWndData element holding WindowIdx and then one Entry element per entry,
 * in list order, which is the layout LoadFromXml reads back.
 */
using DrawControl.Watch.Models;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DrawControl.Enums;
using QualaTix;

namespace DrawControl.Watch
{
    public class WatchWindowData
    {
        public const string XmlWatchWndTag = "WatchWndData";
        public const string XmlWindowIdxTag = "WindowIdx";

        public int WindowIdx { get; set; }
        public List<DrawEntryM> EntriesData { get; set; } = new List<DrawEntryM>();

        public WatchWindowData(int wndIdx)
        {
            WindowIdx = wndIdx;
        }

        public WatchWindowData(WatchWindowData other)
        {
            WindowIdx = other.WindowIdx;
            // Each entry is copied through DrawEntryM's copy constructor, so the copies start
            // disconnected, not in tune and showing "N/A".
            for (int i = 0; i < other.EntriesData.Count; i++)
            {
                EntriesData.Add(new DrawEntryM(other.EntriesData[i]));
            } 
        }

        public void AddEntry(DrawEntryM entry)
        {
            EntriesData.Add(entry);
        }

        /// <summary>
        /// idx must lie between 0 and Count inclusive, or List.Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void AddEntry(int idx, DrawEntryM entry)
        {
            EntriesData.Insert(idx, entry);
        }

        /// <summary>
        /// List.Remove uses the default comparer, and DrawEntryM's Equals(DrawEntryM) is not an
        /// override, so this removes the same instance, not an entry with an equal VariableName.
        /// </summary>
        public void RemoveEntry(DrawEntryM entryM)
        {
            EntriesData.Remove(entryM);
        }

        public void RemoveAllEntries()
        {
            EntriesData.Clear();
        }

        public void UpdateEntriesAddress()
        {
            // Walking from the end means removing entry i shifts only entries already visited;
            // with three entries, dropping index 2 leaves indexes 0 and 1 where they were.
            for (int i = EntriesData.Count - 1; i >= 0 ; i--)
            {
                DrawEntryM entry = EntriesData[i];
                // Every entry's Address is overwritten, even one loaded from XML; a null result
                // means the variable is no longer found, and the entry is removed.
                entry.Address = DCControl.DBFileData.GetAddress(entry.SchemeAxis, entry.VariableName);
                if (entry.Address == null)
                {
                    RemoveEntry(entry);
                }                
            }
        }

        public void UpdateDCMode(DCModes mode, string schemeAxis)
        {
            // Only entries on the given scheme axis change mode; the others keep their current
            // InTune state.
            List<DrawEntryM> entries = EntriesData.Where(e => e.SchemeAxis == schemeAxis).ToList();
            foreach (DrawEntryM e in entries)
            {
                e.ChangeMode(mode);
            }
        }
        public void Disconnect()
        {
            EntriesData.ForEach(wd => wd.Disconnect());
        }

        /// <summary>
        /// If the element has no WindowIdx child, WindowIdx stays 0.
        /// </summary>
        public WatchWindowData(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
        }

        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement wndDataNode = xmlElement.OwnerDocument.CreateElement(XmlWatchWndTag);
            context.WriteInt(WindowIdx, XmlWindowIdxTag, wndDataNode);
            for (int i = 0; i < EntriesData.Count; i++)
            {
                EntriesData[i].SaveToXml(wndDataNode, context);
            }
            xmlElement.AppendChild(wndDataNode);
        }

        /// <summary>
        /// Unknown child elements are skipped, and entries are appended without clearing
        /// EntriesData first. A WindowIdx that is not an integer aborts the load with an exception.
        /// </summary>
        public void LoadFromXml(XmlElement xmlElement)
        {
            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                if (node is XmlElement elem)
                {
                    switch (elem.Name)
                    {
                        case XmlWindowIdxTag:
                            if (!int.TryParse(elem.InnerText, out int res))
                            {
                                throw new Exception(Local.Format(Local.LoadFromXml_ErrorParsingNode, XmlWindowIdxTag));
                            }
                            WindowIdx = res;
                            break;
                        case DrawEntryM.XmlEntryTag:
                            EntriesData.Add(new DrawEntryM(elem));
                            break;
                    }
                }
            }
        }
    }
}
