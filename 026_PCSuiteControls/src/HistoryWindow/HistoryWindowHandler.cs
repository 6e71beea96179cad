/*
 * Keeps the notification history of the running program, newest first, and counts the unread
 * entries. A new entry can ask for attention (IsBlinking) until the history is opened. The history
 * window is opened through ShowWindow and closed with the program through ForceClose.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace PCSuiteControls.HistoryWindow
{
    public class HistoryWindowHandler : INotifyPropertyChanged
    {
        public static HistoryWindowHandler Instance { get; } = new HistoryWindowHandler();

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<HistoryWindowMessageData> Messages { get; } = new ObservableCollection<HistoryWindowMessageData>();

        public int UnreadCount => Messages.Count(m => !m.IsRead);

        public bool IsBlinking { get; private set; }

        private HistoryWindowView _Window;

        private HistoryWindowHandler()
        {
        }

        public void AddMessage(HistoryWindowMessageData data, bool markRead, bool forceBlink)
        {
            RunOnUI(() =>
            {
                data.IsRead = markRead;
                Messages.Insert(0, data);
                if (forceBlink) IsBlinking = true;
                Notify();
            });
        }

        public void MarkAllAsRead()
        {
            foreach (HistoryWindowMessageData m in Messages) m.IsRead = true;
            IsBlinking = false;
            Notify();
        }

        public void ClearRead()
        {
            foreach (HistoryWindowMessageData m in Messages.Where(m => m.IsRead).ToList()) Messages.Remove(m);
            Notify();
        }

        public void ClearAll()
        {
            Messages.Clear();
            IsBlinking = false;
            Notify();
        }

        public void ShowWindow()
        {
            IsBlinking = false;
            Notify();
            if (_Window == null)
            {
                _Window = new HistoryWindowView(this) { Owner = Application.Current?.MainWindow };
                _Window.Closed += (s, e) => _Window = null;
                _Window.Show();
            }
            else
                _Window.Activate();
        }

        public void ForceClose()
        {
            _Window?.Close();
        }

        private void Notify()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UnreadCount)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBlinking)));
        }

        /// <summary>
        /// Messages come from any thread; the list is bound to the view, so it changes on the UI
        /// thread.
        /// </summary>
        private static void RunOnUI(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
