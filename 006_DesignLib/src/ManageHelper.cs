/*
 * Helpers for opening a design graph file. They check the file's sampling rate against the
 * connected controller, confirm overwriting of the current parameters, read the file and register
 * its graph data under the "Design" key of GraphsHandler, and write a sampling rate into every
 * loaded control set. Each rejection or fallback is reported to the user through a modal dialog.
 */
using SyvaZo;
using Charter;
using PCSuiteControls;
using System;

namespace DesignLib
{
    internal static class ManageHelper
    {
        /// <summary>
        /// Returns whether opening may proceed and, through samplingRate, the rate to use. Example:
        /// a file rate of 8000 with a connected controller at 16000 prompts the user; Allow gives
        /// true and 16000, while Cancel gives false and leaves the default 16384.
        /// </summary>
        public static bool ValidateFilePriorToOpenAndGetSampleRate(string fileName, out int samplingRate)
        {
            // Default kept for an empty name, a cancelled mismatch, or an invalid file rate while
            // disconnected.
            samplingRate = 16384;
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }

            int fs = GraphFileHandler.GetControllerSamplingRate(fileName);
            // A zero or negative rate does not stop the load. After an informational dialog, the
            // load continues with the controller's rate if one is connected, or with 16384
            // otherwise.
            if (fs <= 0)
            {
                if (SyvaZo.CommAPIWrapper.Instance.IsConnected)
                {
                    samplingRate = SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
                }

                ModalDialogHandler.Instance.Show(
                    "Design",
                    $"File with invalid sampling rate ({fs}) was opened.\n" + $"Default sampling rate ({samplingRate}) was set.",
                    EDialogTheme.Info, "", "");
                return true;
            }
            else if (SyvaZo.CommAPIWrapper.Instance.IsConnected && SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate != fs)
            {
                // Only reached with a positive file rate that differs from the connected
                // controller's rate; the Allow button is the confirming choice.
                bool isConfirm = ModalDialogHandler.Instance.Show(
                    "Design",
                    $"File sampling rate ({fs}) doesn't match connected controller sampling rate ({SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate}).\n\n" +
                        $"Allow loading the file with the Controller sampling rate, or Disconnect and re-open the file.\n" +
                        $"'Cancel' will cancel the file loading operation.\n" +
                        $"(File data will not be changed)",
                    EDialogTheme.Warning, "Allow", "Cancel");

                if (isConfirm)
                {
                    samplingRate = SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
                }

                return isConfirm;
            }

            // Reached when the file rate is positive and either no controller is connected or its
            // rate matches.
            samplingRate = fs;
            return true;
        }

        /// <summary>
        /// An empty path returns true without prompting; otherwise the user's choice in the confirm
        /// dialog is returned.
        /// </summary>
        public static bool IsOverwriteCurrentFile(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return true;
            }

            return ModalDialogHandler.Instance.Show("Design",
                    $"Loading design file will overwrite all the parameter at the Control Parameters tab. Please confirm.",
                    EDialogTheme.Info, "Confirm", "Cancel");
        }

        /// <summary>
        /// Passes a true flag straight through; a false one shows a warning that the Control tab's
        /// sample frequency is zero and returns false.
        /// </summary>
        public static bool ValidateSampleFreq(bool isValid)
        {
            if (isValid == true)
            {
                return true;
            }

            ModalDialogHandler.Instance.Show(
                "Design",
                $"Sample frequency (at 'Control' tab) can't be zero",
                EDialogTheme.Warning, "", "");

            return false;
        }

        /// <summary>
        /// Returns null when the file can't be read or its type is unsupported; otherwise returns
        /// the data, which replaces any earlier "Design" entry in GraphsHandler.
        /// </summary>
        public static GraphData ReadGraphFileIntoLoadedGraphData(string filePath)
        {
            GraphData data = new GraphFileHandler().ReadFile(filePath);
            if (data == null)
            {
                return null;
            }

            if (!IsCompatibleFile(data.About))
            {
                return null;
            }

            // Missing design and control-set sections are replaced with empty ones so that later
            // code, such as SetSamplingRateToAllDesigns, can walk them without null checks.
            if (data.About.Design == null)
            {
                data.About.Design = new DesignData();
            }

            if (data.ControlSets == null)
            {
                data.ControlSets = new DesignControlSets();
            }

            foreach (var chart in data.Charts)
            {
                // Property editing is turned off for every chart read from the file.
                chart.IsPropertiesEnabled = false;
            }

            GraphsHandler.Instance.AddOrUpdate("Design", data);
            return data;
        }

        public static void SetSamplingRateToAllDesigns(int samplingRate)
        {
            // Does nothing when no design data has been registered.
            var loadedData = GraphsHandler.Instance["Design"];
            if (loadedData == null)
            {
                return;
            }

            foreach (var design in loadedData.ControlSets.ControlSets)
            {
                // Frequency is stored as text, so 16384 becomes "16384".
                design.Frequency = samplingRate.ToString();
            }
        }

        private static bool IsCompatibleFile(GraphAboutData gad)
        {
            // Only design and identification files are accepted; any other type is named in a
            // warning dialog.
            if (gad.FrequencyResponseFileType == "Design File" || gad.FrequencyResponseFileType == "Identification")
            {
                return true;
            }

            ModalDialogHandler.Instance.Show("Design", "Unsupported file: " + gad.FrequencyResponseFileType, EDialogTheme.Warning, "", "");
            return false;
        }
    }
}
