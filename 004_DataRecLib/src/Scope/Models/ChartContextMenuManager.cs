/*
 * Builds one Windows Forms context menu for scope charts and hands it to any TeeChart chart
 * through AssignContextMenu. Most items only invoke an Action property that the owner sets, so an
 * item with no handler does nothing. The four Keep items instead flip settings on the shared
 * Common object. Before the menu opens, it checks the scope state and shows or hides the marker
 * items from ShowingVerticalMarkers, which the owner must keep current. Loading a config file
 * re-syncs the Keep checkmarks from Common.
 */
using System;
using System.Windows.Forms;
using QualaTix;

namespace DataRecLib.Scope.Models
{
    /// <summary>
    /// One instance can serve several charts, since AssignContextMenu only points each chart at the
    /// same shared strip.
    /// </summary>
    internal class ChartContextMenuManager
    {
        // private ---------------------------------------------------------------
        private readonly ContextMenuStrip _ContextMenu;
        /// <summary>
        /// Source of the scope state checked on opening and of the Common settings that the Keep
        /// items read and write.
        /// </summary>
        private readonly ScopeContainer _ScopeContainer;

        /// <summary>
        /// All items are created once in the constructor; OnOpening only changes the visibility of
        /// the marker items and never the set of items.
        /// </summary>
        private readonly ToolStripMenuItem _ResetChartItem,
            _SetDisplayMinMaxItem,
            _AutoZoomYAxisItem,
            _ShowVerticalMarkersItem,
            _HideVerticalMarkersItem,
            _ResetMarkersPositionItem,
            _ZoomToMarkersItem,
            _KeepVMarkersOnItem,
            _KeepVMarkersLocationItem,
            _KeepHMarkersOnItem,
            _KeepHMarkersLocationItem,
            _AnalyzeMenu,
            _FrequencyMenu,
            _FFT_MenuFull,
            _FFT_MenuZoomed,
            _PSD_MenuFull,
            _PSD_MenuZoomed,
            _CPS_MenuFull,
            _CPS_MenuZoomed,
            _SqrtMenuFull,
            _SqrtMenuZoomed;

        /// <summary>
        /// These callbacks are wired by the owner; each click uses a null-conditional invoke, so an
        /// unset callback turns its item into a no-op.
        /// </summary>
        public Action ResetChart { get; set; }
        public Action SetDisplayMinMax { get; set; }
        public Action AutoZoomYAxis { get; set; }
        public Action ShowVerticalMarkers { get; set; }
        public Action ResetMarkersPosition { get; set; }
        public Action HideVerticalMarkers { get;  set; }
        public Action ZoomToMarkers { get;  set; }
        /// <summary>
        /// Receives the analysis type and a flag that is false for every full-range item and true
        /// for every zoomed item.
        /// </summary>
        public Action<Charter.ZGraphWrapper.AnalyzeEventArgs> Frequency { get; set; }
        /// <summary>
        /// Nothing here updates this; the owner must set it so that OnOpening shows Show Vertical
        /// Markers when false, and Hide, Reset, Zoom To Markers and the third separator when true.
        /// </summary>
        public bool ShowingVerticalMarkers { get; set; }

        private readonly ToolStripSeparator _Seperator1 = new ToolStripSeparator();
        private readonly ToolStripSeparator _Seperator2 = new ToolStripSeparator();
        private readonly ToolStripSeparator _Seperator3 = new ToolStripSeparator();
        private readonly ToolStripSeparator _Seperator4 = new ToolStripSeparator();
        private System.Drawing.Font _ScaledFont;

        /// <summary>
        /// Read on each access, so OnOpening sees the current state rather than one captured at
        /// construction.
        /// </summary>
        ScopeStates ScopeState => _ScopeContainer.Status.ScopeState;
        CommonM Common => _ScopeContainer.Common;

