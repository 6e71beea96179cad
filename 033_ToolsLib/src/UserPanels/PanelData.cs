/*
 * Holds one user panel: its name, its checked state, its twenty cells and the PanelWindow that
 * shows them. RefreshAndShowPanel makes the window on demand, and it is dropped again when it
 * closes. While no window exists, the methods that act on it do nothing, and SetAxis only stores
 * the axis for the next window. Checking or unchecking the panel goes to PanelsHandler.ShowPanel.
 * The XML methods save and load the name, the checked state and every cell.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using GeneralServices;

namespace ToolsLib.UserPanels
{
    /// <summary>
    /// One user panel: its name, whether it is enabled (checked), its cells, and the floating
    /// PanelWindow that shows them while the panel is open.
    /// </summary>
    public class PanelData : INotifyPropertyChanged
    {
        /// <summary>Cells of a panel: the PanelWindow grid's 2 columns x 10 rows.</summary>
        public const int EntriesCount = 20;

        private const string _SectionStr = "UserWindowData";
        private const string _NameStr = "Name";
        private const string _IsCheckedStr = "IsChecked";

        /// <summary>
        /// Shared by all panels, so each new one gets the next default name, Panel 1, Panel 2 and
        /// so on; a name read from XML replaces it, but the count goes on.
        /// </summary>
        private static int _Counter;
        private string _Name;
        private bool _IsPanelChecked;
        private PanelWindow _Window;
        /// <summary>
        /// Kept so that a window created later starts on the last axis set.
        /// </summary>
        private string _Axis = "A";

        public PanelData()
        {
            _Name = "Panel " + ++_Counter;
            // The cells get places 0 to 19, one per grid cell.
            for (var i = 0; i < EntriesCount; i++)
            {
                Entries.Add(new EntryData(i));
            }
        }

        public List<EntryData> Entries { get; } = new List<EntryData>();

        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged(nameof(Name));
                if (_Window != null)
                    _Window.Title = value;
            }
        }

        public bool IsPanelChecked
        {
            get => _IsPanelChecked;
            set
            {
                _IsPanelChecked = value;
                OnPropertyChanged(nameof(IsPanelChecked));
                // Runs on every set, even to the same value; loading writes the field directly
                // instead, so no PropertyChanged is raised and ShowPanel is not called.
                PanelsHandler.ShowPanel(this, value);
            }
        }

        public bool PanelShown => _Window != null;

        public void RefreshAndShowPanel()
        {
            if (_Window == null)
            {
                _Window = new PanelWindow { Title = Name, Axis = _Axis };
                // Disconnects the closing window and clears the field only if it still holds that
                // window, so an old window closing never drops a newer one.
                _Window.Closed += (sender, args) =>
                {
                    ((PanelWindow)sender).Disconnect();
                    if (_Window == sender)
                        _Window = null;
                };
            }
            _Window.RefreshContent(this, true);
            _Window.Show();
        }

        /// <summary>
        /// Does nothing while no window is open; an open panel that is no longer checked is closed
        /// instead of refreshed.
        /// </summary>
        public void RefreshPanel()
        {
            if (_Window == null)
                return;

            if (IsPanelChecked)
                _Window.RefreshContent(this, true);
            else
                ClosePanel();
        }

        public void ClosePanel()
        {
            // The field is cleared before Close, so the Closed handler's check fails and
            // PanelShown already reads false while closing runs.
            var window = _Window;
            _Window = null;
            window?.Close();
        }

        public void SetAxis(string axis)
        {
            _Axis = axis;
            if (_Window != null)
                _Window.Axis = axis;
        }

        public void SetPosition(WindowPosition wp)
        {
            if (_Window != null)
                WindowPositionHelper.RestoreWindowPosition(_Window, wp, true);
        }

        public void SetPanelState(WindowState state)
        {
            if (_Window != null)
                _Window.WindowState = state;
        }

        public override string ToString() => Name;

        #region XML

        public void WriteDataToXML(XmlTextWriterExt writer)
        {
            // The panel section sits at depth 1; its name, checked state and cells sit at depth 2,
            // with the cells in list order.
            writer.StartSection(_SectionStr, 1);
            writer.WriteNode(_NameStr, Name, 2, false);
            writer.WriteNode(_IsCheckedStr, IsPanelChecked.ToString(), 2, false);
            foreach (var entry in Entries)
            {
                entry.WriteDataToXML(writer, 2);
            }
            writer.EndSection(1);
        }

        /// <summary>Reads one UserWindowData node; the panel stays closed (checked panels open on ShowEnabledPanels).</summary>
        public void ReadDataFromXML(XmlNode panelNode)
        {
            // Entry nodes fill the cells in file order, not by any stored index. Nodes past the
            // twentieth are ignored, and cells with no node keep what they held.
            var entryIdx = 0;
            foreach (XmlNode node in panelNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case _NameStr:
                        Name = node.InnerText;
                        break;
                    case _IsCheckedStr:
                        _IsPanelChecked = bool.Parse(node.InnerText);
                        break;
                    case "Entry":
                        if (entryIdx < EntriesCount)
                            Entries[entryIdx++].ReadDataFromXML(node);
                        break;
                }
            }
        }

        #endregion XML

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
