/*
 * Gathers the twelve axis motion panels declared in the markup into Motions, in order A to L, so
 * callers can reach them by position. This must follow InitializeComponent, which creates those
 * fields.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ToolsLib.Machine
{
  public partial class AxesMotions : UserControl
  {
    public List<AxisMotion> Motions { get; }
    
    public AxesMotions()
    {
      InitializeComponent();
      Motions = new List<AxisMotion>()
                {
                  Motions_A,
                  Motions_B,
                  Motions_C,
                  Motions_D,
                  Motions_E,
                  Motions_F,
                  Motions_G,
                  Motions_H,
                  Motions_I,
                  Motions_J,
                  Motions_K,
                  Motions_L
                };
    }
  }
}
