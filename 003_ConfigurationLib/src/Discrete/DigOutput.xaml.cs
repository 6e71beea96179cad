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
