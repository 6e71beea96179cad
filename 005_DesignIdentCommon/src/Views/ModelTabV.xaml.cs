/*
 * Shows a two-button bar for dual-loop data, one button for the motor model and one for the load
 * model, and passes the choice to the view model. When the view model raises OnFileLoaded, the bar
 * is rebuilt from the data's response titles and the motor button is selected. Each later click
 * calls SetDualModelType. Each time the view is loaded it runs ViewLoadedCommand, which decides
 * whether the model commands are enabled.
 */
using DesignIdentCommon.ViewModels;
using System.Windows.Controls;

namespace DesignIdentCommon.Views
{
    /// <summary>
    /// Interaction logic for ModelTabV.xaml
    /// </summary>
    public partial class ModelTabV : PCSuiteCommons.StyledUserControl
    {
        /// <summary>
        /// Holds the motor button's text, so a click can be matched by its message.
        /// </summary>
        string _MotorStr;
        private readonly ModelTabVM _ModelTabVM;

        public ModelTabV(ModelTabVM modelTabVM)
        {
            InitializeComponent();

            _ModelTabVM = modelTabVM;
            DataContext = modelTabVM;
            _ModelTabVM.OnFileLoaded += OnFileLoaded;
            Loaded += (s, e) => _ModelTabVM.ViewLoadedCommand.Execute(null);
        }

        void OnFileLoaded(Charter.GraphData gd)
        {
            // For non-dual data the buttons are left as they were.
            if (!gd.About.IsDual) return;

            Charter.IdentHelper.GetResponseTitles(gd, out string respStr, out _MotorStr, " -> ");
            CTRL_ModelTab.ClearButtons();
            CTRL_ModelTab.AddButton(_MotorStr);
            CTRL_ModelTab.AddButton(respStr);
            CTRL_ModelTab.ClickButton(_MotorStr);

            // Detaching before attaching keeps one subscription across repeated file loads.
            CTRL_ModelTab.ButtonClickedEvent -= CTRL_ModelTab_ButtonClickedEvent;
            CTRL_ModelTab.ButtonClickedEvent += CTRL_ModelTab_ButtonClickedEvent;
        }

        void CTRL_ModelTab_ButtonClickedEvent(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            _ModelTabVM.SetDualModelType(e.Message == _MotorStr);
        }
    }
}
