/*
 * The label used beside the tuning fields: a Label with no padding whose text sits centred
 * vertically.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteCommons.CustomControls
{
    public class CoolLabel : Label
    {
        public CoolLabel()
        {
            Padding = new Thickness(0);
            VerticalContentAlignment = VerticalAlignment.Center;
        }
    }
}
