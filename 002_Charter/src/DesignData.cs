using System;
using System.Xml;

namespace Charter
{
	/// <summary>
	/// The callbacks let the owner write its model and time-response XML into the same writer.
	/// </summary>
	public class DesignData
	{
		public Action<XmlTextWriter> WriteModelDataCallback { get; set; }
		public Action<XmlTextWriter> WriteTimeResponseDataCallback { get; set; }
		public string PlantNotes { get; set; } = "";
		public bool ShowModel { get; set; }
	}
}
