/*
 * Base for OPC object change events; subclasses set the object and the Save flag through the
 * protected setters.
 */
using System;

namespace Valnevia.Data.Space.Opc
{
    public abstract class OpcObjectChangedEventArgs : EventArgs
    {
        public IOpcObject Object { get; protected set; }
        public bool Save { get; protected set; }
    }
}
