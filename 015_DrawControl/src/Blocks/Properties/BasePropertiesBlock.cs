/*
 * Provides the diagram node that shows and stores page-level settings: enable state, how disabled
 * inputs are treated, user comments, down-sampling gap and offset, and, for the root page, the
 * idle parameter, its value and the usage mode. The two-argument constructor sets defaults from
 * the parent and builds the visuals. SetTextInside turns the current settings into the node's
 * text. SaveToXml and LoadFromXml keep the settings in a DrawControlData child element, and
 * setters go through SetAndMarkChanged so edits raise the shared DataChanged flag. The two
 * subclasses add only cloning and the dialog opened on double-click.
 */
using System;
using System.Text;
using System.Xml;
using SyvaZo.Services.ParamInfo;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.Properties.BlockDialogWindows;
using DrawControl.Views.Diagrams;
using GeneralServices;
using MindFusion.Diagramming.Wpf;
using QualaTix;
using System.Windows;
using System.Windows.Media;
using DrawControl.Modes.General;

namespace DrawControl.Blocks.Properties
{
    public abstract class BasePropertiesBlock : SvgNode, IDoubleClickableItem
    {
        public const string PropertiesBlockIDStr = "Properties";
        /// <summary>
        /// Configured in InitPageHiddenLabel but shown only once AddPageHiddenLabel attaches it to
        /// the node.
        /// </summary>
        public NodeLabel PageHiddenLabel { get; } = new NodeLabel();
        /// <summary>
        /// Holds the gap and offset that are saved, and the actual values shown in the text.
        /// </summary>
        public ImpliedPropertiesManager ImpliedProperties { get; set; } = new ImpliedPropertiesManager();
        public Action<bool> IsPageHiddenChanged { get; set; }

        public string UserComments
        {
            get { return _UserComments; }
            set { SetAndMarkChanged(ref _UserComments, value); }
        }

        public PageEnableStates PageEnableState { get; set; }
        public IHierarchical ParentH { get; set; }
        public DisabledInputActions SeeDisabledInputAs { get; set; }

        public string IdleRunParam
        {
            get { return _IdleRunParam; }
            set { SetAndMarkChanged(ref _IdleRunParam, value); }
        }

        public int IdleRunParamVal
        {
            get { return _IdleRunParamVal; }
            set { SetAndMarkChanged(ref _IdleRunParamVal, value); }
        }

        public UsageModes UsageMode
        {
            get { return _UsageMode; }
            set { SetAndMarkChanged(ref _UsageMode, value); }
        }

		private string _IdleRunParam;
        private int _IdleRunParamVal;
        private UsageModes _UsageMode;
		private string _UserComments = "";


		//XML tags
		private const string XmlPageEnableStateTag = "PageEnableState";
        private const string XmlSeeDisabledInputAsTag = "SeeDisabledInputAs";
        private const string XmlUserCommentsTag = "UserComments";
        private const string XmlPageGapTag = "PageGap";
        private const string XmlPageOffsetTag = "PageOffset";
        private const string XmlDrawControlDataTag = "DrawControlData";
        private const string XmlIdleRunParamTag = "IdleRunParam";
        private const string XmlIdleRunParamValTag = "IdleRunParamVal";
        private const string XmlUsageModeTag = "UsageMode";
        /// <summary>
        /// Leaves ParentH null and builds no visuals, so SetTextInside does nothing until ParentH
        /// is assigned.
        /// </summary>
        public BasePropertiesBlock()
        {

        }

		public BasePropertiesBlock(IHierarchical parent, Diagram parentDiagram) : base(parentDiagram)
        {
            ParentH = parent;
            Shape = Shapes.Rectangle;
            Bounds = new Rect(15, 15, 200, 60);
            // Every properties block gets the same fixed Id.
            Id = PropertiesBlockIDStr;
            EnabledHandles = AdjustmentHandles.None;
            FontSize = 11;

            // Only the root page gets idle defaults: IdleRunParam is the axis prefix followed by
            // MotorOn, with value 0. Because these go through the setters, creating a root block
            // can also raise DataChanged.
            if (parent.IsRoot)
            {
                IdleRunParam = parent.SchemeAxis + "MotorOn";
                IdleRunParamVal = 0;
                UsageMode = UsageModes.InsteadPIV;
            }

            InitVisuals();
		}

