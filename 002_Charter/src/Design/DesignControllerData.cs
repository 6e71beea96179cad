/*
 * Holds controller design settings: dual-loop factor, operation mode, PIV forcing, open-loop flag
 * and gain scaling type. Instances come from defaults, explicit values, a copy or an XML project
 * node. They are written back with WriteToXml and handed to the algorithm wrapper through
 * FillCLI_DesignParams. The scaling properties prefer the connected controller's feature flags
 * over the stored ScalingType.
 */
using System;
using System.Xml;
using SyvaZo;
using SyvaZo.Services;
using AlgorithmsWrapper;
using GeneralServices;

namespace Charter.Design
{
    public class DesignControllerData
    {
        public const int Scale_1e3 = 1000;      // 1e3
        public const int Scale_1e6 = 1000000;   // 1e6

        /// <summary>
        /// Only ZENTETOR reaches the algorithm parameters, as HighPrecGain.
        /// </summary>
        public enum ScalingTypes
        {
            NONE,
            ZENTETOR,
            OFR,
        }

        public int DualLoopFact { get; }
        public int OperationMode { get; }
        public bool ForcePIVOn { get; }
        public bool IsOpenLoop { get; }

        public ScalingTypes ScalingType { get; set; }

        /// <summary>
        /// Operation mode defaults to 3, the same fallback the XML constructor uses.
        /// </summary>
        public DesignControllerData()
        {
            DualLoopFact = 0;
            OperationMode = 3;
            ForcePIVOn = false;
            IsOpenLoop = false;
        }

        public DesignControllerData(int dualLoopFact, int operationMode, bool forcePIVOn, bool isOpenLoop)
        {
            DualLoopFact = dualLoopFact;
            OperationMode = operationMode;
            //---
            ForcePIVOn = forcePIVOn;
            IsOpenLoop = isOpenLoop;
        }

        /// <summary>
        /// A copy constructor
        /// </summary>
        /// <param name="dcd">the original DesignControllerData</param>
        internal DesignControllerData(DesignControllerData dcd)
            : this()
        {
            // Because this chains to the default constructor, a null source leaves the default
            // values.
            if (dcd == null)
            {
                return;
            }
            //---
            DualLoopFact = dcd.DualLoopFact;
            OperationMode = dcd.OperationMode;
            ForcePIVOn = dcd.ForcePIVOn;
            ScalingType = dcd.ScalingType;
            IsOpenLoop = dcd.IsOpenLoop;
        }

        /// <summary>
        /// A constructor from XML
        /// </summary>
        /// <param name="xml">the XML data</param>
        internal DesignControllerData(XmlHandler xml)
        {
            // Each value falls back to its default when its node is missing or unparseable;
            // IsOpenLoop is not read and stays false.
            XmlNodeList nodeList;

            nodeList = xml.GetXmlNodeByName("Graph/DualLoopFact");
            int dlFact;
            DualLoopFact = nodeList != null && nodeList.Count > 0 && int.TryParse(nodeList[0].InnerText, out dlFact) ? dlFact : 0;

            nodeList = xml.GetXmlNodeByName("Graph/HighPrecGain");
            bool hpGain;
            // When a parseable HighPrecGain node exists it wins and ScalingType is not read; true
            // maps to ZENTETOR.
            if (nodeList != null && nodeList.Count > 0 && bool.TryParse(nodeList[0].InnerText, out hpGain))
            {
                //--- older files stored the high precision gain as a bool
                ScalingType = hpGain ? ScalingTypes.ZENTETOR : ScalingTypes.NONE;
            }
            else
            {
                nodeList = xml.GetXmlNodeByName("Graph/ScalingType");
                ScalingTypes st;
                // Enum.TryParse matches the names that WriteToXml writes, case-sensitively.
                ScalingType = nodeList != null && nodeList.Count > 0 && Enum.TryParse(nodeList[0].InnerText, out st) ? st : ScalingTypes.NONE;
            }

            //---
            nodeList = xml.GetXmlNodeByName("Graph/OperationMode");
            int opMode;
            OperationMode = nodeList != null && nodeList.Count > 0 && int.TryParse(nodeList[0].InnerText, out opMode) ? opMode : 3;

            nodeList = xml.GetXmlNodeByName("Graph/ForcePIVOn");
            bool forcePIV;
            // True only if the node exists and parses to true.
            ForcePIVOn = nodeList != null && nodeList.Count > 0 && bool.TryParse(nodeList[0].InnerText, out forcePIV) && forcePIV;
        }

        public void FillCLI_DesignParams(CLI_DesignParams dp)
        {
            dp.DualLoopFact = DualLoopFact;
            dp.OperationMode = OperationMode;

            dp.ForcePIVOn = ForcePIVOn;
            // OFR and NONE both map to false here.
            dp.HighPrecGain = ScalingType == ScalingTypes.ZENTETOR;
        }

        public bool ScalingAMAT
        {
            get
            {
                // While connected, the controller's feature flag decides and the stored
                // ScalingType is ignored; offline, the stored value decides.
                return CommAPIWrapper.Instance.IsConnected ? CommAPIWrapper.Features_01.HighPrecGainScale_Supported : ScalingType == ScalingTypes.ZENTETOR;
            }
        }

        public bool ScalingOFR
        {
            get
            {
                return CommAPIWrapper.Instance.IsConnected ? CommAPIWrapper.Features_02.HighPrecGainScaleOFR_Supported : ScalingType == ScalingTypes.OFR;
            }
        }

        public static bool AnyScalingSupported
        {
            get
            {
                // Always false when disconnected.
                return CommAPIWrapper.Instance.IsConnected && (
                    CommAPIWrapper.Features_01.HighPrecGainScale_Supported ||
                    CommAPIWrapper.Features_02.HighPrecGainScaleOFR_Supported);
            }
        }

        internal void WriteToXml(XmlTextWriterExt textWriter)
        {
            // ScalingType is written by name and no HighPrecGain node is written, so reloading
            // takes the ScalingType path; IsOpenLoop is not written.
            textWriter.WriteNode("DualLoopFact", DualLoopFact.ToString(), 1, false);
            textWriter.WriteNode("ScalingType", ScalingType.ToString(), 1, false);
            textWriter.WriteNode("OperationMode", OperationMode.ToString(), 1, false);
            textWriter.WriteNode("ForcePIVOn", ForcePIVOn.ToString(), 1, false);
        }
    }
}
