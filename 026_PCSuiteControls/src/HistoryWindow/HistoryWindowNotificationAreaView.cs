/*
 * The notifications button of a main window: it shows how many entries are unread, turns red
 * while a new entry asks for attention, and opens the history window.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;
using QualaTix;

namespace PCSuiteControls.HistoryWindow
{
    public class HistoryWindowNotificationAreaView : UserControl
    {
        private readonly Button _Button = new Button { Padding = new Thickness(6, 2, 6, 2) };
        private HistoryWindowHandler _Handler;

        public HistoryWindowNotificationAreaView()
        {
            _Button.ToolTip = Local.HistoryWindowNotificationAreaView_ToolTip;
            _Button.Click += (s, e) => HistoryWindowHandler.Instance.ShowWindow();
            Content = _Button;
            DataContextChanged += (s, e) => Attach(DataContext as HistoryWindowHandler);
            Attach(HistoryWindowHandler.Instance);
        }

        private void Attach(HistoryWindowHandler handler)
        {
            if (handler == null || handler == _Handler) return;
            if (_Handler != null) _Handler.PropertyChanged -= OnHandlerChanged;
            _Handler = handler;
            _Handler.PropertyChanged += OnHandlerChanged;
            Update();
        }

        private void OnHandlerChanged(object sender, PropertyChangedEventArgs e) => Dispatcher.Invoke(Update);

        private void Update()
        {
            _Button.Content = $"{Local.HistoryWindowNotificationAreaView_Notifications} ({_Handler.UnreadCount})";
            _Button.Foreground = _Handler.IsBlinking ? Commons.CLR_RedDark : Commons.CLR_TextBlack;
        }
    }
}
