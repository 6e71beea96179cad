/*
 * Implements an ordinary function block whose ports, ID label, status text and saved form all come
 * from its ActionData. Copying and loading both assign the data, build a labels manager, set the
 * status text for status-bearing blocks and subscribe the ID label to ID changes. A double click
 * picks a settings window by block kind. The window opens modeless in tune mode and modal
 * otherwise, and its opening and closing are reported to the enclosing hierarchical block.
 */
using SyvaZo;
using SyvaZo.Services;
using DrawControl.BlockDialogWindows;
using DrawControl.Interfaces;
using DrawControl.ViewModels;
using GeneralComms;
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using DrawControl.Modes.General;

namespace DrawControl.Blocks
{
    public class NormalBlock : BaseBlock, IActionDataHolder, IDoubleClickableItem
    {
        public ActionData AData { get; set; }
        public NormalBlockLabelsManager LabelsManager { get; private set; }

        public ExtensiveStatusesVM ExtStatusesVM { get; private set; }
        public bool CanDrawLed { get; set; }

        public override int PortsFontSize
        {
            get
            {
                return 7;
            }
        }

        public NormalBlock()
        {
        }

        /// <summary>
        /// The labels manager and status model must exist before Initialize, which assigns AData
        /// and then draws the ports. Port drawing tags anchors with names read from AData.
        /// </summary>
        public NormalBlock(Diagram parent, ActionData normalData, StructureData commonData)
            : base(parent, commonData)
        {
            LabelsManager = new NormalBlockLabelsManager(this);
            ExtStatusesVM = new ExtensiveStatusesVM(!IsSignalsBlock);
            Initialize(normalData);
            SetNormalDataEvents();
        }

        /// <summary>
        /// The clone gets its own ActionData built from the source's instead of sharing the object.
        /// Its status text and ID label are then rebuilt.
        /// </summary>
        public NormalBlock(NormalBlock other)
            : base(other)
        {
            LabelsManager = new NormalBlockLabelsManager(this);
            ExtStatusesVM = new ExtensiveStatusesVM(other.ExtStatusesVM);
            Initialize(new ActionData(other.AData));
            SetNormalDataEvents();
            if (IsBlockWithStatus)
                HandleStatusBlock();

            LabelsManager.SetIDLabel();
        }

        void HandleStatusBlock()
        {
            if (IsControllerBlock)
                HandleControllerBlockText();
            else if (IsSignalsBlock)
                HandleSignalsBlockText();
        }

        /// <summary>
        /// Both branches read the first parameter and route the reply to the status label with
        /// status handling skipped. For a controller block the looked-up description is split after
        /// its first character: ~88[PacketsReceivedCounter] becomes the command
        /// 88[PacketsReceivedCounter], and ~ is passed as the third argument. Otherwise the command
        /// is DrawSignals indexed by the parameter, with no third argument.
        /// </summary>
        public MsgToControlArgs GetStatusCommands()
        {
            //ctrl custom commands:         ~88[PacketsReceivedCounter]
            if (IsControllerBlock)
            {
                string command = CanDescriptionBuilder.GetParameterFromCanDescription(Convert.ToInt32(AData.ParamsData.Parameters[0].Value), CommAPIWrapper.MessagesContainer);
                return new MsgToControlArgs(command.Remove(0, 1), LabelsManager.SFTB_Status, command.Substring(0, 1)) { SkipStatusHandling = true };
            }

            //builtin commands:             DrawSignals[0]
            return new MsgToControlArgs(String.Format("{0}[{1}]", "DrawSignals", (int)AData.ParamsData.Parameters[0].Value), LabelsManager.SFTB_Status, null) { SkipStatusHandling = true };
        }

        void Initialize(ActionData normalData)
        {
            AData = normalData;
            DrawPorts();
        }

        private void SetNormalDataEvents()
        {
            // Subscribes to the current AData only; LoadFromXml calls this again after it replaces
            // AData.
            AData.IDChanged += LabelsManager.SetIDLabel;
        }

        /// <summary>
        ///  handles block with controller commands (88)
        /// set its port names
        /// </summary>
        public void HandleControllerBlockText()
        {
            // Looks the description up in DCModeManager's message set, while GetStatusCommands
            // uses CommAPIWrapper's container.
            string str = CanDescriptionBuilder.GetParameterFromCanDescription(Convert.ToInt32(AData.ParamsData.Parameters[0].Value), DCModeManager.Instance.Messages);

            UpdateInnerText(str);
        }

        /// <summary>
        /// handles block with signals commands (500).
        /// set its text to block type + index
        /// </summary>
        public void HandleSignalsBlockText()
        {
            // Example: type Gain with parameter 3 shows as Gain #3.
            UpdateInnerText(String.Format("{0} #{1}", AData.Type, (int)AData.ParamsData.Parameters[0].Value));
        }

        public void UpdateInnerText(string text)
        {
            Text = text;
        }

        public override void DrawPorts()
        {
            base.DrawPorts();
            AttachTagsToAnchorPoints();
        }