		/// <summary>
		/// ParentH is not assigned here, so the SetTextInside call inside InitVisuals leaves Text
		/// as it is; ImpliedProperties gets its own manager built from the other's.
		/// </summary>
		public BasePropertiesBlock(BasePropertiesBlock other) : base(other)
        {
            UserComments = other.UserComments;
            ImpliedProperties = new ImpliedPropertiesManager(other.ImpliedProperties);
            IdleRunParam = other.IdleRunParam;
            IdleRunParamVal = other.IdleRunParamVal;
            UsageMode = other.UsageMode;
            PageEnableState = other.PageEnableState;
            SeeDisabledInputAs = other.SeeDisabledInputAs;
            InitVisuals();
        }

		/// <summary>
		/// The name label is added and the text built, but the hidden-page label is only
		/// configured, not attached.
		/// </summary>
		private void InitVisuals()
        {
            Brush = new SolidColorBrush(Colors.Gray) { Opacity = 0.5 };
            SetNameLabel();
            SetTextInside();
            InitPageHiddenLabel();
        }

		private void SetNameLabel()
        {
            var lblName = new NodeLabel(this, "Properties Block")
            {
                TextVerticalAlignment = AlignmentY.Top,
                TextAlignment = TextAlignment.Center,
                FontSize = 10
            };
            lblName.SetEdgePosition(2, 0, 0);
            AddLabel(lblName);
        }

		/// <summary>
		/// Builds lines in a fixed order: usage mode (root only), then the forced enable state if
		/// any, then the down-sampling pair, then the idle condition (root only). With no parent it
		/// returns early and leaves Text untouched.
		/// </summary>
		public virtual void SetTextInside()
        {
			if (ParentH == null)
				return;
			StringBuilder sb = new StringBuilder();
            
            if (ParentH.IsRoot)
            {
                // The usage mode is shown by indexing the DrawMode parameter's first value list
                // with the enum's integer value, so the enum order must match that list; for
                // example, value 0 shows the first entry.
                ParameterInfo paramInfo = ParametersInfoDB.Instance.TryGetParamInfo("DrawMode");
                sb.AppendLine(paramInfo.Indexes[0].Values[(int)UsageMode].Get());
            }

            // Only the two forced states add a line; any other value adds nothing.
            switch (PageEnableState)
            {
                case PageEnableStates.ForceEnableAll:
                    sb.AppendLine("Force Enable All");
                    break;
                case PageEnableStates.ForceDisableAll:
                    sb.AppendLine("Force Disable All");
                    break;
            }

            // Shows ActualGap and ActualOffset, for example Final Page Down Sampling: (4, 1),
            // while SaveToXml stores Gap and Offset.
            sb.Append("Final Page Down Sampling: (").Append(ImpliedProperties.ActualGap).Append(", ").Append(ImpliedProperties.ActualOffset).AppendLine(")");

            if (ParentH.IsRoot)
            {
                sb.AppendLine($"Idle on '{IdleRunParam} == {IdleRunParamVal}'");
            }

			Text = sb.ToString();
		}

		private void InitPageHiddenLabel()
        {
            PageHiddenLabel.TextVerticalAlignment = AlignmentY.Bottom;
            PageHiddenLabel.TextAlignment = TextAlignment.Center;
            PageHiddenLabel.FontSize = 10;
            PageHiddenLabel.TextBrush = new SolidColorBrush(Colors.DarkRed);
            PageHiddenLabel.Text = Local.PropertiesBlock_PageHiddenLabelText;
            PageHiddenLabel.FontWeight = FontWeights.Bold;
            PageHiddenLabel.SetEdgePosition(0, 0, 0);
        }

        public void AddPageHiddenLabel()
        {
            // The Contains check keeps the same label from being attached twice.
            if (Labels==null || !Labels.Contains(PageHiddenLabel))
                AddLabel(PageHiddenLabel);            
        }

        private static void SetAndMarkChanged<T>(ref T field, T value)
        {
            // Equal values return early, so reassigning the same value does not raise DataChanged;
            // any real change does, including changes made by constructors and LoadFromXml.
            if (Equals(field, value))
                return;
            field = value;
            DCModeManager.Instance.DataChanged = true;
        }

        public void RemovePageHiddenLabel()
        {
            RemoveLabel(PageHiddenLabel);
        }

		public void CheckIfIdleRunParamIsValid()
        {
            // Only the suffix of the mnemonic is checked against the known message names. An
            // unknown suffix throws XmlException with a localized message naming the whole
            // parameter.
            MnemonicHelper.SplitMessage(IdleRunParam, out var _, out var suffix, out _);
            if (!DCModeManager.Instance.Messages.Contains(suffix))
                throw new XmlException(Local.Format(Local.PropertiesBlock_IdleRunParamNotSupported, IdleRunParam));
        }

