/*
 * Holds the settings every block shares and keeps them in step with the block database, the change
 * callbacks and XML. Some values are stored here and announce each assignment through callbacks.
 * Others are looked up in BlocksDB.Instance.Blocks on every read, keyed by Type, so Type must name
 * a registered block before those getters are used. A block's data is built empty, copied from
 * another instance with change tracking switched off, or read from an XML element's children.
 * SaveToXml writes one CommonBlockData element, and LoadFromXml reads the same child tags back.
 */
using System;
using System.Windows.Media;
using System.Xml;
using DrawControl.Views.Diagrams;
using QualaTix;
using MindFusion.Diagramming.Wpf;
using DrawControl.Modes.General;

namespace DrawControl.Blocks
{
    /// <summary>
    /// Block data which is common for all the block types.
    /// </summary>
    public class CommonBlockData
    {
        #region Constants

        /// <summary>
        /// SaveToXml and LoadFromXml both use these tag names. LoadFromXml skips tags it does not
        /// know, so if one value changes, XML written with the old name loads with that field left
        /// at its default.
        /// </summary>
        public const string XmlCommonBlockDataTag = "CommonBlockData";
        public const string XmlTypeTag = "Type";
        const string XmlUserCommentsTag = "UserComments";
        const string XmlIsEnabledTag = "IsEnabled";
        const string XmlGapTag = "Gap";
        const string XmlOffsetTag = "Offset";
        const string XmlNameTag = "Name";
        const string XmlColorTag = "Color";
        const string XmlActualInputPortsNumTag = "ActualInputPortsNum";
        const string XmlActualOutputPortsNumTag = "ActualOutputPortsNum";
        const string XmlDefaultNameTag = "DefaultName";
        public const string XmlShowOutputValues = "ShowOutputValues";

        #endregion

        #region Actions

        /// <summary>
        /// The setters below call these on every assignment, even when the value is unchanged. The
        /// ?. calls mean a property can be set without any handler attached.
        /// </summary>
        public Action<bool> IsEnabledChanged { get; set; }
        public Action NameChanged { get; set; }
        public Action ActualPortNumChanged { get; set; }
        public Action<Color> ColorChanged { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Only this property sets DataChanged, and only when the new text differs from the current
        /// text. Assigning the same comment again does not mark the data as changed.
        /// </summary>
        public string UserComments
        {
            get
            {
                return _UserComments;
            }

            set
            {
                if (_UserComments == value)
                    return;
                _UserComments = value;
                DCModeManager.Instance.DataChanged = true;
            }
        }
        
        /// <summary>
        /// This is the key into BlocksDB.Instance.Blocks that every getter below uses. LoadFromXml
        /// checks that the key exists. The default and copy constructors do not check it.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Each of these getters reads the database entry again on every access. Nothing is cached
        /// here.
        /// </summary>
        public string LibraryName { get { return BlocksDB.Instance.Blocks[Type].LibraryName; } }
        public string Category { get { return BlocksDB.Instance.Blocks[Type].Category; } }
        public string HelpText { get { return BlocksDB.Instance.Blocks[Type].HelpText; } }
        public string IconFileName { get { return BlocksDB.Instance.Blocks[Type].IconFileName; } }
        public int ShapeID { get { return BlocksDB.Instance.Blocks[Type].ShapeID; } }
        /// <summary>
        /// These are the defaults for the block type. The actual counts further down are stored
        /// separately and can differ from them.
        /// </summary>
        public int DefaultInputPortsNum { get { return BlocksDB.Instance.Blocks[Type].InputPortsNum; } }
        public int DefaultOutputPortsNum { get { return BlocksDB.Instance.Blocks[Type].OutputPortsNum; } }
        public string Tooltip { get { return BlocksDB.Instance.Blocks[Type].Tooltip; } }

        public int Width { get { return BlocksDB.Instance.Blocks[Type].Width; } }
        public int Height { get { return BlocksDB.Instance.Blocks[Type].Height; } }
        public bool TextInsideIfNoIcon { get { return BlocksDB.Instance.Blocks[Type].TextInsideIfNoIcon; } }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }

