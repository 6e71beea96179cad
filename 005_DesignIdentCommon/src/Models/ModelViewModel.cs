/*
 * Holds the display-side helpers for models. PhysicalPropsResultsM turns computed inertia,
 * stiffness and damping into labelled strings with units, for linear or rotary axes.
 * EngineeringFormat.Sci supplies the engineering-notation text. UsageChartHandler registers one
 * two-chart graph (gain and phase on a log frequency axis) at construction and fills it each time
 * a modal chart is shown. PhysicalPropsM reads and writes motor settings as child XML elements.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using DesignIdentCommon.ModelComponents;
using System.Numerics;
using AlgorithmsWrapper;
using System.Collections.Generic;
using System.Windows.Media;

namespace DesignIdentCommon.Models
{
	public class PhysicalPropsResultsM
	{
		public string	JointNumText { get; set; }
		public bool		JointNumVisible { get; set; }
		public bool		JMVisible { get; set; }
		public string	JMLabel { get; set; }
		public string	JMValue { get; set; }
		public string	JMUnits { get; set; }
		public string	JLLabel { get; set; }
		public string	JLValue { get; set; }
		public string	JLUnits { get; set; }
		public string	KValue { get; set; }
		public string	KUnits { get; set; }
		public string	DValue { get; set; }
		public string	DUnits { get; set; }

		/// <summary>
		/// Error form: joint 0 hides the joint caption, and the same message appears in all four
		/// value fields.
		/// </summary>
		public PhysicalPropsResultsM(bool isLinear, string err)
		{
			SetStuff(0, isLinear, err, err, err, err);
		}

		public PhysicalPropsResultsM(int jointNum, bool isLinear, double jm, double jl,
			double k, double d1, double d2)
		{
			SetStuff(jointNum, isLinear, EngineeringFormat.Sci(jm, 3), EngineeringFormat.Sci(jl, 3), EngineeringFormat.Sci(k, 3),
				EngineeringFormat.Sci(d1, 3) + " to " + EngineeringFormat.Sci(d2, 3));
		}


		void SetStuff(int jointNum, bool isLinear, string jm, string jl, string k, string d)
		{
			// Joint 1 gets the "(closest to the motor)" note. Joint 0 gets no caption, because
			// JointNumVisible is false.
			JointNumText = $"Joint #{jointNum}{(jointNum == 1 ? " (closest to the motor)" : "")}:";
			JointNumVisible = jointNum != 0;
			// The motor row shows only for joint 0 or 1. Later joints in a chain show load,
			// stiffness and damping only.
			JMVisible = jointNum < 2;
			JMLabel = "Motor " + (isLinear ? "mass" : "inertia") + ":";
			JMValue = jm;
			JMUnits = isLinear ? "[kg]" : $"[kg*m{'²'}]";
			JLLabel = "Load " + (isLinear ? "mass" : "inertia") + (jointNum == 0 ? "" : $" #{jointNum}") + ":";
			JLValue = jl;
			JLUnits = isLinear ? "[kg]" : $"[kg*m{'²'}]";
			KValue = k;
			KUnits = isLinear ? "[N/m]" : "[Nm/rad]";
			DValue = d;
			DUnits = isLinear ? "[N/(m/sec)]" : "[Nm/(rad/sec)]";
		}
	}

	static class EngineeringFormat
	{
		/// <summary>
		/// Rounds to the requested significant digits, with an exponent that is a multiple of 3.
		/// Zero, NaN and infinities fall back to ToString.
		/// </summary>
		public static string Sci(this double x, int significant_digits)
		{
			if (double.IsInfinity(x) || double.IsNaN(x) || x == 0)
				return x.ToString();

			var sgn = Math.Sign(x);
			x = Math.Abs(x);

			// Example: 12345 gives log10 ≈ 4.09, then floor(1.36) × 3 = 3, and x becomes 12.345.
			// Likewise 0.00456 gives exponent -3 and x becomes 4.56.
			var exp = (int)Math.Floor(Math.Log(x, 10) / 3) * 3;
			x *= Math.Pow(10, -exp);

			// Digits before the point after scaling, from 1 to 3. With 3 significant digits,
			// 12.345 keeps one decimal and prints "12.3e3", while 4.56 prints "4.56e-3".
			var before = (int)Math.Floor(Math.Log(x, 10)) + 1;
			var after = Math.Min(significant_digits - before, 15);
			var ss = new string('0', after);

			if (exp == 0)
				return string.Format("{0}{1:0." + ss + "}", (sgn < 0 ? "-" : string.Empty), Math.Round(x, after));
			return string.Format("{0}{1:0." + ss + "}e{2}", (sgn < 0 ? "-" : string.Empty), Math.Round(x, after), exp);
		}
	}

	public class UsageChartHandler
	{
		const string GraphParent = "BodeVsEPPUsageChart";
		readonly Charter.ChartData _GainChart;
		readonly Charter.ChartData _PhaseChart;

		public UsageChartHandler()
		{
			_GainChart = CreateChartData("Gain [dB]", 1);
			_PhaseChart = CreateChartData("Phase [deg]", 2);
			var graphData = new Charter.GraphData
			{
				Charts = new List<Charter.ChartData> { _GainChart, _PhaseChart },
				Lines = null,
				RecHeader = new Charter.DataRecHeader(1),
				About = new Charter.GraphAboutData()
			};
			Charter.GraphsHandler.Instance.AddOrUpdate(GraphParent, graphData);
		}

		/// <summary>
		/// Each index i is one series, so all six arrays must have the same non-zero length.
		/// Otherwise the call returns without showing anything.
		/// </summary>
		public void ShowModalChart(string chartT, string[] gainT, string[] phaseT, Color[] colorsArr,
			List<double>[] freqArr, List<double>[] gainArr, List<double>[] phaseArr)
		{
			var count = freqArr.Length;
			if (count == 0 || count != gainArr.Length || count != phaseArr.Length || count != gainT.Length || count != phaseT.Length || count != colorsArr.Length)
				return;

			var lines = new List<Charter.ChartLine>();
			var gainLines = new List<Charter.ChartLine>();
			var phaseLines = new List<Charter.ChartLine>();
			for (var i = 0; i < count; i++)
			{
				var xAxis = new Charter.ChartLine { Data = freqArr[i], Color = colorsArr[i], Title = "Frequency [Hz]" };
				// Each series carries its own x-axis line, which points to itself as its axis.
				xAxis.XAxis = xAxis;
				var gain = new Charter.ChartLine { Data = gainArr[i], Color = colorsArr[i], Title = gainT[i], XAxis = xAxis };
				var phase = new Charter.ChartLine { Data = phaseArr[i], Color = colorsArr[i], Title = phaseT[i], XAxis = xAxis };
				gainLines.Add(gain);
				phaseLines.Add(phase);
				lines.Add(xAxis);
				lines.Add(gain);
				lines.Add(phase);
			}
			// Both charts take the first series' frequency line as the shared axis. lines holds x,
			// gain, phase triples in order, so lines[0] is that axis.
			_GainChart.ChartXAxis = lines[0];	//xAxis
			_GainChart.ChartLines = gainLines;
			_PhaseChart.ChartXAxis = lines[0];	//xAxis
			_PhaseChart.ChartLines = phaseLines;
			Charter.GraphsHandler.Instance[GraphParent].Lines = lines;
			Charter.ModalChart.Show(GraphParent, chartT, true);
		}

		static Charter.ChartData CreateChartData(string title, int index)
		{
			return new Charter.ChartData(title, index, null, null) { IsPropertiesEnabled = false, IsXLogarithmic = true };
		}
	}

	class PhysicalPropsM
	{
		public int MotorType { get; set; }
		public int EncRes { get; set; }
		public double Kt { get; set; }
		public int KtUnitsIdx { get; set; }
		public int SelectedPair { get; set; }

		/// <summary>
		/// Any parse failure ends reading silently. Properties read before the failing element keep
		/// their new values, and the rest keep their old ones.
		/// </summary>
		public void ReadFromXml(System.Xml.XmlNode node)
		{
			try
			{
				foreach (System.Xml.XmlNode innerNode in node.ChildNodes)
				{
					if (innerNode.Name == "MotorType")
						MotorType = int.Parse(innerNode.InnerText);
					else if (innerNode.Name == "EncRes")
						EncRes = int.Parse(innerNode.InnerText);
					else if (innerNode.Name == "Kt")
						Kt = double.TryParse(innerNode.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double kt) ? kt : double.Parse(innerNode.InnerText);
					else if (innerNode.Name == "KtUnitsIdx")
						KtUnitsIdx = int.Parse(innerNode.InnerText);
					else if (innerNode.Name == "SelectedPair")
						SelectedPair = int.Parse(innerNode.InnerText);
				}
			}
			catch
			{
			}
		}

		public void WriteToXml(System.Xml.XmlWriter textWriter)
		{
			WriteString(textWriter, "MotorType", MotorType.ToString());
			WriteString(textWriter, "EncRes", EncRes.ToString());
			// F4 keeps four decimals, so a Kt of 0.123456 is stored as "0.1235".
			WriteString(textWriter, "Kt", Kt.ToString("F4", System.Globalization.CultureInfo.InvariantCulture));
			WriteString(textWriter, "KtUnitsIdx", KtUnitsIdx.ToString());
			WriteString(textWriter, "SelectedPair", SelectedPair.ToString());

			// Indents the parent's closing tag one level less than the child elements written by
			// WriteString.
			textWriter.WriteWhitespace("\r\n\t\t");
		}

		void WriteString(System.Xml.XmlWriter textWriter, string name, string value)
		{
			textWriter.WriteWhitespace("\r\n\t\t\t");
			textWriter.WriteStartElement(name);
			textWriter.WriteString(value);
			textWriter.WriteEndElement();
		}
	}
}
