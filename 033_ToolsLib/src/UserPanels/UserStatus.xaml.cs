/*
 * Collects statistics on the numeric values shown in a status box while the connection is up. It
 * keeps a rolling history of the last 100 readings, a total count, and the minimum and maximum.
 * These feed the tooltip, which is rebuilt each time it opens, and the clear button resets them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using Charter.LiveChart;
using PCSuiteCommons;

namespace ToolsLib.UserPanels
{
  public partial class UserStatus : UserControl
  {
    public string OriginalTooltip
    {
      get { return _OriginalTooltip; }
      set
      {
        _OriginalTooltip = value;
        // Kept separately because the box's tooltip is replaced with the statistics text when it
        // opens.
        this.ToolTip = value;
        TBOX_Status.ToolTip = value;
      }
    }
    private string _OriginalTooltip;
    
    public UserStatus()
    {
      InitializeComponent();
      TBOX_Status.TextChanged += TBOX_Status_TextChanged;
      TBOX_Status.ToolTipOpening += (sender, args) => { TBOX_Status.ToolTip = StatsTooltip.GetTooltip(OriginalTooltip, _History, _TotalReadings, _MinValue, _MaxValue); };
    }

    private readonly List<double> _History = new List<double>();
    private int _TotalReadings;
    /// <summary>
    /// NaN marks that there are no readings yet; on the first reading it is replaced with an
    /// extreme, so Math.Min and Math.Max both take that reading.
    /// </summary>
    private double _MinValue = double.NaN;
    private double _MaxValue = double.NaN;
    private void TBOX_Status_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (!CommAPIWrapper.Instance.IsConnected)
      {
        return;
      }
      if (double.IsNaN(_MinValue))
      {
        _MinValue = double.MaxValue;
      }
      if (double.IsNaN(_MaxValue))
      {
        _MaxValue = double.MinValue;
      }
      string valToDisplay = TBOX_Status.Text;
      double val;
      if (valToDisplay.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
      {
        int hexVal;
        // Hex text such as "0x1A" is parsed as hexadecimal, and hex text that fails to parse
        // counts as 0, while other non-numeric text is ignored.
        val = int.TryParse(valToDisplay.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexVal) ? hexVal : 0;
      }
      else
      {
        if (!NumbersHelper.TryParseDisplayDouble(valToDisplay, out val))
        {
          return;
        }
      }
      
      _TotalReadings++;
      _MinValue = Math.Min(_MinValue, val);
      _MaxValue = Math.Max(_MaxValue, val);

      _History.Add(val);
      if (_History.Count > 100)
      {
        _History.RemoveAt(0);
      }
    }

    private void ClearHistory_OnClick(object sender, RoutedEventArgs e)
    {
      _History.Clear();
      _TotalReadings = 0;
      _MinValue = double.NaN;
      _MaxValue = double.NaN;
    }
  }
}
