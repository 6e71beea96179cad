/*
 * Holds one shared, mutable set of tuning values for design and the analog linear solver. Every
 * caller of Instance reads and writes the same object, which starts with the defaults set in the
 * private constructor.
 */
namespace GeneralServices
{
    public class DevOptionsHandler
    {
        private static DevOptionsHandler _Instance;

        public static DevOptionsHandler Instance
        {
            get { return _Instance ?? (_Instance = new DevOptionsHandler()); }
        }

        //Design
        public double Design_MaximalBW { get; set; }
        public int Design_IncrementWC { get; set; }
        public double Design_MaxCost { get; set; }

        //AnalogLinearSolver
        public int ALS_AutoLpf2Factor { get; set; }
        public int ALS_Iterations { get; set; }
        public int ALS_VC { get; set; }
        public int ALS_Cycles { get; set; }
        public double ALS_InitVariance { get; set; }
        public int ALS_TotalIterations { get; set; }

        public bool DetailedAM { get; set; }

        /// <summary>
        /// Private so that Instance is the only way to get an object. These defaults apply until a
        /// caller overwrites a property.
        /// </summary>
        private DevOptionsHandler()
        {
            Design_MaximalBW = 1000.0;
            Design_IncrementWC = 10;
            Design_MaxCost = 2;

            ALS_AutoLpf2Factor = 12;
            ALS_Iterations = 250;
            ALS_VC = 5;
            ALS_Cycles = 3;
            ALS_InitVariance = 0.001;
            ALS_TotalIterations = 4000;

            DetailedAM = false;
        }
    }
    
}
