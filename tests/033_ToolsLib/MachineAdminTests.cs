/*
 * Tests the machine admin's logic conditions and the XML storage of action buttons. A condition
 * masks the reply text's number, then compares it with its target using the chosen logic; the
 * cases trace this with mask 0x0F and target 4. Actions are written with XmlTextWriterExt into a
 * temporary file and read back through XmlHandler under the same root name.
 */
using System.Collections.Generic;
using System.IO;
using GeneralServices;
using SyvaZo.Services;
using ToolsLib.Machine.Admin;
using Xunit;

namespace Tests.ToolsLib
{
    public class LogicConditionTests
    {
        [Theory]
        [InlineData(LogicCondition.Logic.Equals, "20", true)]      // 0x14 & 0x0F = 4
        [InlineData(LogicCondition.Logic.Equals, "21", false)]
        [InlineData(LogicCondition.Logic.NotEquals, "21", true)]
        [InlineData(LogicCondition.Logic.LargerThan, "5", true)]
        [InlineData(LogicCondition.Logic.LargerThan, "4", false)]
        [InlineData(LogicCondition.Logic.SmallerThan, "3", true)]
        [InlineData(LogicCondition.Logic.SmallerThan, "abc", false)] // not a number: never met
        public void IsConditionMet_MasksThenCompares(LogicCondition.Logic logic, string reply, bool expected)
        {
            // Worked cases: 21 is 0x15, masked to 5, so Equals fails and NotEquals holds. 5 stays
            // 5 and is above 4, 4 is not larger than 4, and 3 is smaller.
            var condition = new LogicCondition { Parameter = "AStatReg", Mask = 0x0F, CondLogic = logic, TargetValue = 4 };
            Assert.Equal(expected, condition.IsConditionMet(reply));
        }

        [Fact]
        public void ComboIndex_RoundTripsThroughGetEnumByInt()
        {
            // Every enum value must map to a combo index and back to itself.
            foreach (LogicCondition.Logic logic in System.Enum.GetValues(typeof(LogicCondition.Logic)))
            {
                var condition = new LogicCondition { CondLogic = logic };
                Assert.Equal(logic, LogicCondition.GetEnumByInt(condition.LogicCboxIndex));
            }
        }
    }

    public class ActionSetupDataXmlTests
    {
        [Fact]
        public void WrittenActions_ReadBackWithTheirConditions()
        {
            var file = Path.Combine(Path.GetTempPath(), "tools-actions-" + System.Guid.NewGuid() + ".xml");
            try
            {
                var actions = new List<ActionSetupData>
                {
                    new ActionSetupData { Label = "Home", Command = "AMotorOn=1;ABegin", Condition = new LogicCondition { Parameter = "AStatReg", Mask = 0x10, CondLogic = LogicCondition.Logic.NotEquals, TargetValue = 0 } },
                    new ActionSetupData { Label = "Stop", Command = "AStop" },
                };
                var writer = new XmlTextWriterExt(file, "Machine");
                ActionSetupData.WriteToXml(actions, writer);
                writer.EndDocument();

                // ReadFromXml takes the same root name the writer used.
                var read = ActionSetupData.ReadFromXml("Machine", new XmlHandler(file));

                Assert.Equal(2, read.Count);
                Assert.Equal("Home", read[0].Label);
                Assert.Equal("AMotorOn=1;ABegin", read[0].Command);
                // The description shows the mask as eight hex digits.
                Assert.Equal("(AStatReg & 0x00000010) != 0", read[0].Condition.Description);
                Assert.Equal("Stop", read[1].Label);
                // An action written without a condition reads back with Condition null, not an
                // empty condition.
                Assert.Null(read[1].Condition);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
