/*
 * Lays a centered text label over a progress bar and exposes write-only setters for its height,
 * range and label, plus a readable and writable value.
 */
using System.Windows.Controls;

namespace PCSuiteControls;

/// <summary>
/// Interaction logic for ProgressBarWithText.xaml
/// </summary>
public partial class ProgressBarWithText : UserControl
{
    public int PBarHeight
    {
        set { PBAR_Progress.Height = value; }
    }

    public string Text
    {
        set { TBLOCK_Text.Text = value; }
    }

    public int Minimum
    {
        set { PBAR_Progress.Minimum = value; }
    }

    public int Maximum
    {
        set { PBAR_Progress.Maximum = value; }
    }

    public double Value
    {
        // Reads straight from the bar, so it reflects WPF's clamping of the value to the
        // Minimum–Maximum range.
        get => PBAR_Progress.Value;
        set => PBAR_Progress.Value = value;
    }

    public ProgressBarWithText()
    {
        InitializeComponent();
    }
}
