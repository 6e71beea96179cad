/*
 * The "Easy Data Recording" tab of the motion pages (FIFO position tracking, spline buffer, vector,
 * CNC): the page asks it for a recorder setup (GetRecordingDataContainer, handed to its
 * GraphicViewerControl.SetRecordingData) and whether to start recording before Begin. The
 * choices live in EasyDataRecM; they are kept in the page's setup file (ReadFromXml/WriteToXml)
 * or in the user settings (ReadFromSettings/SaveToSettings), one set per page type.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Charter;
using DataRecLib.Models;
using GeneralServices;
using QualaTix;
using SyvaZo;
using SyvaZo.Services;

namespace DataRecLib
{
    /// <summary>
    /// Interaction logic for EasyDataRecView.xaml
    /// </summary>
    public partial class EasyDataRecView : UserControl
    {
        public enum EDRTypes
        {
            FIFOPositionTracking,
            Spline,
            Vector,
            PositionVsTime
        }

        private readonly EasyDataRecM _Model;
        private readonly string _SettingsPrefix;

        public EasyDataRecView(EDRTypes type)
        {
            InitializeComponent();
            _SettingsPrefix = "EasyDataRec_" + type + "_";
            switch (type)
            {
                case EDRTypes.FIFOPositionTracking:
                    _Model = new EasyDataRecM(false,
                        new EasyDataRecM.Item("FIFOPosTrgt", "FIFOPosTrgt") { Label = Local.EasyDataRecView_FIFOPosTrgt },
                        new EasyDataRecM.Item("FIFOPosStatus5", "FIFOPosStatus[5]") { Label = Local.EasyDataRecView_FIFOPosStatus5 },
                        new EasyDataRecM.Item("FIFOPosStatus6", "FIFOPosStatus[6]") { Label = Local.EasyDataRecView_FIFOPosStatus6 },
                        new EasyDataRecM.Item("FIFOPosStatus7", "FIFOPosStatus[7]") { Label = Local.EasyDataRecView_FIFOPosStatus7 },
                        new EasyDataRecM.Item("FIFOPosStatus10", "FIFOPosStatus[10]") { Label = Local.EasyDataRecView_FIFOPosStatus10 });
                    break;
                case EDRTypes.Spline:
                    _Model = new EasyDataRecM(true,
                        new EasyDataRecM.Item("BuffIdx", "BuffIdx", false) { Label = Local.EasyDataRecView_BuffIdx });
                    break;
                case EDRTypes.PositionVsTime:
                    _Model = new EasyDataRecM(true,
                        new EasyDataRecM.Item("CNCdPosRef", "CNC{0}dPosRef", false) { Label = Local.EasyDataRecView_CNCdPosRef, IsChecked = true },
                        new EasyDataRecM.Item("SegmentId", "CNC{0}SegmentId", false) { Label = Local.EasyDataRecView_SegmentId });
                    break;
                default:
                    _Model = new EasyDataRecM(true);
                    break;
            }
            string[] labels = { Local.EasyDataRecView_PosRef, Local.EasyDataRecView_DPosRef, Local.EasyDataRecView_CurrRef,
                                Local.EasyDataRecView_Pos, Local.EasyDataRecView_Vel, Local.EasyDataRecView_MotorCurr };
            for (int i = 0; i < labels.Length; i++)
                _Model.Items[i].Label = labels[i];

            CHECKB_AutoSetupRec.Content = Local.EasyDataRecView_AutoSetupRec;
            CHECKB_AutoStartRec.Content = Local.EasyDataRecView_AutoStartRec;
            CHECKB_AutoRecTime.Content = Local.EasyDataRecView_AutoRecTime;
            GBOX_Items.Header = type == EDRTypes.PositionVsTime ? Local.EasyDataRecView_ItemsToRecCNC : Local.EasyDataRecView_ItemsToRec;
            CHECKB_ForAllMembers.Content = Local.EasyDataRecView_ForAllMembers;
            GBOX_2D.Header = CHECKB_Display2D.Content = Local.EasyDataRecView_Display2D;
            RB_2DPosRef.Content = Local.EasyDataRecView_Display2DPosRef;
            RB_2DPos.Content = Local.EasyDataRecView_Display2DPos;
            GBOX_2D.Visibility = _Model.HasDisplay2D ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            DataContext = _Model;
        }

        public bool IsAutoSetupRec => _Model.IsAutoSetupRec;
        public bool IsAutoStartRec => _Model.IsAutoStartRec;
        public int FivePercentOfRecTimeMs => _Model.FivePercentOfRecTimeMs;

        /// <summary>
        /// "" when valid, else why not.
        /// </summary>
        public string IsDefinedDataRecValid(int maxCharts) => _Model.IsDefinedDataRecValid(maxCharts);

        /// <summary>
        /// One chart per checked item; a parameter the connected controller doesn't know is left out.
        /// </summary>
        public RecDataSetup GetRecordingDataContainer(string axis)
        {
            var data = new RecDataSetup(_Model.IsAutoRecTime ? 0 : _Model.AutoRecTimeSec, -1, false);
            int colorIdx = 0;
            foreach (var chart in _Model.GetChartsParams(axis))
            {
                var vectors = new List<RecDataSetup.Vector>();
                foreach (var param in chart.Params)
                {
                    int canCode = GetCanCode(param);
                    if (canCode != 0)
                        vectors.Add(new RecDataSetup.Vector(canCode, ChartLine.GetColor(colorIdx++)));
                }
                if (vectors.Count > 0)
                    data.ChartsData.Add(new RecDataSetup.Chart(chart.Name, vectors, chart.XParam == null ? 0 : GetCanCode(chart.XParam))
                        { IsEqualScale = chart.XParam != null });
            }
            return data;
        }

        private static int GetCanCode(string param)
        {
            try
            {
                return CanDescriptionBuilder.GetCanDescriptionFromParameter(param, CommAPIWrapper.Instance.NumberOfAxes, CommAPIWrapper.MessagesContainer);
            }
            catch
            {
                return 0;
            }
        }

        public void SetMemberAxes(List<bool> isMember)
        {
            _Model.SetMemberAxes(isMember);
            Refresh();
        }

        public void SetActiveGroup(char group)
        {
            _Model.Group = group.ToString();
        }

        /// <summary>
        /// A new FIFO position tracking setup records the position reference and the position of
        /// the axis with the queue's target, set up and started by the page.
        /// </summary>
        public void SetFPosDefaults()
        {
            _Model.IsAutoSetupRec = _Model.IsAutoStartRec = _Model.IsAutoRecTime = _Model.IsForAllMembers = true;
            foreach (var item in _Model.Items)
                item.IsChecked = item.Name == "PosRef" || item.Name == "Pos" || item.Name == "FIFOPosTrgt";
            Refresh();
        }

        public void ReadFromXml(string root, XmlHandler reader)
        {
            _Model.ReadFromXml(root, reader);
            Refresh();
        }

        public void WriteToXml(XmlTextWriterExt writer) => _Model.WriteToXml(writer);

        public void ReadFromSettings()
        {
            _Model.ReadFromSettings(_SettingsPrefix);
            Refresh();
        }

        public void SaveToSettings() => _Model.SaveToSettings(_SettingsPrefix);

        /// <summary>
        /// The model raises no change events, so the bindings are read again.
        /// </summary>
        private void Refresh()
        {
            DataContext = null;
            DataContext = _Model;
        }
    }
}
