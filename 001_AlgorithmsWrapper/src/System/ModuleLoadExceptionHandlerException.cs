/*
 * Extends ModuleLoadException with a second, nested exception kept alongside the usual
 * InnerException. ToString prints the type name and message, followed by the inner and nested
 * exceptions in labelled blocks. Serialization stores the nested exception under its own key, and
 * the protected constructor reads it back.
 */
using System;
using System.Runtime.Serialization;

namespace System

{
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Not required when implementing ISerializable")]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// Placeholders: {0} exception type, {1} message, {2} inner exception text, {3} nested
		/// exception text.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		public Exception NestedException {
			get => this.nestedException;
			set => this.nestedException = value;
		}

		protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
            // Reads the key that GetObjectData writes, so the two names must match; GetValue
            // throws if the key is absent.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			this.NestedException = nestedException;
		}

        public override string ToString()
		{
            string innerExceptionAsString;

            // A missing inner or nested exception becomes an empty string, so its block prints
            // empty rather than failing.
            if (InnerException != null)
            {
                innerExceptionAsString = this.InnerException.ToString();
            }
            else
            {
                innerExceptionAsString = String.Empty;
            }

            string nestedExceptionAsString;
            if (this.NestedException != null)
            {
                nestedExceptionAsString = this.NestedException.ToString();
            }
            else
            {
                nestedExceptionAsString = String.Empty;
            }

			// Example: with a null message and no inner or nested exception, the output is the
			// type name, a colon and a space, then both labelled blocks with empty bodies.
			return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", new object[]
			{
				base.GetType(),
				this.Message ?? string.Empty,
				innerExceptionAsString,
				nestedExceptionAsString
			});
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Stored with declared type Exception, so the deserialization constructor's GetValue
			// and cast to Exception match it.
			info.AddValue("NestedException", this.NestedException, typeof(Exception));
		}
	}
}
