/*
 * Base view model for one trajectory segment. The constructor looks up the segment type's fixed
 * data in Helper_Seg.TypeToData. Axes and target positions live in AxesM, and subclasses add their
 * numeric parameters to _Params. GetParams turns the segment into program lines: the type and axis
 * lines from AxesM, then one PushParam per parameter, then zero-valued padding. Validation against
 * MemberAxes drives both IsValid and the displayed description. SegmentCommons is a single static
 * object shared by all segments; it holds the unit label, commands and the add/remove/move context
 * menu. Its Initialize must run before Connect, because Connect indexes the menu items that
 * Initialize creates.
 */
using SyvaZo;
using GeneralServices;
using MotionLib.CNC.Axes;
using QualaTix;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MotionLib.CNC.Segments
{
    public abstract class SegmentBase : ViewModelBase, ISegment, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through HandleDataChanged, which InitSegment hands to AxesM as the change
        /// callback for target axes.
        /// </summary>
        public Action DataChanged { get; set; }

        private int _SegmentIndex;
        /// <summary>
        /// Also raises a change for SegmentIdx2 so that bindings to that derived property refresh
        /// with the index.
        /// </summary>
        public int SegmentIndex { get { return _SegmentIndex; } set { SetProperty(ref _SegmentIndex, value); OnPropertyChanged("SegmentIdx2"); } }

        private bool _IsValid;
        public bool IsValid { get { return _IsValid; } set { SetProperty(ref _IsValid, value); } }

        /// <summary>
        /// Read-only segment type property mapped into Helper_Seg.TypeToData.
        /// </summary>
        
        public int SegmentType { get; }

        private readonly SegmentData _SegmentData;
        public string SegmentName { get { return _SegmentData.Name; } }
        public string Description { get { return _SegmentData.Description; } }
        /// <summary>
        /// For NumOfAxes null the range is 1 to Helper_Seg.MaxInvolvedAxes. For NumOfAxes 2, both
        /// the minimum and the maximum are 2.
        /// </summary>
        public int MinInvolvedAxes { get { return _SegmentData.NumOfAxes == null ? 1 : _SegmentData.NumOfAxes.Value; } }
        public int MaxInvolvedAxes { get { return _SegmentData.NumOfAxes == null ? Helper_Seg.MaxInvolvedAxes : _SegmentData.NumOfAxes.Value; } }
        /// <summary>
        /// Recomputed on every read. Reading it runs validation, which also updates IsValid.
        /// </summary>
        public string SegmentDescription { get { return GetDescription(); } }
        public List<char> MemberAxes { get; protected set; } = new List<char>();
        public AxesModel AxesM { get; } = new AxesModel();

        /// <summary>
        /// The order of this list is the contract: InitSegment fills it by position, GetParams
        /// emits it in this order, Clone copies it, and WriteToXml names each node after the box.
        /// </summary>
        protected List<SmartFreeTextBox> _Params = new List<SmartFreeTextBox>();

        public SegmentBase(int segmentType)
        {
            SegmentType = segmentType;
            // segmentType must be a key of Helper_Seg.TypeToData.
            _SegmentData = Helper_Seg.TypeToData[segmentType];
        }

        public ISegment Clone()
        {
            List<char> selectedAxes = new List<char>();
            List<double> targetPositions = new List<double>();
            
            // Rows whose SelectedAxis equals '\x000F' are left out, so selected axes and targets
            // stay paired index by index.
            foreach(AxisModel axi in AxesM.InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
            {
                selectedAxes.Add(axi.SelectedAxis);
                targetPositions.Add(axi.Target);
            }

            // Creates a fresh object of the same concrete type through its parameterless
            // constructor. It then loads that object with copied axis selections, targets and
            // parameter values.
            ISegment segment = (ISegment)Activator.CreateInstance(_SegmentData.SegmentType);
            segment.InitSegment(selectedAxes, targetPositions, _Params.Select(d => d.LongValue).ToList());

            return segment;
        }

        public virtual void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        { 
            // The number of axis rows is always set to the type's maximum before any targets are
            // applied.
            AxesM.NumOfInvolvedAxes = MaxInvolvedAxes;
                        
            // Both lists are needed. If either is null, the axis selections are left unchanged.
            if (selectedAxes != null && targetPositions != null)
                AxesM.InitTargetAxes(selectedAxes, targetPositions, HandleDataChanged);

            if (otherParams != null)
            {
                // Values are applied by position up to the shorter length. With three parameters
                // and two values, only the first two parameters change; extra values are ignored.
                for (int i = 0; i < Math.Min(_Params.Count, otherParams.Count); i++)
                {
                    _Params[i].SetDoubleValue(otherParams[i]);
                }
            }
        }

        /// <summary>
        /// Example: a type with two parameters and NumOfDummies 1 yields the AxesM lines followed
        /// by three PushParam lines, the last one carrying 0.
        /// </summary>
        public virtual List<string> GetParams(char axis, char group)
        {
            List<string> result = AxesM.GetTypeAndParams(SegmentType, axis, group);

            foreach (var param in _Params)
            {
                result.Add(Helper_Seg.CNCPushParam(axis, group, (param.LongValue)));
            }

            // add dummy params if needed
            for (int i=0; i< _SegmentData.NumOfDummies; i++)
            {
                result.Add(Helper_Seg.CNCPushParam(axis, group, 0));
            }

            return result;
        }

        /// <summary>
        /// Returns the validation message when the segment is invalid; otherwise it returns the
        /// axes description, with null turned into "".
        /// </summary>
        public virtual string GetDescription()
        {
            string validationRes = IsSegmentValid();
            if (validationRes != "")
                return validationRes;
            
            return AxesM.GetDescription() ?? "";
        }

        public virtual string IsSegmentValid()
        {
            // Checks the involved axes against the type's axis count range and against MemberAxes.
            // A non-empty result is the error text and also clears IsValid.
            string res = AxesM.AreInvolvedAxesValid(MinInvolvedAxes, MaxInvolvedAxes, MemberAxes, true);
            
            if (res != "")
            {
                IsValid = false;
                return res;
            }

            IsValid = true;
            return "";
        }

        public abstract string GetUserProgramStr(char axis, char group);

        public static SegmentCommons CommonsM { get; } = new SegmentCommons();

        public void SetMemberAxes(List<char> participatingAxes)
        {
            // Keeps the caller's list object instead of copying it. It then notifies the
            // description so that validation runs again against the new member axes.
            MemberAxes = participatingAxes;
            OnPropertyChanged("SegmentDescription");
        }

        public void Invalidate()
        {
            // Called for its side effect: recomputing validation updates IsValid before the
            // description change is announced.
            GetDescription();
            
            OnPropertyChanged("SegmentDescription");
        }

        public void ClearDataChanged()
        {
            _Params.ForEach(p => p.SetNormalForeground());
        }

        public void WriteToXml(XmlTextWriterExt writer)
        {
            writer.StartSection("Segment", 2);
            writer.WriteNode("SegmentType", SegmentType.ToString(), 3, false);

            AxesM.WriteToXml(writer);

            foreach (var param in _Params)
            {
                // Each parameter is saved under its text box Name, so the box names act as the XML
                // node names.
                writer.WriteNode(param.Name, param.LongValue.ToString(),3, false);
            }

            writer.EndSection(2);
        }

        protected void HandleDataChanged()
        {
            OnPropertyChanged("SegmentDescription");
            DataChanged?.Invoke();
        }
    }

    /// <summary>
    /// Shared settings and menu for the segment editors, exposed as SegmentBase.CommonsM.
    /// </summary>
    public class SegmentCommons : ViewModelBase
    {
        private string _Units = "CNC units";
        public string Units { get { return _Units; } set { SetProperty(ref _Units, value); } }

        /// <summary>
        /// The commands must be assigned before Initialize, because each menu item captures the
        /// command reference at the moment it is created.
        /// </summary>
        public System.Windows.Input.ICommand AddBeforeThis { get; set; }
        public System.Windows.Input.ICommand AddAfterThis { get; set; }
        public System.Windows.Input.ICommand MoveSelectedUp { get; set; }
        public System.Windows.Input.ICommand MoveSelectedDown { get; set; }
        public System.Windows.Input.ICommand RemoveSelected { get; set; }
        public System.Windows.Input.ICommand RemoveAll { get; set; }
        public System.Windows.Controls.ContextMenu SegmentMenu { get; } = new System.Windows.Controls.ContextMenu();
        public List<SegmentListItem> SegmentsList { get; } = new List<SegmentListItem>();
        
        public SegmentCommons()
        {


        }

        public void Initialize()
        {
            System.Windows.Controls.MenuItem mi1 = new System.Windows.Controls.MenuItem() { Header = Local.AddNewSegmentBeforeThis };
            System.Windows.Controls.MenuItem mi2 = new System.Windows.Controls.MenuItem() { Header = Local.AddNewSegmentAfterThis };

            // Menu and list entries follow the enumeration order of TypeToData. Each entry carries
            // its type key as the command parameter.
            foreach (var item in Helper_Seg.TypeToData)
            {
                var type = item.Key;
                var val = item.Value;
                bool isEnabled = val.IsEnabled();

                mi1.Items.Add(new System.Windows.Controls.MenuItem() { Header = val.ComboName, IsEnabled = isEnabled, Command = AddBeforeThis, CommandParameter = type });
                mi2.Items.Add(new System.Windows.Controls.MenuItem() { Header = val.ComboName, IsEnabled = isEnabled, Command = AddAfterThis, CommandParameter = type });
                SegmentsList.Add(new SegmentListItem() { Header = val.ComboName, IsEnabled = isEnabled, SegmentType = type });
            }


            SegmentMenu.Items.Add(mi1);
            SegmentMenu.Items.Add(mi2);
            SegmentMenu.Items.Add(new System.Windows.Controls.Separator());
            SegmentMenu.Items.Add(new System.Windows.Controls.MenuItem() { Header = Local.RemoveSegment, Command = RemoveSelected });
            SegmentMenu.Items.Add(new System.Windows.Controls.MenuItem() { Header = Local.RemoveAllSegments, Command = RemoveAll });
            SegmentMenu.Items.Add(new System.Windows.Controls.Separator());
            SegmentMenu.Items.Add(new System.Windows.Controls.MenuItem() { Header = Local.MoveSegmentUp, Command = MoveSelectedUp });
            SegmentMenu.Items.Add(new System.Windows.Controls.MenuItem() { Header = Local.MoveSegmentDown, Command = MoveSelectedDown });
        }

        public void Connect()
        {
            // The unit label is "CNC units" when the controller's messages include
            // "CNCAEncFactNu", and "counts" otherwise.
            Units = CommAPIWrapper.MessagesContainer.Contains("CNCAEncFactNu") ? "CNC units" : "counts";

            System.Windows.Controls.MenuItem mi1 = SegmentMenu.Items[0] as System.Windows.Controls.MenuItem;
            System.Windows.Controls.MenuItem mi2 = SegmentMenu.Items[1] as System.Windows.Controls.MenuItem;

            foreach (var item in Helper_Seg.TypeToData)
            {
                // Assumes the TypeToData keys run 1, 2, 3… in the order Initialize added the
                // items, so key 1 maps to item 0. Only the enabled states are refreshed here.
                int index = item.Key - 1;
                var val = item.Value;
                bool isEnabled = val.IsEnabled();
                (mi1.Items[index] as System.Windows.Controls.MenuItem).IsEnabled = isEnabled;
                (mi2.Items[index] as System.Windows.Controls.MenuItem).IsEnabled = isEnabled;

                SegmentsList[index].IsEnabled = isEnabled;
            }

        }
    }

    /// <summary>
    /// Fixed per-type data: display names, the concrete segment class, an enable check, a template
    /// name, the axis count and the number of padding parameters.
    /// </summary>
    internal class SegmentData
    {
        public string Name { get; }
        public string ComboName { get; }
        public Type SegmentType { get; }

        public Func<bool> IsEnabled { get; }
        public string Description { get; set; }
        public string DataTemplate { get; }

        /// <summary>
        /// Null allows a variable axis count; a value fixes both the minimum and the maximum.
        /// </summary>
        public int? NumOfAxes { get; }

        /// <summary>
        /// Number of extra zero PushParam lines that GetParams appends.
        /// </summary>
        public int NumOfDummies { get; }

        public SegmentData(string name, string comboName, Type segmentType, Func<bool> isEnabled, string dt, string description, int? numOfAxes = null, int numOfDummies = 0)
        {
            Name = name;
            ComboName = comboName;
            SegmentType = segmentType;
            IsEnabled = isEnabled;
            DataTemplate = dt;
            Description = description;

            NumOfAxes = numOfAxes;
            NumOfDummies = numOfDummies;
        }

        public ISegment CreateInstance()
        {
            return (ISegment)Activator.CreateInstance(SegmentType);
        }

        public void GetUserProgFromParams(StringBuilder sb, char axis, char group, List<char> selectedAxes, List<double> targetPositions, List<long> otherParams)
        {
            // Looks up a public static GetUserProgFromParams on the segment class. If the class
            // has none, sb is left unchanged.
            System.Reflection.MethodInfo mi = SegmentType.GetMethod("GetUserProgFromParams", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            if (mi == null)
                return;
            
            // The start of the appended text is recorded so that Helper_Seg.ToLongPushParam works
            // on only the lines this call added. Because the method is static, the target passed
            // to Invoke is ignored.
            int oldLength = sb.Length;
            mi.Invoke(this, new object[] { sb, axis, group, selectedAxes, targetPositions, otherParams });
            Helper_Seg.ToLongPushParam(sb, oldLength);
        }
    }

    /// <summary>
    /// Entry in the segment-type list: the type key, its display name and a bindable enabled state.
    /// </summary>
    public class SegmentListItem : ViewModelBase
    {
        public int SegmentType { get; set; }
        public string Header { get; set; }

        private bool _IsEnabled;
        public bool IsEnabled { get { return _IsEnabled; } set { SetProperty(ref _IsEnabled, value); } }
    }
}