        private void AttachTagsToAnchorPoints()
        {
            for (int i = 0; i < this.AnchorPattern.Points.Count; i++)
            {
                AnchorPattern.Points[i].Tag = FindAnchorPointDataName(i);
            }
        }

        /// <summary>
        /// Returns -1 for blocks without status. For a controller block the first parameter is
        /// already the code. For any other status block the index is built into a name prefixed
        /// with the scheme axis and then resolved; axis X and index 2 look up XDrawSignals[2].
        /// </summary>
        public int GetCCC(string schemeAxis)
        {
            if (!IsBlockWithStatus)
                return -1;
            if (IsControllerBlock)
                return (int)AData.ParamsData.Parameters[0].Value;

            int idx = (int)AData.ParamsData.Parameters[0].Value;
            return CommAPIWrapper.GetCanDescriptionFromParameter($"{schemeAxis}DrawSignals[{idx}]");
        }


        /// <summary>
        /// Anchors list inputs first, then outputs. Example: with 2 inputs, anchor 1 maps to
        /// InputPortsData[1] and anchor 3 maps to OutputPortsData[1].
        /// </summary>
        public virtual string FindAnchorPointDataName(int anchorPointIndex)
        {
            if (anchorPointIndex < SData.ActualInputPortsNum)
            {
                return AData.InputPortsData[anchorPointIndex].Name;
            }

            return AData.OutputPortsData[anchorPointIndex - SData.ActualInputPortsNum].Name;
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new NormalBlock(this);
        }

        public override void Draw(System.Windows.Media.DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
            LedPainter.DrawLed(this, graphics);
        }

        public override void DrawAnchorPoints(System.Windows.Media.DrawingContext graphics)
        {
            if (AnchorPattern == null)
                return;
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
                AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, AnchorPattern, i), this);
        }

        public void OnDoubleClick(Views.Diagrams.BaseDiagramV diagramV)
        {
            // Dummy blocks get no window, and a null window is treated the same way. The close
            // handler is attached before opening because ShowDialog does not return until the
            // window has closed.
            if (AData.IsDummyBlock)
                return;

            NormalBlockBaseWnd blockWnd = CreateDialogWnd(diagramV);
            if (blockWnd == null)
                return;
            HandleNewBlockDialogWnd(blockWnd, diagramV);
            OpenBlockDialogWnd(blockWnd, diagramV);
        }

        protected virtual NormalBlockBaseWnd CreateDialogWnd(Views.Diagrams.BaseDiagramV diagramV)
        {
            // Controller is tested before biquad, so a block that matches both gets the controller
            // window.
            if (IsControllerBlock)
            {
                return new ControllerBlockDialogWnd(this, diagramV.DiagramM);
            }
            else if (IsBiQuadBlock)
            {
                return new BiQuadBlockDialogWnd(this, diagramV.DiagramM);
            }
            return new NormalBlockDialogWnd(this, diagramV.DiagramM);
        }

        protected void HandleNewBlockDialogWnd(NormalBlockBaseWnd wnd, Views.Diagrams.BaseDiagramV diagramV)
        {
            // The flag passed to BlockDialogClosedOrOpened is true on close and false on open.
            wnd.Closed += (s, args) =>
            {
                diagramV.DiagramM.ParentH.BlockDialogClosedOrOpened?.Invoke(wnd, true, diagramV.SchemeAxis);
            };
        }

        protected void OpenBlockDialogWnd(NormalBlockBaseWnd wnd, Views.Diagrams.BaseDiagramV diagramV)
        {
            diagramV.DiagramM.ParentH.BlockDialogClosedOrOpened?.Invoke(wnd, false, diagramV.SchemeAxis);
            // In tune mode the window is modeless, so the editor stays usable while it is open.
            if (DCModeManager.Instance.IsTuneMode(diagramV.SchemeAxis))
                wnd.Show();
            else
                wnd.ShowDialog();
        }

        public virtual void SetExecutionOrderLabel(int order)
        {
            LabelsManager.SetExecutionOrderLabel(order);
        }

        public virtual void HideExecutionOrderLabel()
        {
            RemoveLabel(LabelsManager.ExecutionOrderLabel);
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // Action data and extensive statuses are written after the base fields. LoadFromXml
            // reads them back from the ActionData and ExtensiveStatuses child elements.
            base.SaveToXml(xmlElement, context);
            AData.SaveToXml(xmlElement, context);
            ExtStatusesVM.SaveToXml(xmlElement, context);
        }
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            var data = xmlElement.SelectSingleNode("ActionData") as XmlElement;
            AData = new ActionData(data);
            LabelsManager = new NormalBlockLabelsManager(this);
            if (IsBlockWithStatus)
                HandleStatusBlock();
            SetNormalDataEvents();
            var extStatuses = xmlElement.SelectSingleNode("ExtensiveStatuses") as XmlElement;
            ExtStatusesVM = new ExtensiveStatusesVM(extStatuses, !IsSignalsBlock);
            LabelsManager.SetIDLabel();
        }
    }
}
