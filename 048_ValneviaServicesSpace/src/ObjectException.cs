using System;
using System.Runtime.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space
{
	/// <summary>
	/// Exception thrown at the application level by an address space operation on an object
	/// </summary>
	[Serializable]
	public class ObjectException : AddressSpaceException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectException" /> class.
		/// </summary>
		public ObjectException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectException" /> class with a serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">An object containing contextual information about the source or destination.</param>
		protected ObjectException(SerializationInfo info, StreamingContext context) : base(
			info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ObjectException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectException" /> class with a specified error message and the object that caused the exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="object">The object that caused the exception.</param>
		public ObjectException(string message, IReadOnlyObject @object) : base(message)
		{
			// Only this constructor and the one that also takes an inner exception set Object.
			// Every other constructor leaves it null, so handlers must check for null before
			// reading it. The argument is stored as passed, with no null check, so a null object
			// is also accepted.
			Object = @object;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public ObjectException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectException"/> class with a specified error message, a reference to the inner exception that is the cause of this exception, and the object that caused the exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="object">The object that caused the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public ObjectException(string message, IReadOnlyObject @object, Exception innerException)
			: base(message, innerException)
		{
			// Same assignment as the message-and-object overload. Here the inner exception is also
			// passed up to AddressSpaceException, so the failing object and the cause travel
			// together.
			Object = @object;
		}

		/// <summary>
		/// Gets the object.
		/// </summary>
		/// <value>
		/// The object.
		/// </value>
		public IReadOnlyObject Object { get; }
	}
}
