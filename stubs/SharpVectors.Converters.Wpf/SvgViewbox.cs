/*
 * Stand-in for SharpVectors' SvgViewbox (the SVG library is not served): it keeps the Source Uri
 * the menus set and shows a blank square placeholder in its place, since no SVG is rendered here.
 */
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://sharpvectors.codeplex.com/svgc/", "SharpVectors.Converters")]

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        private Uri _Source;

        public SvgViewbox()
        {
            Child = new Rectangle { Width = 24, Height = 24, Stroke = Brushes.LightGray, StrokeThickness = 1, Fill = Brushes.Transparent };
        }

        /// <summary>
        /// The SVG file to show; the placeholder's tooltip names it.
        /// </summary>
        public Uri Source
        {
            get => _Source;
            set
            {
                _Source = value;
                ToolTip = value?.ToString();
            }
        }
    }
}
