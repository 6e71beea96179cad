/*
 * Dialog for a sum block, built on the normal block dialog. It adds an area with a text box that
 * holds the block's input definition, a string of '+' and '-' signs. Every text change validates
 * the definition and, when it is valid, regenerates the C code shown in the editor. Pasting is
 * limited to those two characters. On apply, the base data is written first. The definition change
 * then goes through a diagram command. Parameter download and refresh do nothing here, and closing
 * is immediate.
 */
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Blocks;
using DrawControl.MindfusionCommands;
using DrawControl.Models.Diagrams;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DrawControl.BlockDialogWindows
{
    public class SumBlockDialogWnd : NormalBlockBaseWnd
    {
        public SumBlockSpecialArea SpecialArea { get; }

        public SumBlockDialogWnd(SumBlock block, BaseDiagramM diagramM) 
            : base(block, diagramM, true, true, true, true)
        {
            SpecialArea = new SumBlockSpecialArea(block);
            CC_BlockSpecialArea.Content = SpecialArea;

            // Read once at construction, so the definition box reflects the mode at the time the
            // dialog opened.
            SpecialArea.TBOX_InputDefinition.IsEnabled = !IsTuneMode;

            BTN_ShowCode.Click += BTN_ShowCode_Click;
            SpecialArea.TBOX_InputDefinition.TextChanged += TBOX_InputDefinition_TextChanged;
            DataObject.AddPastingHandler(SpecialArea.TBOX_InputDefinition, OnPasteInInputDefinition);
        }

        private void BTN_ShowCode_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the special area while ShowingCode is true and shows it otherwise, so it
            // alternates with the code view.
            SpecialArea.Visibility = ShowingCode ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Cancels a paste whose text contains anything but '+' or '-'. For example, "+-+" is
        /// accepted but "+ -" is rejected because of the space. Typed characters are not filtered
        /// here; TextChanged reports them as errors.
        /// </summary>
        private void OnPasteInInputDefinition(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var definitionString = (string)e.DataObject.GetData(typeof(string));

                // check the string only contains '+'/'-' characters
                if (definitionString.Any(c => (c != '+' && c != '-')))
                {
                    e.CancelCommand();
                }
            }
        }

        /// <summary>
        /// An invalid definition shows the error and disables showing code. A valid one is turned
        /// into inner code, wrapped by GetResultCCode, and pushed into the editor.
        /// </summary>
        private void TBOX_InputDefinition_TextChanged(object sender, TextChangedEventArgs e)
        {
            string definition = SpecialArea.TBOX_InputDefinition.Text;
            string validationError = SumBlock.ValidateInputDefinition(definition);
            if (!String.IsNullOrEmpty(validationError))
            {
                TBLOCK_Error.Text = validationError;
                CanShowCode = false;
                return;
            }

            // update code
            string sumBlockCode = SumBlock.GetResultCCode(SumBlock.GetFunctionsInnerCode(definition));

            UpdateCodeArea(sumBlockCode);
            TBLOCK_Error.Text = "";
            CanShowCode = true;
        }

        private void UpdateCodeArea(string newCode)
        {
            CEDITOR_CodeEditor.Refresh(newCode, true);
        }

        /// <summary>
        /// Base checks run first; the definition is checked again because TextChanged only displays
        /// the error and does not block Apply.
        /// </summary>
        public override bool InputsValid()
        {
            if (!base.InputsValid())
            {
                return false;
            }

            string definition = SpecialArea.TBOX_InputDefinition.Text;
            string validationError = SumBlock.ValidateInputDefinition(definition);
            if (!String.IsNullOrEmpty(validationError))
            {
                TBLOCK_Error.Text = validationError;
                
                return false;
            }
            TBLOCK_Error.Text = "";
            return true;
        }

        /// <summary>
        /// Always closes immediately, since this dialog never downloads parameters.
        /// </summary>
        public override void CloseIfInputsValid()
        {
            Close();
        }

        protected override void RefreshAll()
        {
            return;           
        }
        

        /// <summary>
        /// The definition change is wrapped in a command holding the old and new values and
        /// executed by the diagram model, rather than assigned directly. The editor is then
        /// refreshed from the block's regenerated CCode.
        /// </summary>
        public override void UpdateOriginalBlockData()
        {
            base.UpdateOriginalBlockData();

            var sumBlock = Block as SumBlock;
            var inputDefinitionChangeCmd = new SumBlockInputDefinitionChangeCmd(DiagramM, sumBlock,
                sumBlock.InputDefinition, SpecialArea.TBOX_InputDefinition.Text);
            DiagramM.ExecuteCommand(inputDefinitionChangeCmd);

            UpdateCodeArea(sumBlock.AData.CCode);
            CEDITOR_CodeEditor.Refresh(sumBlock.AData.CCode, true);
        }

        protected override void StartDownloadingParams()
        {
            return;
        }
    }
}