        public ChartContextMenuManager(ScopeContainer scopeContainer)
        {
            _ContextMenu = new ContextMenuStrip();
            _ScopeContainer = scopeContainer;
            _ContextMenu.Opening += OnOpening;
            // Subscribed here so the Keep checkmarks are refreshed whenever a config file replaces
            // the Common values.
            _ScopeContainer.ConfigFileLoaded += OnConfigFileLoaded;

            // Reset, Set Min/Max and Auto Zoom have no visibility rules beyond the state check in
            // OnOpening.
            _ResetChartItem = new ToolStripMenuItem("Reset Chart", null, (s, e) => ResetChart?.Invoke());
            _SetDisplayMinMaxItem = new ToolStripMenuItem("Set (Min, Max) to current display", null,
                (s, e) => SetDisplayMinMax?.Invoke());
            _AutoZoomYAxisItem =
                new ToolStripMenuItem("Auto Zoom Y Axis", null, (s, e) => AutoZoomYAxis?.Invoke());
            _ShowVerticalMarkersItem =
                new ToolStripMenuItem("Show Vertical Markers", null, (s, e) => ShowVerticalMarkers?.Invoke());
            _HideVerticalMarkersItem =
                new ToolStripMenuItem("Hide Vertical Markers", null, (s, e) => HideVerticalMarkers?.Invoke());
            _ResetMarkersPositionItem =
                new ToolStripMenuItem("Reset Markers Position", null, (s, e) => ResetMarkersPosition?.Invoke());
            _ZoomToMarkersItem =
                new ToolStripMenuItem("Zoom To Markers", null, (s, e) => ZoomToMarkers?.Invoke());
            // With CheckOnClick the item flips its own check before the Click handler runs. The
            // handler then toggles the Common setting and overwrites Checked with it, so the
            // checkmark always ends equal to the stored value even if the two had drifted apart.
            _KeepVMarkersOnItem = new ToolStripMenuItem("Keep Vertical Markers On", null,
                    (s, e) =>
                    {
                        _ScopeContainer.Common.KeepVMarkersOn = !Common.KeepVMarkersOn;
                        _KeepVMarkersOnItem.Checked = Common.KeepVMarkersOn;
                    })
                { CheckOnClick = true };
            _KeepVMarkersLocationItem = new ToolStripMenuItem("Keep Vertical Markers Location", null,
                    (s, e) =>
                    {
                        _ScopeContainer.Common.KeepVMarkersLocation = !Common.KeepVMarkersLocation;
                        _KeepVMarkersLocationItem.Checked = Common.KeepVMarkersLocation;
                    })
                { CheckOnClick = true };
            _KeepHMarkersOnItem = new ToolStripMenuItem("Keep Horizontal Markers On", null,
                    (s, e) =>
                    {
                        _ScopeContainer.Common.KeepHMarkersOn = !Common.KeepHMarkersOn;
                        _KeepHMarkersOnItem.Checked = Common.KeepHMarkersOn;
                    })
                { CheckOnClick = true };
            _KeepHMarkersLocationItem = new ToolStripMenuItem("Keep Horizontal Markers Location", null,
                    (s, e) =>
                    {
                        _ScopeContainer.Common.KeepHMarkersLocation = !Common.KeepHMarkersLocation;
                        _KeepHMarkersLocationItem.Checked = Common.KeepHMarkersLocation;
                    })
                { CheckOnClick = true };
            // Analyze holds one Frequency submenu whose eight items pair each analysis type with a
            // full-range and a zoomed variant.
            _AnalyzeMenu = new ToolStripMenuItem("Analyze");
            _FrequencyMenu = new ToolStripMenuItem("Frequency");
            _AnalyzeMenu.DropDownItems.Add(_FrequencyMenu);

            // Full-range captions go through Local.Format with "Full range" as its argument, while
            // zoomed captions use the localized string directly.
            _FFT_MenuFull = new ToolStripMenuItem(
                Local.Format(Local.ContextMenuHandler_PerformFFT_FullRange, "Full range"),
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(Charter.ZGraphWrapper.AnalyzeTypes.FFT, false))
            );
            _FFT_MenuZoomed = new ToolStripMenuItem(
                Local.ContextMenuHandler_PerformFFT_Zoomed,
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(Charter.ZGraphWrapper.AnalyzeTypes.FFT, true))
            );