            set
            {
                _IsEnabled = value;
                IsEnabledChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Both port counts raise the same ActualPortNumChanged callback, so a handler cannot tell
        /// which count changed. Any int is stored as given, with no range check.
        /// </summary>
        public int ActualInputPortsNum
        {
            get
            {
                return _ActualInputPortsNum;
            }

            set
            {
                _ActualInputPortsNum = value;
                ActualPortNumChanged?.Invoke();
            }
        }

        public int ActualOutputPortsNum
        {
            get
            {
                return _ActualOutputPortsNum;
            }

            set
            {
                _ActualOutputPortsNum = value;
                ActualPortNumChanged?.Invoke();
            }
        }

        public String Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
                NameChanged?.Invoke();
            }
        }

        public Color Color
        {
            get
            {
                return _Color;
            }

            set
            {
                _Color = value;
                ColorChanged?.Invoke(_Color);
            }
        }

        /// <summary>
        /// Starts empty and is saved as it stands, except when a custom Subsystem is being saved
        /// (see SaveToXml).
        /// </summary>
        public string DefaultName { get; set; } = "";
        /// <summary>
        /// Holds Gap and Offset, which are saved under the Gap and Offset tags.
        /// </summary>
        public ImpliedPropertiesManager ImpliedProperties { get; set; } = new ImpliedPropertiesManager();
        public bool ShowOutputValues { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// A new block starts enabled. The port counts start at 0 until they are set or loaded.
        /// </summary>
        bool _IsEnabled = true;
        int _ActualInputPortsNum;
        int _ActualOutputPortsNum;
        string _Name;
        Color _Color;
        string _UserComments = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CommonBlockData() { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        public CommonBlockData(CommonBlockData other)
        {
            // Change tracking is switched off while the values are copied, and that covers the
            // UserComments assignment. A new instance has no callbacks attached yet, so the other
            // setters' Invoke calls do nothing here.
            DCModeManager.Instance.IgnoreDataChanged = true;

            Name = other.Name;
            Color = other.Color;
            Type = other.Type;
            UserComments = other.UserComments;
            IsEnabled = other.IsEnabled;
            // The copy gets a new manager built from the other one instead of sharing the same
            // object. Changing the copy's Gap or Offset therefore leaves the original unchanged.
            ImpliedProperties = new ImpliedPropertiesManager(other.ImpliedProperties);
            ActualInputPortsNum = other.ActualInputPortsNum;
            ActualOutputPortsNum = other.ActualOutputPortsNum;
            DefaultName = other.DefaultName;
            ShowOutputValues = other.ShowOutputValues;

            DCModeManager.Instance.IgnoreDataChanged = false;
        }

        /// <summary>
        /// Loading from xml constructor.
        /// </summary>
        /// <param name="xmlElement"></param>
        public CommonBlockData(XmlElement xmlElement)
        {
            // Any tag that is missing keeps its field default. Errors from parsing are thrown out
            // of this constructor.
            LoadFromXml(xmlElement);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves the data to XmlElement.
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <param name="context"></param>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // The new element is created through the owner document and filled with one child per
            // value. It is attached to xmlElement only after every value has been written.
            var commonBlockDataElement = xmlElement.OwnerDocument.CreateElement(XmlCommonBlockDataTag);

            context.WriteString(Type, XmlTypeTag, commonBlockDataElement);
            context.WriteString(UserComments, XmlUserCommentsTag, commonBlockDataElement);
            context.WriteBool(IsEnabled, XmlIsEnabledTag, commonBlockDataElement);
            context.WriteLong(ImpliedProperties.Gap, XmlGapTag, commonBlockDataElement);
            context.WriteLong(ImpliedProperties.Offset, XmlOffsetTag, commonBlockDataElement);
            context.WriteString(Name, XmlNameTag, commonBlockDataElement);
            // Color.ToString gives the #AARRGGBB form, for example "#FFFF0000" for opaque red.
            // ColorConverter.ConvertFromString parses that back in LoadFromXml.
            context.WriteString(Color.ToString(), XmlColorTag, commonBlockDataElement);
            context.WriteInt(ActualInputPortsNum, XmlActualInputPortsNumTag, commonBlockDataElement);
            context.WriteInt(ActualOutputPortsNum, XmlActualOutputPortsNumTag, commonBlockDataElement);
            context.WriteBool(ShowOutputValues, XmlShowOutputValues, commonBlockDataElement);
            // When a custom subsystem is being saved, the current Name is written in place of
            // DefaultName. For example, a Subsystem block named "Filter" is saved with DefaultName
            // "Filter" and loads with that default. All other blocks save their stored
            // DefaultName.
            if (DCModeManager.Instance.SavingCustomSubsystem && Type == "Subsystem")
            {
                context.WriteString(Name, XmlDefaultNameTag, commonBlockDataElement);
            }
            else
            {
                context.WriteString(DefaultName, XmlDefaultNameTag, commonBlockDataElement);
            }

            xmlElement.AppendChild(commonBlockDataElement);
        }

        /// <summary>
        /// Loads the data from XmlElement.
        /// </summary>
        /// <param name="xmlElement"></param>
        void LoadFromXml(XmlElement xmlElement)
        {
            // Children can come in any order. Text, comment and other non-element nodes are
            // skipped, along with unknown tag names. If a tag appears twice, the later value wins.
            foreach (var childNode in xmlElement.ChildNodes)
            {
                var childElement = childNode as XmlElement;
                if (childElement == null)
                {
                    continue;
                }

                switch (childElement.Name)
                {
                    case XmlTypeTag:
                        // Type is assigned before the check, and an unknown type throws a plain
                        // Exception rather than an XmlException. A caller that catches only
                        // XmlException does not catch this one.
                        Type = childElement.InnerText;
                        if (!BlocksDB.Instance.Blocks.ContainsKey(Type))
                        {
                            throw new Exception(Local.Format(Local.DesignMain_BlockTypeNotExist, Type));
                        }
                        break;

                    case XmlUserCommentsTag:
                        // The value goes through the property setter. Loading a non-empty comment
                        // therefore sets DataChanged, because nothing here switches change
                        // tracking off.
                        UserComments = childElement.InnerText;
                        break;

                    case XmlIsEnabledTag:
                        bool isEnabled;
                        // Boolean.TryParse accepts "True" or "false" in any letter case, but
                        // rejects values such as "1" or "yes".
                        if (!Boolean.TryParse(childElement.InnerText, out isEnabled))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingIsEnabled);
                        }
                        IsEnabled = isEnabled;
                        break;

                    case XmlGapTag:
                        int gap;
                        if (!Int32.TryParse(childElement.InnerText, out gap))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingDownSampling);
                        }
                        ImpliedProperties.Gap = gap;
                        break;

                    case XmlOffsetTag:
                        int offset;
                        if (!Int32.TryParse(childElement.InnerText, out offset))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingOffset);
                        }
                        ImpliedProperties.Offset = offset;
                        break;

                    case XmlNameTag:
                        Name = childElement.InnerText;
                        break;

                    case XmlColorTag:
                        // This is the one field that is not wrapped in TryParse. Text that is not
                        // a valid colour makes ConvertFromString throw its own exception, not an
                        // XmlException.
                        Color = (Color)(ColorConverter.ConvertFromString(childElement.InnerText));
                        break;

                    case XmlActualInputPortsNumTag:
                        int actualInputPortsNum;
                        if (!Int32.TryParse(childElement.InnerText, out actualInputPortsNum))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingActualInputPortsNum);
                        }
                        // The setter fires ActualPortNumChanged. No handler is attached while the
                        // constructor is running, so nothing is notified.
                        ActualInputPortsNum = actualInputPortsNum;
                        break;

                    case XmlActualOutputPortsNumTag:
                        int actualOutputPortsNum;
                        if (!Int32.TryParse(childElement.InnerText, out actualOutputPortsNum))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingActualOutputPortsNum);
                        }
                        ActualOutputPortsNum = actualOutputPortsNum;
                        break;

                    case XmlDefaultNameTag:
                        DefaultName = childElement.InnerText;
                        break;

                    case XmlShowOutputValues:
                        bool showOutputValues;
                        if (!Boolean.TryParse(childElement.InnerText, out showOutputValues))
                        {
                            throw new XmlException(Local.DesignMain_ErrorParsingShowOutputValues);
                        }
                        ShowOutputValues = showOutputValues;
                        break;
                }
            }
        }
        #endregion
    }
}
