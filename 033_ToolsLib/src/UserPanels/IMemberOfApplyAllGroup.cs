using System;

namespace ToolsLib.UserPanels
{
    public interface IMemberOfApplyAllGroup
    {
        /// <summary>
        /// Signals the tool to apply
        /// </summary>
        void Apply();

        /// <summary>
        /// Signals the end of the apply action
        /// bool is true of was successful, false if failed. 
        /// </summary>
        event Action<bool> ApplyEndedEvent;


    }
}
