using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using Newtonsoft.Json;
using PCSuiteControls;
using StatusesLib;

namespace ConfigurationLib
{
    /// <summary>
    /// Static lookup over the IO pin JSON files; the files are read once, on first use, and a
    /// failed load stays null for the process lifetime.
    /// </summary>
    public static class HWInfoHandler
    {
        private const string DbStr = "IO's HW info DB";

        /// <summary>
        /// Lazy runs InitDB on the first access to Value and caches its result, including a null
        /// result after a load failure.
        /// </summary>
        private static readonly Lazy<HwInfo> _Lazy = new Lazy<HwInfo>(InitDB);
        private static bool _ShowErrors = false;

        public static ProductIOsInfo GetProductHWInfo(RemoteUnitID ruID)
        {
            if (_Lazy?.Value == null)
                return null;

            try
            {
                // On an EtherCAT single-channel unit at amplifier revision 2, the Vibra variant
                // entry is used instead of the variant the unit reports.
                if (ruID.Type == (int)ERemoteUnitType.Ecat && ruID.SubType == (int)ECatPortProtocol.EtherCAT_SingleChannel && ruID.AmpRev == 2) // Vibra
                    return _Lazy.Value.Products[ruID.CiDeviceType][(int)EAmpVariant.Vibra];

                // An unknown device type or variant throws KeyNotFoundException, which the catch
                // turns into a null return.
                return _Lazy.Value.Products[ruID.CiDeviceType][ruID.Variant];
            }
            catch
            {
                // DiscreteSafety devices get no dialog when they are missing from the DB, but they
                // still return null.
                if (_ShowErrors && ruID.CiDeviceType != (int)ECiDeviceType.DiscreteSafety)
                    ModalDialogHandler.Instance.Force(DbStr, $@"Unsupported product: {ruID.CiDeviceType}; Variant: {ruID.Variant}

{ErrMgr.PleaseSupportCynevex}.", EDialogTheme.Error);
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the DB has exactly nIOs entries keyed 0..nIOs-1 and none has pin
        /// "-1"; a null dictionary counts as valid.
        /// </summary>
        public static bool VerifyDbIntegrity(int nIOs, Dictionary<int, IOInfo> ios)
        {
            if (ios == null)
                return true; // Allow a partial DB list - in case some info is not available

            // Checking the count first means the loop below also rules out extra keys, not just
            // missing ones.
            if (nIOs != ios.Count)
                return false;

            for (var i = 0; i < nIOs; i++)
            {
                if (!ios.ContainsKey(i))
                    return false;
                if (ios[i].PinNumber == "-1")
                    return false;
            }
            return true;
        }

        public static void ShowIntegrityError(string who)
        {
            if (_ShowErrors)
                ModalDialogHandler.Instance.Force(DbStr,
                    $"Mismatch between HW info DB and Actual {who} detected.\nHW info view is disabled." +
                    $"\nPlease contact Cynevex for support.");
        }

        /// <param name="hwInfo">
        /// Dictionary which holds all HW info for a given product.
        /// If set to null, no HW info is retrieved from DB
        /// and the HW info indication is hidden (collapsed or not)</param>
        /// <param name="ioNum">
        /// IO number acts as the key to hwInfo, in order to retrieve IOInfo.
        /// If the key doesn't exist in the Dictionary, the IO is not in the DB.
        /// This can occur if the DB is not updated for a new AMP's virsion.
        /// </param>
        /// <param name="label">Indicates IO type</param>
        /// <param name="text">Indicates IO Pin number</param>
        /// <param name="isCollapse">To decide between collapsed/Hidden when no info</param>
        public static void SetHwInfo(Dictionary<int, IOInfo> hwInfo, int ioNum,
            TextBlock label, TextBlock text, bool isCollapse = true)
        {
            // A null dictionary and a missing key fall through to the same hidden state below.
            if (hwInfo != null && hwInfo.TryGetValue(ioNum, out var info))
            {
                label.IsEnabled = !info.IsNA;
                text.Text = info.GetLabel();
                text.ToolTip = info.GetTooltip();

                label.Visibility = System.Windows.Visibility.Visible; // In order for the UI to resize nicely when collapsed
                return;
            }
            // Re-enable the label so a previous N/A state does not carry over once the info is
            // hidden.
            label.IsEnabled = true;
            label.Visibility = isCollapse ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Non-recoverable failure to read DB
        /// </summary>
        private static HwInfo InitDB()
        {
            try
            {
                var hw = new HwInfo();
                // The relative path depends on the current working directory; a missing folder
                // throws and the whole DB becomes null.
                var files = Directory.GetFiles("PCSuiteData\\IOsHWInfoDB");
                foreach (var file in files)
                {
                    if (file.ToLower().EndsWith(".json"))
                    {
                        var productIOs = JsonConvert.DeserializeObject<ProductIOsInfo>(File.ReadAllText(file));
                        // Products is indexed first by product ID and then by variant; a later
                        // file with the same ID and variant replaces the earlier one.
                        if (!hw.Products.ContainsKey(productIOs.ID))
                            hw.Products[productIOs.ID] = new Dictionary<int, ProductIOsInfo>();

                        hw.Products[productIOs.ID][productIOs.Variant] = productIOs;
                    }
                }
                return hw;
            }
            catch (Exception e)
            {
                if (_ShowErrors)
                    ModalDialogHandler.Instance.Force(DbStr, $@"Failed IO's DB:
{e.Message}

Please contact Cynevex for support.", EDialogTheme.Error);

                return null;
            }
        }
    } // HWInfoHandler
}