            _PSD_MenuFull = new ToolStripMenuItem(
                Local.Format(Local.ContextMenuHandler_PerformPSD_FullRange, "Full range"),
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(Charter.ZGraphWrapper.AnalyzeTypes.PSD, false))
            );
            _PSD_MenuZoomed = new ToolStripMenuItem(
                Local.ContextMenuHandler_PerformPSD_Zoomed,
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(Charter.ZGraphWrapper.AnalyzeTypes.PSD, true))
            );

            _CPS_MenuFull = new ToolStripMenuItem(
                Local.Format(Local.ContextMenuHandler_PerformCPS_FullRange, "Full range"),
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(Charter.ZGraphWrapper.AnalyzeTypes.CPS, false))
            );
            _CPS_MenuZoomed = new ToolStripMenuItem(
                Local.ContextMenuHandler_PerformCPS_Zoomed,
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(Charter.ZGraphWrapper.AnalyzeTypes.CPS, true))
            );

            _SqrtMenuFull = new ToolStripMenuItem(
                Local.Format(Local.ContextMenuHandler_PerformCPSsqrt_FullRange, "Full range"),
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(
                    Charter.ZGraphWrapper.AnalyzeTypes.CPSsqrt, false))
            );
            _SqrtMenuZoomed = new ToolStripMenuItem(
                Local.ContextMenuHandler_PerformCPSsqrt_Zoomed,
                null,
                (s, e) => Frequency?.Invoke(new Charter.ZGraphWrapper.AnalyzeEventArgs(
                    Charter.ZGraphWrapper.AnalyzeTypes.CPSsqrt, true))
            );

            _FrequencyMenu.DropDownItems.Add(_FFT_MenuFull);
            _FrequencyMenu.DropDownItems.Add(_FFT_MenuZoomed);
            _FrequencyMenu.DropDownItems.Add(_PSD_MenuFull);
            _FrequencyMenu.DropDownItems.Add(_PSD_MenuZoomed);
            _FrequencyMenu.DropDownItems.Add(_CPS_MenuFull);
            _FrequencyMenu.DropDownItems.Add(_CPS_MenuZoomed);
            _FrequencyMenu.DropDownItems.Add(_SqrtMenuFull);
            _FrequencyMenu.DropDownItems.Add(_SqrtMenuZoomed);

            // Insertion order sets the on-screen layout: chart view actions, show/hide, marker
            // actions, Keep toggles, then Analyze, with separators between groups.
            _ContextMenu.Items.Add(_ResetChartItem);
            _ContextMenu.Items.Add(_SetDisplayMinMaxItem);
            _ContextMenu.Items.Add(_AutoZoomYAxisItem);
            _ContextMenu.Items.Add(_Seperator1);
            _ContextMenu.Items.Add(_ShowVerticalMarkersItem);
            _ContextMenu.Items.Add(_HideVerticalMarkersItem);
            _ContextMenu.Items.Add(_Seperator2);
            _ContextMenu.Items.Add(_ResetMarkersPositionItem);
            _ContextMenu.Items.Add(_ZoomToMarkersItem);
            _ContextMenu.Items.Add(_Seperator3);
            _ContextMenu.Items.Add(_KeepVMarkersOnItem);
            _ContextMenu.Items.Add(_KeepVMarkersLocationItem);
            _ContextMenu.Items.Add(_KeepHMarkersOnItem);
            _ContextMenu.Items.Add(_KeepHMarkersLocationItem);
            _ContextMenu.Items.Add(_Seperator4);
            _ContextMenu.Items.Add(_AnalyzeMenu);

            DPIManager.Instance.DpiScaleChanged += () =>
            {
                var oldFont = _ScaledFont;
                _ScaledFont = new System.Drawing.Font("Segoe UI", DPIManager.Instance.ScaledFontSize);
                _ContextMenu.Font = _ScaledFont;
                oldFont?.Dispose();
            };
        }

        /// <summary>
        /// Runs each time the menu is about to show; cancelling here suppresses the whole menu,
        /// including Reset Chart.
        /// </summary>
        private void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the three stopped states allow the menu, so a right-click in any other scope
            // state shows nothing.
            if (!(ScopeState == ScopeStates.StoppedOnRequest || ScopeState == ScopeStates.StoppedOnTrigger || ScopeState == ScopeStates.StoppedForce))
            {
                e.Cancel = true;
                return;
            }

            // Show and Hide use opposite conditions, so exactly one of them is visible; Reset,
            // Zoom To Markers and their trailing separator appear only while markers are shown.
            _ShowVerticalMarkersItem.Visible = !ShowingVerticalMarkers;
            _ResetMarkersPositionItem.Visible = ShowingVerticalMarkers;
            _HideVerticalMarkersItem.Visible = ShowingVerticalMarkers;
            _ZoomToMarkersItem.Visible = ShowingVerticalMarkers;
            _Seperator3.Visible = ShowingVerticalMarkers;
        }

        /// <summary>
        /// Only sets Checked and writes nothing back to Common; setting Checked in code raises no
        /// Click, so the toggle handlers do not run.
        /// </summary>
        private void OnConfigFileLoaded()
        {
            _KeepVMarkersOnItem.Checked = Common.KeepVMarkersOn;
            _KeepVMarkersLocationItem.Checked = Common.KeepVMarkersLocation;
            _KeepHMarkersOnItem.Checked = Common.KeepHMarkersOn;
            _KeepHMarkersLocationItem.Checked = Common.KeepHMarkersLocation;
        }

        /// <summary>
        /// Replaces any context menu the chart had; the strip is shared rather than copied, so one
        /// menu object serves every assigned chart.
        /// </summary>
        public void AssignContextMenu(Steema.TeeChart.TChart chart) {
            chart.ContextMenuStrip = _ContextMenu;
        }
    }
}
