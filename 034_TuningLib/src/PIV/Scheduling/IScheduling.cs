/*
 * Supplies the gain-scheduling commands to send to the controller.
 */
using GeneralComms;
using System.Collections.Generic;

namespace TuningLib.PIV.Scheduling
{
    public interface IScheduling
    {
        List<MsgToControlArgs> Commands { get; }
    }
}
