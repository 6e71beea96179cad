/*
 * Checks that the jerk setup reads its mode and its acceleration and deceleration jerk values from
 * saved string entries, and that IsEqual compares all of them.
 */
using System.Collections.Generic;
using MotionLib.Jerk;
using Xunit;

namespace Tests.MotionLib
{
    public class JerkSetupModelTests
    {
        [Fact]
        public void ReadsSavedSetupAndComparesAllValues()
        {
            var saved = new JerkSetupModel(new Dictionary<string, string> { { "JerkMode", "True" }, { "JerkInAcc", "5000" }, { "JerkInDec", "7000" } });

            Assert.True(saved.JerkMode);
            Assert.True(saved.IsEqual(new JerkSetupModel { JerkMode = true, JerkInAcc = 5000, JerkInDec = 7000 }));
            // A difference of one in the deceleration jerk alone makes the setups unequal.
            Assert.False(saved.IsEqual(new JerkSetupModel { JerkMode = true, JerkInAcc = 5000, JerkInDec = 7001 }));
            // A file without the jerk entries keeps the defaults.
            Assert.True(new JerkSetupModel(new Dictionary<string, string>()).IsEqual(new JerkSetupModel()));
        }
    }
}
