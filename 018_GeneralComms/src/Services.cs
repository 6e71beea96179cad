/*
 * Static WPF helpers for communication screens: they look up mnemonic metadata in
 * CommAPIWrapper.MessagesContainer to check messages, write tooltips and fill combo boxes, switch
 * control colors between normal and error, and parse text input. Combo boxes built here put
 * DataControlsSync.UnknownStr either first or last, so index arithmetic in callers depends on
 * which helper filled the box. Errors reach the user through ModalDialogHandler.Instance, either
 * as a shown dialog or, when quiet, only as a history entry. Color changes go through the
 * control's Dispatcher, while the combo box helpers change Items directly and so run on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using PCSuiteCommons.CustomControls;
using System.Windows.Controls;
using System.Windows.Media;

namespace GeneralComms
{
    public static class Services
    {
        private static readonly MnemonicHelper _MH = new MnemonicHelper();
        public static Action OnClearConnectionState { get; set; }

        /// <summary>
        /// Returns whether message names a known mnemonic with an in-range array index, and, unless
        /// dontTouchTooltip is set, puts a prefix of axis + message + ";" (plus the value range
        /// when appendRange is set) in front of the control's tooltip.
        /// </summary>
        public static bool HandleControlTooltip(string message, Control control, bool appendRange, string axis, bool dontTouchTooltip)
        {
            bool isGoodMessage = true;

            string newToolTip = axis + message + ";";

            // separate index
            string separatedMsg;
            int index;
            // The bare name from this split is the lookup key, and index is checked against
            // MaxArrayIndex for array messages.
            _MH.SeparateArrayIndex(message, out separatedMsg, out index);

            // Any failure in this block, such as a key missing from MnemonicToData or an index
            // past MaxArrayIndex, only marks the message as bad; the tooltip is still written,
            // just without a range.
            try
            {
                var mesData = CommAPIWrapper.MessagesContainer.MnemonicToData[separatedMsg.ToUpper()];

                if (mesData.IsArray && index > mesData.MaxArrayIndex) throw new Exception();

                // For example, axis "A", message "Pos", MinValue 0 and MaxValue 10 give the prefix
                // "APos; 0 to 10;".
                if (appendRange)
                    newToolTip += mesData.IsDynamicPtr ? " (dynamic range);" : 
                        string.Format(" {0} to {1};", mesData.MinValue, mesData.MaxValue);
            }
            catch { isGoodMessage = false; }

            // handle tooltip
            string tooltip = control.ToolTip as string;

            if (tooltip == null)
            {
                if (!dontTouchTooltip) control.ToolTip = newToolTip;
                return isGoodMessage;
            }

            // Everything up to the last ';' is treated as the old prefix and replaced, so "APos; 0
            // to 10; note" keeps only "note"; a tooltip with no ';' is kept whole after the new
            // prefix.
            int index2 = tooltip.LastIndexOf(';');

            if (index2 < 0)
            {
                if (!dontTouchTooltip) control.ToolTip = newToolTip + " " + tooltip;
                return isGoodMessage;
            }

            // Skips the spaces that follow the ';', so "X;  old" keeps "old" rather than " old".
            while (tooltip.Length > index2 + 1 && tooltip[index2 + 1] == ' ')
                index2++;

            if (!dontTouchTooltip) control.ToolTip = newToolTip + " " + tooltip.Remove(0, index2 + 1);

            return isGoodMessage;
        }

        public static void SetControlColorNotModified(Control control)
        {
            // Undoes the coloring set by HandlerErrorFromController: check boxes are marked
            // through Background, other controls through Foreground.
            control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                SmartTextBox rem = control as SmartTextBox;

                if (rem != null)
                    rem.SetNormalForeground();
                else if (control is CheckBox)
                    control.Background = System.Windows.Media.Brushes.White;
                else control.Foreground = System.Windows.Media.Brushes.Black;
            }));
        }

        public static void SetCboxDefaultIfUnknown(ComboBox comboBox, int unknownVal = -1, int defaultVal = 0)
        {
            // -1 means the last item, where the "unknown last" populators put the Unknown entry;
            // e.g. with 5 items a selection of 4 is reset to defaultVal 0.
            if (unknownVal == -1) unknownVal = comboBox.Items.Count - 1;
            if (comboBox.SelectedIndex == unknownVal) comboBox.SelectedIndex = defaultVal;
        }

        public static string HandlerErrorFromController(SyvaZoEventArgs e, Control control = null, bool forceQuiet = false)
        {
            // With no control, nothing is recolored and the error is only formatted and reported.
            control?.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                SmartTextBox rem = control as SmartTextBox;

                if (rem != null)
                    rem.SetErrorForeground();
                else if (control is CheckBox)
                    control.Background = Commons.CLR_RedDark;
                else control.Foreground = Commons.CLR_RedDark;
            }));

            string errorText = CommAPIWrapper.GetFormattedErrorText(e);

            // forceQuiet records the error in the dialog history without showing a dialog.
            if (forceQuiet)
                ModalDialogHandler.Instance.AddToHistory("Communication", errorText);
            else
            {
                ModalDialogHandler.Instance.Show("Communication", errorText, EDialogTheme.Default);
            }

            return errorText;
        }

        public static void PopulateComboBoxFromDB(string mnemonic, bool unknownFirst, ComboBox comboBox, List<int> disabledIndexes = null)
        {
            var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);

            // Without value names for the first index, the box holds only the Unknown entry.
            if (msgData?.ExtendedInfo == null || msgData.ExtendedInfo.Indexes.Count < 1 || msgData.ExtendedInfo.Indexes[0].Values == null)
            {
                comboBox.Items.Clear();
                comboBox.Items.Add(new ComboBoxItem() { Content = DataControlsSync.UnknownStr });
                return;
            }

            // A box that already holds MaxValue+1 items is not rebuilt; e.g. MaxValue 3 with 4
            // items returns here, so repeated calls do not clear the current selection.
            if (comboBox.Items.Count == msgData.MaxValue + 1) 
                return;

            comboBox.Items.Clear();

            if (unknownFirst)
                comboBox.Items.Add(new ComboBoxItem() { Content = DataControlsSync.UnknownStr });

            var dic = msgData.ExtendedInfo.Indexes[0].Values;

            foreach (var pair in msgData.ExtendedInfo.Indexes[0].Values)
            {
                // some property level have illegal index (db issue)
                if (pair.Key < msgData.MinValue || pair.Key > msgData.MaxValue) continue;

                // Items read "key - name"; because keys outside MinValue..MaxValue are dropped, an
                // item's position need not equal its key.
                string name = dic.ContainsKey(pair.Key) ? dic[pair.Key].Get(false) : "Unresolved";
                // Listed indexes stay visible but are disabled, so they can't be chosen.
                bool enable = disabledIndexes == null || !disabledIndexes.Contains(pair.Key);

                comboBox.Items.Add(new ComboBoxItem()
                {
                    Content = $"{pair.Key} - {name}",
                    IsEnabled = enable
                });
            }

            if (!unknownFirst)
                comboBox.Items.Add(new ComboBoxItem() { Content = DataControlsSync.UnknownStr });
        }

        public static void InitCurrCmdSrcAndCurrRefMaster(ComboBox CBOX_CurrCmdSrc, ComboBox CBOX_CurrRefMaster, bool allowCurrRefMaster)
        {
            var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CurrRefMaster");
            bool followCurrRefMaster = msgData != null;

            CBOX_CurrCmdSrc.Items.Clear();
            CBOX_CurrCmdSrc.Items.Add(new ComboBoxItem() { Content = "0 - Analog input (user defined)" });
            CBOX_CurrCmdSrc.Items.Add(new ComboBoxItem() { Content = "1 - Scheduled Current Command values" });
            CBOX_CurrCmdSrc.Items.Add(new ComboBoxItem() { Content = "2 - Scheduled Current Command values (interpolated)" });

            // Option 3 is added only when the caller allows it and the CurrRefMaster mnemonic
            // exists, so the Unknown entry ends up at index 3 or 4.
            if (allowCurrRefMaster && followCurrRefMaster)
                CBOX_CurrCmdSrc.Items.Add(new ComboBoxItem() { Content = "3 - Current Follower. Following master's\u00A0CurrRef" });

            CBOX_CurrCmdSrc.Items.Add(new ComboBoxItem() { Content = DataControlsSync.UnknownStr });

            CBOX_CurrRefMaster.Items.Clear();

            // The master box stays empty when CurrRefMaster is unknown; otherwise index i names
            // axis i for 0..MaxValue, followed by Unknown.
            if (followCurrRefMaster)
            {
                for (int i = 0; i <= msgData.MaxValue; i++)
                    CBOX_CurrRefMaster.Items.Add(
                        new ComboBoxItem() { Content = $"{i} - {NumbersHelper.ToAxisStr(i)} Axis" });
                CBOX_CurrRefMaster.Items.Add(new ComboBoxItem() { Content = DataControlsSync.UnknownStr });
            }
        }

        public static void PopulateNumericComboBoxUnknownLast(string mnemonic, ComboBox comboBox)
        {
            // Cleared first, so an unknown mnemonic leaves the box empty, with no Unknown entry.
            comboBox.Items.Clear();
            var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
            if (msgData == null) return;

            // An item's position is its value minus MinValue; e.g. MinValue 1 and MaxValue 3 give
            // "1","2","3" with Unknown at index 3.
            for (int i = msgData.MinValue; i <= msgData.MaxValue; i++)
                comboBox.Items.Add(new ComboBoxItem() { Content = i.ToString() });

            comboBox.Items.Add(new ComboBoxItem() { Content = DataControlsSync.UnknownStr });
        }


        public static int GetIntNumber(string text, string name, bool throwException = true, bool ignoreCommas = false)
        {
            // Empty text counts as 0 and shows no dialog.
            if (text == "") return 0;

            if (ignoreCommas)
                text = text.Replace(",", "");

            int result;

            // A failed parse tells the user which field is invalid; when not throwing, TryParse
            // has left result at 0, so 0 is returned.
            if (!int.TryParse(text, out result))
            {
                ModalDialogHandler.Instance.Show("Error", "The value of '" + name + "' is invalid", EDialogTheme.Default);
                if (throwException) throw new InvalidCastException();
            }

            return result;
        }

        public static double GetDoubleNumber(string text, string name, bool throwException = true)
        {
            if (text == "") return 0;

            double result;

            // Same flow as GetIntNumber but without comma stripping; both parse with the current
            // culture.
            if (!double.TryParse(text, out result))
            {
                ModalDialogHandler.Instance.Show("Error", "The value of '" + name + "' is invalid", EDialogTheme.Default);
                if (throwException) throw new InvalidCastException();
            }

            return result;
        }
    }
}
