/*
 * Declares a delegate and event-args type that carry a text message, plus the interfaces a host
 * uses to drive tool pages, floating windows, recording tools and status-bearing pages. Only
 * SimpleEvent_EventArgs holds behavior: it stores the message it is given.
 */
namespace GeneralServices
{
    public delegate void SimpleEvent(object sender, SimpleEvent_EventArgs e);

    public class SimpleEvent_EventArgs : System.EventArgs
    {
        public string Message { get; }

        /// <summary>
        /// Chains to the message constructor, so Message is an empty string rather than null when
        /// no text is given.
        /// </summary>
        public SimpleEvent_EventArgs() : this("")
        {
        }

        public SimpleEvent_EventArgs(string message)
        {
            Message = message;
        }
    }
}

namespace GeneralServices.Interfaces
{
    public interface IFloatingWindow
    {
        string WindowTitle { get; }

        string Axis { get; set; }

        bool NotForSingleAxis { get; }

        void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false);

        void Disconnect();

        void Close();

        void ForceClose();
    }

    public interface IMainTool
    {
        void Connect(string axis);
        void Disconnect();

        // These are explicitly needed in case PC communication is available, but device is not connected
        bool DoShowCommunicationCombo();
        bool DoShowGeneralButtons();
        bool DoShowAxisCombo();

        void AxisChanged(string axis);

        bool IsCanExitPage();

        bool IsDataChanged();

        bool IsAllowedConnected();

        void ViewChanged(string newView);
    }

    public interface IRecordingTool
    {
        void SetGraphicControl(object graphicViewerControl);
        bool IsGraphicControlEnabledInCurrentView();
        void ForfeitGraphicControl(bool doForfeit);
    }

    public interface ITuningPage
    {
        /// <summary>
        /// Handlers of this event get a SimpleEvent_EventArgs, so they can read the Message text
        /// set by whoever raises it.
        /// </summary>
        event SimpleEvent InternalToolChangedEvent;
        void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled);
    }

    public interface IApplyOrRefreshData
    {
        void ApplyAll();

        void RefreshAll();
    } 

    public interface IPageWithStatus
    {
        void SetStatusControl(object statusControl);
    }
}
