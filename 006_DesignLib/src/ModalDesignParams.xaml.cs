/*
 * Shows a modal dialog that compares up to six design sets side by side, with one column of labels
 * per set and one row per metric. SetParamsDataAndShowDlg drives it: it fits the window to its
 * owner, writes the set names, fills each metric row, fills the cost-based quality row and the
 * four curve-match rows, and then marks columns with negative PM as unstable before ShowDialog.
 * Each row's text is written by GetMaxAndMinValuesAndSetText. The colouring helpers then find the
 * best and worst columns by comparing each label's text with the formatted extremes, so text must
 * be in place before colours are set. The PM row is shared state: every other metric row reads its
 * label text to leave unstable columns out of its extremes, so PM must be filled first.
 */
using Charter;
using PCSuiteControls;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DesignLib {
	/// <summary>
	/// Interaction logic for ModalDesignParams.xaml
	/// </summary>
	public partial class ModalDesignParams : Window {
		/// <summary>
		/// Format used for every numeric label and for the max/min strings the colouring helpers
		/// compare against. Both sides use this one constant, so they stay consistent if it
		/// changes.
		/// </summary>
		const string _F = "F4";
		/// <summary>
		/// Each list holds one row of six labels, and index i is design set i in every list, so a
		/// column is addressed by the same index across all rows.
		/// </summary>
		private readonly List<Label> ListName;
		private readonly List<Label> ListGM_pos;
		private readonly List<Label> ListGM_neg;
		private readonly List<Label> ListPM;
		private readonly List<Label> ListCrossOver;
		private readonly List<Label> ListdB3Freq;
		private readonly List<Label> ListCLPeakGain;
		private readonly List<Label> ListCLPeakGainFreq;
		private readonly List<Label> ListDisturbancePeakValue;
		private readonly List<Label> ListDisturbancePeakValueFreq;
		private readonly List<Label> ListNoiseHighestFreqGainValue;
		private readonly List<Label> ListNoiseHighestFreqValue;
		private readonly List<Label> ListNoise3dBFreqValue;
		private readonly List<Label> ListQuality;
		private readonly List<Label> ListLowFreq;
		private readonly List<Label> ListBelowBW;
		private readonly List<Label> ListAboveBW;
		private readonly List<Label> ListHighFreq;

		/// <summary>
		/// Balloon margins for the normal and maximized layouts. They are read once in the
		/// constructor and chosen on each call to SetParamsDataAndShowDlg.
		/// </summary>
		readonly Thickness _NormalMargin;
		readonly Thickness _MaximizedMargin;

		public ModalDesignParams() {
			InitializeComponent();
			_NormalMargin = (Thickness)this.FindResource("ModalMessageMargin");
			_MaximizedMargin = (Thickness)this.FindResource("ModalMessageMaximizedMargin");
			BRDR_Balloon.Background = MessageDialog.InfoBG_Brush;
			TBLOCK_Header.Foreground = MessageDialog.InfoFG_Brush;

			// The loops elsewhere run i from 0 to 5 and index these lists directly, so each list
			// must keep six labels in set order.
			ListName = new List<Label>() { LBL_Name_0, LBL_Name_1, LBL_Name_2, LBL_Name_3, LBL_Name_4, LBL_Name_5 };
			ListGM_pos = new List<Label>() { LBL_GM_Pos_0, LBL_GM_Pos_1, LBL_GM_Pos_2, LBL_GM_Pos_3, LBL_GM_Pos_4, LBL_GM_Pos_5 };
			ListGM_neg = new List<Label>() { LBL_GM_Neg_0, LBL_GM_Neg_1, LBL_GM_Neg_2, LBL_GM_Neg_3, LBL_GM_Neg_4, LBL_GM_Neg_5 };
			ListPM = new List<Label>() { LBL_PM_0, LBL_PM_1, LBL_PM_2, LBL_PM_3, LBL_PM_4, LBL_PM_5 };
			ListCrossOver = new List<Label>() { LBL_CrossOver_0, LBL_CrossOver_1, LBL_CrossOver_2, LBL_CrossOver_3, LBL_CrossOver_4, LBL_CrossOver_5 };
			ListdB3Freq = new List<Label>() { LBL_dB3Freq_0, LBL_dB3Freq_1, LBL_dB3Freq_2, LBL_dB3Freq_3, LBL_dB3Freq_4, LBL_dB3Freq_5 };
			ListCLPeakGain = new List<Label>() { LBL_PeakValue_0, LBL_PeakValue_1, LBL_PeakValue_2, LBL_PeakValue_3, LBL_PeakValue_4, LBL_PeakValue_5 };
			ListCLPeakGainFreq = new List<Label>() { LBL_PeakValueFreq_0, LBL_PeakValueFreq_1, LBL_PeakValueFreq_2, LBL_PeakValueFreq_3, LBL_PeakValueFreq_4, LBL_PeakValueFreq_5 };
			ListDisturbancePeakValue = new List<Label>() { LBL_DisturbancePeakValue_0, LBL_DisturbancePeakValue_1, LBL_DisturbancePeakValue_2, LBL_DisturbancePeakValue_3, LBL_DisturbancePeakValue_4, LBL_DisturbancePeakValue_5 };
			ListDisturbancePeakValueFreq = new List<Label>() { LBL_DisturbancePeakValueFreq_0, LBL_DisturbancePeakValueFreq_1, LBL_DisturbancePeakValueFreq_2, LBL_DisturbancePeakValueFreq_3, LBL_DisturbancePeakValueFreq_4, LBL_DisturbancePeakValueFreq_5 };
			ListNoiseHighestFreqGainValue = new List<Label>() { LBL_NoiseHighestFreqGainValue_0, LBL_NoiseHighestFreqGainValue_1, LBL_NoiseHighestFreqGainValue_2, LBL_NoiseHighestFreqGainValue_3, LBL_NoiseHighestFreqGainValue_4, LBL_NoiseHighestFreqGainValue_5 };
			ListNoiseHighestFreqValue = new List<Label>() { LBL_NoiseHighestFreqValue_0, LBL_NoiseHighestFreqValue_1, LBL_NoiseHighestFreqValue_2, LBL_NoiseHighestFreqValue_3, LBL_NoiseHighestFreqValue_4, LBL_NoiseHighestFreqValue_5 };
			ListNoise3dBFreqValue = new List<Label>() { LBL_Noise3dBFreqValue_0, LBL_Noise3dBFreqValue_1, LBL_Noise3dBFreqValue_2, LBL_Noise3dBFreqValue_3, LBL_Noise3dBFreqValue_4, LBL_Noise3dBFreqValue_5 };
			ListQuality = new List<Label>() { LBL_Quality_0, LBL_Quality_1, LBL_Quality_2, LBL_Quality_3, LBL_Quality_4, LBL_Quality_5 };
			ListLowFreq = new List<Label>() { LBL_LowFreq_0, LBL_LowFreq_1, LBL_LowFreq_2, LBL_LowFreq_3, LBL_LowFreq_4, LBL_LowFreq_5 };
			ListBelowBW = new List<Label>() { LBL_BelowBW_0, LBL_BelowBW_1, LBL_BelowBW_2, LBL_BelowBW_3, LBL_BelowBW_4, LBL_BelowBW_5 };
			ListAboveBW = new List<Label>() { LBL_AboveBW_0, LBL_AboveBW_1, LBL_AboveBW_2, LBL_AboveBW_3, LBL_AboveBW_4, LBL_AboveBW_5 };
			ListHighFreq = new List<Label>() { LBL_HighFreq_0, LBL_HighFreq_1, LBL_HighFreq_2, LBL_HighFreq_3, LBL_HighFreq_4, LBL_HighFreq_5 };
		}

		public void SetParamsDataAndShowDlg(ControlParamsDisplay designParams, bool isOverallControl) {
			// When the owner is not maximized, the dialog copies the owner's size and position so
			// that it overlays the owner exactly.
			WindowState = Owner.WindowState;
			if (WindowState != WindowState.Maximized) {
				BRDR_Balloon.Margin = _NormalMargin;
				Height = Owner.ActualHeight;
				Width = Owner.ActualWidth;
				Top = Owner.Top;
				Left = Owner.Left;
			} else {
				BRDR_Balloon.Margin = _MaximizedMargin;
			}
			if (isOverallControl) {
				TBLOCK_Header.Text = "Control performance for overall control system";
				TBLOCK_TuneQualityTitle.Text = "Tuning Quality Estimation: (overall control system)";
			} else {
				TBLOCK_Header.Text = "Control performance for velocity control loop only";
				TBLOCK_TuneQualityTitle.Text = "Tuning Quality Estimation: (velocity control loop only)";
			}

			SetNamesAndQualityBorders();

			// Worst and MeanSTD both display designParams.Worst, and Mean displays
			// designParams.Mean.
			switch (DesignCostCalculator.Instance.ControlParamsFmMethod) {
				case DesignCostCalculator.ControlParamsFmMethods.Worst:
				case DesignCostCalculator.ControlParamsFmMethods.MeanSTD:
					// PM is written twice on purpose. The first call, with isPM true, writes the
					// PM text without consulting it. The second call reads that text back, so
					// columns with negative PM are left out of the PM max/min and colours. All
					// later rows also depend on this text.
					SetColorsMaxIsGood(ListPM, designParams.Worst.Select(d => d.PM).ToList(), true);
					SetColorsMaxIsGood(ListPM, designParams.Worst.Select(d => d.PM).ToList());
					// The flags choose the text for infinite gain margins: "+INF" here and "-INF"
					// for GM_neg. Infinite values still take part in max/min, because only NaN is
					// filtered out.
					SetColorsMaxIsGood(ListGM_pos, designParams.Worst.Select(d => d.GM_pos).ToList(), false, false, true);
					SetColorsMaxIsGood(ListGM_neg, designParams.Worst.Select(d => d.GM_neg).ToList(), false, true);
					SetColorsMaxIsGood(ListCrossOver, designParams.Worst.Select(d => d.CrossOver).ToList());
					SetColorsMaxIsGood(ListdB3Freq, designParams.Worst.Select(d => d.dB3Freq).ToList());
					// In each pair, the peak value decides the colour and the matching frequency
					// label copies it.
					SetColorsMinIsGoodForPairs(ListCLPeakGain, ListCLPeakGainFreq, designParams.Worst.Select(d => d.CLPeakGain).ToList(), designParams.Worst.Select(d => d.CLPeakGainFreq).ToArray());
					SetColorsMinIsGoodForPairs(ListDisturbancePeakValue, ListDisturbancePeakValueFreq, designParams.Worst.Select(d => d.DisturbancePeakValue).ToList(), designParams.Worst.Select(d => d.DisturbancePeakValueFreq).ToArray());
					SetColorsMinIsGoodForPairs(ListNoiseHighestFreqGainValue, ListNoiseHighestFreqValue, designParams.Worst.Select(d => d.NoiseHighestFreqGainValue).ToList(), designParams.Worst.Select(d => d.NoiseHighestFreqValue).ToArray());
					SetColorsMaxIsGood(ListNoise3dBFreqValue, designParams.Worst.Select(d => d.Noise3dBFreqValue).ToList());
					break;
				case DesignCostCalculator.ControlParamsFmMethods.Mean:
					SetColorsMaxIsGood(ListPM, designParams.Mean.Select(d => d.PM).ToList(), true);
					SetColorsMaxIsGood(ListPM, designParams.Mean.Select(d => d.PM).ToList());
					SetColorsMaxIsGood(ListGM_pos, designParams.Mean.Select(d => d.GM_pos).ToList(), false, false, true);
					SetColorsMaxIsGood(ListGM_neg, designParams.Mean.Select(d => d.GM_neg).ToList(), false, true);
					SetColorsMaxIsGood(ListCrossOver, designParams.Mean.Select(d => d.CrossOver).ToList());
					SetColorsMaxIsGood(ListdB3Freq, designParams.Mean.Select(d => d.dB3Freq).ToList());
					SetColorsMinIsGoodForPairs(ListCLPeakGain, ListCLPeakGainFreq, designParams.Mean.Select(d => d.CLPeakGain).ToList(), designParams.Mean.Select(d => d.CLPeakGainFreq).ToArray());
					SetColorsMinIsGoodForPairs(ListDisturbancePeakValue, ListDisturbancePeakValueFreq, designParams.Mean.Select(d => d.DisturbancePeakValue).ToList(), designParams.Mean.Select(d => d.DisturbancePeakValueFreq).ToArray());
					SetColorsMinIsGoodForPairs(ListNoiseHighestFreqGainValue, ListNoiseHighestFreqValue, designParams.Mean.Select(d => d.NoiseHighestFreqGainValue).ToList(), designParams.Mean.Select(d => d.NoiseHighestFreqValue).ToArray());
					SetColorsMaxIsGood(ListNoise3dBFreqValue, designParams.Mean.Select(d => d.Noise3dBFreqValue).ToList());
					break;
			}
			// Quality is filled before the unstable pass so that "unstable!" overwrites the
			// quality text rather than the other way round.
			SetQuality();
			for (int i = 0; i < ListPM.Count; i++) {
				// A hidden set has empty PM text, so the parse fails and leaves 0. Hidden columns
				// are therefore never marked unstable.
				double.TryParse((string)ListPM[i].Content, out double value);
				if (value < 0)
					SetUnstableColumn(i);
			}

			// Blocks until BTN_OK_Click hides the window.
			ShowDialog();
		}

		/// <summary>
		/// Marks column idx as unstable in red. Most metric labels become "NA", while PM keeps its
		/// number. The name, CrossOver and the four curve-match rows keep their text and colours.
		/// </summary>
		private void SetUnstableColumn(int idx) {
			ListPM[idx].Foreground = Commons.CLR_RedDark;
			ListQuality[idx].Foreground = Commons.CLR_RedDark;
			ListQuality[idx].Content = "unstable!";
			ListGM_pos[idx].Content = "NA";
			ListGM_pos[idx].Foreground = Commons.CLR_RedDark;
			ListGM_neg[idx].Content = "NA";
			ListGM_neg[idx].Foreground = Commons.CLR_RedDark;
			ListdB3Freq[idx].Content = "NA";
			ListdB3Freq[idx].Foreground = Commons.CLR_RedDark;
			ListCLPeakGain[idx].Content = "NA";
			ListCLPeakGain[idx].Foreground = Commons.CLR_RedDark;
			ListCLPeakGainFreq[idx].Content = "NA";
			ListCLPeakGainFreq[idx].Foreground = Commons.CLR_RedDark;
			ListDisturbancePeakValue[idx].Content = "NA";
			ListDisturbancePeakValue[idx].Foreground = Commons.CLR_RedDark;
			ListDisturbancePeakValueFreq[idx].Content = "NA";
			ListDisturbancePeakValueFreq[idx].Foreground = Commons.CLR_RedDark;
			ListNoiseHighestFreqGainValue[idx].Content = "NA";
			ListNoiseHighestFreqGainValue[idx].Foreground = Commons.CLR_RedDark;
			ListNoiseHighestFreqValue[idx].Content = "NA";
			ListNoiseHighestFreqValue[idx].Foreground = Commons.CLR_RedDark;
			ListNoise3dBFreqValue[idx].Content = "NA";
			ListNoise3dBFreqValue[idx].Foreground = Commons.CLR_RedDark;
		}

		/// <summary>
		/// Hidden set slots get an empty name. The active set gets a second line marking it.
		/// </summary>
		private void SetNamesAndQualityBorders() {
			var chart = GraphsHandler.Instance["Design"];
			var controlSet = chart.ControlSets;
			for (int i = 0; i < 6; i++) {
				if (controlSet.IsSetVisible[i]) {
					var name = controlSet.ControlSets[i].Name;
					ListName[i].Content = controlSet.ActiveSet == i ? name + "\n(Active Set)" : name;
				} else
					ListName[i].Content = "";
			}
		}

		private void SetQuality() {
			// Quality
			SetColorsMinIsGood(ListQuality, MultiDesignChartHandler.AllDesignsCosts);
			// Colouring above matches labels against F4 text, so it must run before this loop
			// replaces the text with the human-readable form. Empty labels belong to hidden sets.
			// Text that parses as NaN becomes "Can't calc.".
			foreach (var label in ListQuality) {
				if (string.IsNullOrEmpty((string)label.Content))
					continue;
				double.TryParse((string)label.Content, out double d);
				label.Content = double.IsNaN(d) ? "Can't calc." : NumbersHelper.ToHumanDisplay(d);
			}

			// CurveMatchError field
			var error = MultiDesignChartHandler.CloseLoopResults.FirstOrDefault(d => d != null && d.IsError);
			// The text is cleared first so a message from an earlier call does not linger. Only
			// the first erroring result is shown.
			TBLOCK_CurveMatchErr.Text = "";
			if (error != null)
				TBLOCK_CurveMatchErr.Text = error.Error;

			// Each entry is the average of one band's worst deviations for one result. Null or
			// erroring results give NaN, which SetCurveQualityParameter leaves blank.
			SetCurveQualityParameter(ListLowFreq, MultiDesignChartHandler.CloseLoopResults.Select(d => d != null && !d.IsError ? d.WorstLow.GetAverage() : double.NaN).ToList());
			SetCurveQualityParameter(ListBelowBW, MultiDesignChartHandler.CloseLoopResults.Select(d => d != null && !d.IsError ? d.WorstBelowBW.GetAverage() : double.NaN).ToList());
			SetCurveQualityParameter(ListAboveBW, MultiDesignChartHandler.CloseLoopResults.Select(d => d != null && !d.IsError ? d.WorstAboveBW.GetAverage() : double.NaN).ToList());
			SetCurveQualityParameter(ListHighFreq, MultiDesignChartHandler.CloseLoopResults.Select(d => d != null && !d.IsError ? d.WorstHigh.GetAverage() : double.NaN).ToList());
		}

		/// <summary>
		/// Loops over CloseLoopResults.Count rather than six, so both labels and averages need at
		/// least that many entries.
		/// </summary>
		private void SetCurveQualityParameter(List<Label> labels, List<double> averages) {
			var filteredNumbers = averages.Where(d => !double.IsNaN(d)).ToList();
			// When every average is NaN, the first column shows a red "ERR" and the rest are
			// cleared.
			if (filteredNumbers.Count == 0) {
				// No CurveMatches at all
				for (int i = 0; i < MultiDesignChartHandler.CloseLoopResults.Count; i++) {
					labels[i].Content = i == 0 ? "ERR" : null;
					labels[i].Foreground = i == 0 ? Commons.CLR_RedDark : Brushes.Black;
				}
				return;
			}
			// IndexOf returns the first match, so a tie colours only the first column. For
			// example, [2, NaN, 5, 2] gives column 0 green, column 2 orange, column 1 blank and
			// column 3 black. If all valid values are equal, idxMin equals idxMax and green wins
			// because it is tested first.
			var idxMin = averages.IndexOf(filteredNumbers.Min());
			var idxMax = averages.IndexOf(filteredNumbers.Max());
			for (int i = 0; i < MultiDesignChartHandler.CloseLoopResults.Count; i++) {
				labels[i].Content = double.IsNaN(averages[i]) ? null : NumbersHelper.ToHumanDisplay(averages[i]);
				// With fewer than two valid averages there is nothing to compare, so every label
				// stays black.
				labels[i].Foreground = filteredNumbers.Count < 2 ? Brushes.Black : (i == idxMin ? Commons.CLR_GreenDark : (i == idxMax ? Commons.CLR_Orange : Brushes.Black));
			}
		}

		/// <summary>
		/// Largest value is green and smallest is orange. If the spread is under 0.0001, every
		/// label stays black. Matching is by text, so every column whose F4 text equals an extreme
		/// gets that colour.
		/// </summary>
		private void SetColorsMaxIsGood(List<Label> paramsList, List<double> arr, bool isPM = false, bool isGMneg = false, bool isGMpos = false) {
			GetMaxAndMinValuesAndSetText(paramsList, null, arr, null, out var max, out var min, isPM, isGMneg, isGMpos);
			foreach (var p in paramsList) {
				p.Foreground = Brushes.Black;
				// NaN labels are skipped and stay black.
				if ((string)p.Content == double.NaN.ToString(System.Globalization.CultureInfo.InvariantCulture)) continue;
				if (Math.Abs(max - min) < 0.0001)
					p.Foreground = Brushes.Black;
				else if ((string)(p.Content) == max.ToString(_F)) {
					p.Foreground = Commons.CLR_GreenDark;
				} else if ((string)(p.Content) == min.ToString(_F)) {
					p.Foreground = Commons.CLR_Orange;
				}
			}
		}

		/// <summary>
		/// Same as SetColorsMaxIsGood with the colours reversed: the lowest value, which for
		/// quality is the lowest cost, is green.
		/// </summary>
		private void SetColorsMinIsGood(List<Label> paramsList, List<double> arr) {
			GetMaxAndMinValuesAndSetText(paramsList, null, arr, null, out var max, out var min);
			foreach (var p in paramsList) {
				p.Foreground = Brushes.Black;
				if ((string)p.Content == double.NaN.ToString(System.Globalization.CultureInfo.InvariantCulture))
					continue;
				if (Math.Abs(max - min) < 0.0001)
					p.Foreground = Brushes.Black;
				else if ((string)(p.Content) == max.ToString(_F))
					p.Foreground = Commons.CLR_Orange;
				else if ((string)(p.Content) == min.ToString(_F))
					p.Foreground = Commons.CLR_GreenDark;
			}
		}

		/// <summary>
		/// Unlike the single-row helpers there is no NaN skip, and each pair label always takes the
		/// same colour as its value label.
		/// </summary>
		private void SetColorsMinIsGoodForPairs(List<Label> paramsList, List<Label> paramsListPair, List<double> arr, double[] arrPair) {
			GetMaxAndMinValuesAndSetText(paramsList, paramsListPair, arr, arrPair, out var max, out var min);
			for (int i = 0; i < paramsList.Count; i++) {
				paramsList[i].Foreground = Brushes.Black;
				paramsListPair[i].Foreground = Brushes.Black;
				if (Math.Abs(max - min) < 0.0001) {
					paramsList[i].Foreground = Brushes.Black;
					paramsListPair[i].Foreground = Brushes.Black;
				} else if ((string)(paramsList[i].Content) == max.ToString(_F)) {
					paramsList[i].Foreground = Commons.CLR_Orange;
					paramsListPair[i].Foreground = Commons.CLR_Orange;
				} else if ((string)(paramsList[i].Content) == min.ToString(_F)) {
					paramsList[i].Foreground = Commons.CLR_GreenDark;
					paramsListPair[i].Foreground = Commons.CLR_GreenDark;
				}
			}
		}

		/// <summary>
		/// Writes text for all six columns and returns extremes over eligible values only. A value
		/// is eligible if its set is visible, it is not NaN and, unless isPM is set, its PM text is
		/// not negative. When nothing is eligible, the sentinel bounds below are returned
		/// unchanged.
		/// </summary>
		private void GetMaxAndMinValuesAndSetText(List<Label> paramsList, List<Label> paramsListPair, List<double> arr, double[] arrPair, out double max, out double min, bool isPM = false, bool isGMneg = false, bool isGMpos = false) {
			max = double.MinValue;
			min = double.MaxValue;

			var chart = GraphsHandler.Instance["Design"];
			var controlSet = chart.ControlSets;

			// arr and arrPair are indexed only for visible sets, but at those indices they must
			// have entries.
			for (int i = 0; i < 6; i++) {
				if (!controlSet.IsSetVisible[i]) {
					paramsList[i].Content = "";
					if (paramsListPair != null)
						paramsListPair[i].Content = "";
				} else {
					// When both flags are set, isGMneg wins.
					if ((isGMneg || isGMpos) && double.IsInfinity(arr[i]))
						paramsList[i].Content = isGMneg ? "-INF" : "+INF";
					else
						paramsList[i].Content = arr[i].ToString(_F);
					if (paramsListPair != null)
						paramsListPair[i].Content = arrPair[i].ToString(_F);
					if (!isPM) {
						// Reads the PM row, so the PM row must already hold this call's text.
						double.TryParse((string)ListPM[i].Content, out double value);
						if (value < 0) continue;
					}
					if (!double.IsNaN(arr[i])) {
						max = Math.Max(max, arr[i]);
						min = Math.Min(min, arr[i]);
					}
				}
			}
		}

		/// <summary>
		/// Hide, rather than Close, ends the pending ShowDialog and leaves the window able to be
		/// shown again. A closed WPF window cannot be shown again.
		/// </summary>
		private void BTN_OK_Click(object sender, RoutedEventArgs e) {
			Hide();
		}
	}
}
