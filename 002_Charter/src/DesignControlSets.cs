/*
 * Keeps the controller design parameter sets stored under Graph/DesignControlParams and moves them
 * to and from XML. DesignControlSets owns a fixed list of six DesignControlSet objects plus one
 * visibility flag per set. The last set is reserved for the previous design and is renamed and
 * cleared when a loaded file does not name it that way. Each DesignControlSet holds every
 * parameter as a list of strings, and each filter element as its own list, all stored in XML as
 * ';'-joined text. Reading clears a set first and writing skips empty sets, so an empty set
 * round-trips as a missing section.
 */
using System.Collections.Generic;
using System.Xml;
using SyvaZo.Services;
using GeneralServices;

namespace Charter
{
	/// <summary>
	/// One design's parameters; every value stays a string, exactly as split from or joined into
	/// the XML text.
	/// </summary>
	public class DesignControlSet
	{
		/// <summary>
		/// Defaults to 1 and is separate from DesignControlSets.ActiveSet; text that fails to parse
		/// on read sets it to 0.
		/// </summary>
		public int ActiveSet { get; set; } = 1;
		public const string PosGain = "PosGain";
		public const string AccFFW = "AccFFW";
		public const string VelFFW = "VelFFW";
		public const string VelGain = "VelGain";
		public const string VelKi = "VelKi";
		public readonly List<string> PosGainList = new List<string>();
		public readonly List<string> AccFFWList = new List<string>();
		public readonly List<string> VelFFWList = new List<string>();
		public readonly List<string> VelGainList = new List<string>();
		public readonly List<string> VelKiList = new List<string>();
		/// <summary>
		/// Each inner list is one filter's values; the list at index i is written back as element
		/// PosFilt{i+1}, and VelFiltList likewise as VelFilt{i+1}.
		/// </summary>
		public readonly List<List<string>> PosFiltList = new List<List<string>>();
		public readonly List<List<string>> VelFiltList = new List<List<string>>();
		private const string ActiveSetXML = "DesignControlParamsActiveSet";
		private const string FreqXML = "DesignControlParamsFreq";
		private const string NameXML = "DesignControlParamsName";
		private const string IsWriteAllControlSetsXML = "DesignControlParamsIsWriteAllControlSets";
		private const string DescriptionXML = "DesignControlParamsDesription";

