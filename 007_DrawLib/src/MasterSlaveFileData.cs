/*
 * Carries the values read from one master-slave position file as plain settable properties, with
 * no checks or logic of its own.
 */
using System;
using System.Collections.Generic;

using PCSuiteControlsForms;

namespace DrawLib {
	public class MasterSlaveFileData {
		public string FilePath { get; set; }
		public SimpleTable Table { get; set; }
		public List<double> Master { get; set; }
		public List<double> Slave { get; set; }
		public Int32 SplineTypeIdx { get; set; }
		public double LeftSlope { get; set; }
		public double RightSlope { get; set; }
		public int MasterGap { get; set; }
	}
}
