/*
 * Code-behind for the signal configuration view. After loading its XAML, it fills the symbol box
 * with OscilloscopeVectorView pointer styles and both measurement boxes from one shared list of
 * measurement strings.
 */
using PCSuiteCommons;
using Charter;
using DataRecLib.Scope.Models;
using Color = System.Drawing.Color;

namespace DataRecLib.Scope.Views
{
    public partial class SignalConfigV : StyledUserControl
    {
        public SignalConfigV()
        {
            InitializeComponent();
            CBOX_Symbols.ItemsSource = DataRecLib.Views.OscilloscopeVectorView.PointerStyles; 
            CBOX_Meas1.ItemsSource = ChartProperties.MeasurementsStrings;
            CBOX_Meas2.ItemsSource = ChartProperties.MeasurementsStrings;
        }
    }
}
