/*
 * The controller's parameter catalogue as a selectable list: RefreshControllerData fills it from a
 * ControllerMessagesContainer (the connected controller's or an offline product's), and the
 * selection can be made in the view, by mnemonic or by CAN code. Every change of the selected
 * parameter raises MessageSelectionChangedEvent, with null when nothing is selected.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SyvaZo.Services;

namespace PCSuiteControls.ControllerMessageList
{
    public class ControllerMessageListM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<MessageData> MessageSelectionChangedEvent;

        public ObservableCollection<MessageData> Messages { get; } = new ObservableCollection<MessageData>();

        private MessageData _SelectedMessage;
        public MessageData SelectedMessage
        {
            get => _SelectedMessage;
            set
            {
                if (_SelectedMessage == value) return;
                _SelectedMessage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedMessage)));
                MessageSelectionChangedEvent?.Invoke(value);
            }
        }

        public void RefreshControllerData(ControllerMessagesContainer messages)
        {
            ClearLists();
            foreach (string mnemonic in messages.AllMnemonics)
                if (messages.MnemonicAsIsToData.TryGetValue(mnemonic, out MessageData data))
                    Messages.Add(data);
        }

        public void ClearLists()
        {
            SelectedMessage = null;
            Messages.Clear();
        }

        /// <summary>
        /// Case is ignored; an unknown mnemonic clears the selection.
        /// </summary>
        public void SetSelectionByMnemonic(string mnemonic)
        {
            SelectedMessage = Messages.FirstOrDefault(m => string.Equals(m.Mnemonic, mnemonic?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// An unknown code clears the selection.
        /// </summary>
        public void SetSelectionByCanCode(int canCode)
        {
            SelectedMessage = Messages.FirstOrDefault(m => m.CANCode == canCode);
        }
    }
}
