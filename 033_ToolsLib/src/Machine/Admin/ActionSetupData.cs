/*
 * Holds one action button (a label, a ';'-separated command sequence and an optional condition)
 * and saves or loads the whole list as XML. The list is an ActionButtons section holding one
 * Action section per item, and LogicCondition writes and reads the condition part.
 */
using SyvaZo.Services;
using GeneralServices;
using System.Collections.Generic;

namespace ToolsLib.Machine.Admin
{
	public class ActionSetupData
	{
		private const string _ActionsStr = "ActionButtons";
		private const string _SectionStr = "Action";
		private const string _LabelStr = "Label";
		private const string _CommandStr = "Command";

		public string Label { get; set; }
		public string Command { get; set; }
		public LogicCondition Condition { get; set; }

		public override string ToString()
		{
			// Empty pieces are dropped, so "A;B" shows as "A; ..." while "A;" shows just "A".
			var cmdArr = Command.Split(ActionDelim, System.StringSplitOptions.RemoveEmptyEntries);
			var cmdStr = cmdArr.Length == 1 ? cmdArr[0] : (cmdArr[0] + "; ...");
			return Label + ", \"" + cmdStr + "\"" + (Condition != null ? " If: " + Condition.Description : "");
		}

		#region XML

		public static readonly string[] ActionDelim = { ";" };

		public static void WriteToXml(List<ActionSetupData> actionsData, XmlTextWriterExt writer)
		{
			writer.StartSection(_ActionsStr, 1);
			{
				foreach (var data in actionsData)
				{
					writer.StartSection(_SectionStr, 2);
					writer.WriteNode(_LabelStr, data.Label, 3, false);
					writer.WriteNode(_CommandStr, data.Command, 3, false);

					data.Condition?.WriteToXml(writer);

					writer.EndSection(2);
				}
			}
			writer.EndSection(1);
		}

		public static List<ActionSetupData> ReadFromXml(string root, XmlHandler reader)
		{
			var result = new List<ActionSetupData>();
			// Each child of ActionButtons becomes one item. Child nodes with other names are
			// ignored, and a missing Label, Command or Condition node leaves that property null.
			var nodes = reader.GetXmlNodeByName(root + "/" + _ActionsStr)[0].ChildNodes;
			foreach (System.Xml.XmlNode node1 in nodes)
			{
				var item = new ActionSetupData();
				foreach (System.Xml.XmlNode node2 in node1.ChildNodes)
				{
					switch (node2.Name)
					{
						case _LabelStr:
							item.Label = node2.InnerText;
							break;

						case _CommandStr:
							item.Command = node2.InnerText;
							break;

						case "Condition":
							item.Condition = LogicCondition.ReadFromXml(node2, reader);
							break;
					}
				}
				result.Add(item);
			}
			return result;
		}

		#endregion
	}
}
