/*
 * Shows a scrolling list of log entries, each drawn as its creation time and text in a colour
 * chosen by its severity. Callers pass either text or a prepared LogItem, and both paths end in
 * one AddItem that appends to the observable collection on the UI thread and scrolls the new entry
 * into view. Double-clicking an entry hands it to the LogItemClicked callback set by the host.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DrawControl.Blocks;
using DrawControl.Modes.General;
using PCSuiteCommons;

namespace DrawControl
{
    /// <summary>
    /// Interaction logic for DCInfoRegion.xaml
    /// </summary>
    public partial class DCInfoRegion : StyledUserControl
    {
        #region Variables

        /// <summary>
        /// Backing store for the list box; because it is observable, adding or removing entries
        /// here updates the display without further calls.
        /// </summary>
        public ObservableCollection<LogItem> ListItems { get; } = new ObservableCollection<LogItem>();
        #endregion

        #region Properties

        /// <summary>
        /// On log item clicked event.
        /// </summary>
        public Action<LogItem> LogItemClicked { get; set; }
        #endregion

        #region Construction
        public DCInfoRegion()
        {
            InitializeComponent();
            // The list box shows ListItems from construction onward, which AddItem relies on to
            // make new entries visible.
            LBOX_LowerArea.ItemsSource = ListItems;
        }
        #endregion

        #region Methods

        public void AddItem(string content, LogItemType type = LogItemType.Info, string fileName = "")
        {
            AddItem(new LogItem(type, content) { FileName = fileName });
        }

        public void AddItem(LogItem item)
        {
            // Invoke runs the add synchronously on the control's UI thread, so callers on worker
            // threads may use this and get control back only after the entry is in the list.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => 
            {
                ListItems.Add(item);
                LBOX_LowerArea.ScrollIntoView(item);
            }));
        }

        public void AddItemIfTextNotLast(string text)
        {
            // The match is a substring test against the last entry only: if the last Content is
            // "Axis A fault detected" and text is "fault", nothing is added. An empty list always
            // adds, and added entries are Info.
            if (ListItems.Count == 0 || !ListItems[ListItems.Count-1].Content.Contains(text))
            {
                AddItem(text);
            }
        }

        public void Clear()
        {
            ListItems.Clear();
        }
        #endregion

        #region Events

        private void LBOX_LowerArea_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The selection is cast with as, so the callback receives null if the selected object
            // is not a LogItem.
            if (LBOX_LowerArea.SelectedItem != null)
                LogItemClicked?.Invoke(LBOX_LowerArea.SelectedItem as LogItem);
        }
        #endregion
        #region Inner classes

        public class LogItem
        {
            #region Properties
            /// <summary>
            /// The type of the item - status, information, warning or error.
            /// </summary>
            public LogItemType Type { get; }
            public string Content { get; }
            public string FileName { get; set; }
            public string BlockName { get; set; }
            public string TimeStamp { get; set; }
            /// <summary>
            /// Reference to the block that raised the error/warning in the CURRENTLY OPENED document,
            /// *NOT THE REFERENCE TO THE EXACT BLOCK* that raised the error/warning.
            /// </summary>
            public NormalBlock Block { get; set; }
            /// <summary>
            /// Info and any value not listed fall through to black.
            /// </summary>
            public SolidColorBrush Color
            {
                get
                {
                    switch (Type)
                    {
                        case LogItemType.Error:
                            return PCSuiteCommons.Commons.CLR_RedDark;
                        case LogItemType.Warning:
                            return PCSuiteCommons.Commons.CLR_Orange;
                        case LogItemType.Status:
                            return PCSuiteCommons.Commons.CLR_TextBlue;
                        case LogItemType.Info:
                        default:
                            return PCSuiteCommons.Commons.CLR_TextBlack;
                    }
                }
            }
            #endregion

            #region Construction

            public LogItem(LogItemType type, string content, NormalBlock block = null)
            {
                Type = type;
                Content = content;
                // The stamp is taken when the item is built, not when it is shown. It holds
                // 24-hour hours, minutes and seconds, with a dot before the seconds.
                TimeStamp = DateTime.Now.ToString("HH:mm.ss");
                Block = block;
            }
            #endregion
        }

        public enum LogItemType
        {
            Status,
            Info,
            Warning,
            Error
        }
        #endregion
    }
}
