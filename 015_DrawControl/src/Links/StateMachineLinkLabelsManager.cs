/*
 * Keeps the priority label of one StateMachineLink. The constructor clears the link's labels and
 * adds a single priority label near the start of the link. RefreshLabels recolors the link text
 * and the label from the link's SData color and rewrites the priority text.
 */
using MindFusion.Diagramming.Wpf;
using System.Windows;
using System.Windows.Media;

namespace DrawControl.Links
{
    public class StateMachineLinkLabelsManager
    {
        public LinkLabel PriorityLabel { get; } = new LinkLabel();

        private readonly StateMachineLink _Link;

        public StateMachineLinkLabelsManager(StateMachineLink link)
        {
            // Clearing first means a link that gets a new manager, as happens after loading, still
            // has only one priority label.
            link.Labels?.Clear();
            _Link = link;
            InitPriorityLabel(link);
            link.AddLabel(PriorityLabel);
        }

        public void RefreshLabels()
        {
            // This runs on every priority or color change, and a new brush built from the current
            // color is shared by the link text and the label.
            SolidColorBrush brush = new SolidColorBrush(_Link.SData.Color);

            //brush
            _Link.TextBrush = brush;

            //priority label
            PriorityLabel.Text = _Link.Priority.ToString();
            PriorityLabel.TextBrush = brush;
        }

        private void InitPriorityLabel(StateMachineLink link)
        {
            // Set the text of the label
            PriorityLabel.Text = link.Priority.ToString();

            //Set the posittion of the label
            PriorityLabel.VerticalAlignment = VerticalAlignment.Center;

            // Set the text brush of the label
            PriorityLabel.TextBrush = new SolidColorBrush(link.SData.Color);

            // Set the background brush of the label
            PriorityLabel.Brush = new SolidColorBrush(Colors.White);

            //Set to the start of the link
            // we choose a value lower than 0.1, zero is the excact beginning of the links and thre are issues with it
            PriorityLabel.SetLinkLengthPosition(0.07f);
        }
    }
}
