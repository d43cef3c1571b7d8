/*
 * Reports errors about object definitions as a subtype of SpaceDictionaryException, so handlers
 * for the base type also catch it, and can carry the numeric identifier of the failing definition.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Space.Dictionary
{
    /// <summary>
    /// Исключение, выбрасываемое при ошибках, связанных с ObjectDefinition.
    /// </summary>
    public class ObjectDefinitionException : SpaceDictionaryException
    {
        public ObjectDefinitionException()
        { }

        protected ObjectDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        public ObjectDefinitionException(string message) : base(message)
        { }

        public ObjectDefinitionException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Only this and the next constructor set DefinitionId; the others leave it at 0, so a
        /// value of 0 does not show whether an identifier was given.
        /// </summary>
        public ObjectDefinitionException(string message, int definitionId) : base(message)
        {
            DefinitionId = definitionId;
        }

        public ObjectDefinitionException(string message, int definitionId, Exception innerException) : base(message, innerException)
        {
            DefinitionId = definitionId;
        }

        /// <summary>
        /// Идентификатор определения, вызвавшего ошибку.
        /// </summary>
        public int DefinitionId { get; }
    }
}
