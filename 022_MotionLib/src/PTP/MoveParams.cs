/*
 * The point-to-point move fields: the two absolute targets, the relative distance and the wait
 * between repetitions, with the commands that carry them to and from the controller.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;
using PCSuiteCommons.CustomControls;

namespace MotionLib.PTP
{
    public class MoveParams : UserControl
    {
        public SmartIntTextBox SITB_Target1 { get; } = new SmartIntTextBox { Name = "SITB_Target1" };
        public SmartIntTextBox SITB_Target2 { get; } = new SmartIntTextBox { Name = "SITB_Target2" };
        public SmartIntTextBox SITB_RelDistance { get; } = new SmartIntTextBox { Name = "SITB_RelDistance" };
        public SmartIntTextBox SITB_WaitBetweenRep { get; } = new SmartIntTextBox { Name = "SITB_WaitBetweenRep" };

        /// <summary>
        /// The two targets, held by the controller in Targets[0] and Targets[1].
        /// </summary>
        public List<MsgToControlArgs> TargetsCommands => new List<MsgToControlArgs>
        {
            new MsgToControlArgs("Targets[0]", SITB_Target1),
            new MsgToControlArgs("Targets[1]", SITB_Target2)
        };

        /// <summary>
        /// The fields the controller keeps for the axis: the targets, and the wait between
        /// repetitions (RptWait).
        /// </summary>
        public List<MsgToControlArgs> Commands
        {
            get
            {
                var commands = new List<MsgToControlArgs> { new MsgToControlArgs("RptWait", SITB_WaitBetweenRep) };
                if (SyvaZo.CommAPIWrapper.MessagesContainer.Contains("Targets"))
                    commands.AddRange(TargetsCommands);
                return commands;
            }
        }

        public MoveParams()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            AddRow(grid, "Target 1:", SITB_Target1);
            AddRow(grid, "Target 2:", SITB_Target2);
            AddRow(grid, "Rel. distance:", SITB_RelDistance);
            AddRow(grid, "Wait between rep. [ms]:", SITB_WaitBetweenRep);
            Content = grid;
        }

        private static void AddRow(Grid grid, string label, Control box)
        {
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = System.Windows.GridLength.Auto });
            Label lbl = new Label { Content = label };
            Grid.SetRow(lbl, row);
            Grid.SetRow(box, row);
            Grid.SetColumn(box, 1);
            grid.Children.Add(lbl);
            grid.Children.Add(box);
        }
    }
}
