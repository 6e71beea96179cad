using System;
using System.IO;
using System.Xml;
using DataRecLib.Models;
using DataRecLib.Scope.Models;
using GeneralServices;
using QualaTix;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Tests.CommServer;
using Xunit;
using static DataRecLib.Scope.ModelsEnums;

namespace Tests.DataRecLib
{
    /// <summary>
    /// The scope's setup through the members its views bind (CommonV, TriggersV), with the models
    /// joined as ScopeControl joins them. ChartsM (the signals: DataRecVectorM, the chart's vector
    /// views), DataCollectM (built from those vectors), TriggersM.Connect and picking a trigger's
    /// parameter (ParameterSelectionM's brushes) need WPF, so they are not run here.
    /// </summary>
    [Collection("loopback server")]
    public class ScopeSetupTests
    {
        private static (ScopeContainer, CommonM, TriggersM) Scope()
        {
            var common = new CommonM();
            var status = new StatusM(common, true);
            var triggers = new TriggersM(common, status, new SuggestVectorsModel(true));
            return (new ScopeContainer(common, status, triggers, null), common, triggers);
        }

        [Fact]
        public void GeneralSetup_GivesTheGapAndCountsTheUploadReads_AndAWindowUnderThreeGapsIsRefused()
        {
            LoopbackServer.WithSimulator(File.ReadAllText(Tests.TuningLib.CalculatePIOnControllerTests.RepoFile("stubs/controller.par")));
            Assert.Equal(ConnectResult.Success, CommAPIWrapper.Instance.Connect(new ConnectionData { Name = "sim", CommChannelType = ChannelType.Simulator }, false));
            try
            {
                var (scope, common, _) = Scope();
                common.Connect();                 // the first step of ScopeContainer.Connect
                scope.SetDefaults();
                Assert.Equal(16, common.MaxNumOfSignals);   // ScopeParams[1..16]

                // 0.5 s window, 2 ms gap, past data kept; the simulator runs at 16 kHz
                common.DurationSec = 0.5;
                common.GapMsec = 2;
                common.RecPast = true;
                common.Validate();
                Assert.Equal(32, common.GapSamples);
                Assert.Equal(2, common.ScopeGap);           // DataUploadM.Start sends "AScopeGap=2"
                Assert.Equal(251, common.DataScopeCount);
                Assert.Equal(1251, common.DataPastCount);   // 2.5 s of past data
                Assert.Equal(1, common.DataFutureCount);

                common.GapMsec = 200;                       // 3 x 200 ms > 0.5 s
                Assert.Equal(Local.Format(Local.DurationGapValidation, 3), Assert.Throws<Exception>(common.Validate).Message);
            }
            finally
            {
                CommAPIWrapper.Instance.Disconnect();
            }
        }

        [Fact]
        public void TriggerSetup_IsSummarised_AndTriggersLeftWithoutTypeOrParameterAreRefused()
        {
            var (scope, common, triggersM) = Scope();
            scope.SetDefaults();
            var triggers = triggersM.Triggers;

            // two triggers, both needed: a rising edge over 1000, then a change
            triggers.NumOfTriggers = 2;
            triggers.T1T2LogicalConnection = TriggersM.ConnectionAnd;
            triggers.Triggers[0].TrgrType = (int)TriggerTypes.RaisingEdge;
            triggers.Triggers[0].TrgrValue = 1000;
            Assert.Contains("1000  AND  Trigger 2:", common.TriggersSummary);

            Assert.StartsWith("It is not possible to use trigger of type 'None'", Assert.Throws<Exception>(triggersM.Validate).Message);
            triggers.Triggers[1].TrgrType = (int)TriggerTypes.Changed;
            Assert.Equal(Local.AdvancedTriggersM_InvalidTriggerIndex, Assert.Throws<Exception>(triggersM.Validate).Message);
            triggers.TrgrsPosition = 101;
            Assert.Equal(Local.TriggerPositionExceedError, Assert.Throws<Exception>(triggersM.Validate).Message);
        }

        [Fact]
        public void TriggerSetup_IsSavedWithItsLogicalConnection()
        {
            var (_, _, triggersM) = Scope();
            triggersM.SetDefaults();
            triggersM.Triggers.NumOfTriggers = 2;
            triggersM.Triggers.T1T2LogicalConnection = TriggersM.ConnectionOr;
            var file = Path.GetTempFileName();
            try
            {
                var writer = new XmlTextWriterExt(file, "ScopeParameters");
                triggersM.Triggers.SaveToXml(writer, 1);
                writer.EndDocument();
                var xml = new XmlDocument();
                xml.Load(file);
                Assert.Equal("0", xml.SelectSingleNode("//AdvancedTriggers/Logic_1").InnerText);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
