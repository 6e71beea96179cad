/*
 * Hosts the automatic tuning setup control next to a chart area, and the host's connection
 * lifecycle drives both. The setup control stays disabled until Connect and is disabled again on
 * Disconnect. When an identification run completes, its result file is read and stored under a
 * fixed graph parent, and the chart container plots it from there. Leaving the page is refused
 * while a tune is running.
 */
using System;
using System.Windows;
using GeneralServices;
using GeneralServices.Interfaces;

using QualaTix;

using StatusesLib;
using PCSuiteControls;
using GeneralComms;
using DataRecLib;
using PCSuite.Wizards.AutoTune;
using Charter;
using System.Windows.Threading;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tuning_Auto.xaml
    /// </summary>
    public partial class Tuning_Auto : PCSuiteCommons.StyledUserControl, IMainTool, IPageWithStatus
    {
        /// <summary>
        /// GraphsHandler stores the identification graph under this key, and the chart container is
        /// pointed at the same key, so the two uses must match.
        /// </summary>
        private const string AutoGraphParent = "Tuning_Auto";

        public Tuning_Auto()
        {
            InitializeComponent();

            CTRL_AutoTune.IsEnabled = false;
            // Two blank charts are shown until the first identification result arrives.
            CHART_List.SetEmptyCharts(2);

            // Load Ident file into charts upon procedure completion.
            CTRL_AutoTune.OnIdentComplete += identFile =>
            {
                // Runs the chart update on this control's dispatcher thread. Invoke blocks the
                // thread that raised the event until the update finishes.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    GraphData graphData = new GraphFileHandler().ReadFile(identFile);
                    // If ReadFile returns null, the charts keep whatever they showed before.
                    if (graphData == null)
                        return;

                    // AddOrUpdate replaces the result of an earlier run stored under the same key,
                    // so the charts show the latest identification.
                    GraphsHandler.Instance.AddOrUpdate(AutoGraphParent, graphData);
                    CHART_List.GraphParent = AutoGraphParent;
                    CHART_List.InitiateCharts();
                    CHART_List.ResetAllCharts();
                }));
            };
        }

        #region IMainTool Members

        public void Connect(string axis)
        {
            CTRL_AutoTune.Connect(axis);
            CTRL_AutoTune.IsEnabled = true;
        }


        public void Disconnect()
        {
            CTRL_AutoTune.Disconnect();
            CTRL_AutoTune.IsEnabled = false;
        }

        public bool IsCanExitPage()
        {
            // Exit is blocked only while a tune is in progress. The dialog offers only Ok, so its
            // result is ignored and the page stays.
            if (!CTRL_AutoTune.InTune)
                return true;

            ModalDialogHandler.Instance.Show(MenuIcons.S_Config_Auto,
                Local.AutoTune_ExitWarning,
                EDialogTheme.Ok, "", "");

            return false;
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
            CTRL_AutoTune.SetAxis(axis);
        }

        public void ViewChanged(string newView)
        {
        }

        #endregion

        #region IPageWithStatus Members

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        #endregion
    }
}
