namespace ConfigurationLib.Analog
{
	public enum RefreshReason
	{
		/// <summary>
		/// Connecting also reloads status data, unlike the other two reasons.
		/// </summary>
		Connecting, // Fresh connect, including status
		AxisChanged, // Connecting for an existing connection
		RemoteStateChanged // Already connected, state changed on controller
	}
}