		public string Frequency { get; set; }
		public double SamplingRate
		{
			get
			{
				// double.TryParse leaves 0 when Frequency is null or not a number, so the rate
				// reads 0 then; "1000" gives 1000.
				double sampRate;
				double.TryParse(Frequency, out sampRate);
				return sampRate;
			}
		}
		public string Name { get; set; }
		public string Description { get; set; }
		public bool IsEmpty { get; set; }
		public bool IsWriteAllControlSets { get; set; }
		public void ClearLists()
		{
			PosGainList.Clear();
			AccFFWList.Clear();
			VelFFWList.Clear();
			VelGainList.Clear();
			VelKiList.Clear();
			foreach (var list in PosFiltList)
			{
				list.Clear();
			}
			PosFiltList.Clear();
			foreach (var list in VelFiltList)
			{
				list.Clear();
			}
			VelFiltList.Clear();
		}
		/// <summary>
		/// Copies the parameters, Frequency, ActiveSet and both flags but keeps this set's own Name
		/// and Description; each filter gets a new inner list, so later edits to one set's filters
		/// don't reach the other.
		/// </summary>
		public void CopyFromOtherNoNameAndDescription(DesignControlSet other)
		{
			ClearLists();

			IsEmpty = other.IsEmpty;
			IsWriteAllControlSets = other.IsWriteAllControlSets;

			PosGainList.AddRange(other.PosGainList);
			AccFFWList.AddRange(other.AccFFWList);
			VelFFWList.AddRange(other.VelFFWList);
			VelGainList.AddRange(other.VelGainList);
			VelKiList.AddRange(other.VelKiList);
			foreach (var it in other.PosFiltList)
			{
				PosFiltList.Add(new List<string>(it));
			}
			foreach (var it in other.VelFiltList)
			{
				VelFiltList.Add(new List<string>(it));
			}

			Frequency = other.Frequency;
			ActiveSet = other.ActiveSet;
		}
		public void ReadFromXML(XmlNodeList xmlNodeList)
		{
			ClearLists();

			// A null or empty node list marks the set empty after its lists were cleared; Name,
			// Description and Frequency keep their earlier values.
			IsEmpty = xmlNodeList == null || xmlNodeList.Count == 0;
			if (IsEmpty)
				return;

			// Only the first matching node's children are read, and element names not listed below
			// are ignored.
			foreach (XmlNode node in xmlNodeList[0].ChildNodes)
			{
				switch (node.Name)
				{
					case PosGain:
						PosGainList.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						break;
					case AccFFW:
						AccFFWList.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						break;
					case VelFFW:
						VelFFWList.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						break;
					case VelGain:
						VelGainList.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						break;
					case VelKi:
						VelKiList.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						break;
					// Filter elements are appended in document order, not by the number in their
					// name, so a PosFilt3 that appears first lands at index 0 and is written back
					// as PosFilt1.
					case "PosFilt1":
					case "PosFilt2":
					case "PosFilt3":
					case "PosFilt4":
					case "PosFilt5":
						List<string> posArr = new List<string>();
						posArr.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						PosFiltList.Add(posArr);
						break;
					case "VelFilt1":
					case "VelFilt2":
					case "VelFilt3":
					case "VelFilt4":
					case "VelFilt5":
						List<string> velArr = new List<string>();
						velArr.AddRange(node.InnerText.Split(DesignControlSets.Delimiter));
						VelFiltList.Add(velArr);
						break;
					case ActiveSetXML:
                        int intTmp;
						int.TryParse(node.InnerText, out intTmp);
						ActiveSet = intTmp;
						break;
					case FreqXML:
						Frequency = node.InnerText;
						break;
					case NameXML:
						Name = node.InnerText;
						break;
					case DescriptionXML:
						Description = node.InnerText;
						break;
					case IsWriteAllControlSetsXML:
						// The flag is true only for the exact text "True" that bool.ToString
						// writes; any other text, including "true", reads as false.
						IsWriteAllControlSets = node.InnerText == true.ToString();
						break;
				}
			}
		}
		public void WriteToXML(XmlTextWriter textWriter)
		{
			WriteParamsElement(textWriter, PosGain, PosGainList);
			WriteParamsElement(textWriter, AccFFW, AccFFWList);
			WriteParamsElement(textWriter, VelFFW, VelFFWList);
			WriteParamsElement(textWriter, VelGain, VelGainList);
			WriteParamsElement(textWriter, VelKi, VelKiList);
			for (int i = 0; i < PosFiltList.Count; ++i)
			{
				WriteParamsElement(textWriter, $"PosFilt{i + 1}", PosFiltList[i]);
			}
			for (int i = 0; i < VelFiltList.Count; ++i)
			{
				WriteParamsElement(textWriter, $"VelFilt{i + 1}", VelFiltList[i]);
			}
			// These single-value elements follow the parameter lists; their names match the cases
			// in ReadFromXML so a written set reads back.
			WriteElement(textWriter, ActiveSetXML, ActiveSet.ToString());
			WriteElement(textWriter, FreqXML, Frequency);
			WriteElement(textWriter, NameXML, Name);
			WriteElement(textWriter, DescriptionXML, Description);
			WriteElement(textWriter, IsWriteAllControlSetsXML, IsWriteAllControlSets.ToString());
		}
		private static void WriteElement(XmlTextWriter textWriter, string name, string data)
		{
			// The whitespace puts each element on its own line, indented by three tabs.
			textWriter.WriteWhitespace("\r\n\t\t\t");
			textWriter.WriteStartElement(name);
			textWriter.WriteString(data);
			textWriter.WriteEndElement();
		}
		private static void WriteParamsElement(XmlTextWriter textWriter, string name, List<string> param)
		{
			textWriter.WriteWhitespace("\r\n\t\t\t");
			textWriter.WriteStartElement(name);
			// A list holding "1" and "2.5" is written as "1;2.5", which ReadFromXML splits back on
			// Delimiter.
			textWriter.WriteString(string.Join(DesignControlSets.DelimStr, param.ToArray()));
			textWriter.WriteEndElement();
		}
	}

	public class DesignControlSets
	{
		/// <summary>
		/// Zero-based index into ControlSets used by ActiveSetData; a non-numeric ActiveDesign
		/// value reads as 0.
		/// </summary>
		public int ActiveSet { get; set; }
		public List<bool> IsSetVisible { get; set; }
		public List<DesignControlSet> ControlSets { get; set; }

