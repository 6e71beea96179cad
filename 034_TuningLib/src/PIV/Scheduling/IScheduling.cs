/*
 * Supplies the gain-scheduling commands to send to the controller.
 */
using GeneralComms;
using System.Collections.Generic;

namespace TuningLib.PIV.Scheduling
{
    interface IScheduling
    {
        List<MsgToControlArgs> Commands { get; }
    }
}
