/*
 * Process-wide singleton that owns the entry lists of the three watch windows. They are created
 * with WindowIdx 1 to 3, but every method addresses them by zero-based list position 0 to 2. Mode
 * changes, address refresh, disconnect and clear are forwarded to all three windows.
 * AddEntryToWatchWnd raises WatchWndEntriesChanged with the zero-based position so the matching
 * view reloads. BackupState and RestoreState give a one-shot undo by deep-copying the lists.
 */
using DrawControl.Watch.Models;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Xml;
using DrawControl.Enums;
using QualaTix;

namespace DrawControl.Watch
{
    public class WatchWindowsDataMngr
    {
        public const int NumOfWatchWindows = 3;
        /// <summary>
        /// Null when no backup is pending; BackupState fills it and RestoreState consumes it.
        /// </summary>
        private List<WatchWindowData> _BackupWatchWnds;

        /// <summary>
        /// Receives the zero-based window position; AddEntryToWatchWnd invokes it after the entry
        /// is added.
        /// </summary>
        public Action<int> WatchWndEntriesChanged { get; set; }

        /// <summary>
        /// Lazy&lt;T&gt; with the default thread-safety mode creates the single instance once, on
        /// first access to Instance.
        /// </summary>
        private static readonly Lazy<WatchWindowsDataMngr> _Lazy = new Lazy<WatchWindowsDataMngr>(() => new WatchWindowsDataMngr());
        
        public static WatchWindowsDataMngr Instance { get { return _Lazy.Value; } }

        private List<WatchWindowData> _WatchWnds = new List<WatchWindowData>();

        private WatchWindowsDataMngr()
        {
            for (int i = 0; i < NumOfWatchWindows; i++)
            {
                _WatchWnds.Add(new WatchWindowData(i + 1));
            }
        }

        public void ChangeMode(string schemeAxis, DCModes mode)
        {
            _WatchWnds.ForEach(ww => ww.UpdateDCMode(mode, schemeAxis));
        }

        /// <summary>
        /// wndIdx is the zero-based position 0 to 2; any other value makes the list indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void AddEntryToWatchWnd(int wndIdx, DrawEntryM entryM)
        {
            _WatchWnds[wndIdx].AddEntry(entryM);
            WatchWndEntriesChanged?.Invoke(wndIdx);
        }

        /// <summary>
        /// A second call discards the earlier backup without restoring it.
        /// </summary>
        public void BackupState()
        {
            _BackupWatchWnds = new List<WatchWindowData>();
            for (int i = 0; i < _WatchWnds.Count; i++)
            {
                _BackupWatchWnds.Add(new WatchWindowData(_WatchWnds[i]));
            }
        }

        /// <summary>
        /// Puts fresh copies into the list instead of reusing the backup objects. Any reference a
        /// caller got earlier from GetWatchWindowData still points at the replaced object. Clearing
        /// the backup afterwards makes a second call do nothing.
        /// </summary>
        public void RestoreState()
        {
            if (_BackupWatchWnds == null) return;
            for (int i = 0; i < _BackupWatchWnds.Count; i++)
            {
                _WatchWnds[i] = new WatchWindowData(_BackupWatchWnds[i]);
            }
            _BackupWatchWnds = null;
        }

        public void ClearAll()
        {
            _WatchWnds.ForEach(ww => ww.RemoveAllEntries());
        }

        public WatchWindowData GetWatchWindowData(int wndIdx)
        {
            return _WatchWnds[wndIdx];
        }

        public void UpdateEntriesAddress()
        {
            _WatchWnds.ForEach(ww => ww.UpdateEntriesAddress());
        }

        public void Disconnect()
        {
            _WatchWnds.ForEach(ww => ww.Disconnect());
        }

        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement wndsDataNode = xmlElement.OwnerDocument.CreateElement(XmlWatchWndsDataTag);
            for (int i = 0; i < _WatchWnds.Count; i++)
            {
                _WatchWnds[i].SaveToXml(wndsDataNode, context);
            }
            xmlElement.AppendChild(wndsDataNode);
        }

        /// <summary>
        /// WatchWndData elements are matched to windows 0, 1, 2 in document order, whatever
        /// WindowIdx they hold; a fourth one throws ArgumentOutOfRangeException. Existing entries
        /// are not cleared, so the loaded entries are appended.
        /// </summary>
        public void LoadFromXml(XmlElement xmlElement)
        {
            int wndIdx = 0;
            foreach (XmlNode node in xmlElement.ChildNodes)
            {
                if (node is XmlElement elem)
                {
                    if (elem.Name == WatchWindowData.XmlWatchWndTag)
                    {
                        _WatchWnds[wndIdx++].LoadFromXml(elem);
                    }
                }
            }
        }

        public const string XmlWatchWndsDataTag = "WatchWndsData";
    }
}
