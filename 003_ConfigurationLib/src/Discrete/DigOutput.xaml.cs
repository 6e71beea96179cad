namespace ConfigurationLib.Discrete
{
	internal enum OutputTypes
	{
		/// <summary>
		/// The order of these values is their underlying integer value, so reordering changes any
		/// stored or compared numbers.
		/// </summary>
		FullIsolated,
		SimpleIsolated,
		Digital,
		Differential,
		BiDirectional
	}
}

namespace ConfigurationLib
{
	/// <summary>
	/// Discrete-output modes: 0 leaves the output plain; any other mode gives it a special function.
	/// </summary>
	public static class DOutput
	{
		public enum SpecialModes { disabled = 0 }
	}
}
