using System;
using System.Runtime.Serialization;

namespace Valnevia.Services.Space
{
	/// <summary>
	/// Exception thrown at the application level by an address space operation.
	/// </summary>
	/// <seealso cref="Exception" />
	[Serializable]
	public class AddressSpaceException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddressSpaceException"/> class.
		/// </summary>
		public AddressSpaceException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AddressSpaceException" /> class with a serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">An object containing contextual information about the source or destination.</param>
		protected AddressSpaceException(SerializationInfo info, StreamingContext context) : base(
			info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AddressSpaceException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public AddressSpaceException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AddressSpaceException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public AddressSpaceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
