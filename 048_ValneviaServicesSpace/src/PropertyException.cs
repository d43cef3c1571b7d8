using System;
using System.Runtime.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space
{
	/// <summary>
	/// Exception thrown at the application level by a property operation
	/// </summary>
	/// <seealso cref="AddressSpaceException" />
	[Serializable]
	public class PropertyException : AddressSpaceException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException"/> class.
		/// </summary>
		public PropertyException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException"/> class with a serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">An object containing contextual information about the source or destination.</param>
		protected PropertyException(SerializationInfo info, StreamingContext context) : base(
			info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public PropertyException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException" /> class with a specified error message and the property id.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="id">The property identifier.</param>
		public PropertyException(string message, int id) : base(message)
		{
			// Id is an int, so constructors given no id or property leave it 0. A 0 Id therefore
			// cannot tell "no property given" apart from a property whose identifier is 0.
			Id = id;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException" /> class with a specified error message and the property id.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="property">The property instance.</param>
		public PropertyException(string message, IReadOnlyProperty property) : base(message)
		{
			// Unlike the other constructors, this one rejects a null argument with
			// ArgumentNullException. The check comes first so the next line never reads Id from
			// null.
			Property = property ?? throw new ArgumentNullException(nameof(property));
			// Id is taken from the property at construction, so Id and Property.Id agree at that
			// point. Property is set only here and stays null for every other constructor.
			Id = property.Id;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public PropertyException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyException"/> class with a specified error message, the property id, and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="id">The property identifier.</param>
		/// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public PropertyException(string message, int id, Exception innerException)
			: base(message, innerException)
		{
			// No property instance is available in this overload, so Property stays null and
			// handlers should read Id rather than Property.Id.
			Id = id;
		}

		/// <summary>
		/// Gets the property id.
		/// </summary>
		/// <value>
		/// The property id.
		/// </value>
		public int Id { get; }

		/// <summary>
		/// Gets the property.
		/// </summary>
		/// <value>
		/// The property.
		/// </value>
		public IReadOnlyProperty Property { get; }
	}
}
