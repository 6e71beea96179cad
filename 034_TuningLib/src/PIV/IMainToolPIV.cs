/*
 * Contract for a PIV page that can be snapshotted: it connects an axis, uploads or applies all
 * values, switches the motor, and raises events when transfers end or fail.
 */
using GeneralComms;
using GeneralServices;
using System.Windows;

namespace TuningLib.PIV
{
	public interface IMainToolPIV : ISnapshotPage
	{
		event SimpleEvent UploadEndedEvent, DownloadEndedEvent, ErrorEvent;
		Visibility ButtonsVisibility { set; }
		bool ButtonsVisible { set; }
		bool IsDataChanged { get; }
		string Axis { get; set; }
		void Connect(string axis);
		void Disconnect();
		void RefreshAll();
		void ApplyAll();
		void SetSchedulingMode(int index);
		void MotorOn();
		void MotorOff();
	}
}
