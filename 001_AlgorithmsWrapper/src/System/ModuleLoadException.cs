/*
 * Defines an exception for failures while a module loads, carrying a message and optionally an
 * inner exception, and able to be rebuilt from serialized data.
 */
namespace System
{
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Not required when implementing ISerializable")]
    internal class ModuleLoadException : Exception
	{
		/// <summary>
		/// Public constant text offered to callers; nothing in this type uses it itself.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Serialization constructor; it lets derived types such as
        /// ModuleLoadExceptionHandlerException restore the base state.
        /// </summary>
        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

		public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public ModuleLoadException(string message) : base(message)
		{
		}
	}
}
