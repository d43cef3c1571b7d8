using Valnevia.Data.Space;
using System;
using System.Collections.Generic;

namespace Valnevia.Services.Space.Readers
{
    /// <summary>
    /// Space reader
    /// </summary>
    /// <typeparam name="O">Object</typeparam>
    /// <typeparam name="P">Property</typeparam>
    /// <typeparam name="L">Link</typeparam>
    public interface ISpaceReader<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        /// <summary>
        /// Loads root objects
        /// </summary>
        /// <returns>Roots</returns>
        O[] LoadRoots();

        /// <summary>
        /// Loads all space.
        /// </summary>
        /// <returns>Searched count</returns>
        int LoadAllSpace();

        /// <summary>
        /// Loads properties
        /// </summary>
        /// <param name="objects">Objects</param>
        /// <returns>Searched count</returns>
        int LoadProperties(IEnumerable<O> objects);

        /// <summary>
        /// Loads properties
        /// </summary>
        /// <param name="object">Object</param>
        void LoadProperties(O @object);

        /// <summary>
        /// Loads values of property
        /// </summary>
        /// <param name="property">PProperty</param>
        /// <returns>Values</returns>
        PropertyValue[] LoadValues(P property);

        /// <summary>
        /// Loads values of property
        /// </summary>
        /// <param name="properties">Properties</param>
        /// <returns>Values</returns>
        PropertyValue[] LoadValues(IEnumerable<P> properties);

        /// <summary>
        /// Loads links
        /// </summary>
        /// <param name="object">Object</param>
        void LoadLinks(O @object);

        /// <summary>
        /// Loads links
        /// </summary>
        /// <param name="objects">Objects</param>
        void LoadLinks(IEnumerable<O> objects);

        /// <summary>
        /// Loads incoming links
        /// </summary>
        /// <param name="object">Object</param>
        void LoadIncomingLinks(O @object);

        /// <summary>
        /// Loads incoming links
        /// </summary>
        /// <param name="objects">Object</param>
        void LoadIncomingLinks(IEnumerable<O> objects);

        /// <summary>
        /// Loads objects
        /// </summary>
        /// <param name="ids">Identifiers</param>
        /// <returns>Objects</returns>
        O[] LoadObjects(IEnumerable<int> ids);

        /// <summary>
        /// The count of objects in Space3.
        /// </summary>
        /// <returns>Objects count</returns>
        long GetObjectsCount();

        /// <summary>
        /// Get object by provided identifier.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <returns>Object.</returns>
        O GetObjectById(int id);

        /// <summary>
        /// Retrieves links by provided identifiers.
        /// </summary>
        /// <param name="ids">Identifiers.</param>
        /// <returns>Links.</returns>
        IReadOnlyList<L> GetLinksByIds(IEnumerable<int> ids);

        /// <summary>
        /// Gets objects by provided identifiers.
        /// </summary>
        IReadOnlyList<O> GetObjectsByIds(IEnumerable<int> ids);

        /// <summary>
        /// Retrieves objects by provided object definitions.
        /// </summary>
        /// <param name="definitionIds">Identifiers of objects description.</param>
        /// <returns>List of objects.</returns>
        IReadOnlyList<O> GetObjectsByTypes(IEnumerable<int> definitionIds);

        /// <summary>
        /// Gets properties by provided identifiers.
        /// </summary>
        /// <param name="ids">Identifiers.</param>
        /// <returns>List of properties.</returns>
        IReadOnlyList<P> GetPropertiesByIds(IEnumerable<int> ids);

        /// <summary>
        /// Gets list of properties by provided <see cref="PropertyType"/>
        /// </summary>
        /// <param name="propertyType">The type of property to query.</param>
        /// <returns>List of properties.</returns>
        IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType);

        /// <summary>
        /// Gets objects by provided Guid identifiers.
        /// </summary>
        /// <param name="ids">List of identifiers</param>
        /// <returns>List of objects</returns>
        IReadOnlyList<O> GetObjectsByGlobalIds(Guid[] ids);
    }
}
