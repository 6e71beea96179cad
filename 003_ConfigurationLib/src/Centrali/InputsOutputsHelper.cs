using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using StatusesLib;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using PCSuiteCommons;

namespace ConfigurationLib.Centrali
{
    /// <summary>
    /// Helpers which help in assorted edge conditions with inputs and outputs
    /// </summary>
    public static class InputsOutputsHelper
    {
        public static List<string> BiDirItems { get; } = new List<string>()
            {
                "0 - Input",
                "1 - Output"
            };

        #region Constants

        /// <summary>
        /// The main window width
        /// </summary>
        public const double MainWidth = 959;
        /// <summary>
        /// The group width
        /// </summary>
        public const double GroupWidth = 938;
        /// <summary>
        /// Text for the "all" selection in the axis selector for modifiers
        /// </summary>
        private const string _AllStr = "All";
        /// <summary>
        /// Text to display when a specific combination was picked
        /// </summary>
        private const string _UserStr = "User: ";
        /// <summary>
        /// Default tooltip
        /// </summary>
        public const string ModeHighTooltip = "Defines the axis/axes to which the optional special software functionality relates to";

        #endregion
        #region Helper Functions

        /// <summary>
        /// Gets the appropriate size (number of bits) for a primitive type related to another mnemonic "max" field
        /// </summary>
        /// <param name="who">Mnemonic to synchronize the size with</param>
        /// <returns>Bit count, according to what MessagesContainer has</returns>
        public static int GetNumByMaxValue(string who)
        {
            // Mnemonic lookup is upper-case; an unknown mnemonic gives 0 bits instead of throwing.
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(who.ToUpper()))
            {
                return 0;
            }
            // Bit count is floor(log2(MaxValue + 1)). Example: MaxValue 255 gives log2(256) = 8
            // bits, and MaxValue 0 gives 0.
            return Math.Max((int)Math.Log(CommAPIWrapper.MessagesContainer.MnemonicToData[who.ToUpper()].MaxValue + 1, 2), 0);
        }

        /// <summary>
        /// Gets the number of Digital Optically Isolated Inputs internal to controller, for a specific CI device type
        /// </summary>
        /// <param name="productType">Controller identity <see cref="CommAPIWrapper.IdentityContainer.Type"/></param>
        /// <param name="variant">Controller variant</param>
        /// <returns>Number of Optically Isolated Digital inputs</returns>
        public static int NumOfDOptIsoIn_CTRLR(int productType, int variant)
        {
            switch (productType)
            {
                case 5: //FREEDOM
                    return 14;
                case 11: //CICONVERT
                    return 27;
                case 9: //CenCompact
                case 12: //CenCompactarm
                    // Variant -1 and variants 2 to 5 have 16 inputs; any other variant of these
                    // products breaks out of the switch and reaches the exception.
                    if (variant == -1 || (variant >= 2 && variant <= 5))
                    {
                        return 16;
                    }
                    break;
                case 13: //CenCompact Z
                case 14: //CenCompactarm Z
                    return 8;
            }
            // Unknown product types, or unsupported variants, throw instead of returning a default
            // count.
            throw new Exception($"Unresolved product/variant: P={productType}, V={variant}");
        }

        /// <summary>
        /// Gets the number of Digital Optically Isolated Inputs internal to controller, for a specific CI device type
        /// </summary>
        /// <param name="productType">Controller identity <see cref="CommAPIWrapper.IdentityContainer.Type"/></param>
        /// <param name="variant">Controller variant</param>
        /// <returns>Number of Differential Digital inputs</returns>
        /// <remarks>This number refer to the SPECIFIC device, not to the physical device (device with controller could interpret diff inputs as de-facto outputs (of the controller))</remarks>
        public static int NumOfDDiffIn_CTRLR(int productType, int variant)
        {
            switch (productType)
            {
                case 5: //FREEDOM
                    return 8;
                case 11: //CICONVERT
                    return 0;
                case 9: //CenCompact
                    return 3;
                case 12: //CenCompactarm
                    return 3;
                case 13: //CenCompact Z
                case 14: //CenCompactarm Z
                    return 4;
            }
            // The variant is only used in the message here; every listed product returns
            // regardless of variant.
            throw new Exception($"Unresolved product/variant: P={productType}, V={variant}");
        }

        /// <summary>
        /// Fills an axis combo-box with identifiers (e.g. "x", "y", "z", ...), and modifies to first/last lines
        /// </summary>
        /// <param name="axisCB">The ComboBox to manipulate</param>
        public static void InitAxisCombo(ComboBox axisCB)
        {
            // Item index equals axis index, which SetAxisComboSelection and GetModeValByCombos
            // rely on.
            for (int axis = 0; axis < CommAPIWrapper.IdentityContainer.NumberOfAxes; axis++)
            {
                _ = axisCB.Items.Add(NumbersHelper.ToAxisStr(axis));
            }
            // "All" is added only for more than one axis, at index NumberOfAxes.
            if (CommAPIWrapper.IdentityContainer.NumberOfAxes > 1)
            {
                _ = axisCB.Items.Add(_AllStr);
            }
        }

