/*
 * The gantry "Notations" page: how the linear and yaw feedbacks of a gantry pair are formed from
 * the positions of its two axes.
 */
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;

namespace TuningLib.PIV.Gantry
{
    public class GantryNotation : StyledUserControl
    {
        public GantryNotation()
        {
            Content = new TextBlock
            {
                Margin = new Thickness(5),
                TextWrapping = TextWrapping.Wrap,
                Text = "Linear feedback = (Linear axis position + Yaw axis position) / 2\n" +
                       "Yaw feedback = Linear axis position - Yaw axis position - GantryOffset"
            };
        }
    }
}
