using System.Runtime.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space
{
	/// <summary>
	/// Exception thrown at the application level by an address space operation on a specific object link
	/// </summary>
	public class ObjectLinkInstanceException : ObjectLinkException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException" /> class.
		/// </summary>
		public ObjectLinkInstanceException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">An object containing contextual information about the source or destination.</param>
		protected ObjectLinkInstanceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ObjectLinkInstanceException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException" /> class with a specified error message and the object that caused the exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="from">The source object</param>
		/// <param name="to">The target object</param>
		public ObjectLinkInstanceException(string message, IReadOnlyObject from, IReadOnlyObject to) : base(message, from, to)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public ObjectLinkInstanceException(string message, System.Exception innerException)
			: base(message, innerException)
		{
		}

		
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException"/> class with a specified error message, inner exception, source and target objects.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		/// <param name="from">The source object.</param>
		/// <param name="to">The target object.</param>
		public ObjectLinkInstanceException(string message, System.Exception innerException, IReadOnlyObject from, IReadOnlyObject to)
			: base(message, innerException, from, to)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectLinkInstanceException" /> class with a specified error message and the object that caused the exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="link">The link instance.</param>
		public ObjectLinkInstanceException(string message, ILink link) : base(message, link.From, link.To)
		{
			// The link must not be null. Its From and To are read in the base-constructor call,
			// which runs before this body, so a null link fails there with NullReferenceException
			// rather than ArgumentNullException. From and To keep the values read at that moment.
			// Only this constructor sets Link. The others leave it null, even those that set a
			// source and target, so a null Link does not mean From and To are missing.
			Link = link;
		}

		/// <summary>
		/// Gets the link instance.
		/// </summary>
		/// <value>
		/// The link instance.
		/// </value>
		public ILink Link { get; }
	}
}
