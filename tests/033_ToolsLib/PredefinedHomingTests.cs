using System.Collections.Generic;
using System.Linq;
using GeneralServices;
using Tests.MainProgram;
using Xunit;

namespace Tests.ToolsLib
{
    /// <summary>
    /// The predefined homing sequence that ships with the main program, read the way Homing's
    /// Load Predefined reads it (HomingFlexible.LoadFile offline: axis "A", replaceAxis).
    /// </summary>
    public class PredefinedHomingTests
    {
        [Fact]
        public void ShippedSequence_GivesTheHomingDefLines_ThatLoadFindsPerStep()
        {
            string file = MenuFileTests.RepoFile("013_PCSuite/PCSuiteData/PredefinedHomingSequences/JogToReverseLimit_SetPosition0.hpre");
            List<string> homing = new ParametersFileReader().ReadAllParameters(file, "A", true, null).Where(d => d.Contains("HomingDef")).ToList();

            // ReadStep looks up each step's type at HomingDef[10 * step + 1] and its eight
            // parameters after it: Jog into limit, Set position, then the End Homing block.
            Assert.Equal(30, homing.Count);
            Assert.Equal(new[] { "HomingDef[1]=1", "HomingDef[11]=6", "HomingDef[21]=0" },
                new[] { 1, 11, 21 }.Select(i => homing.First(d => d.StartsWith($"HomingDef[{i}]"))));
            Assert.Equal(new[] { "HomingDef[2]=-10000", "HomingDef[3]=100000", "HomingDef[4]=1000000", "HomingDef[5]=160000" }, homing.Skip(1).Take(4));
            Assert.Equal(new[] { "HomingDef[12]=0", "HomingDef[13]=16000" }, homing.Skip(11).Take(2));
        }
    }
}
