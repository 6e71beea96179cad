/*
 * Provides the shared behaviour of every diagram block: a node whose size, ports, icon, label and
 * fill come from a StructureData record. The constructor applies that record to the node and
 * subscribes to its change events, so later edits to the enabled state, name, color or port counts
 * repaint, relabel or resize the block. DrawPorts lays inputs and outputs out as anchor points on
 * opposite edges, and the connection checks and link renumbering rely on that order, with inputs
 * first. Saving writes the record and the flip flag into the node's XML, and loading rebuilds the
 * record and subscribes to the same events again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using DrawControl.Enums;
using DrawControl.Interfaces;
using MindFusion.Diagramming.Wpf;
using System.IO;
using DrawControl.Blocks.StateMachine;

namespace DrawControl.Blocks
{
    public abstract class BaseBlock : SvgNode, IStructureDataHolder
    {

        #region Members

        public const int DefaultPortsFontSize = 7;
        /// <summary>
        /// Fill opacity for enabled blocks; disabled blocks drop to the lower value below so they
        /// look faded.
        /// </summary>
        public const double BrushOpacityOnEnable = 0.5;
        public const double BrushOpacityOnDisable = 0.1;
        public const string FromControllerBlockType = "FromController";
        public const string ToControllerBlockType = "ToController";
        public const string SignalsBlockType = "ToSignals";
        public const string BiQuadBlockType = "BiQuad";
        private const string IsFlippedTag = "IsFlipped";
        public abstract int PortsFontSize { get; }

        public StructureData SData { get; set; } = new StructureData();
        public bool IsFlipped { get; set; }
        public NodeLabel NameLabel { get; set; } = new NodeLabel();

        /// <summary>
        /// The block kinds below are recognised either by the Type string held in SData or by the
        /// runtime class.
        /// </summary>
        public bool IsControllerBlock => SData.Type == FromControllerBlockType || SData.Type == ToControllerBlockType;
        public bool IsToController => SData.Type == ToControllerBlockType;
        public bool IsSignalsBlock => SData.Type == SignalsBlockType;
        public bool IsBiQuadBlock => SData.Type == BiQuadBlockType;

        public bool IsExpressionBlock => this is ExpressionBlock;
        public bool IsSumBlock => this is SumBlock;
        public bool IsFunctionsBlock => this is FunctionsBlock;
        public bool IsZFilterBlock => this is ZFilterBlock;
        public bool IsSFilterBlock => this is SFilterBlock;

        public bool IsStateBlock => this is StateBlock;
        public bool IsSMFunctionBlock => this is Blocks.StateMachine.FunctionBlock;
        /// <summary>
        /// Only controller and signals blocks count as having a status.
        /// </summary>
        public bool IsBlockWithStatus => (IsControllerBlock) ||
                                       (IsSignalsBlock);

        #endregion Members

        #region Ctors
        public BaseBlock()
        { }
        /// <summary>
        /// Uses the given StructureData instance itself as SData, sets the actual port counts to
        /// the defaults, and builds the icon, label and fill before subscribing to the record's
        /// events.
        /// </summary>
        public BaseBlock(Diagram parent, StructureData blockData)
            : base(parent)
        {
            SetGeneralProperties(blockData);
            SData.ActualInputPortsNum = SData.DefaultInputPortsNum;
            SData.ActualOutputPortsNum = SData.DefaultOutputPortsNum;

            SetIcon();
            SetNameLabel();
            UpdateBrush(SData.Color);

            SetSDataEvents();
        }

        /// <summary>
        /// Labels are cleared before SetNameLabel so the copy holds only its own NameLabel,
        /// attached to a new StructureData built from the other block's record with its own event
        /// subscriptions.
        /// </summary>
        public BaseBlock(BaseBlock other)
            : base((SvgNode)other)
        {
            Labels?.Clear();
            SData = new StructureData(other.SData);
            IsFlipped = other.IsFlipped;
            SetSDataEvents();
            SetNameLabel();
            UpdateBrush(SData.Color);
        }
        /// <summary>
        /// Raises the minimum height to fit the larger of the two actual port counts, at 20 units
        /// per extra port plus padding, and never below the record's height. Example for a plain
        /// block with 3 ports and Height 4: ((3-1)*2+2)*10 = 60 against 40, so 60. Nothing changes
        /// when the count is below both defaults, and Bounds only grow to the new minimum, never
        /// shrink here.
        /// </summary>
        public void UpdateMinHeightAccordingToPorts()
        {
            int maxNum = Math.Max(SData.ActualInputPortsNum, SData.ActualOutputPortsNum);
            if (maxNum < SData.DefaultInputPortsNum && maxNum < SData.DefaultOutputPortsNum)
            {
                return;
            }
            int paddingY = (this is IHierarchical) ? 7 : 2; // Hierarchical blocks include the name label in their bounds
            double newMinHeight = Math.Max(((maxNum - 1) * 2 + paddingY) * 10, SData.Height * 10);

            Constraints.MinHeight = newMinHeight;
            if (Bounds.Height < Constraints.MinHeight)
            {
                this.Bounds = new Rect(Bounds.X, Bounds.Y, Bounds.Width, Constraints.MinHeight);
            }

        }
        /// <summary>
        /// Subscribes to the current SData's events, so any code that replaces SData must call this
        /// again, as the copy constructor and LoadFromXml do.
        /// </summary>
        private void SetSDataEvents()
        {
            SData.IsEnabledChanged += OnIsEnabledChanged;
            SData.NameChanged += SetNameLabel;
            SData.ColorChanged += UpdateBrush;
            SData.ActualPortNumChanged += UpdateMinHeightAccordingToPorts;
        }

        private void OnIsEnabledChanged(bool isEnabled)
        {
            UpdateBrush(SData.Color); // update fill color 
            ForceRedraw();
        }
        /// <summary>
        /// Repaints and invalidates, then sets Bounds to an empty rectangle and back to the same
        /// value so the node goes through two bound changes.
        /// </summary>
        public void ForceRedraw()
        {
            Repaint();
            this.InvalidateVisual();

            // This is a hack to force redraw.
            var tmpBound = Bounds;
            Bounds = new Rect();
            Bounds = tmpBound;
        }

        /// <summary>
        /// Builds a new brush on every call, with opacity 0.5 when GetRealIsEnabled is true and 0.1
        /// otherwise, so a page-level enable override also fades the fill.
        /// </summary>
        private void UpdateBrush(Color color)
        {
            Brush = new SolidColorBrush(color) { Opacity =  GetRealIsEnabled() ? BrushOpacityOnEnable : BrushOpacityOnDisable };
        }

        /// <summary>
        /// Returns false as soon as one anchor that allows outgoing links has no outgoing link
        /// starting at its index; blocks without an anchor pattern and state blocks always pass.
        /// </summary>
        public virtual bool AreAllOutputPortsConnected()
        {
            if (AnchorPattern == null)
            {
                return true;
            }
            if (this is StateBlock)
            {
                return true;
            }
            DiagramLinkCollection links = GetAllOutgoingLinks();
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                if (AnchorPattern.Points[i].AllowOutgoing)
                {
                    if (!links.Any(link => link.OriginAnchor == i))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the output check, matching DestinationAnchor against the anchors that accept
        /// incoming links.
        /// </summary>
        public bool AreAllInputPortsConnected()
        {
            if (AnchorPattern == null)
            {
                return true;
            }
            DiagramLinkCollection links = GetAllIncomingLinks();
            for (int i = 0; i < AnchorPattern.Points.Count; i++)
            {
                if (AnchorPattern.Points[i].AllowIncoming)
                {
                    if (!links.Any(link => link.DestinationAnchor == i))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Adopts the record and derives the node's shape, size and link permissions from it; a
        /// block with no default inputs or outputs refuses links on that side.
        /// </summary>
        private void SetGeneralProperties(StructureData sData)
        {
            SData = sData;
            AddGlassEffectIfNeeded();
            SetTooltip(sData);
            Shape = GetShapeFromID();
            FontSize = 10;
            AllowOutgoingLinks = SData.DefaultOutputPortsNum != 0;
            AllowIncomingLinks = SData.DefaultInputPortsNum != 0;
            Bounds = new Rect(0, 0, SData.Width * 10, SData.Height * 10); // SData is in units of 10, UI in units of 1.

            // Need to do this once at init and not in UpdateMinHeightAccordingToPorts in order not to shrink small shapes.
            Constraints.MinHeight = ((Math.Max(SData.DefaultInputPortsNum,SData.DefaultOutputPortsNum) - 1) * 2 + 2) * 10;
            // Width cannot be dragged below the record's width, whereas the minimum height may
            // later be raised by UpdateMinHeightAccordingToPorts.
            Constraints.MinWidth = sData.Width * 10;
        }

        /// <summary>
        /// The tooltip is set only for types found in BlocksDB, and then also names the library;
        /// other types keep whatever tooltip the node already had.
        /// </summary>
        private void SetTooltip(StructureData data)
        {
            if (BlocksDB.Instance.Blocks.ContainsKey(data.Type))
            {
                ToolTip = data.Tooltip + Environment.NewLine + $"(Library: {BlocksDB.Instance.Blocks[data.Type].LibraryName})";
            }
        }

        /// <summary>
        /// With no icon file name the block shows no SVG and, if the record asks for it, shows its
        /// type as text; otherwise the icon is parsed from the embedded resource, and a missing
        /// resource throws ArgumentException.
        /// </summary>
        private void SetIcon()
        {
            if (SData.IconFileName == "")
            {
                if (SData.TextInsideIfNoIcon)
                {
                    SetTextInside();
                }
                return;
            }
            SvgContent svgContent = new SvgContent();

            XmlDocument svgDocument = LoadSvgFromResources(SData.IconFileName);
            svgContent.Parse(svgDocument);
            Content = svgContent;
        }

        protected virtual void SetTextInside()
        {
            Text = SData.Type;
        }

        /// <summary>
        /// Looks for the svg file in the executing assembly embedded resources.
        /// Throws if it is not found.
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private XmlDocument LoadSvgFromResources(string resourceName)
        {
            // Get the executing assembly and load the embedded resource
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            using (var resourceStream = assembly.GetManifestResourceStream($"DrawControl.Icons.{resourceName}"))
            {
                if (resourceStream == null)
                {
                    throw new ArgumentException($"Resource '{resourceName}' not found.");
                }

                XmlDocument svgDocument = new XmlDocument();
                svgDocument.Load(resourceStream);
                return svgDocument;
            }
        }

        /// <summary>
        /// Updates the single NameLabel in place and adds it only when it is not yet attached, so
        /// repeated calls from NameChanged do not stack labels.
        /// </summary>
        protected void SetNameLabel()
        {
            NameLabel.TextVerticalAlignment = AlignmentY.Top;
            NameLabel.TextAlignment = TextAlignment.Center;
            NameLabel.Text = SData.Name;
            NameLabel.FontSize = 10;
            NameLabel.SetEdgePosition(2, 0, 0);// bound-index = bottom, margin = 0, Offset = 0

            if(Labels == null || !Labels.Contains(NameLabel))
            {
                AddLabel(NameLabel);
            }
        }

        /// <summary>
        /// Builds one anchor per actual port, inputs first and then outputs, each group centred on
        /// middle, which is half the height rounded down to a multiple of 10 (a height of 65 gives
        /// 30). The sorted result lists the left edge's points top to bottom before the right
        /// edge's, or the reverse when flipped, so inputs always take the lowest indices.
        /// </summary>
        public virtual void DrawPorts()
        {
            var ap = new AnchorPoint[SData.ActualInputPortsNum + SData.ActualOutputPortsNum];
            var middle = ((int)Bounds.Height / 2) / 10 * 10;
            int i = 0;
            DrawInputOrOutputPorts(ap, ref i, middle, true);
            DrawInputOrOutputPorts(ap, ref i, middle, false);
            var sortedPorts = SortAnchorPoints(ap);
            AnchorPattern = new AnchorPattern(sortedPorts);
        }
        /// <summary>
        /// index is passed by reference so the outputs continue after the inputs, and start is the
        /// index where this group ends. Two ports sit at middle ± 10; otherwise ports alternate
        /// below and above the first in steps of 20, and an even count first moves middle up by 10.
        /// Example with middle 30: three ports give 30, 50, 10; four give 20, 40, 0, 60.
        /// </summary>
        private void DrawInputOrOutputPorts(AnchorPoint[] ap, ref int index, int middle, bool isInput)
        {
            var x = isInput ?
                (IsFlipped ? 100 : 0) :
                (IsFlipped ? 0 : 100);
            var start = isInput ? SData.ActualInputPortsNum : SData.ActualInputPortsNum + SData.ActualOutputPortsNum;
            var cnt = isInput ? SData.ActualInputPortsNum : SData.ActualOutputPortsNum;
            if (cnt == 0)
            {
                return;
            }
            if (cnt == 2)
            {
                ap[index++] = CreateAnchorPoint(x, middle + 10, isInput, !isInput);
                ap[index++] = CreateAnchorPoint(x, middle - 10, isInput, !isInput);
                return;
            }
            if (cnt % 2 == 0)
            {
                middle -= 10;
            }
            ap[index++] = CreateAnchorPoint(x, middle, isInput, !isInput);
            for (int i = 1; index < start; i++)
            {
                ap[index++] = CreateAnchorPoint(x, middle + i * 10 * 2, isInput, !isInput);
                if (index < start)
                {
                    ap[index++] = CreateAnchorPoint(x, middle - i * 10 * 2, isInput, !isInput);
                }
            }
        }

        /// <summary>
        /// Anchors are created with no visible mark, and only the Y unit is set, defaulting to
        /// pixels.
        /// </summary>
        protected AnchorPoint CreateAnchorPoint(double x, double y, bool allowIncoming, bool allowOutgoing, UnitType unitType = UnitType.Pixel)
        {
            return new AnchorPoint(x, y, allowIncoming, allowOutgoing)
            {
                MarkStyle = MarkStyle.None,
                YUnit = unitType,
            };
        }

        /// <summary>
        /// Keeps the points at X 0 and X 100, the only X values DrawInputOrOutputPorts uses, and
        /// orders each side by Y.
        /// </summary>
        private AnchorPoint[] SortAnchorPoints(AnchorPoint[] ap)
        {
            var left = ap.Where(p => p.X == 0).ToArray();
            var right = ap.Where(p => p.X == 100).ToArray();

            // Sort both arrays by Y value in ascending order
            Array.Sort(left, (a, b) => a.Y.CompareTo(b.Y));
            Array.Sort(right, (a, b) => a.Y.CompareTo(b.Y));

            return IsFlipped? right.Concat(left).ToArray(): left.Concat(right).ToArray();
        }

        /// <summary>
        /// Maps the record's ShapeID to a shape; IDs 3 and 10 also mirror the node horizontally, 9
        /// loads the first shape of CustomShapes/shapes.sl under the application folder, and
        /// unknown IDs fall back to a rectangle.
        /// </summary>
        protected Shape GetShapeFromID()
        {
            switch (SData.ShapeID)
            {
                case 2:
                case 3:
                    if (SData.ShapeID == 3)
                    {
                        FlipX = true;
                    }
                    return Shapes.MessageToUser;
                case 4:
                    return Shapes.Ellipse;
                case 5:
                    return Shapes.ExternalOrganization;
                case 6:
                    return Shapes.Delay;
                case 7:
                    return Shapes.Arrow3;
                case 8:
                    return Shapes.CreateRequest;
                case 9:
                        
                    ShapeLibrary shapeLibrary = new ShapeLibrary();
                    string initialBin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomShapes", "shapes.sl");
                    shapeLibrary.LoadFromXml(initialBin);
                    return shapeLibrary.Shapes[0];
                case 10:
                    this.FlipX = true;
                    return Shapes.Delay;

                default:
                    return Shapes.Rectangle;
            }
        }

       

        /// <summary>
        /// Moves the existing anchors between X 0 and X 100 in place, so anchor indices and the
        /// links that use them stay the same; IsFlipped is not changed here.
        /// </summary>
        public void Flip()
        {
            foreach (AnchorPoint point in AnchorPattern.Points)
            {
                if (point.X == 0)
                {
                    point.X = 100;
                }
                else if (point.X == 100)
                {
                    point.X = 0;
                }
            }
        }
        /// <summary>
        /// A page-level enable state overrides the block's own IsEnabled; only Ignore defers to it,
        /// and any value not listed counts as disabled.
        /// </summary>
        public virtual bool GetRealIsEnabled()
        {
            switch (SData.ImpliedProperties.ImpliedPageEnableState)
            {
                case PageEnableStates.Ignore:
                    return SData.IsEnabled;
                case PageEnableStates.ForceEnableAll:
                    return true ;
                case PageEnableStates.ForceDisableAll:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Outputs follow the inputs in anchor order, so when the input count changes every
        /// outgoing link's origin index shifts by the difference: going from 2 to 3 inputs moves a
        /// link on anchor 2 to anchor 3. A link with no origin anchor (-1) is given newInputNum
        /// plus its position in OutgoingLinks.
        /// </summary>
        public void UpdateOutgoingLinksOriginAnchor(int newInputNum, int oldInputNum)
        {
            var diff = newInputNum - oldInputNum;
            for(int i = 0; i < OutgoingLinks.Count; ++i)
            {
                if(OutgoingLinks[i].OriginAnchor == -1)
                {
                    OutgoingLinks[i].OriginAnchor = newInputNum + i;
                }
                else
                {
                    OutgoingLinks[i].OriginAnchor += diff;
                }
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// After the base drawing and DrawAnchorPoints, a disabled block is crossed out in red;
        /// hierarchical blocks answer the enabled question through IHierarchical.
        /// </summary>
        public override void Draw(DrawingContext graphics, MindFusion.Diagramming.Wpf.RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
            if (this is IHierarchical hierarchical)
            {
                if (!hierarchical.GetRealIsEnabled())
                {
                    DrawAsDisable(graphics);
                }
            }
            else
            {
                if (!this.GetRealIsEnabled())
                {
                    DrawAsDisable(graphics);
                }
            }
        }

        // Cross on the shape to indicate that this block is disabled
        private void DrawAsDisable(DrawingContext graphics)
        {
            var pen1 = new Pen(Brushes.Red, 1);
            graphics.DrawLine(pen1, new Point(0, 0), new Point(Bounds.Width, Bounds.Height));
            graphics.DrawLine(pen1, new Point(Bounds.Width, 0), new Point(0, Bounds.Height));
        }

        /// <summary>
        /// Adds the glass effect only when the node has no effects, so copying or reloading a block
        /// does not stack a second one.
        /// </summary>
        private void AddGlassEffectIfNeeded()
        {
            if(Effects.Count == 0)
            {
                Effects.Add(new GlassEffect());
            }
        }
        #endregion Draw

        #region ISerialize
        /// <summary>
        /// The record is written into the node's element, followed by the IsFlipped flag that
        /// LoadFromXml reads back.
        /// </summary>
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            SData.SaveToXml(xmlElement, context);
            context.WriteBool(IsFlipped, IsFlippedTag, xmlElement);
        }

        /// <summary>
        /// Rebuilds SData from the StructureData child element, so its events are subscribed again,
        /// and clears labels first so only this block's NameLabel is attached after loading.
        /// </summary>
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            Labels?.Clear();
            XmlElement sData = xmlElement.SelectSingleNode("StructureData") as XmlElement;
            SData = new StructureData(sData);
            IsFlipped = context.ReadBool(IsFlippedTag, xmlElement);
            SetSDataEvents();
            SetNameLabel();
            UpdateBrush(SData.Color);
            AddGlassEffectIfNeeded();
        }

        #endregion
    }
        
}
