/*
 * Exception for a missing object of a given ObjectConsts type. It keeps that type in a public
 * field, so handlers can read it without parsing the message.
 */
using Valnevia.Utils.Extensions;
using System;

namespace Valnevia.Data.Space
{
    [Serializable]
    public class ObjectNotFoundException : Exception
    {
        public readonly ObjectConsts ObjectType;

        /// <summary>
        /// Builds the message from the type's GetDescription text; the second constructor uses the
        /// message as given.
        /// </summary>
        public ObjectNotFoundException(ObjectConsts type) : base($"Не удалось найти объект типа [{type.GetDescription()}]")
        {
            ObjectType = type;
        }

        public ObjectNotFoundException(ObjectConsts type, string message) : base(message)
        {
            ObjectType = type;
        }
    }
}
