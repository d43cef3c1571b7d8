/*
 * Base exception for the library; catching it also catches derived types such as
 * ObjectDefinitionException, and each constructor passes its arguments straight to
 * System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Space.Dictionary
{
    /// <summary>
    /// Базовое исключение для всех ошибок, связанных с SpaceDictionary.
    /// </summary>
    public class SpaceDictionaryException : Exception
    {
        public SpaceDictionaryException()
        { }

        public SpaceDictionaryException(string message) : base(message)
        { }

        public SpaceDictionaryException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Derived classes chain to this constructor when they are deserialized.
        /// </summary>
        protected SpaceDictionaryException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
