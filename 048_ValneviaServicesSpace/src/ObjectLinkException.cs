using System.Runtime.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space
{
	/// <summary>
	/// Exception thrown at the application level by an address space operation on an objet link
	/// </summary>
	public class ObjectLinkException : AddressSpaceException
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkException" /> class.
		/// </summary>
		public ObjectLinkException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">An object containing contextual information about the source or destination.</param>
		protected ObjectLinkException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ObjectLinkException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkException" /> class with a specified error message and the object that caused the exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="from">The source object.</param>
		/// <param name="to">The target object.</param>
		public ObjectLinkException(string message, IReadOnlyObject from, IReadOnlyObject to) : base(message)
		{
			// Only the two constructors taking both objects set From and To. The parameterless,
			// message-only and inner-exception constructors leave them null. Neither argument is
			// checked, so either may be null here.
			From = from;
			// Keep the parameter order: the first object is the source and the second the target,
			// and swapping them would report the link reversed.
			To = to;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public ObjectLinkException(string message, System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkException"/> class with a specified error message, a reference to the inner exception that is the cause of this exception, the source object, and the target object.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		/// <param name="from">The source object.</param>
		/// <param name="to">The target object.</param>
		public ObjectLinkException(string message, System.Exception innerException, IReadOnlyObject from, IReadOnlyObject to) : base(message, innerException)
		{
			// In this overload the inner exception comes before the objects, unlike
			// ObjectException, where the object precedes the inner exception.
			From = from;
			// As in the overload without a cause, neither object is checked, so From or To may be
			// null.
			To = to;
		}

		/// <summary>
		/// Gets the source object.
		/// </summary>
		/// <value>
		/// The source object.
		/// </value>
		public IReadOnlyObject From { get; }

		/// <summary>
		/// Gets the target object.
		/// </summary>
		/// <value>
		/// The target object.
		/// </value>
		public IReadOnlyObject To { get; }
	}
}
