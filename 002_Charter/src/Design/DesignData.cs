/*
 * Bundles the plant notes, the model display flag and the controller data for a design. An
 * instance is built either from given values or from the Graph section of an XML file, and
 * WriteToXml writes it back.
 */
using System;
using GeneralServices;
using SyvaZo.Services;

namespace Charter.Design
{
    public class DesignData
    {
        public Action<GeneralServices.XmlTextWriterExt> WriteTimeResponseDataCallback { get; set; }
        public Action<GeneralServices.XmlTextWriterExt> WriteModelDataCallback { get; set; }

        public string PlantNotes { get; }
        public bool ShowModel { get; }
        public DesignControllerData ControllerData { get; }

        public DesignData(string plantNotes, bool showModel, DesignControllerData dcd)
        {
            this.PlantNotes = plantNotes;
            this.ShowModel = showModel;
            // The object stores a new DesignControllerData built from dcd, not dcd itself.
            this.ControllerData = new DesignControllerData(dcd);
        }

        /// <summary>
        /// Missing elements fall back to defaults. No PlantNotes node gives an empty string, and a
        /// missing or unparsable ShowModel gives false.
        /// </summary>
        public DesignData(XmlHandler xml)
        {
            // PlantNotes
            var list = xml.GetXmlNodeByName("Graph/PlantNotes");
            PlantNotes = (list != null) && (list.Count > 0) ? list[0].InnerText : "";

            // ShowModel
            list = xml.GetXmlNodeByName("Graph/ShowModel");
            this.ShowModel = ((list != null) && (list .Count > 0) && bool.TryParse(list[0].InnerText, out bool retVal) ? retVal : false);

            this.ControllerData = new DesignControllerData(xml);
        }

        public void WriteToXml(XmlTextWriterExt textWriter)
        {
            textWriter.WriteNode("PlantNotes", this.PlantNotes, 1, true);
            textWriter.WriteNode("ShowModel", this.ShowModel.ToString(), 1, false);
            this.ControllerData.WriteToXml(textWriter);
        }
    }
}
