/*
 * A panel group that can apply or cancel, raising ApplyEndedEvent when applying ends.
 */
using System;
namespace ToolsLib.UserPanels
{
    public interface IApplyCancelAllGroup
    {
        event Action<bool> ApplyEndedEvent;
        void Apply();
        void Cancel();
    }
}