		public bool LoadedDataChanged { get; set; }
		public string RelatedAlsSettings { get; set; }
		public string RelatedAlsNewSettings { get; set; }

		public const string DesignEmptyDesign = "empty design";
		/// <summary>
		/// Delimiter and DelimStr are the same separator in char and string form, used for Split
		/// and string.Join respectively.
		/// </summary>
		public const char Delimiter = ';';
		public const string DelimStr = ";";
		public const int NumberOfSets = 6;
		private const string DesignPrefix = "Design_";
		private const string PrevDesign = "Previous";
		private const string ActiveDesignXML = "ActiveDesign";
		private const string DesignsToDisplayXML = "DesignsToDisplay";

		public DesignControlSet ActiveSetData
		{
			get
			{
				return ControlSets[ActiveSet];
			}
		}
		public DesignControlSet PreviousSetData
		{
			get
			{
				// The last of the six slots, index 5, holds the reserved previous-design set.
				return ControlSets[NumberOfSets - 1];
			}
		}
		public DesignControlSets()
		{
			IsSetVisible = new List<bool>();
			for (int i = 0; i < NumberOfSets; ++i)
			{
				IsSetVisible.Add(false);
			}
			ControlSets = new List<DesignControlSet>();
			for (int i = 0; i < NumberOfSets; ++i)
			{
				ControlSets.Add(new DesignControlSet());
			}
			InitPrevSet();
		}
		public void ReadFromXML(XmlHandler xml)
		{
			XmlNodeList xmlNodeList;

			xmlNodeList = xml.GetXmlNodeByName("Graph/DesignControlParams");
			if (xmlNodeList == null || xmlNodeList.Count == 0)
			{
				return;
			}
			// Cleared only when a DesignControlParams section exists; without one, the method
			// returns above and leaves all state, this flag included, unchanged.
			LoadedDataChanged = false;
			foreach (XmlNode node in xmlNodeList[0].ChildNodes)
			{
				switch (node.Name)
				{
					case ActiveDesignXML:
                        int intTmp;
						int.TryParse(node.InnerText, out intTmp);
						ActiveSet = intTmp;
						break;
					case DesignsToDisplayXML:
						// The text holds one bool per set, as WriteToXML joins them;
						// "True;False;False;False;False;True" makes sets 0 and 5 visible.
						string[] slices = node.InnerText.Split(DesignControlSets.Delimiter);
						for (int i = 0; i < NumberOfSets; ++i)
						{
							IsSetVisible[i] = slices[i] == bool.TrueString;
						}
						break;
				}
			}
			for (int i = 0; i < NumberOfSets; ++i)
			{
				// Each set reads its own Design_i section, and a missing section leaves that set
				// empty.
				xmlNodeList = xml.GetXmlNodeByName("Graph/DesignControlParams/" + DesignPrefix + i);
				ControlSets[i].ReadFromXML(xmlNodeList);
			}
			if (ControlSets[NumberOfSets - 1].Name != PrevDesign)
			{
				// design xml files version was changed
				InitPrevSet();	// for backward compatibility
			}
		}
		public void WriteToXML(XmlTextWriterExt textWriter)
		{
			textWriter.StartSection("DesignControlParams", 1);
			textWriter.WriteNode(ActiveDesignXML, ActiveSet.ToString(), 2, false);
			textWriter.WriteNode(DesignsToDisplayXML, string.Join(DesignControlSets.DelimStr, IsSetVisible.ToArray()), 2, false);

			for (int i = 0; i < DesignControlSets.NumberOfSets; ++i)
			{
				// Empty sets get no Design_i section, which ReadFromXML turns back into an empty
				// set.
				if (ControlSets[i].IsEmpty)
					continue;
				textWriter.StartSection(DesignControlSets.DesignPrefix + i, 2);
				ControlSets[i].WriteToXML(textWriter);
				textWriter.EndSection(2);
			}
			textWriter.EndSection(1);
		}
		private void InitPrevSet()
		{
			// Renames the last set and clears its lists but leaves its IsEmpty, Frequency and
			// ActiveSet as they were.
			DesignControlSet prevDesignSet = ControlSets[NumberOfSets - 1];
			prevDesignSet.Name = PrevDesign;
			prevDesignSet.Description = "Previous design parameters";
			prevDesignSet.ClearLists();
		}
	}
}
