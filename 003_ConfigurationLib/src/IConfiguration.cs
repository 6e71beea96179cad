/*
 * Declares what a per-axis configuration page must offer: connecting to an axis, refreshing and
 * applying its values, reporting unsaved edits, and raising upload, download and error events.
 */
using GeneralComms;
using GeneralServices;

namespace ConfigurationLib
{
	public interface IConfiguration: ISnapshotPage
	{
		event SimpleEvent UploadEndedEvent;
		event SimpleEvent DownloadEndedEvent;
		event SimpleEvent ErrorEvent;

		string Axis { get; set; }

		// Connect worked on this axis, refresh
		void Connect(string axis);

		void Disconnect();

		bool IsDataChanged();
		
		void RefreshAll();
		
		void ApplyAll();
	}
}
