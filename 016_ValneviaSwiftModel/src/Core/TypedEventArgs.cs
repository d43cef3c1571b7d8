/*
 * Event arguments carrying one value of any type, fixed at construction and read through Source.
 */
using System;

namespace Valnevia.Swift.Model.Core
{
    public class TypedEventArgs<T> : EventArgs
    {
        #region Construction

        public TypedEventArgs(T source)
        {
            Source = source;
        }

        #endregion

        #region Properties

        public T Source { get; }

        #endregion
    }
}
