/*
 * Fills a read-only panel with the recording header of one graph, found by the GraphParent key.
 * The caller sets GraphParent and then calls RefreshData; while the key is null the panel is left
 * as it is. For "Identification" and "Design File" responses every field shows "NA". Otherwise
 * each header value goes into its text box, with zero or empty values shown as "NA". The eight
 * recorded-parameter controls are held in an array so one loop can fill or clear them.
 */
using System;
using System.Windows.Controls;

namespace Charter.About
{
    public partial class RecordingDataAbout : UserControl
    {
        /// <summary>
        /// Order matches the header's parameter arrays, so index 0 is CTRL_Param_1.
        /// </summary>
        private readonly RecordedParameter[] _RecParams;

        public RecordingDataAbout()
        {
            InitializeComponent();
            // Built after InitializeComponent, because the named XAML controls are assigned only
            // during that call.
            _RecParams = new[] {
                CTRL_Param_1, CTRL_Param_2, CTRL_Param_3, CTRL_Param_4,
                CTRL_Param_5, CTRL_Param_6, CTRL_Param_7, CTRL_Param_8 };
        }

        /// <summary>
        /// Key into GraphsHandler.Instance; RefreshData does nothing until this is set.
        /// </summary>
        public string GraphParent { get; set; }

        public void RefreshData()
        {
            if (GraphParent == null)
            {
                return;
            }

            GraphAboutData about = GraphsHandler.Instance[GraphParent].About;
            // For these two file types the recording header is not read at all, and every field
            // shows "NA".
            if (about.FrequencyResponseFileType == "Identification" || about.FrequencyResponseFileType == "Design File")
            {
                SetAllToNA();
                return;
            }

            DataRecHeader dataRecHeader = GraphsHandler.Instance[GraphParent].RecHeader;

            // Each of the three header arrays must hold at least eight entries, or this loop
            // throws.
            for (int i = 0; i < 8; i++)
                _RecParams[i].SetRecordedParamData(dataRecHeader.RecordedParamsStr[i], dataRecHeader.RecordedParamsCan[i], dataRecHeader.UserUnitsForParams[i]);

            // Zero means no value here: a length of 0 shows "NA", while 1200 shows "1200".
            TBOX_ActualLengthOfRecordedData.Text = (dataRecHeader.ActualLengthOfRecordedData == 0 ? "NA" : dataRecHeader.ActualLengthOfRecordedData.ToString());
            TBOX_RequestedLengthOfRecordedData.Text = (dataRecHeader.RequestedLengthOfRecordedData == 0 ? "NA" : dataRecHeader.RequestedLengthOfRecordedData.ToString());
            TBOX_RecordingGap.Text = (dataRecHeader.RecordingGap == 0 ? "NA" : dataRecHeader.RecordingGap.ToString());

            TBOX_TriggerSourceCan.Text = (dataRecHeader.TriggerSourceCan == 0 ? "NA" : dataRecHeader.TriggerSourceCan.ToString());
            TBOX_TriggerSourceStr.Text = (String.IsNullOrEmpty(dataRecHeader.TriggerSourceStr) ? "NA" : dataRecHeader.TriggerSourceStr);

            TBOX_TriggerMask.Text = (dataRecHeader.TriggerMask == 0 ? "NA" : dataRecHeader.TriggerMask.ToString());
            TBOX_TriggerType.Text = (TriggerType.GetTriggerTypeStr(dataRecHeader.TriggerType));
            // Unlike the fields around them, trigger value, maximum and position are shown even
            // when they are zero.
            TBOX_TriggerValue.Text = (dataRecHeader.TriggerValue.ToString());
            TBOX_TriggerMaxValue.Text = (dataRecHeader.TriggerMaxValue.ToString());
            TBOX_TriggerPosition.Text = (dataRecHeader.TriggerPosition.ToString());

            TBOX_ControllerSampleRate.Text = (dataRecHeader.ControllerSampleRate == 0 ? "NA" : dataRecHeader.ControllerSampleRate.ToString());
            TBOX_IndexOfFirstElement.Text = (dataRecHeader.IndexOfFirstElement == 0 ? "NA" : dataRecHeader.IndexOfFirstElement.ToString());
            TBOX_IndexOfTriggerLocation.Text = (dataRecHeader.IndexOfTriggerLocation == 0 ? "NA" : dataRecHeader.IndexOfTriggerLocation.ToString());
            TBOX_IndexOfLastElement.Text = (dataRecHeader.IndexOfLastElement == 0 ? "NA" : dataRecHeader.IndexOfLastElement.ToString());
        }

        /// <summary>
        /// Also clears the eight parameter controls, so no values from a graph shown earlier
        /// remain.
        /// </summary>
        private void SetAllToNA()
        {
            foreach (RecordedParameter recParam in _RecParams)
            {
                recParam.SetNA();
            }

            TBOX_ActualLengthOfRecordedData.Text = "NA";
            TBOX_RequestedLengthOfRecordedData.Text = "NA";
            TBOX_RecordingGap.Text = "NA";

            TBOX_TriggerSourceCan.Text = "NA";
            TBOX_TriggerSourceStr.Text = "NA";
            TBOX_TriggerMask.Text = "NA";
            TBOX_TriggerType.Text = "NA";
            TBOX_TriggerValue.Text = "NA";
            TBOX_TriggerMaxValue.Text = "NA";
            TBOX_TriggerPosition.Text = "NA";

            TBOX_ControllerSampleRate.Text = "NA";
            TBOX_IndexOfFirstElement.Text = "NA";
            TBOX_IndexOfTriggerLocation.Text = "NA";
            TBOX_IndexOfLastElement.Text = "NA";
        }
    }
}
