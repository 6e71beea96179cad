/*
 * Backs a row of trajectory buttons with code-behind that does no work of its own: each click
 * handler calls an Action field that the hosting code assigns, so saving, loading and program
 * creation happen there. SetFileName is the only way back in, showing the current trajectory file.
 */
using System;
using System.Windows.Controls;
using System.IO;

namespace MotionLib.CNC
{
    public partial class TrajectoryButtons
    {
        /// <summary>
        /// Public callback fields set by the host; the Load, LoadPredefined and UserProgram
        /// handlers do nothing when theirs is left null.
        /// </summary>
        public Action OnSaveAs;
        public Action OnUserProgram;
        public Action OnLoad;
        public Action OnLoadPredefined;
        public TrajectoryButtons()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows only the name part, so "dir/part.nc" displays "part.nc", while the tooltip keeps
        /// the full given path.
        /// </summary>
        public void SetFileName(string fileName)
        {
            TBLOCK_FileName.Text = Path.GetFileName(fileName);
            TBLOCK_FileName.ToolTip = fileName;
        }

        private void BTN_SaveAs_OnClick( object sender, System.Windows.RoutedEventArgs e )
        {
            OnSaveAs.Invoke();
        }

        private void BTN_CreateUserProg_OnClick( object sender, System.Windows.RoutedEventArgs e )
        {
            OnUserProgram?.Invoke();
        }

        private void BTN_Load_OnClick( object sender, System.Windows.RoutedEventArgs e )
        {
            OnLoad?.Invoke();
        }

        private void BTN_LoadPredefined_OnClick( object sender, System.Windows.RoutedEventArgs e )
        {
            OnLoadPredefined?.Invoke();
        }
    }
}
