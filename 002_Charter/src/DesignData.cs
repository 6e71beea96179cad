/*
 * Holds a design's header data for graphs: plant notes, a show-model flag, controller data and
 * optional callbacks that write model and time-response XML. The implicit conversion from
 * Design.DesignData copies these values and wraps each callback so that it receives the writer
 * cast to XmlTextWriterExt, which throws if the writer passed is any other XmlTextWriter.
 */
using System;
using System.Xml;

namespace Charter
{
	public class DesignData
	{
		public Action<XmlTextWriter> WriteModelDataCallback { get; set; }
		public Action<XmlTextWriter> WriteTimeResponseDataCallback { get; set; }
		public string PlantNotes { get; set; } = "";
		public bool ShowModel { get; set; }
		public Design.DesignControllerData ControllerData { get; set; } = new Design.DesignControllerData();

		/// <summary>
		/// A design's data kept as the graph's header.
		/// </summary>
		public static implicit operator DesignData(Design.DesignData dd) => dd == null ? null : new DesignData
		{
			PlantNotes = dd.PlantNotes,
			ShowModel = dd.ShowModel,
			ControllerData = dd.ControllerData,
			WriteModelDataCallback = dd.WriteModelDataCallback == null ? null : (Action<XmlTextWriter>)(w => dd.WriteModelDataCallback((GeneralServices.XmlTextWriterExt)w)),
			WriteTimeResponseDataCallback = dd.WriteTimeResponseDataCallback == null ? null : (Action<XmlTextWriter>)(w => dd.WriteTimeResponseDataCallback((GeneralServices.XmlTextWriterExt)w))
		};
	}
}
