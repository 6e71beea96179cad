/*
 * Shows documentation for controller messages: a message list, mnemonic and code fields, a details
 * box, and a browser showing per-message HTML help from a local folder. Offline, an embedded
 * manager loads a product's message set into the list. When connected, the live controller's set
 * is used instead, and selecting a message also asks the controller for its description on the
 * chosen axis. Selection can come from the list, from a typed mnemonic plus Enter, or from a code,
 * and every route ends in SetMessageData. Clear resets the axis combo, the list and the fields
 * whenever the message source changes.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ControllerMessageList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PCSuite
{
    public partial class Documentation : StyledUserControl, IMainTool, INotifyPropertyChanged
    {
        /// <summary>
        /// Computed once in the constructor from the working directory and the language at that
        /// moment.
        /// </summary>
        private readonly string _HelpRoot, _Missing;

        #region Properties
        private IEnumerable<string> _Mnemonics;
        /// <summary>
        /// Raises PropertyChanged so bindings on this page's DataContext pick up each new mnemonic
        /// list.
        /// </summary>
        public IEnumerable<string> Mnemonics { get => _Mnemonics; set { _Mnemonics = value; OnPropertyChanged("Mnemonics"); } }
        #endregion

        #region Fields
        /// <summary>
        /// Set while Clear refills the axis combo, so the resulting SelectionChanged does not
        /// reselect a message.
        /// </summary>
        private bool _IgnoreAxis;
        private readonly ControllerMessageListM _ControllerMessageListM = new ControllerMessageListM();
        #endregion

        public Documentation()
        {
            var currentLang = GetCurrentLanguage();
            // Chinese adds a .ZH suffix to help file names; any other language adds nothing.
            var isChinese = currentLang == "Chinese" ? ".ZH" : "";
            _HelpRoot = Directory.GetCurrentDirectory() + @"\PCSuiteData\HelpHtml\";
            _Missing = _HelpRoot + @"_Missing\_Missing" + isChinese + ".html";
            // Falls back to the plain missing page when no Chinese version of it exists.
            if (!File.Exists(_Missing) && currentLang == "Chinese")
                _Missing = _HelpRoot + @"_Missing\_Missing.html";
            InitializeComponent();
            DataContext = this;
            // The list view model wraps the same model whose selection events this page handles.
            CTRL_ControllerMessagesListV.DataContext = new ControllerMessageListVM(_ControllerMessageListM);

            _ControllerMessageListM.MessageSelectionChangedEvent += SetMessageData;
            CTRL_OfflineAboutManager.OfflineAboutEvent += OfflineAboutEvent;
            // Only a valid code moves the selection; invalid input is ignored.
            SITB_MessageCanCode.ApplyFieldEvent += (_ =>
            {
                if (SITB_MessageCanCode.IsValid)
                    _ControllerMessageListM.SetSelectionByCanCode(SITB_MessageCanCode.Value);
            });
            // Picking another axis reselects the current code, so SetMessageData fetches the
            // description for that axis.
            CBOX_MasterAxis.SelectionChanged += (s, e) =>
            {
                if (!_IgnoreAxis && SITB_MessageCanCode.IsValid)
                    _ControllerMessageListM.SetSelectionByCanCode(SITB_MessageCanCode.Value);
            };
            // The page starts in offline mode until Connect is called.
            SetWorkOffline();
        }

        #region IMainTool
        public void Connect(string axis)
        {
            // Re-enables the page in case SetMessageData left it disabled while a request was
            // pending.
            IsEnabled = true;
            SetWorkConnected();
        }
        public void Disconnect() => SetWorkOffline();
        public bool IsCanExitPage() => true;
        public bool IsDataChanged() => false;
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis) { }
        public void ViewChanged(string newView) { }
        #endregion

        /// <summary>
        /// Called by the offline manager after it tries to load a product's messages; on failure
        /// the list and axes are emptied and the error text is shown in the details box.
        /// </summary>
        private void OfflineAboutEvent(bool isSuccess, string err)
        {
            if (isSuccess)
            {
                _ControllerMessageListM.RefreshControllerData(CTRL_OfflineAboutManager.OfflineMessagesContainer);
                Mnemonics = CTRL_OfflineAboutManager.OfflineMessagesContainer.AllMnemonics;
            }
            else
            {
                Clear(0);
                TBOX_MessageData.Text = err;
            }
            // The list and entry fields are usable only when a message set was loaded.
            SetControlsIsEnabled(isSuccess);
        }

        private void SetWorkConnected()
        {
            // The axis picker appears only for an IsCiMaster controller that has ParamAbout; it
            // then lists one entry per axis, otherwise a single entry.
            var isMasterAxis = CommAPIWrapper.IdentityContainer.IsCiMaster && CommAPIWrapper.MessagesContainer.Contains("ParamAbout");
            SP_MasterAxis.Visibility = isMasterAxis ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            Clear(isMasterAxis ? CommAPIWrapper.IdentityContainer.NumberOfAxes : 1);
            CTRL_OfflineAboutManager.Visibility = System.Windows.Visibility.Collapsed;
            _ControllerMessageListM.RefreshControllerData(CommAPIWrapper.MessagesContainer);
            Mnemonics = CommAPIWrapper.MessagesContainer.AllMnemonics;
            SetControlsIsEnabled(true);
        }
        private void SetWorkOffline()
        {
            // Offline there is a single axis entry and the picker is hidden; the list stays empty
            // until the manager reports a load.
            Clear(1);
            SP_MasterAxis.Visibility = System.Windows.Visibility.Collapsed;
            CTRL_OfflineAboutManager.Visibility = System.Windows.Visibility.Visible;
            CTRL_OfflineAboutManager.InitProductsList(false);
        }
        private void SetControlsIsEnabled(bool isEnabled)
        {
            CTRL_ControllerMessagesListV.IsEnabled = isEnabled;
            SITB_MessageCanCode.IsEnabled = isEnabled;
            TBOX_MessageCanMnemonic.IsEnabled = isEnabled;
        }

        private void Clear(int nAxes)
        {
            _IgnoreAxis = true;
            CBOX_MasterAxis.Items.Clear();
            for (var i = 0; i < nAxes; i++) CBOX_MasterAxis.Items.Add(SyvaZoAxisHelper.ToAxisStr(i));
            CBOX_MasterAxis.SelectedIndex = 0;
            _IgnoreAxis = false;
            _ControllerMessageListM.ClearLists();
            // Passing null blanks the mnemonic, details and code fields.
            SetMessageData(null);
        }
        private void TBOX_MessageCanMnemonic_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter selects by the typed mnemonic; any other key turns the text blue, which
            // SetMessageData resets to black once a message is selected.
            if (e.Key == Key.Return) // Enter
                _ControllerMessageListM.SetSelectionByMnemonic(TBOX_MessageCanMnemonic.Text);
            else
                TBOX_MessageCanMnemonic.Foreground =  Commons.CLR_Blue;
        }

        private void SetMessageData(MessageData msgData)
        {
            if (msgData == null)
            {
                TBOX_MessageCanMnemonic.Text = "";
                TBOX_MessageData.Text = "";
                SITB_MessageCanCode.ClearSTB();
                return;
            }
            TBOX_MessageCanMnemonic.Text = msgData.Mnemonic;
            TBOX_MessageData.Text = msgData.ToString();
            SITB_MessageCanCode.Value = msgData.CANCode;
            TBOX_MessageCanMnemonic.Foreground = System.Windows.Media.Brushes.Black;
            SITB_MessageCanCode.SetNormalForeground();
            var currentLang = GetCurrentLanguage();
            var isChinese = currentLang == "Chinese" ? ".ZH" : "";
            // For example, mnemonic XY in Chinese looks for XY\XY.ZH.html under _HelpRoot, then
            // XY\XY.html, then the missing page; if none of these exists, the browser keeps its
            // previous page.
            var helpPath = _HelpRoot + msgData.Mnemonic + @"\" + msgData.Mnemonic + isChinese + ".html";
            if (!File.Exists(helpPath) && currentLang == "Chinese")
                helpPath = _HelpRoot + msgData.Mnemonic + @"\" + msgData.Mnemonic + ".html";
            if (File.Exists(helpPath))
                WebBrowser.Source = new Uri(helpPath);
            else if (File.Exists(_Missing))
                WebBrowser.Source = new Uri(_Missing);

            // Offline, the summary built from the message itself is the final text.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                TBOX_MessageData.Text = msgData.ToString();
                return;
            }
            // The page stays disabled until the controller answers, which blocks further
            // selections in the meantime.
            IsEnabled = false;
            // Get extra info for the mnemonic.
            new GetParamAboutData { OnDone = d => Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                // The callback is marshalled to the UI thread before it touches controls; only the
                // first returned item's description is shown.
                IsEnabled = true;
                TBOX_MessageData.Text = d[0].GetDescription();
            })) }.Get((string)CBOX_MasterAxis.SelectedItem, msgData.Mnemonic);
        }

        /// <summary>
        /// Read anew on every call, so help lookups follow the current language, whereas _HelpRoot
        /// and _Missing were fixed at construction.
        /// </summary>
        private string GetCurrentLanguage() { return QualaTix.LocalizedToolDataProvider.GetAppLanguageFromReg(); }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
