using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DataRecLib.Models;
using PCSuiteControls.ParameterSelection;

namespace DataRecLib.Views
{
    /// <summary>
    /// Edits one trigger: its parameter, type, value, range maximum and mask, and applies a
    /// suggested trigger.
    /// </summary>
    public partial class TriggerV : UserControl
    {
        private const int NumOfTriggerTypes = 13;

        /// <summary>
        /// In the order AdvancedTriggersM.SuggestTrigger reads SuggestTriggerIndex.
        /// </summary>
        private static readonly List<string> Suggestions = new List<string> { "Motor on", "Motion start", "Motion end", "Fault", "Target change" };

        public TriggerV()
        {
            InitializeComponent();
            CBOX_Type.ItemsSource = Enumerable.Range(0, NumOfTriggerTypes).Select(Charter.About.TriggerType.GetTriggerTypeStr).ToList();
            CBOX_Suggest.ItemsSource = Suggestions;
            DataContextChanged += (s, e) =>
                PS_Parameter.DataContext = e.NewValue is TriggerM trigger ? new ParameterSelectionVM(trigger.TriggerParameterSelectionM) : null;
        }
    }
}
