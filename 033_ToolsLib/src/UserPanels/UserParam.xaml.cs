/*
 * Wraps a SmartIntTextBox for one parameter. The box's apply and cancel events call Apply and
 * CancelParam, which hand the axis, gain and offset from ParamData to a new helper. ParamData must
 * be set first.
 */
using System;
using System.Windows.Controls;
using GeneralComms;
using PCSuiteCommons.CustomControls;

namespace ToolsLib.UserPanels
{
    /// <summary>
    /// Interaction logic for UserParam.xaml
    /// </summary>
    public partial class UserParam : UserControl, IMemberOfApplyAllGroup
    {
        public static string TboxName { get; private set; }

        public EntryData ParamData { get; set; }

        public event Action<bool> ApplyEndedEvent;

        public UserParam()
        {
            InitializeComponent();
            // TboxName is static, so each constructed instance writes it again.
            TboxName = SITB_UserParam.Name;
            SITB_UserParam.ApplyFieldEvent += box => Apply();
            SITB_UserParam.CancelFieldEvent += new Action<SmartIntTextBox>(CancelParam);
        }

        public void Apply()
        {
            var applySmartIntTextBox = new ApplySmartIntTextBox();
            // The helper's success flag is re-raised as this control's ApplyEndedEvent.
            applySmartIntTextBox.ApplyEndedEvent += (isSuccess) => ApplyEndedEvent?.Invoke(isSuccess);
            applySmartIntTextBox.ApplyParam(ParamData.CustomAxis, SITB_UserParam, ParamData.Gain, ParamData.Offset);
        }

        public void CancelParam(SmartIntTextBox sitb)
        {
            var cancelSmartIntTextBox = new CancelSmartIntTextBox();
            cancelSmartIntTextBox.CancelParam(ParamData.CustomAxis, SITB_UserParam, ParamData.Gain, ParamData.Offset);
        }
    }
}
