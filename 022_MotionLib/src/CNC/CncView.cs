/*
 * The CNC trajectory page's controller side. Holds what the segment models share with it.
 */
namespace MotionLib.CNC
{
    public partial class CncView
    {
        /// <summary>
        /// Trims the ", " that ends a list of axes built item by item.
        /// </summary>
        public static readonly char[] CommaTrimmer = { ',', ' ' };
    }
}
