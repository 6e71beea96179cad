/*
 * The Parameters tool's shared logic: which parameters of an axis make up its configuration
 * (the axis parameters that are saved to flash, writable and not commands, each array index on
 * its own), and how they are read from and written to the controller and to parameters files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;

namespace ParametersLib
{
    public static class ParametersHandler
    {
        public static string ToolNameL => MenuIcons.S_ManageParams;

        /// <summary>
        /// The mnemonics, without axis, of the parameters that hold an axis configuration; an
        /// array gives "Name[1]" to "Name[n]".
        /// </summary>
        public static List<string> GetConfigurationParameters(ControllerMessagesContainer messages)
        {
            var ret = new List<string>();
            foreach (MessageData md in messages.MnemonicToData.Values
                .Where(d => d.IsAxisRelated && d.IsSaveToFlash && !d.ReadOnly && !d.IsCommand)
                .OrderBy(d => d.Mnemonic, StringComparer.OrdinalIgnoreCase))
            {
                if (md.IsArray)
                {
                    for (int i = 1; i <= md.MaxArrayIndex; i++)
                    {
                        ret.Add($"{md.Mnemonic}[{i}]");
                    }
                }
                else
                {
                    ret.Add(md.Mnemonic);
                }
            }
            return ret;
        }

        /// <summary>
        /// Each read result, "{axis}{mnemonic}" with the value received, as "{axis}{mnemonic}={value}"
        /// with the axis replaced by toAxis.
        /// </summary>
        public static List<string> ToAssignments(List<SyvaZoEventArgs> results, string toAxis)
        {
            return results.Select(r => toAxis + r.MsgSent.Substring(1) + "=" + r.MsgReceived).ToList();
        }

        /// <summary>
        /// Writes the read results to a parameters file; returns "" on success, else the error.
        /// </summary>
        public static string WriteFile(string fileName, List<SyvaZoEventArgs> results)
        {
            var writer = new ParametersFileWriter(ToolNameL, fileName);
            foreach (SyvaZoEventArgs r in results)
            {
                writer.AddParameter(r.MsgSent, r.MsgReceived);
            }
            return writer.WriteFile();
        }
    }
}
