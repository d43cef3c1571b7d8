using System;
using System.Collections.Generic;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// Adress Space
    /// </summary>
    public interface IOpcAddressSpace : IReadOnlyAddressSpace
    {
        #region Methods

        /// <summary>
        /// Add object
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="definition">Definition</param>
        /// <param name="name">Name</param>
        /// <param name="description">Description</param>
        /// <param name="allProperties">All properties</param>
        /// <param name="number">Number</param>
        /// <returns>OPC object</returns>
        IOpcObject AddObject(IOpcObject owner, IOpcObjectDefinition definition, string name, string description, bool allProperties, int number);

        /// <summary>
        /// Add object
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="definition">Definition</param>
        /// <param name="name">Name</param>
        /// <param name="number">Number</param>
        /// <param name="properties">Properties</param>
        /// <returns>OPC object</returns>
        IOpcObject AddObject(IOpcObject owner, IOpcObjectDefinition definition, string name, int number, IEnumerable<ObjectPropertyArg> properties);

        /// <summary>
        /// Add property
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="definition">Definition</param>
        /// <param name="value">Value</param>
        /// <returns>OPC property</returns>
        IOpcProperty AddProperty(IOpcObject owner, IOpcPropertyDefinition definition, object value);

        /// <summary>
        /// Delete properties
        /// </summary>
        /// <param name="propertyIds">Property idetifiers</param>
        /// <returns>Success</returns>
        bool DeleteProperties(IEnumerable<int> propertyIds);

        /// <summary>
        /// Delete objects
        /// </summary>
        /// <param name="objects">Objects</param>
        /// <returns>Success</returns>
        bool DeleteObjects(IEnumerable<IOpcObject> objects);

        /// <summary>
        /// Save changes
        /// </summary>
        /// <param name="property">Property</param>
        void SaveChanges(IOpcProperty property);

        /// <summary>
        /// Save changes
        /// </summary>
        /// <param name="Object">Object</param>
        void SaveChanges(IOpcObject Object);

        /// <summary>
        /// Get free object number
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="objDef">Object definition</param>
        /// <returns>Number</returns>
        int GetFreeObjectNumber(IOpcObject owner, IOpcObjectDefinition objDef);

        #endregion

        #region Events

        /// <summary>
        /// Object deleted
        /// </summary>
        public event EventHandler<ObjectEventArgs> ObjectDeleted;

        /// <summary>
        /// Connection failed
        /// </summary>
        public event EventHandler<ConnectionFailArg> ConnectionFailed;

        #endregion
    }
}
