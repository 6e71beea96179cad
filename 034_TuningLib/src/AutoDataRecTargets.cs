namespace TuningLib
{
	/// <summary>
	/// Targets for automatic data recording; the spelling of Veolocity is part of the name.
	/// </summary>
	public enum AutoDataRecTargets
	{
		Current, CurrentOL,	CurrentStepper,	AutoPhasing, Position, Veolocity, Force, Gantry,
		// The names the current and force pages use for the same targets: Iq reference and
		// feedback, Iq in open loop, Iq of a stepper (arm) motor, and the current of a force page
		// without a force sensor.
		IqIq = Current, IqOl = CurrentOL, IqRefIqFbArm = CurrentStepper, PC = Current
	}
}
