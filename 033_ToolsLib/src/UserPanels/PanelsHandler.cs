/*
 * Keeps one shared list of PanelData items and applies show, close, refresh, window-state and
 * position commands to each panel in it. The static constructor loads the default data file if it
 * exists, then wires the list so that adding creates a fresh PanelData and removing closes that
 * panel. WriteToXML saves the selected index followed by each panel's data. ReadFromXML replaces
 * the whole list and restores the selection, while AppendFromXML only adds panels. Any read
 * failure copies the file aside with a ".BAD" suffix and shows a modal message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteControls;
using PCSuiteControls.ListManager;
using QualaTix;
using System.Windows;

namespace ToolsLib.UserPanels
{
    public static class PanelsHandler
    {
        public static ListManagerModel LMM { get; } = new (int.MaxValue);
        /// <summary>
        /// Built by plain string concatenation, so AppDataDir must already end with a directory
        /// separator for the file to land inside that folder.
        /// </summary>
        public static readonly string DefaultDataFile = SettingsHandler.Instance.AppDataDir + "DefaultUserWindowsData.aup";

        private const string Tools_UserWindowXml = "Tools_UserWindow";
        private const string SelectedWindowIndexXml = "SelectedWindowIndex";
        /// <summary>
        /// False when the list is empty; true as soon as any one panel reports PanelShown.
        /// </summary>
        public static bool AnyPanelsShown => LMM.GetCastedItemsList<PanelData>().Any(d => d.PanelShown);
        
        static PanelsHandler()
        {
            // Static field initializers run before this body, so LMM already exists when
            // ReadFromXML clears and refills it here.
            if (File.Exists(DefaultDataFile))
            {
                ReadFromXML(DefaultDataFile);
            }
            
            // The handlers are attached after the default file is read, so they are not involved
            // in that first load.
            LMM.RequestItemToAdd += () => new PanelData();
            LMM.ItemRemoved += data => ((PanelData)data).ClosePanel();
        }


        public static void AxisChanged(string axis)
        {
            foreach (PanelData data in LMM.GetCastedItemsList<PanelData>())
            {
                data.SetAxis(axis);
            }
        }


        public static void ShowPanel(PanelData data, bool isChecked)
        {
            if (isChecked)
                data.RefreshAndShowPanel();
            else
                data.ClosePanel();
        }


        public static void ShowEnabledPanels(bool showErrIfNoneEnabled)
        {
            // Only checked panels are shown. An empty result is reported only when the caller asks
            // for it; otherwise nothing happens.
            List<PanelData> panels = LMM.GetCastedItemsList<PanelData>().Where(d => d.IsPanelChecked).ToList();
            if (showErrIfNoneEnabled && panels.Count == 0)
            {
                ModalDialogHandler.Instance.Force(Tools_User.ToolNameL, $"Please enable at least one Window at {MenuIcons.M_Tools}/{Tools_User.ToolNameL}");
                return;
            }

            foreach (PanelData data in panels)
                data.RefreshAndShowPanel();
        }


        public static void SetAllPanelsState(WindowState state)
        {
            foreach (PanelData data in LMM.GetCastedItemsList<PanelData>())
            {
                data.SetPanelState(state);
            }
        }


        public static void SetPositionIfShown(WindowPosition wp)
        {
            foreach (PanelData data in LMM.GetCastedItemsList<PanelData>())
            {
                // Every panel receives a position, and the position moves 30 right and 30 down for
                // each one: the first panel gets wp, the second gets wp plus (30, 30), the third
                // wp plus (60, 60).
                data.SetPosition(wp);
                wp.Left += 30;
                wp.Top += 30;
            }
        }


        public static void CloseAllPanels()
        {
            foreach (PanelData data in LMM.GetCastedItemsList<PanelData>())
            {
                data.ClosePanel();
            }
        }

        public static void CloseAllAndClearData()
        {
            // Panels are closed before the list is emptied.
            CloseAllPanels();
            LMM.RemoveAll();
        }


        public static void RefreshAllPanels()
        {
            foreach (PanelData data in LMM.GetCastedItemsList<PanelData>())
            {
                data.RefreshPanel();
            }
        }


        public static void WriteToXML(string file)
        {
            XmlTextWriterExt xmlTW = null;
            try
            {
                xmlTW = new XmlTextWriterExt(file, Tools_UserWindowXml);
                xmlTW.WriteNode(SelectedWindowIndexXml, LMM.ListSelectedIndex.ToString(), 1, false);

                foreach (object data in LMM.ListItems)
                {
                    ((PanelData)data).WriteDataToXML(xmlTW);
                }
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Force(Tools_User.ToolNameL, $"Failed writing Panels settings file: {e.Message}");
            }
            finally
            {
                // Runs even when writing fails, so the document is still ended. If the writer
                // constructor threw, xmlTW is null and this is skipped.
                xmlTW?.EndDocument();
            }
        }


        public static void ReadFromXML(string file)
        {
            // The list is cleared before parsing, so a failed read leaves no panels at all.
            CloseAllAndClearData();

            try
            {
                XmlHandler xmlH = new (file);
                // A missing or non-numeric index throws before any panel is read, which leads to
                // the error path.
                int index = int.Parse(xmlH.GetXmlNodeByName($"{Tools_UserWindowXml}/{SelectedWindowIndexXml}")[0].InnerText);
                ReadAndAddPanels(xmlH);

                // An out-of-range saved index, such as 5 with only 3 panels, is ignored.
                if (index >= 0 && index < LMM.ListItems.Count)
                {
                    LMM.ListSelectedIndex = index;
                }
            }
            catch (Exception e)
            {
                ShowReadError(file, e.Message);
            }
        }


        public static void AppendFromXML(string file)
        {
            try
            {
                // Existing panels and the selection are kept. Panels read before a failure stay in
                // the list.
                ReadAndAddPanels(new (file));
            }
            catch (Exception e)
            {
                ShowReadError(file, e.Message);
            }
        }


        private static void ReadAndAddPanels(XmlHandler xml)
        {
            XmlNodeList nl = xml.GetXmlNodeByName($"{Tools_UserWindowXml}/UserWindowData");
            for (int i = 0; i < nl.Count; i++)
            {
                var pd = new PanelData();
                pd.ReadDataFromXML(nl[i]);
                // Items are added straight to ListItems, so RequestItemToAdd is not used here.
                LMM.ListItems.Add(pd);
            }
        }


        private static void ShowReadError(string file, string readErr)
        {
            string s;
            try
            {
                // For example, "DefaultUserWindowsData.aup" is copied to
                // "DefaultUserWindowsData.aup.BAD", replacing any earlier copy.
                var fileCopy = file + ".BAD";
                File.WriteAllText(fileCopy, File.ReadAllText(file));
                s = $"The corrupt file is saved as '{fileCopy}'";
            }
            catch (Exception e)
            {
                // If the copy itself fails, the message reports this failure instead of a saved
                // path.
                s = $"Failed recovering the corrupt file: {e.Message}";
            }
            ModalDialogHandler.Instance.Force(Tools_User.ToolNameL, $"Failed reading Panels settings file: {readErr}\nThis may indicate the file is corrupted.\n\n{s}\n\nPlease contact Cynevex for support if the issue persists.");
        }
    }
}
