/*
 * A SpaceObject that can set one property's value, quality and timestamp, looked up by property
 * type, and passes its reader and writer to the base class.
 */
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Services.Space.Readers;
using Valnevia.Services.Space.Writers;
using System;

namespace Valnevia.Services.Space
{
    public class ObjectInstance : SpaceObject
    {
        public ObjectInstance(
            ObjectInfo info, 
            IObjectDefinition definition,
            ISpaceReader<SpaceObject, Property, Link> reader,
            ISpaceWriter<SpaceObject, Property, Link> writer)
            : base(info, definition, reader, writer)
        {}

        public void SetProperty(
            object source,
            PropertyType propertyType,
            object value, 
            Quality quality, 
            DateTimeOffset timestamp)
        {
            // When the indexer gives null for this property type, the call does nothing and raises
            // no error.
            this[propertyType]?.SetOnly(source, value, quality, timestamp);
        }
    }
}
