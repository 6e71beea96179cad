/*
 * Holds a recording setup: period, gap, resolution, active-axis choice, trigger settings and a
 * list of charts, each with its plotted vectors. The single-trigger properties read and write the
 * first trigger entry and the position of the TriggersParamsMgr instance directly, so replacing
 * that manager changes what they reach. TriggerSource is not symmetric: its setter converts a CAN
 * code into RecTrigSrc, while its getter reads RecTrigSrcCCC.
 */
using System.Collections.Generic;
using System.Windows.Media;

using Charter;
using CharterLib;

namespace DataRecLib.Models
{
    public class RecDataSetup
    {
        /// <summary>
        /// One recorded signal by CAN code; unless set, colour is transparent, both measurements
        /// are "None", scatter is off and gain is 1.
        /// </summary>
        public class Vector
        {
            public int CanCode { get; }
            public Color Color { get; } = Colors.Transparent;
            public bool IsScatter { get; }
            public string Measure_1 { get; } = "None";
            public string Measure_2 { get; } = "None";
            public double Gain { get; set; } = 1;

            public Vector(int canCode)
            {
                CanCode = canCode;
            }

            /// <summary>
            /// Delegates to the string constructor with "None" for both measurements and scatter
            /// off.
            /// </summary>
            public Vector(int canCode, Color color) : this(canCode, color, "None", "None")
            {
            }

            /// <summary>
            /// The measurements by their index in ChartProperties.MeasurementsStrings.
            /// </summary>
            public Vector(int canCode, Color color, int measure1Idx, int measure2Idx, bool isScatter = false)
                : this(canCode, color, ChartProperties.MeasurementsStrings[measure1Idx], ChartProperties.MeasurementsStrings[measure2Idx], isScatter)
            {
            }

            /// <summary>
            /// Gain is not a parameter here and stays 1 until set afterwards.
            /// </summary>
            public Vector(int canCode, Color color, string measure_1, string measure_2, bool isScatter = false)
            {
                CanCode = canCode;
                Color = color;
                IsScatter = isScatter;
                Measure_1 = measure_1;
                Measure_2 = measure_2;
            }
        }
        /// <summary>
        /// A named chart of vectors whose X axis selector defaults to 0.
        /// </summary>
        public class Chart
        {
            public string Name { get; }
            public List<Vector> Params { get; }
            public int ChartX_Axis { get; }
            public bool IsEqualScale { get; set; }
            public bool IsShowMeasurements { get; set; }

            public Chart(string name, List<Vector> recParams, int chartX_axis = 0)
            {
                Name = name;
                // Stores the caller's list reference, so later changes to that list show in the
                // chart.
                Params = recParams;
                ChartX_Axis = chartX_axis;
            }
        }

        public double Period;
        public double Gap;

        /// <summary>
        /// Leaves Period and Gap at 0, Resolution at -1 and UseActiveAxis true.
        /// </summary>
        public RecDataSetup() { }

        public RecDataSetup(double period, double gap, bool useActiveAxis)
        {
            Period = period;
            Gap = gap;
            UseActiveAxis = useActiveAxis;
        }

        public double Resolution = -1;
        public bool UseActiveAxis = true;
        /// <summary>
        /// Every single-trigger property below goes through index 0 of this manager's
        /// TriggersParams.
        /// </summary>
        public TriggerParamsMgr TriggersParamsMgr { get; set; } = new TriggerParamsMgr(1);

        /// <summary>
        /// The first trigger and the trigger position, as a single-trigger setup (the predefined
        /// recording templates) gives them; the source is a CAN code.
        /// </summary>
        public int TriggerSource
        {
            get => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigSrcCCC;
            // The setter looks up the CAN code in CommAPIWrapper.MessagesContainer through
            // CanDescriptionBuilder and stores the resulting parameter.
            set => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigSrc = SyvaZo.Services.CanDescriptionBuilder.GetParameterFromCanDescription(value, SyvaZo.CommAPIWrapper.MessagesContainer);
        }
        public int TriggerType
        {
            get => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigTyp;
            set => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigTyp = value;
        }
        public int TriggerMask
        {
            get => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigMask;
            set => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigMask = value;
        }
        public int TriggerValue
        {
            get => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigVal;
            set => TriggersParamsMgr.TriggersParams[0].TrigValsContainer.RecTrigVal = value;
        }
        public int TriggerPosition
        {
            // The position belongs to the manager as a whole, not to the first trigger entry.
            get => TriggersParamsMgr.TriggersPosition;
            set => TriggersParamsMgr.TriggersPosition = value;
        }

        /// <summary>
        /// Readonly fixes the list reference only; charts are still added to this same list.
        /// </summary>
        public readonly List<Chart> ChartsData = new List<Chart>();
    }
}
