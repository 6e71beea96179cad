/*
 * Lets the user browse the controller's commands and parameters, pick one from the list, by CAN
 * code or by mnemonic, and see its text and local HTML help. Every selection path goes through
 * _ControllerMessageListM, whose MessageSelectionChangedEvent feeds SetMessageData. Connected mode
 * loads the live CommAPIWrapper containers. Offline mode waits for OfflineAboutEvent after a
 * product is chosen. Clear rebuilds the axis combo and empties the lists before each reload. When
 * connected, showing a message disables the control and asks the selected axis for its
 * description, re-enabling when the reply arrives.
 */
using SyvaZo.Services;
using QualaTix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for help_documentation.xaml
    /// </summary>
    public partial class Documentation : System.Windows.Controls.UserControl, GeneralServices.Interfaces.IMainTool, INotifyPropertyChanged
    {
        /// <summary>
        /// One model instance is shared with the list's view model, so list clicks, code lookups
        /// and mnemonic lookups all move the same selection.
        /// </summary>
        private readonly PCSuiteControls.ControllerMessageList.ControllerMessageListM _ControllerMessageListM = new PCSuiteControls.ControllerMessageList.ControllerMessageListM();
        /// <summary>
        /// Built from the process working directory, so help pages are looked up relative to where
        /// the suite was started.
        /// </summary>
        private readonly string _HelpRoot;
        private readonly string _Missing;

        private IEnumerable<string> _Mnemonics;

        /// <summary>
        /// Replaced as a whole on every load and announced through PropertyChanged, so bindings
        /// against this DataContext pick up the new list.
        /// </summary>
        public IEnumerable<string> Mnemonics
        {
            get { return _Mnemonics; }
            set
            {
                _Mnemonics = value;
                OnPropertyChanged("Mnemonics");
            }
        }

        /// <summary>
        /// Set while Clear refills the axis combo, so its SelectionChanged handler does not trigger
        /// a lookup on half-built items.
        /// </summary>
        private bool _IgnoreAxis = false;
        public Documentation()
        {
            // With a working directory of C:\App this gives C:\App\PCSuiteData\HelpHtml\.
            _HelpRoot=Directory.GetCurrentDirectory()+"\\PCSuiteData\\HelpHtml\\";
            _Missing = _HelpRoot + "_Missing\\_Missing.html";
            InitializeComponent();
            this.DataContext = this;
            this.CTRL_ControllerMessagesListV.DataContext = new PCSuiteControls.ControllerMessageList.ControllerMessageListVM(_ControllerMessageListM);
            this._ControllerMessageListM.MessageSelectionChangedEvent += SetMessageData;
            this.CTRL_OfflineAboutManager.OfflineAboutEvent+=OfflineAboutEvent;
            // Invalid entries are ignored, leaving the current selection as it is.
            this.SITB_MessageCanCode.ApplyFieldEvent += (box) => { if (box.IsValid) this._ControllerMessageListM.SetSelectionByCanCode(box.Value); };
            // Changing the axis reselects the same CAN code, which reruns SetMessageData and
            // queries the newly chosen axis.
            this.CBOX_MasterAxis.SelectionChanged += (s, e) => { if (!this._IgnoreAxis && this.SITB_MessageCanCode.IsValid) this._ControllerMessageListM.SetSelectionByCanCode(this.SITB_MessageCanCode.Value); };
            // The page starts offline until Connect is called.
            this.SetWorkOffline();
        }

        #region IMainToolMethods
        /// <summary>
        /// The axis argument is not used; the axis list is rebuilt by SetWorkConnected.
        /// </summary>
        public void Connect(string axis)
        {
            this.IsEnabled = true;
            SetWorkConnected();
        }
        public void Disconnect()
        {
            SetWorkOffline();
        }
        public bool IsCanExitPage()
        {
            return true;
        }
        public bool IsDataChanged()
        {
            return false;
        }
        public bool IsAllowedConnected()
        {
            return true;
        }
        public bool DoShowCommunicationCombo()
        {
            return true;
        }
        public bool DoShowGeneralButtons()
        {
            return true;
        }
        public bool DoShowAxisCombo()
        {
            return true;
        }
        public void AxisChanged(string axis)
        {
        }
        public void ViewChanged(string newView)
        {
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// On success the chosen product's messages replace the lists; on failure the page resets
        /// to one axis and shows the error text instead.
        /// </summary>
        private void OfflineAboutEvent(bool isSuccess, string err)
        {
            if (isSuccess)
            {
                this._ControllerMessageListM.RefreshControllerData(this.CTRL_OfflineAboutManager.OfflineMessagesContainer);
                this.Mnemonics = this.CTRL_OfflineAboutManager.OfflineMessagesContainer.AllMnemonics;
            }
            else
            {
                this.Clear(0);
                this.TBOX_MessageData.Text = err;
            }
            this.SetControlsIsEnabled(isSuccess);
        }
        private void SetWorkConnected()
        {
            // The axis choice is offered only when this is a CI master whose message set includes
            // ParamAbout; otherwise a single axis entry is used.
            bool isMaster = SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster && SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ParamAbout") != null;
            this.SP_MasterAxis.Visibility = isMaster ? Visibility.Visible : Visibility.Collapsed;
            // For example, a master reporting 4 axes gets entries ToAxisStr(0) through
            // ToAxisStr(3), and any other case gets just ToAxisStr(0).
            this.Clear(isMaster ? SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes : 1);
            this.CTRL_OfflineAboutManager.Visibility = Visibility.Collapsed;
            this._ControllerMessageListM.RefreshControllerData(SyvaZo.CommAPIWrapper.MessagesContainer);
            this.Mnemonics = SyvaZo.CommAPIWrapper.MessagesContainer.AllMnemonics;
            this.SetControlsIsEnabled(true);
        }
        private void SetWorkOffline()
        {
            this.Clear(1);
            this.SP_MasterAxis.Visibility = Visibility.Collapsed;
            this.CTRL_OfflineAboutManager.Visibility = Visibility.Visible;
            // The enabled state is left unchanged here; OfflineAboutEvent sets it once a product
            // load finishes.
            this.CTRL_OfflineAboutManager.InitProductsList();
        }
        private void SetControlsIsEnabled(bool isEnabled)
        {
            this.CTRL_ControllerMessagesListV.IsEnabled = isEnabled;
            this.SITB_MessageCanCode.IsEnabled = isEnabled;
            this.TBOX_MessageCanMnemonic.IsEnabled = isEnabled;
        }
        private void Clear(int nAxes)
        {
            this._IgnoreAxis = true;
            this.CBOX_MasterAxis.Items.Clear();
            for (int i=0; i<nAxes; i++)this.CBOX_MasterAxis.Items.Add(PCSuiteCommons.NumbersHelper.ToAxisStr(i));
            // Index 0 is selected so that CBOX_MasterAxis.SelectedItem is never null when
            // SetMessageData queries an axis.
            this.CBOX_MasterAxis.SelectedIndex = 0;
            this._IgnoreAxis=false;
            this._ControllerMessageListM.ClearLists();
            // Passing null empties the mnemonic, code and data fields.
            this.SetMessageData(null);
        }
        #endregion
        private void TBOX_MessageCanMnemonic_KeyUp(object sender, KeyEventArgs e)
        {
            // Return commits the lookup. Any other key turns the text blue to mark an uncommitted
            // edit, and SetMessageData sets it back to black.
            if (e.Key == Key.Return)
            {
                this._ControllerMessageListM.SetSelectionByMnemonic(this.TBOX_MessageCanMnemonic.Text);
            }
            else
            {
                this.TBOX_MessageCanMnemonic.Foreground = PCSuiteCommons.Commons.CLR_Blue;
            }
        }
        private void SetMessageData(MessageData msgData)
        {
            // The browser keeps whatever page it last showed.
            if (msgData==null)
            {
                this.TBOX_MessageCanMnemonic.Text = "";
                this.SITB_MessageCanCode.Text="";
                this.TBOX_MessageData.Text = "";
                return;
            }
            this.TBOX_MessageCanMnemonic.Text = msgData.Mnemonic;
            this.SITB_MessageCanCode.Value = msgData.CANCode;
            this.TBOX_MessageData.Text = msgData.ToString();
            this.TBOX_MessageCanMnemonic.Foreground = Brushes.Black;
            this.SITB_MessageCanCode.SetNormalForeground();

            // A mnemonic M resolves to _HelpRoot + "M\M.html".
            string htmlFile = _HelpRoot + msgData.Mnemonic + "\\" + msgData.Mnemonic + ".html";
            if (File.Exists(htmlFile))
            {
                this.WebBrowser.Source = new Uri(htmlFile, UriKind.Absolute);
            }
            else
            {
                // If the placeholder page is also absent, the browser stays on the previous page.
                if (File.Exists(_Missing)) this.WebBrowser.Source = new Uri(_Missing, UriKind.Absolute);
            }


            // Offline, the static text from the loaded product data is the final result.
            if (!SyvaZo.CommAPIWrapper.Instance.IsConnected)
            {
                this.TBOX_MessageData.Text = msgData.ToString();
                return;
            }

            // The whole control stays disabled until the reply arrives, so no new selection can
            // start a second request.
            this.IsEnabled = false;
            GeneralComms.GetParamAboutData commAbout = new GeneralComms.GetParamAboutData();
            commAbout.OnDone += (d) =>
            {
                // The update goes through the Dispatcher, so the controls are touched on the UI
                // thread whatever thread raises OnDone.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => 
                { 
                    this.IsEnabled = true;
                    // Only the first returned entry is shown.
                    this.TBOX_MessageData.Text=d[0].GetDescription();
                }));
            };
            // The axis string comes from the combo, which Clear always leaves at index 0.
            commAbout.Get((string)this.CBOX_MasterAxis.SelectedItem, msgData.Mnemonic);
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
