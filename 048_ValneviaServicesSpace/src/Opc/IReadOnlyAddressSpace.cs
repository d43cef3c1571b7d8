using Valnevia.Data.Space.Opc;
using System;
using System.Collections.Generic;

namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// Adress space
    /// </summary>
    public interface IReadOnlyAddressSpace
    {
        #region Properties

        /// <summary>
        /// Connection string
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Root
        /// </summary>
        IOpcObject Root { get; }

        /// <summary>
        /// Dictionary
        /// </summary>
        IOpcSpaceDictionary Dictionary { get; }

        /// <summary>
        /// Properties
        /// </summary>
        IEnumerable<IOpcProperty> Properties { get; }

        /// <summary>
        /// Objects
        /// </summary>
        IEnumerable<IOpcObject> Objects { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="dictionary">Dictionary</param>
        void Load(IOpcSpaceDictionary dictionary);

        /// <summary>
        /// Object by ID
        /// </summary>
        /// <param name="id">Object identifier</param>
        /// <returns>OPC object</returns>
        IOpcObject ObjectByID(int id);

        /// <summary>
        /// Property by ID
        /// </summary>
        /// <param name="id">Property identifier</param>
        /// <returns>OPC property</returns>
        IOpcProperty PropertyByID(int id);

        #endregion

        #region Events

        /// <summary>
        /// Is triggered when object is created
        /// </summary>
        public event EventHandler<ObjectCreatedArgs> ObjectCreated;

        #endregion
    }
}
