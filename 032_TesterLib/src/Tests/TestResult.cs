/*
 * Holds the result types for each kind of test and the per-recording data they keep. Each result
 * decides pass or fail from a threshold, formats a status string and returns rows of cells
 * (string, int or double) for the XLSX report. Jitter and PTP results pass when the percentage of
 * failed items is at or below the threshold. Identification passes only when no golden failure is
 * set. Constant-velocity results compare each repetition's percentage against the threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataRecLib;
using IdentificationLib;

namespace TesterLib.Tests
{
	/// <summary>
	/// A base class for the test result (e.g. the comparison between the time of PTP moves
	/// and the maximal allowed time value)
	/// </summary>
	abstract class TestResultBase
	{
		/// <summary>
		/// Label of the first summary row that the Jitter and PTP results write.
		/// </summary>
		protected const string FailCases = "Failed cases:";
		public abstract bool IsPassed( double failureThreshold );
		public abstract List<List<object>> GetResults();
		public abstract string FormatStatus( bool isPassed, double failureThreshold );
		internal static string PassFailStr( bool isPassed ) => isPassed ? "Passed" : "Failed";

		/// <summary>
		/// Returns a percentage as a double, for example 3 failed of 40 gives 7.5. With total 0 it
		/// gives NaN, and NaN &lt;= threshold is false, so an empty result fails IsPassed.
		/// </summary>
		protected static double FailedPercent( int nFailed, int total ) => (double)nFailed / total * 100;
	}

	class TestResultJitter:TestResultBase
	{
		public Dictionary<string,JitterResult> AxesJitter { get; } = new Dictionary<string, JitterResult>();

		/// <summary>
		/// Passes when the share of axes whose Jitter is above MaxJitter is at or below
		/// failureThreshold percent. Example: 1 of 4 axes over the limit is 25 %, which fails
		/// against a threshold of 20.
		/// </summary>
		public override bool IsPassed( double failureThreshold )
		{
			return FailedPercent( AxesJitter.Count( d => d.Value.Jitter > d.Value.MaxJitter ) , AxesJitter.Count ) <=
			       failureThreshold;
		}

		public override string FormatStatus( bool isPassed, double failureThreshold ) =>
			$"{PassFailStr( isPassed )} (Failure threshold: {failureThreshold:F2} %)";

		public override List<List<object>> GetResults()
		{
			List<List<object>> sum = new List<List<object>>();
			int failedCnt = AxesJitter.Count( d => d.Value.Jitter > d.Value.MaxJitter );
			// The percentage is rounded to an int so the report writes it as a number cell.
			sum.Add( new List<object> { FailCases, $"{failedCnt} / {AxesJitter.Count}", (int)Math.Round( FailedPercent( failedCnt, AxesJitter.Count ) ), "%" } );

			sum.Add( new List<object> { "Results, in user-units:" } );
			
			foreach(KeyValuePair<string,JitterResult> kvp in AxesJitter )
				sum.Add( new List<object> { $"Axis {kvp.Key}:", "Jitter:", kvp.Value.Jitter, } );
			return sum;
		}
	}

	class TestResultPtp:TestResultBase
	{
		public List<double> MotionsTimeList { get; }
		public int NumFailedMotions { get; }
		public int MaxAllowedMotionTime { get; }

		public TestResultPtp( List<double> motionsTimeList, int numFailedMotions, int maxAllowedMotionTime )
		{
			MotionsTimeList = motionsTimeList;
			NumFailedMotions = numFailedMotions;
			MaxAllowedMotionTime = maxAllowedMotionTime;
		}

		public override bool IsPassed( double failureThreshold )
		{
			// Counts motions slower than MaxAllowedMotionTime; a motion equal to the limit does
			// not count as failed.
			return FailedPercent( MotionsTimeList.Count( d => d > MaxAllowedMotionTime ), MotionsTimeList.Count ) <= failureThreshold;
		}

		public override string FormatStatus( bool isPassed, double failureThreshold ) =>
			$"{PassFailStr( isPassed )} (Failure threshold: {failureThreshold:F2} %)";

		public override List<List<object>> GetResults()
		{
			// Summary
			List<List<object>> sum = new List<List<object>>();
			int failedCnt = MotionsTimeList.Count( d => d > MaxAllowedMotionTime );
			sum.Add( new List<object> { FailCases, $"{failedCnt} / {MotionsTimeList.Count}", (int)Math.Round( FailedPercent( failedCnt, MotionsTimeList.Count ) ), "%" } );

			// Detailed
			List<object> det = new List<object>(){"Results, in msec:"};
			// Times are turned into strings with two decimals, so they appear as text cells, one
			// per motion, after the label.
			det.AddRange( MotionsTimeList.Select( d => d.ToString( "F2" ) ).ToList() );
			sum.Add( det );

			return sum;
		}
	}

	class TestResultIdent:TestResultBase
	{
		public IdentResults Result { get; }
		public string GoldenFailure { get; set; }

		public TestResultIdent( IdentResults res )
		{
			Result = res;
		}

		/// <summary>
		/// The threshold is ignored; any non-empty GoldenFailure fails the test.
		/// </summary>
		public override bool IsPassed( double failureThreshold )
		{
			return string.IsNullOrEmpty( GoldenFailure );
		}

		public override string FormatStatus( bool isPassed, double failureThreshold )
		{
			return PassFailStr( isPassed );
		}

		public override List<List<object>> GetResults()
		{
			// We currently don't have a list of failed (e.g.) cases from ident to report.
			List<object> main = new List<object>(){"Result: " + ( GoldenFailure ?? "Identification completed successfully" )};
			return new List<List<object>>{ main };
		}
	}

	class TestResultConstVel : TestResultBase
	{
		public List<ConstVelResult> Results { get; }
		public int Method { get; }

		public TestResultConstVel( int method, List<RecUploadResult> recs )
		{
			Method = method;
			Results = new List<ConstVelResult>();
			foreach( RecUploadResult r in recs )
				Results.Add( new ConstVelResult( r ) );
		}

		/// <summary>
		/// Method 0 checks AcRMS and Method 1 checks Tolerance, both in percent. Any other Method
		/// value passes. A NaN value is never greater than the threshold, so a repetition that has
		/// no result does not fail.
		/// </summary>
		public override bool IsPassed( double failureThreshold )
		{
			foreach( ConstVelResult r in Results )
			{
				if( Method == 0 && r.AcRMS > failureThreshold ) return false;
				if( Method == 1 && r.Tolerance > failureThreshold ) return false;
			}
			return true;
		}

		public override string FormatStatus( bool isPassed, double failureThreshold ) =>
			$"{PassFailStr( isPassed )} (Failure threshold: {failureThreshold:F2} %)";

		public override List<List<object>> GetResults()
		{
			List<List<object>> ret = new List<List<object>>();
			for( int i = 0; i < Results.Count; i++ )
			{
				ConstVelResult res = Results[i];
				ret.Add( new List<object> {
					$"Repetition {i + 1} / {Results.Count}",
					"AC RMS:", $"{res.AcRMS:F2}", "%",
					"Tolerance:", $"{res.Tolerance:F2}", "%"
				} );
			}
			return ret;
		}
	}

	/// <summary>
	/// Per-axis jitter values; the comparison Jitter &gt; MaxJitter marks the axis as failed.
	/// </summary>
	class JitterResult
	{
		public List<RecUploadResult> Recs { get; }
		public int Jitter { get; }
		public int MaxJitter { get; }

		public JitterResult( List<RecUploadResult> recs, int j, int mj )
		{
			Recs = recs;
			Jitter = j;
			MaxJitter = mj;
		}
	}

	class ConstVelResult
	{
		public RecUploadResult Recording { get; }
		public double AcRMS { get; }
		public double Tolerance { get; }

		/// <summary>
		/// Uses the first recorded line whose title contains "Vel[3]". AcRMS is the population
		/// standard deviation divided by the absolute mean, times 100. Tolerance is the
		/// peak-to-peak range divided by the absolute mean, times 100. Example: data 9, 10, 11
		/// gives mean 10, AcRMS sqrt(2/3)/10*100 ≈ 8.16 and Tolerance 2/10*100 = 20.
		/// </summary>
		public ConstVelResult( RecUploadResult rec )
		{
			Recording = rec;
			// NaN stays as the result when there is no matching line or the mean is zero.
			AcRMS = double.NaN;
			Tolerance = double.NaN;
			Charter.ChartLine crl = rec.Lines.Find( d => d.Title.Contains( "Vel[3]" ) );
			if( crl == null ) return;
			double avg = 0;
			double min = double.PositiveInfinity, max = double.NegativeInfinity;
			foreach( double d in crl.Data )
			{
				min = Math.Min( min, d );
				max = Math.Max( max, d );
				avg += d;
			}
			// With no data this is 0/0, which gives NaN; NaN == 0 is false, so both results then
			// come out as NaN.
			avg /= crl.Data.Count;
			if( avg == 0 ) return; // Avoid Dividing error
			double s = 0;
			foreach( double d in crl.Data )
			{
				double dif = d - avg;
				s += dif * dif;
			}
			AcRMS = Math.Sqrt( s / crl.Data.Count ) / Math.Abs( avg ) * 100;
			Tolerance = ( max - min ) / Math.Abs( avg ) * 100;
		}
	}
}