		public void OnDoubleClick(BaseDiagramV diagramV) 
        {
            OpenDialogWnd();
        }
    
		public abstract void OpenDialogWnd();

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // All settings go into one DrawControlData child so that LoadFromXml can find them
            // with a single SelectSingleNode.
            XmlElement drawControlDataEl = context.XmlDocument.CreateElement(XmlDrawControlDataTag);
            context.WriteEnum(PageEnableState, XmlPageEnableStateTag, drawControlDataEl);
            context.WriteEnum(SeeDisabledInputAs, XmlSeeDisabledInputAsTag, drawControlDataEl);
            context.WriteString(UserComments, XmlUserCommentsTag, drawControlDataEl);
            context.WriteLong(ImpliedProperties.Gap, XmlPageGapTag, drawControlDataEl);
            context.WriteLong(ImpliedProperties.Offset, XmlPageOffsetTag, drawControlDataEl);
            context.WriteString(IdleRunParam, XmlIdleRunParamTag, drawControlDataEl);
            context.WriteInt(IdleRunParamVal, XmlIdleRunParamValTag, drawControlDataEl);
            context.WriteEnum(UsageMode, XmlUsageModeTag, drawControlDataEl);
            xmlElement.AppendChild(drawControlDataEl);
        }


        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // To prevent duplicates
            Labels?.Clear();
            // The brush restored by the base load gets its half opacity back.
            Brush.Opacity = 0.5;

            var drawControlDataEl = xmlElement.SelectSingleNode(XmlDrawControlDataTag) as XmlElement;
            PageEnableState = (PageEnableStates)context.ReadEnum(XmlPageEnableStateTag, drawControlDataEl);
            SeeDisabledInputAs = (DisabledInputActions)context.ReadEnum(XmlSeeDisabledInputAsTag, drawControlDataEl);
            UserComments = context.ReadString(XmlUserCommentsTag, drawControlDataEl);
            ImpliedProperties.Gap = context.ReadInt(XmlPageGapTag, drawControlDataEl);
            ImpliedProperties.Offset = context.ReadInt(XmlPageOffsetTag, drawControlDataEl);
            IdleRunParam = context.ReadString(XmlIdleRunParamTag, drawControlDataEl);
            IdleRunParamVal = context.ReadInt(XmlIdleRunParamValTag, drawControlDataEl);
            UsageMode = (UsageModes)context.ReadEnum(XmlUsageModeTag, drawControlDataEl);            
            // Labels are rebuilt here because they were cleared above; the hidden-page label is
            // configured again but attached only by AddPageHiddenLabel.
            InitPageHiddenLabel();
            SetNameLabel();
        }
    }

    public class StateMachinePropertiesBlock : BasePropertiesBlock
    {
        public StateMachinePropertiesBlock()
        {

        }

		public StateMachinePropertiesBlock(IHierarchical parent, Diagram parentDiagram) : base(parent, parentDiagram)
        {
        }


		public StateMachinePropertiesBlock(StateMachinePropertiesBlock other) : base(other)
        {
        }

		/// <summary>
		/// Ignores the clipboard flag and always returns a copy made by the copy constructor.
		/// </summary>
		public override DiagramItem Clone(bool clipboard)
        {
            return new StateMachinePropertiesBlock(this);
        } 
                
		public override void SetTextInside()
        {
	        base.SetTextInside();
        }

		public override void OpenDialogWnd()
        {
            // ShowDialog blocks until the window closes; the false flag is what sets this dialog
            // apart from the subsystem one.
            var propertiesBlockWnd = new PropertiesBlockWnd(this, false);
            propertiesBlockWnd.ShowDialog();
        }

		protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
        }

		protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
        }
    }

    public class SubsystemPropertiesBlock : BasePropertiesBlock
    {
        public SubsystemPropertiesBlock()
		{
		}
		public SubsystemPropertiesBlock(IHierarchical parent, Diagram parentDiagram) : base(parent, parentDiagram)
        {
        }

		public SubsystemPropertiesBlock(SubsystemPropertiesBlock other) : base(other)
        {
        }

		public override DiagramItem Clone(bool clipboard)
        {
            return new SubsystemPropertiesBlock(this);
        }

		public override void SetTextInside()
        {			
            base.SetTextInside();
        }

		public override void OpenDialogWnd()
        {
            // Opens the same window as the state-machine block, but with true instead of false.
            var propertiesBlockWnd = new PropertiesBlockWnd(this, true);
            propertiesBlockWnd.ShowDialog();
        }

		protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
        }

		protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
        }
    }
}
