/*
 * Owns the saved controller connections list through a single instance that is created on first
 * access to Instance. The list lives in an XML file in the app data folder. The constructor
 * creates an empty file if none exists, then reads it. If reading fails, it copies the corrupt
 * file to a .BAD file and writes a fresh empty one, collecting messages in InitError for the
 * caller to show. ReadListFromFile and WriteList are the two halves of one format: each Connection
 * element has one text child per ConnectionData field. SaveList replaces the in-memory list,
 * rewrites the file and notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using GeneralServices;
using PCSuiteControls;

namespace PCSuite.HelperClasses
{
	internal class ConnHandlerList
	{
		private static ConnHandlerList _Instance;
		private const string Owner = "Connections List Handler";

		#region Properties

		public Action ConnectionsListChangedEvent { get; set; }
		public List<ConnectionData> ConnectionsDataList { get; private set; }
		public string InitError { get; private set; }
		public static ConnHandlerList Instance => _Instance ?? (_Instance = new ConnHandlerList());

		#endregion

		/// <summary>
		/// No separator is inserted, so AppDataDir must already end with one.
		/// </summary>
		private readonly string ConnListFileName = $@"{SettingsHandler.Instance.AppDataDir}ConnectionsList.xml";

		// *** CONSTRUCTOR ***
		private ConnHandlerList()
		{
			// On first run an empty list is written with no dialog.
			if (File.Exists(ConnListFileName) == false)
				WriteList(new List<ConnectionData>(), ConnListFileName, false);

			// Read ConnList file
			ConnectionsDataList = ReadListFromFile(ConnListFileName, false);
			// ReadListFromFile returns null on any failure and has already set InitError; with
			// showErr false nothing is shown here.
			if (ConnectionsDataList == null)
			{
				// Set before recovery so the instance holds a usable empty list even if recovery
				// fails.
				ConnectionsDataList = new List<ConnectionData>();
				try
				{
					// Backup the corrupt file
					string badFilePath = ConnListFileName + ".BAD";
					// Content is copied before the original is deleted, so the bad data survives;
					// an earlier .BAD file is replaced.
					File.WriteAllText(badFilePath, File.ReadAllText(ConnListFileName)); // overwrite any previous corrupt file if exists

					// Create new file
					InitError += "\n\nThe corrupt file is saved at " + badFilePath;
					File.Delete(ConnListFileName);
					// WriteList catches its own errors and replaces InitError instead of throwing,
					// so a failure here does not reach the catch below and the read message is
					// lost.
					WriteList(new List<ConnectionData>(), ConnListFileName, false);
				}
				catch (Exception e)
				{
					// Reached when the backup copy or the delete throws.
					InitError += "\n\nAlso failed recovery operation: " + e.Message;
				}
			}
		}

		public void SaveList(List<ConnectionData> connectionsDataList)
		{
			// The caller's list object is stored by reference. Write errors are shown in a dialog,
			// and listeners are notified either way.
			ConnectionsDataList = connectionsDataList;
			WriteList(ConnectionsDataList, ConnListFileName);
			ConnectionsListChangedEvent?.Invoke();
		}

		public List<string> GetConnectionsComboList()
		{
			// Entry 0 is a placeholder, so combo index i maps to ConnectionsDataList[i - 1].
			List<string> brandAndInterfaceList = new List<string> { "Disconnected..." };
			brandAndInterfaceList.AddRange(ConnectionsDataList.Select(d => ProductsContainer.Instance.ConnectionDataToComboString(d)));

			return brandAndInterfaceList;
		}

		public int GetIndexBySerializedKey(string key)
		{
			// Matches by comparing serialized forms and returns a position in ConnectionsDataList,
			// not in the combo list; nothing matching gives -1 when the list holds no null
			// entries.
			ConnectionData connectionData = ConnectionsDataList.FirstOrDefault(d => d.Serialize() == key);
			return ConnectionsDataList.IndexOf(connectionData);
		}

		//******************************************
		//*** READ CONNECTION LIST FROM XML FILE ***
		//******************************************
		public List<ConnectionData> ReadListFromFile(string filePath, bool showErr = true)
		{
			List<ConnectionData> connectionDataList = new List<ConnectionData>();
			try
			{
				// Each inner list holds the text children of one Connection element.
				List<List<XmlHandler.TextNodeData>> dataSubNodes = new XmlHandler(filePath).ReadSubNodesTextNodes("/ConnectionsList/Connection");

				if (dataSubNodes == null)
					throw new Exception("Invalid XML file");

				// For each sub branch create a new connection data
				foreach (List<XmlHandler.TextNodeData> dataList in dataSubNodes.Where(dataList => dataList.Count != 0))
				{
					// Fields absent from the XML keep ConnectionData defaults and unknown node
					// names are ignored; a bad number or enum text makes int.Parse or Enum.Parse
					// throw, which fails the whole file.
					ConnectionData connectionData = new ConnectionData();
					foreach (XmlHandler.TextNodeData data in dataList)
					{
						if (data.NodeName == "Name")
							connectionData.Name = data.NodeText;
						else if (data.NodeName == "ControllerType")
							connectionData.ControllerType = int.Parse(data.NodeText);
						else if (data.NodeName == "CommType")
							connectionData.CommChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), data.NodeText);
						else if (data.NodeName == "Rs232_BaudRate")
							connectionData.Rs232_BaudRate = int.Parse(data.NodeText);
						else if (data.NodeName == "Rs232_PortName")
							connectionData.Rs232_PortName = data.NodeText;
						else if (data.NodeName == "CAN_BaudRate")
							connectionData.CAN_BaudRate = int.Parse(data.NodeText);
						else if (data.NodeName == "CAN_Channel")
							connectionData.CAN_Channel = int.Parse(data.NodeText);
						else if (data.NodeName == "CAN_SendAddress")
						{
							connectionData.CAN_SendAddress = int.Parse(data.NodeText);
							// The receive address is not stored but derived: send address 100
							// gives receive address 101.
							connectionData.CAN_ReceiveAddress = connectionData.CAN_SendAddress + 1;
						}
						else if (data.NodeName == "CAN_Delay")
							connectionData.CAN_Delay = int.Parse(data.NodeText);
						else if (data.NodeName == "ET_Port")
							connectionData.ET_Port = int.Parse(data.NodeText);
						else if (data.NodeName == "ET_IP_1")
							connectionData.ET_IP_1 = int.Parse(data.NodeText);
						else if (data.NodeName == "ET_IP_2")
							connectionData.ET_IP_2 = int.Parse(data.NodeText);
						else if (data.NodeName == "ET_IP_3")
							connectionData.ET_IP_3 = int.Parse(data.NodeText);
						else if (data.NodeName == "ET_IP_4")
							connectionData.ET_IP_4 = int.Parse(data.NodeText);
					}

					// Entries whose controller type ProductsContainer does not know are dropped
					// silently, so the next SaveList removes them from the file.
					if (ProductsContainer.Instance.GetNameByID(connectionData.ControllerType) != "Unknown")
						connectionDataList.Add(connectionData);
				}
				return connectionDataList;
			}
			catch (Exception e)
			{
				// Overwrites any earlier InitError text.
				InitError = "Failed reading Connections List file: " + e.Message;
				if (showErr)
					ModalDialogHandler.Instance.Force(Owner, InitError);
				// Null tells the caller that reading failed, unlike an empty list for a file with
				// no connections.
				return null;
			}
		}

		//********************************************
		//*** WRITE CONNECTION LIST TO XML FILE ***
		//********************************************
		public void WriteList(List<ConnectionData> connectionDataList, string filePath, bool showErr = true)
		{
			XmlTextWriter xmlWriter = null;
			try
			{
				// Opens the file, replacing any existing content; a null encoding makes the writer
				// use UTF-8.
				xmlWriter = new XmlTextWriter(filePath, null);
				xmlWriter.WriteStartDocument();
				// Line breaks and tabs are written by hand, putting each Connection on its own
				// tab-indented block with fields two tabs deep.
				xmlWriter.WriteWhitespace("\r\n");
				xmlWriter.WriteStartElement("ConnectionsList");
				xmlWriter.WriteWhitespace("\r\n");

				// Null entries are skipped, not written as empty elements.
				foreach (ConnectionData connData in connectionDataList.Where(connData => connData != null))
				{
					// Connection
					xmlWriter.WriteWhitespace("\t");
					xmlWriter.WriteStartElement("Connection");
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// Name
					xmlWriter.WriteStartElement("Name");
					xmlWriter.WriteString(connData.Name);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// ControllerType
					xmlWriter.WriteStartElement("ControllerType");
					xmlWriter.WriteString(connData.ControllerType.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// CommType
					xmlWriter.WriteStartElement("CommType");
					xmlWriter.WriteString(connData.CommChannelType.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// Rs232_BaudRate
					xmlWriter.WriteStartElement("Rs232_BaudRate");
					xmlWriter.WriteString(connData.Rs232_BaudRate.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// Rs232_PortName
					xmlWriter.WriteStartElement("Rs232_PortName");
					xmlWriter.WriteString(connData.Rs232_PortName);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// CAN_BaudRate
					xmlWriter.WriteStartElement("CAN_BaudRate");
					xmlWriter.WriteString(connData.CAN_BaudRate.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// CAN_Channel
					xmlWriter.WriteStartElement("CAN_Channel");
					xmlWriter.WriteString(connData.CAN_Channel.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// CAN_SendAddress
					xmlWriter.WriteStartElement("CAN_SendAddress");
					// Only the send address is saved; ReadListFromFile recomputes the receive
					// address.
					xmlWriter.WriteString(connData.CAN_SendAddress.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// CAN_Delay
					xmlWriter.WriteStartElement("CAN_Delay");
					xmlWriter.WriteString(connData.CAN_Delay.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// ET_Port
					xmlWriter.WriteStartElement("ET_Port");
					xmlWriter.WriteString(connData.ET_Port.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// ET_IP_1
					xmlWriter.WriteStartElement("ET_IP_1");
					xmlWriter.WriteString(connData.ET_IP_1.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// ET_IP_2
					xmlWriter.WriteStartElement("ET_IP_2");
					xmlWriter.WriteString(connData.ET_IP_2.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// ET_IP_3
					xmlWriter.WriteStartElement("ET_IP_3");
					xmlWriter.WriteString(connData.ET_IP_3.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t\t");

					// ET_IP_4
					xmlWriter.WriteStartElement("ET_IP_4");
					xmlWriter.WriteString(connData.ET_IP_4.ToString());
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n\t");

					// Connection
					xmlWriter.WriteEndElement();
					xmlWriter.WriteWhitespace("\r\n");
				}

				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				// Closing flushes the document and releases the file.
				xmlWriter.Close();
			}
			catch (Exception e)
			{
				// Failures never reach the caller as exceptions, only through InitError or the
				// dialog.
				// The file is released even when writing stopped part way.
				try { xmlWriter?.Close(); } catch (Exception) { }
				InitError = "Failed writing Connections List file: " + e.Message;
				if (showErr)
					ModalDialogHandler.Instance.Force(Owner, InitError);
			}
		}
	}
}
