namespace TuningLib
{
	/// <summary>
	/// Targets for automatic data recording; the spelling of Veolocity is part of the name.
	/// </summary>
	public enum AutoDataRecTargets { Current, CurrentOL,	CurrentStepper,	AutoPhasing, Position, Veolocity, Force, Gantry }
}
