/*
 * The gantry parameter panel for controllers that schedule the gantry gains (ScheduleGntry).
 * GantryMain shows the chosen scheduling mode itself; the boxes are those of GantryParams.
 */
namespace TuningLib.PIV.Gantry
{
    public class GantrySchedParams : GantryParams
    {
    }
}
