/*
 * Provides a button strip that forwards its clicks to Action fields the owner assigns. It also
 * shows the current file name, with the full path as the tooltip. Load, Load Predefined and Create
 * User Program do nothing while their action is unset.
 */
using System;
using System.Windows;
using SyvaZo.Services;
using QualaTix;
using PCSuiteCommons;

namespace MotionLib.CNC.Trajectory
{
    public partial class TrajectoryButtons : StyledUserControl
    {
        public Action OnSaveAs;
        public Action OnUserProgram;
        public Action OnLoad;
        public Action OnLoadPredefined;

        public TrajectoryButtons()
        {
            InitializeComponent();
        }

        public void SetFileName(string fileName)
        {
            // Only the last path part is shown, so a path ending in traj.acnc shows traj.acnc.
            TBLOCK_FileName.Text = System.IO.Path.GetFileName(fileName);
            TBLOCK_FileName.ToolTip = fileName;
        }

        private void BTN_SaveAs_OnClick(object sender, RoutedEventArgs e)
        {
            OnSaveAs();
        }

        private void BTN_CreateUserProg_OnClick(object sender, RoutedEventArgs e)
        {
            OnUserProgram?.Invoke();
        }

        private void BTN_Load_OnClick(object sender, RoutedEventArgs e)
        {
            OnLoad?.Invoke();
        }

        private void BTN_LoadPredefined_OnClick(object sender, RoutedEventArgs e)
        {
            OnLoadPredefined?.Invoke();
        }
    }
}
