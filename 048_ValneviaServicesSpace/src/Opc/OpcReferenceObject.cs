/*
 * A placeholder object forwards its children, data, properties, property lookups and additions to
 * another object once SetReference links it. Until then it reports RealID -1, empty lists and null
 * data, and it silently drops added children and properties.
 */
using System.Collections.Generic;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    public class OpcReferenceObject : OpcObject, IOpcRefObject
    {
        /// <summary>
        /// These lists are static and shared by every unlinked instance, so they must stay empty
        /// and unmodified.
        /// </summary>
        private static readonly List<IOpcObject> _emptyObjectList = new List<IOpcObject>();
        private static readonly List<IOpcProperty> _emptyPropertyList = new List<IOpcProperty>();

        public OpcReferenceObject(int id, int number, string name, string description, byte[] data,
            List<IOpcProperty> properties, IOpcObjectDefinition definition, IOpcObject parent)
            : base(id, number, name, description, data, properties, definition, parent)
        {
        }

        /// <summary>
        /// May be called again to point at a different object; passing null returns the object to
        /// the unlinked state.
        /// </summary>
        public void SetReference(IOpcObject refObject)
        {
            RealObject = refObject;
        }

        public override int RealID => RealObject != null ? RealObject.ID : -1;

        public IOpcObject RealObject { get; private set; }

        public override IReadOnlyList<IOpcObject> Children => RealObject != null ? RealObject.Children : _emptyObjectList;

        public override byte[] Data
        {
            get => RealObject != null ? RealObject.Data : null;
            // Assignments are ignored; the data always comes from the referenced object.
            set { }
        }

        public override IReadOnlyList<IOpcProperty> Properties => RealObject != null ? RealObject.Properties : _emptyPropertyList;

        public override void AddChild(IOpcObject child)
        {
            RealObject?.AddChild(child);
        }

        public override void AddProperty(IOpcProperty property)
        {
            RealObject?.AddProperty(property);
        }

        public override IOpcProperty PropertyByID(int PropID)
        {
            return RealObject?.PropertyByID(PropID);
        }
    }
}