        /// <summary>
        /// Set the <see cref="ComboBox"/> selection according to a given axis value
        /// </summary>
        /// <param name="axisCB">The ComboBox to manipulate</param>
        /// <param name="axisVal">Value to be displayed</param>
        public static void SetAxisComboSelection(ComboBox axisCB, ushort axisVal)
        {
            // first - guarantee functionality
            if (axisCB.Items.Count > CommAPIWrapper.IdentityContainer.NumberOfAxes + 1)
            {
                // Drops a custom "User: " entry left over from an earlier selection, so at most
                // one such entry exists at the end of the list.
                axisCB.Items.RemoveAt(CommAPIWrapper.IdentityContainer.NumberOfAxes + 1);
            }
            if (axisVal == 0)
            {
                // A mask of 0 selects the first axis, the same as a mask of 1.
                axisCB.SelectedIndex = 0;
                return;
            }

            // Get the true/false status indicating if bit is set for each of the axes (maxvalue to zero)
            int[] maskedApplications = new BitArray(new int[] { axisVal }).Cast<bool>().Select(bit => bit ? 1 : 0).Take(CommAPIWrapper.IdentityContainer.NumberOfAxes).ToArray();
            // Sum them up
            int isMask = maskedApplications.Sum();
            // No bit within the axis count selects the first axis, the same as a mask of 0.
            if (isMask == 0)
            {
                axisCB.SelectedIndex = 0;
                return;
            }
            // now, since the results can be any combination, check if it's entire unit,
            if (isMask == CommAPIWrapper.IdentityContainer.NumberOfAxes && isMask > 1)
            {
                // Every axis set selects the "All" item, which sits right after the axis items.
                axisCB.SelectedIndex = CommAPIWrapper.IdentityContainer.NumberOfAxes;
                return;
            }
            // if it's only one axes, we are limiting the function, to only 1 axis, choose that axis
            if (isMask == 1)
            {
                for (int i = 0; i < maskedApplications.Length; i++)
                {
                    if (maskedApplications[i] != 0)
                    {
                        axisCB.SelectedIndex = i;
                        return;
                    }
                }
            }
            // Okay, we need custom combination
            string custom = _UserStr;
            // Builds an entry such as "User: X,Z" that GetModeValByCombos and ParseAxisComboBox
            // later parse back by stripping the prefix.
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
            {
                if (maskedApplications[i] != 0)
                {
                    custom += $"{NumbersHelper.ToAxis(i)},";
                }
            }
            _ = axisCB.Items.Add(custom.TrimEnd(','));
            axisCB.SelectedIndex = axisCB.Items.Count - 1;
        }

        /// <summary>
        /// Use the selection of a <see cref="ComboBox"/> to get the correct value for an axis (as "ushort")
        /// </summary>
        /// <param name="funcCB">Function box, at the end, index-0 means the high value is ignored</param>
        /// <param name="axisCB">Axis box</param>
        /// <returns>The axis value to send to the unit for execution on proper TunType(s)</returns>
        public static uint GetModeValByCombos(ComboBox funcCB, ComboBox axisCB)
        {
            // The last function item maps to 0, so choosing it clears the function.
            uint funcVal = (uint)(funcCB.SelectedIndex == funcCB.Items.Count - 1 ? 0 : funcCB.SelectedIndex);
            uint axes = 0;
            if (axisCB.SelectedIndex < CommAPIWrapper.IdentityContainer.NumberOfAxes)
            {
                // first, case of single unit:
                axes = 1u << axisCB.SelectedIndex;
            }
            else if (axisCB.SelectedIndex == CommAPIWrapper.IdentityContainer.NumberOfAxes)
            {
                // the entire unit
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
                {
                    axes |= 1u << i;
                }
            }
            else
            {
                // this is the custom, combined-axes case. text inside starts with _UserStr and is seperated by commas
                axes = axisCB.SelectedItem.ToString().Substring(_UserStr.Length).Split(',').Aggregate(axes, (current, axis) => current | 1u << NumbersHelper.ToAxisIdx(axis));
            }
            // Low 16 bits carry the function and high 16 bits the axis mask. Example: function 3
            // on axes 0 and 2 gives 3 | (5 << 16) = 0x00050003.
            return funcVal | axes << 16;
        }

        /// <summary>
        /// According to axis string which might be a user string (Composite), return an array of chars
        /// </summary>
        /// <param name="comboStr"></param>
        /// <returns></returns>
        public static char[] ParseAxisComboBox(string comboStr)
        {
            // the single-axis case
            if (comboStr.Length == 1)
            {
                // Assumes single-axis strings are one character long.
                return new[] { comboStr[0] };
            }
            // the all-axis case
            if (comboStr == _AllStr)
            {
                char[] allAx = new char[CommAPIWrapper.IdentityContainer.NumberOfAxes];
                for (int i = 0; i < allAx.Length; i++)
                {
                    allAx[i] = NumbersHelper.ToAxis(i);
                }
                return allAx;
            }
            // custom case, X,Y,... etc
            string[] parse = comboStr.Remove(0, _UserStr.Length).Replace(" ", "").Split(',');
            char[] ret = new char[parse.Length];
            for (int i = 0; i < parse.Length; i++)
            {
                ret[i] = parse[i][0];
            }
            return ret;
        }
        #endregion
    }
}
