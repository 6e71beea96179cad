/*
 * Shows the recording header of one graph in this control, using GraphParent as the key into the
 * GraphsHandler singleton. RefreshData clears the recorded-parameter list and then takes one of
 * two paths. For identification and design-file responses, every field is set to "NA". Otherwise
 * it copies header values into the text boxes and adds one row per recorded parameter. When
 * advanced recording is on, it also shows the trigger expression and up to three trigger panels.
 * GraphParent must be set before RefreshData is called, or the control is left with an empty list.
 */
using System.Windows;
using System.Windows.Controls;
using CharterLib;

namespace Charter.About
{
    /// <summary>
    /// Interaction logic for RecordingData.xaml
    /// </summary>
    public partial class RecordingData : UserControl
    {
        public RecordingData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Key looked up in GraphsHandler.Instance by RefreshData; while it is null, a refresh only
        /// empties the parameter list.
        /// </summary>
        public string GraphParent { get; set; }

        public void RefreshData()
        {
            // Cleared before the null check so that rows from a previously shown graph never
            // remain, even when no graph is set.
            SP_RecParams.Children.Clear();
            if (GraphParent == null) return;

            GraphAboutData graphAboutData = GraphsHandler.Instance[GraphParent].About;
            // For these two response types the recording header is not read at all. The parameter
            // list stays empty, every field shows "NA" and the extra trigger panels are hidden.
            if (graphAboutData.FrequencyResponseFileType == "Identification" ||
                graphAboutData.FrequencyResponseFileType == "Design File")
            {
                TBOX_ActualLengthOfRecordedData.Text = "NA";
                TBOX_RequestedLengthOfRecordedData.Text = "NA";
                TBOX_RecordingGap.Text = "NA";

                TBOX_TriggerSourceCan1.Text = "NA";
                TBOX_TriggerSourceStr1.Text = "NA";
                TBOX_TriggerMask1.Text = "NA";
                TBOX_TriggerType1.Text = "NA";
                TBOX_TriggerValue1.Text = "NA";
                TBOX_TriggerMaxValue1.Text = "NA";
                TBOX_TriggerPosition.Text = "NA";

                TBOX_ControllerSampleRate.Text = "NA";

                TBOX_IndexOfFirstElement.Text = "NA";
                TBOX_IndexOfTriggerLocation.Text = "NA";
                TBOX_IndexOfLastElement.Text = "NA";

                SP_Expression.Visibility = Visibility.Collapsed;
                SP_Trigger2.Visibility = Visibility.Collapsed;
                SP_Trigger3.Visibility = Visibility.Collapsed;
                return;
            }

            DataRecHeader recHeader = GraphsHandler.Instance[GraphParent].RecHeader;

            // Rows are numbered from 1, so Params[0] becomes row 1; NumOfRecParams must not exceed
            // the length of Params.
            for (int i = 0; i < recHeader.NumOfRecParams; i++)
                SP_RecParams.Children.Add(new RecordedParameter(i + 1, recHeader.Params[i]));

            // Zero is treated as unset: a length of 0 shows "NA", while 500 shows "500".
            TBOX_ActualLengthOfRecordedData.Text = NA_IfZero(recHeader.ActualLengthOfRecordedData);
            TBOX_RequestedLengthOfRecordedData.Text = NA_IfZero(recHeader.RequestedLengthOfRecordedData);
            TBOX_RecordingGap.Text = NA_IfZero(recHeader.RecordingGap);

            TBOX_ControllerSampleRate.Text = NA_IfZero(recHeader.ControllerSampleRate);

            TBOX_IndexOfFirstElement.Text = NA_IfZero(recHeader.IndexOfFirstElement);
            TBOX_IndexOfTriggerLocation.Text = NA_IfZero(recHeader.IndexOfTriggerLocation);
            TBOX_IndexOfLastElement.Text = NA_IfZero(recHeader.IndexOfLastElement);

            TBOX_TriggerSourceCan1.Text = NA_IfZero(recHeader.TriggersHeader[0].TrigParamsVals.RecTrigSrcCCC);
            TBOX_TriggerSourceStr1.Text = NA_IfEmpt(recHeader.TriggersHeader[0].TrigParamsVals.RecTrigSrc);
            TBOX_TriggerMask1.Text = NA_IfZero(recHeader.TriggersHeader[0].TrigParamsVals.RecTrigMask);
            TBOX_TriggerType1.Text = TriggerType.GetTriggerTypeStr(recHeader.TriggersHeader[0].TrigParamsVals.RecTrigTyp);
            // Value, maximum value and trigger position are printed even when zero, unlike the
            // fields above.
            TBOX_TriggerValue1.Text = recHeader.TriggersHeader[0].TrigParamsVals.RecTrigVal.ToString();
            TBOX_TriggerMaxValue1.Text = recHeader.TriggersHeader[0].TrigParamsVals.RecTrigValMax.ToString();
            TBOX_TriggerPosition.Text = recHeader.TriggerPosition.ToString();

            // Collapsed on every refresh so panels made visible for an earlier graph with more
            // triggers do not stay shown.
            SP_Expression.Visibility = Visibility.Collapsed;
            SP_Trigger2.Visibility = Visibility.Collapsed;
            SP_Trigger3.Visibility = Visibility.Collapsed;

            // In simple mode only the first trigger is shown, and its title carries no number.
            if (RecParamsResolver.NoAdvancedRec)
                L_Trigger1Title.Content = "Trigger:";
            else
            {
                L_Trigger1Title.Content = "Trigger 1:";
                SP_Expression.Visibility = Visibility.Visible;
                // Reads TriggersLogic[0] and [1], so the header must hold at least two logic
                // entries here.
                TBOX_Expression.Text = TriggerParamsMgr.CreateTriggersShortDescription(recHeader.NumOfTriggers, recHeader.TriggersMode, recHeader.TriggersLogic[0], recHeader.TriggersLogic[1]);

                // With NumOfTriggers of 2 only panel 2 is shown; with 3, both panels 2 and 3 are
                // shown; with 1, neither.
                if (recHeader.NumOfTriggers >= 2)
                {
                    SP_Trigger2.Visibility = Visibility.Visible;
                    TBOX_TriggerSourceCan2.Text = NA_IfZero(recHeader.TriggersHeader[1].TrigParamsVals.RecTrigSrcCCC);
                    TBOX_TriggerSourceStr2.Text = NA_IfEmpt(recHeader.TriggersHeader[1].TrigParamsVals.RecTrigSrc);
                    TBOX_TriggerMask2.Text = NA_IfZero(recHeader.TriggersHeader[1].TrigParamsVals.RecTrigMask);
                    TBOX_TriggerType2.Text = TriggerType.GetTriggerTypeStr(recHeader.TriggersHeader[1].TrigParamsVals.RecTrigTyp);
                    TBOX_TriggerValue2.Text = recHeader.TriggersHeader[1].TrigParamsVals.RecTrigVal.ToString();
                    TBOX_TriggerMaxValue2.Text = recHeader.TriggersHeader[1].TrigParamsVals.RecTrigValMax.ToString();
                }

                if (recHeader.NumOfTriggers >= 3)
                {
                    SP_Trigger3.Visibility = Visibility.Visible;

                    TBOX_TriggerSourceCan3.Text = NA_IfZero(recHeader.TriggersHeader[2].TrigParamsVals.RecTrigSrcCCC);
                    TBOX_TriggerSourceStr3.Text = NA_IfEmpt(recHeader.TriggersHeader[2].TrigParamsVals.RecTrigSrc);
                    TBOX_TriggerMask3.Text = NA_IfZero(recHeader.TriggersHeader[2].TrigParamsVals.RecTrigMask);
                    TBOX_TriggerType3.Text = TriggerType.GetTriggerTypeStr(recHeader.TriggersHeader[2].TrigParamsVals.RecTrigTyp);
                    TBOX_TriggerValue3.Text = recHeader.TriggersHeader[2].TrigParamsVals.RecTrigVal.ToString();
                    TBOX_TriggerMaxValue3.Text = recHeader.TriggersHeader[2].TrigParamsVals.RecTrigValMax.ToString();
                }
            }
        }

        /// <summary>
        /// Maps 0 to "NA" and any other value to its decimal text, e.g. 42 gives "42" and -1 gives
        /// "-1".
        /// </summary>
        private string NA_IfZero(int val) { return val == 0 ? "NA" : val.ToString(); }
        /// <summary>
        /// Both null and "" give "NA"; any other string is returned as is.
        /// </summary>
        private string NA_IfEmpt(string val) { return string.IsNullOrEmpty(val) ? "NA" : val.ToString(); }
    }
}
