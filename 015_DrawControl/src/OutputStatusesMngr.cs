/*
 * Polls the output values of the blocks in one scheme and writes them into labels on those blocks.
 * Refresh is the main path: it reads the blocks and their variable names from the diagram tree,
 * looks up matching output statuses in the database, then rebuilds both the status list and the
 * block labels. Finally it connects the status handler with one command per output. After each
 * polling cycle, OnCommandCycleEnded copies each command's text box into its block's label on the
 * UI thread. OnEditMode stops polling and removes the labels until the next Refresh.
 */
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.Utilities;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using DrawControl.DiagramSettings;

namespace DrawControl
{
    public class OutputStatusesMngr
    {
        #region Private properties
        private string _SchemeAxis => _DiagTree.SchemeAxis;
        /// <summary>
        /// Read fresh on every access from a setting keyed by the scheme axis; if the setting
        /// cannot be read it falls back to false.
        /// </summary>
        private bool _DisableOutputVals { get => SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(_SchemeAxis + "DrawControl_DisableOutputValueStatuses", false); } 
        #endregion

        #region Private fields
        /// <summary>
        /// Filled by CreateCommands and read by OnCommandCycleEnded, so the two must stay in step;
        /// Refresh clears it before rebuilding it.
        /// </summary>
        private readonly List<OutputStatus> _OutputStatuses = new List<OutputStatus>();
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly DiagramsTree _DiagTree;
        private bool _OutputValsConnected;

        #endregion

        #region Constructors
        public OutputStatusesMngr(DiagramsTree diagramsTree)
        {
            _DiagTree = diagramsTree;
            // Toggling output display on any block triggers a full rebuild through Refresh.
            _DiagTree.ShowOutputValsChanged += Refresh;
            _StatusHandler.CommandsCycleEnded += OnCommandCycleEnded;
        }

        #endregion


        #region Private methods
        private void OnCommandCycleEnded()
        {
            // The cycle event is raised by the status handler, so label updates are marshalled to
            // the UI thread; Invoke blocks until the update loop has finished.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                var schemeState = DCStatuses.StatusLeds[SyvaZoAxisHelper.ToAxisIdx(_DiagTree.SchemeAxis)].SchemeCurrentState;
                foreach (var status in _OutputStatuses)
                {
                    // When the controller reports the wrong configuration for this scheme, every
                    // label shows "N/A" rather than a stale or meaningless value.
                    var toPrint = schemeState == SchemeState.WrongConfigForDCC ? "N/A" : status.ValTextBox.Text;
                    if (status.IsPortBlock)
                    {
                        status.PortBlock.LabelsManager.UpdateOutputLabelText(toPrint);
                    }
                    else
                    {
                        status.Block.LabelsManager.UpdateOutputLabelText(status.OutputIdx, toPrint);
                    }
                }

            }));
        }

        public void Refresh()
        {
            var blockToVarNames = _DiagTree.GetAllOutVarNames();
            var portBlockToVarNames = _DiagTree.GetAllPortsVarNames();

            // Database calls
            var blockToOutputs = DBFileMngr.GetSchemeNBOutputStatuses(blockToVarNames, _SchemeAxis);
            var portBlockToOutput = DBFileMngr.GetSchemePortsOutputStatuses(portBlockToVarNames, _SchemeAxis);

            // Polling is stopped before the list is cleared, so a cycle handler cannot walk a
            // half-rebuilt list.
            _StatusHandler.Disconnect(true);
            _OutputValsConnected = false;
            ClearOutputStatuses();

            // When output values are disabled, the method returns only after the old labels are
            // removed and polling is stopped, so nothing stays on screen.
            if (_DisableOutputVals)
                return;
                        
            var commandsArgs = CreateCommands(blockToOutputs, portBlockToOutput);
            _StatusHandler.Connect(_SchemeAxis, commandsArgs);
            _OutputValsConnected = true;
        }

        private void ClearOutputStatuses()
        {
            _OutputStatuses.Clear();
            RemoveAllOutputLabels();
        }

        /// <summary>
        /// Creates the commands by iterating all blocks in one go, amortizing the interation cost.
        /// </summary>
        /// <param name="blockIDToOutputs"></param>
        /// <param name="portBlockToOutput"></param>
        /// <returns></returns>
        private List<MsgToControlArgs> CreateCommands(Dictionary<int, List<OutputStatus>> blockIDToOutputs, Dictionary<BasePortBlock, OutputStatus> portBlockToOutput)
        {
            var commandsArgs = new List<MsgToControlArgs>();
            var normalBlocks = _DiagTree.GetAllShowOutputBlocksOfType<NormalBlock>();
            // A set merges the port blocks flagged to show outputs with every state-variable port
            // block, and a block in both groups gets only one command.
            var portBlocks = new HashSet<BasePortBlock>(_DiagTree.GetAllShowOutputBlocksOfType<BasePortBlock>());
            portBlocks.UnionWith(_DiagTree.GetAllBlocksOfType<StateVariablePortBlock>());

            foreach (NormalBlock block in normalBlocks)
            {
                // Blocks with no output statuses in the database get no labels and no commands.
                if (!blockIDToOutputs.ContainsKey(block.AData.ID)) continue;
                // Labels are created before polling starts, so the first cycle's update has a
                // label to write into.
                block.LabelsManager.InitOutputLabels();
                foreach (var output in blockIDToOutputs[block.AData.ID])
                {
                    // The command writes the polled value into the status's own text box, which is
                    // what OnCommandCycleEnded later reads.
                    commandsArgs.Add(new MsgToControlArgs(output.AnyVariable, output.ValTextBox, null) { SkipStatusHandling = true });
                    // Links the status to its block so the cycle handler can reach that block's
                    // labels.
                    output.Block = block;
                    _OutputStatuses.Add(output);
                }
            }
            foreach (var portBlock in portBlocks)
            {
                if (!portBlockToOutput.ContainsKey(portBlock)) continue;
                portBlock.LabelsManager.InitOutputLabel();
                var status = portBlockToOutput[portBlock];
                commandsArgs.Add(new MsgToControlArgs(status.AnyVariable, status.ValTextBox, null) { SkipStatusHandling = true });
                _OutputStatuses.Add(status);
            }
            return commandsArgs;
        }

        public void OnEditMode()
        {
            // When the last Refresh did not connect the handler, it left no labels either, so
            // there is nothing to undo.
            if (!_OutputValsConnected)
                return;
            _StatusHandler.Disconnect(true);
            _OutputValsConnected = false;
            RemoveAllOutputLabels();
        }

        private void RemoveAllOutputLabels()
        {
            RemoveLabelsFor<NormalBlock>(b => b.LabelsManager.RemoveOutputLabels());
            RemoveLabelsFor<BasePortBlock>(p => p.LabelsManager.RemoveOutputLabel());
        }

        /// <summary>
        /// Applies the remover to every block of type T in the diagram tree, whether or not it
        /// currently has output labels.
        /// </summary>
        private void RemoveLabelsFor<T>(Action<T> remover) where T : BaseBlock
        {
            foreach (var block in _DiagTree.GetAllBlocksOfType<T>())
                remover(block);
        }
        #endregion
    }
}
