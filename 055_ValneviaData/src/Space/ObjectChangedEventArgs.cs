/*
 * Typed change-event arguments: the same object goes to the base constructor and to a typed
 * property.
 */
using System;

namespace Valnevia.Data.Space
{
    public class ObjectChangedEventArgs<O> : ObjectChangedEventArgs
          where O : class, IReadOnlyObject
    {
        public ObjectChangedEventArgs(O @object)
            : base(@object)
        {
            Object = @object;
        }

        /// <summary>
        /// Hides the base Object, so code holding the base class type reads the base member
        /// instead.
        /// </summary>
        public new O Object { get; }
  
    }
}
