/*
 * Reports a description change on an OPC object, keeping the old text and the Save flag.
 */
namespace Valnevia.Data.Space.Opc
{
    public class OpcObjectDescriptionChangedEventArgs : OpcObjectChangedEventArgs
    {
        public string OldDescription { get; }
        /// <summary>
        /// Read from the object when accessed, so it shows the object's description at that moment,
        /// not at the time the event was built.
        /// </summary>
        public string NewDescription => Object.Description;

        public OpcObjectDescriptionChangedEventArgs(IOpcObject obj, string oldDescription, bool save = false)
        {
            Object = obj;
            OldDescription = oldDescription;
            Save = save;
        }
    }
}
