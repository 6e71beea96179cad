/*
 * Declares a source of scheduling bindings and a struct describing a scheduling table's display.
 */
using GeneralComms;
using System.Collections.Generic;

namespace TuningLib.PIV
{
	internal interface IScheduling
	{
		List<MsgToControlArgs> Commands { get; }
	}
	
	internal struct SchedulingDisplayData
	{
		public string Name;
		public int NumOfSets;
		public string[] HeaderLabels;
	}
}
