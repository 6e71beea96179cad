/*
 * Checks the message strings built when the CNC settings are applied. Each message is a name and
 * value with an axis letter in front. They come in a fixed order: the member axes' encoder
 * factors, then the continuity mode, then the position filter entries.
 */
using System.Collections.Generic;
using MotionLib.CNC;
using Xunit;

namespace Tests.MotionLib
{
    // CncView itself is a WPF view; these go through the message building it hands its values to.
    public class CncMessagesTests
    {
        private static readonly List<(char Axis, int EncFactNu, int EncFactDn)> Members = new() { ('A', 1, 2), ('B', 3, 4), ('D', 5, 6) };

        private static readonly List<KeyValuePair<string, int>> PosFilt = new()
        {
            new("CNCBPosFOn", 1), new("CNCBPosFDef[1]", 2), new("CNCBPosFDef[2]", 300), new("CNCBPosFDef[3]", 0),
        };

        [Fact]
        public void ApplyAllSendsMemberFactorsThenContinuityModeThenPositionFilter()
        {
            // The encoder factors carry each member's own letter. The continuity mode and the
            // filter entries carry the axis passed first.
            var messages = CncMessages.GetApplyAllMessages("B", 'B', Members, true, 1, PosFilt);

            Assert.Equal(new List<string>
            {
                "ACNCBEncFactNu=1", "ACNCBEncFactDn=2", "BCNCBEncFactNu=3", "BCNCBEncFactDn=4", "DCNCBEncFactNu=5", "DCNCBEncFactDn=6",
                "BCNCBEndSegMod=1",
                "BCNCBPosFOn=1", "BCNCBPosFDef[1]=2", "BCNCBPosFDef[2]=300", "BCNCBPosFDef[3]=0",
            }, messages);
        }

        [Fact]
        public void WithoutFactorsOrContinuityModeOnlyThePositionFilterGoes()
        {
            // False for the factors and null for the mode leave exactly what GetPosFiltMessages
            // builds for the same axis.
            var messages = CncMessages.GetApplyAllMessages("A", 'B', Members, false, null, PosFilt);

            Assert.Equal(CncMessages.GetPosFiltMessages("A", PosFilt), messages);
            Assert.Equal("ACNCBPosFDef[2]=300", messages[2]);
            Assert.Empty(CncMessages.GetPosFiltMessages("A", new List<KeyValuePair<string, int>>()));
        }
    }
}
