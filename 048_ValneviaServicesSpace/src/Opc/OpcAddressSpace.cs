/*
 * Binds the generic address-space base to the concrete OPC object, reference-object and property
 * types by handing the base constructor three static factories that build them from id, number,
 * name, description and definition values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    public class OpcAddressSpace : OpcAddressSpaceBase<OpcObject, OpcReferenceObject, OpcProperty>
    {
        /// <summary>
        /// Same as the overload below, but passes null in place of a connection creator.
        /// </summary>
        public OpcAddressSpace(string connectionString, ILogger logger)
            : base(connectionString, CreateObject, CreateRefObject, CreateProperty, logger, null)
        { }
        public OpcAddressSpace(string connectionString, ILogger logger, Func<string, IDbConnection> connectionCreator)
            : base(connectionString, CreateObject, CreateRefObject, CreateProperty, logger, connectionCreator) { }
        /// <summary>
        /// Each call gives the new object its own empty property list, and leaves the two other
        /// constructor slots null.
        /// </summary>
        private static OpcObject CreateObject(
            int id, int number, string name, string description, IOpcObjectDefinition definition)
        {
            return new OpcObject(id, number, name, description, null, new List<IOpcProperty>(), definition, null);
        }
        /// <summary>
        /// Built exactly like CreateObject, only as an OpcReferenceObject.
        /// </summary>
        private static OpcReferenceObject CreateRefObject(
            int id, int number, string name, string description, IOpcObjectDefinition definition)
        {
            return new OpcReferenceObject(id, number, name, description, null, new List<IOpcProperty>(), definition, null);
        }
        /// <summary>
        /// Forwards every argument unchanged to the OpcProperty constructor.
        /// </summary>
        private static OpcProperty CreateProperty(
            int id, OpcObject owner, IOpcPropertyDefinition definition, object value, DateTime timestamp, Quality quality, bool updated, SeasonType season)
        {
            return new OpcProperty(id, owner, definition, value, timestamp, quality, updated, season);
        }
    }
}
