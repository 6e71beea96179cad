/*
 * Code-behind for an axis setup panel that shows one axis's position, speed and acceleration
 * display settings in editor controls and reads them back. SetSetupData copies an MUI_AxisSetup
 * into the controls. GetSetupDataFromUI builds a new object from them, or a default one. IsValid
 * checks the factor and percent fields before the values are used.
 */
using GeneralServices.MUI_Units;

namespace ToolsLib.Machine.Admin
{
    public partial class AxisSetup
    {
        private string _Axis;

        public string Axis
        {
            get { return _Axis; }
            // Besides storing the name, the setter shows it on the label; this name is also the
            // axis id put into every object GetSetupDataFromUI returns.
            set { _Axis = value; LBL_Axis.Content = value; }
        }

        public AxisSetup()
        {
            InitializeComponent();
        }

        public void SetSetupData(MUI_AxisSetup data)
        {
            TBOX_Title.Text = data.Alias;
            TBOX_PosUnits.Text = data.Pos.Units;
            SDTB_PosFactor.Value = data.Pos.Factor;
            // The decimal place count is used as the combo index, and GetSetupDataFromUI reads the
            // index back as the count, so both depend on the combo items staying in that order.
            CBOX_PosDecDig.SelectedIndex = data.Pos.DecPlaces;
            TBOX_SpeedUnits.Text = data.Speed.Units;
            SDTB_SpeedFactor.Value = data.Speed.Factor;
            SITB_MaxVelPercent.Value = data.Speed.MaxPercent;
            CBOX_SpeedDecDig.SelectedIndex = data.Speed.DecPlaces;
            TBOX_AccelUnits.Text = data.Accel.Units;
            SDTB_AccelFactor.Value = data.Accel.Factor;
            SITB_MaxAccPercent.Value = data.Accel.MaxPercent; 
            CBOX_AccelDecDig.SelectedIndex = data.Accel.DecPlaces;
        }

        public MUI_AxisSetup GetSetupDataFromUI(bool useDefaults)
        {
            if(useDefaults)
            {
                // Ignores every control except Axis: the alias and each unit text are empty, and
                // Factor, DecPlaces and MaxPercent keep MUI_ParamData's own defaults.
                return new MUI_AxisSetup(Axis, "")
                {
                    Pos = new MUI_ParamData("", "counts"),
                    Speed = new MUI_ParamData("", "counts/s"),
                    Accel = new MUI_ParamData("", MUI_ParamData.AccelUnitsDef)
                };
            }

            return new MUI_AxisSetup(Axis, TBOX_Title.Text)
            {
                Pos = new MUI_ParamData(TBOX_PosUnits.Text, "counts")
                {
                    Factor = SDTB_PosFactor.Value,
                    DecPlaces = CBOX_PosDecDig.SelectedIndex,
                    MaxPercent = 100
                },
                Speed = new MUI_ParamData(TBOX_SpeedUnits.Text, "counts/s")
                {
                    Factor = SDTB_SpeedFactor.Value,
                    DecPlaces = CBOX_SpeedDecDig.SelectedIndex,
                    MaxPercent = SITB_MaxVelPercent.Value
                },
                Accel = new MUI_ParamData(TBOX_AccelUnits.Text, MUI_ParamData.AccelUnitsDef)
                {
                    Factor = SDTB_AccelFactor.Value,
                    DecPlaces = CBOX_AccelDecDig.SelectedIndex,
                    MaxPercent = SITB_MaxAccPercent.Value
                }
            };
        }

        /// <summary>
        /// Returns the message of the first failing check, in the order below, or an empty string
        /// when all pass; for example, a zero speed factor is reported even if max velocity is also
        /// 120.
        /// </summary>
        internal string IsValid()
        {
            if(SDTB_PosFactor.Value == 0.0)
                return "Position factor cannot be 0";

            if(SDTB_SpeedFactor.Value == 0.0)
                return "Speed factor cannot be 0";

            if(SDTB_AccelFactor.Value == 0.0)
                return "Acceleration factor cannot be 0";

            // Bounds are inclusive: 50 and 100 pass, while 49 or 101 fail.
            if (SITB_MaxVelPercent.Value < 50 || SITB_MaxVelPercent.Value > 100)
                return string.Format("Max velocity % must be between {0}% and {1}%",50,100);

            if (SITB_MaxAccPercent.Value < 50 || SITB_MaxAccPercent.Value > 100)
                return string.Format("Max acceleration % must be between {0}% and {1}%", 50, 100);

            return "";
        }
    }
}
