/*
 * Round-trips an identification setup through an .ais file. A setup built over an uninitialized
 * state gets non-default general and protection values, closed loop and a named transfer function.
 * It is then written, read into a second fresh setup and compared section by section.
 */
using System.IO;
using System.Runtime.CompilerServices;
using IdentificationLib;
using IdentificationLib.TransferFunction;
using Xunit;

namespace Tests.IdentificationLib
{
    public class IdentSetupFileTests
    {
        // IdentState polls the controller through WPF text boxes; the setup only needs it unset.
        static IdentSetup NewSetup() => new IdentSetup((IdentState)RuntimeHelpers.GetUninitializedObject(typeof(IdentState)));

        // IdentRunViewModel picks the file through a WPF dialog, so the .ais round trip is taken
        // through WriteReadAisFile, which it calls.
        [Fact]
        public void SavedSetupLoadsBack()
        {
            IdentSetup saved = NewSetup();
            saved.SetSetupData(
                new GeneralSetupData { BiasToAddToExcitation = 5, NumberOfPeriodsToAnalyze = 12, NumberOfPoitsPerPeriod = 30, EstimationType = 1, OpenLoopExtractingType = 1, MinimalExcitationAmplitude = 200, MaximalExcitationAmplitude = 800 },
                new ProtectionsData { MinimalOutputAmplitude = 0.5, MaximalOutputAmplitude = 750.25, MaximalPositionError = 1125, MaximalVelocityError = 5e4 });
            saved.CommonM.RunInClosedLoop = true;
            // FindIndex finds the transfer function by its name, so the test does not depend on
            // where that entry sits in the list.
            saved.TFuncModel.TransferFuncIdx = saved.TFuncModel.TFuncs.FindIndex(t => t.Name == TFuncTypeModel.TFT_VelCL);
            string file = Path.Combine(Path.GetTempPath(), "IdentSetupFileTests.ais");
            WriteReadAisFile.Write(file, saved);

            IdentSetup loaded = NewSetup();
            WriteReadAisFile.Read(file, loaded);
            // The file is removed before the checks, so a failing assertion leaves nothing in the
            // temp folder.
            File.Delete(file);

            Assert.True(loaded.CommonM.RunInClosedLoop);
            Assert.Equal(TFuncTypeModel.TFT_VelCL, loaded.TFuncModel.TransferName);
            Assert.Equivalent(saved.General, loaded.General, strict: true);
            Assert.Equivalent(saved.Protections, loaded.Protections, strict: true);
            // Table and Quick are never set here, so these two checks show that untouched sections
            // also survive the round trip. Strict mode also fails if the loaded side has members
            // the saved side lacks.
            Assert.Equivalent(saved.Table, loaded.Table, strict: true);
            Assert.Equivalent(saved.Quick, loaded.Quick, strict: true);
        }
    }
}
