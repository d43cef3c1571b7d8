using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using System;
using System.Collections.Generic;

namespace Valnevia.Services.Space.Writers
{
    /// <summary>
    /// Space writer
    /// </summary>
    /// <typeparam name="O">Object</typeparam>
    /// <typeparam name="P">Property</typeparam>
    /// <typeparam name="L">Link</typeparam>
    public interface ISpaceWriter<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        /// <summary>
        /// Rewrites property
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="property">Property</param>
        /// <param name="newValue">New value</param>
        /// <param name="newQuality">New quality</param>
        /// <param name="newTimestamp">New timestamp</param>
        void WriteProperty(object source, P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp);

        /// <summary>
        /// Rewrites properties
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="updates">Updates</param>
        void WriteProperties(object source, params (P property, object newValue, Quality newQuality, DateTimeOffset newTimestamp)[] updates);

        /// <summary>
        /// Renames object
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="object">Object</param>
        /// <param name="name">Name</param>
        void Rename(object source, O @object, string name);

        /// <summary>
        /// Renames objects
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="updates">Updates</param>
        void Rename(object source, params (O @object, string name)[] updates);

        /// <summary>
        /// Adds object
        /// </summary>
        /// <param name="where">Parent</param>
        /// <param name="what">Object description</param>
        /// <returns>Added object</returns>
        O Add(O where, IObjectDefinition what);

        /// <summary>
        /// Adds objects
        /// </summary>
        /// <param name="where">Parent</param>
        /// <param name="what">Object description</param>
        /// <returns>Added objects</returns>
        IReadOnlyList<O> Add(O where, IEnumerable<IObjectDefinition> what);
        
        /// <summary>
        /// Adds timed links in one call. Each tuple gives a link with its start, end and rate, so
        /// one link can hold several active periods, each with its own rate.
        /// </summary>
        void Add(params (L link, DateTimeOffset from, DateTimeOffset to, double asset)[] updates);

        /// <summary>Adds objects as dynamics</summary>
        /// <param name="where">Node where to add</param>
        /// <param name="what">Objects to add</param>
        /// <returns>A list of added objects</returns>
        IReadOnlyList<O> Add(O @where, params (IObjectDefinition what, string name, PropertyArgs[] args)[] what);

        /// <summary>
        /// Adds objects as profiles
        /// </summary>
        /// <param name="where">Node where to add</param>
        /// <param name="what">Objects to add</param>
        /// <returns>A list of added objects</returns>
        IReadOnlyList<O> Add(O @where, params (IObjectDefinition definition, string name, PropertyArgs[] properties, double asset, TimeInterval time)[] what);

        /// <summary>
        /// Adds objects
        /// </summary>
        /// <param name="what">Objects</param>
        /// <returns>New objects</returns>
        IReadOnlyList<O> Add(params AddSpaceObjectsArgs<O>[] what);

        /// <summary>
        /// Adds history items
        /// </summary>
        /// <param name="updates">Updates</param>
        void AddToHistory(params PropertyHistoryItem<P>[] updates);

        /// <summary>
        /// Deletes objects
        /// </summary>
        /// <param name="what">Objects</param>
        void Delete(params O[] what);

        /// <summary>Deletes links</summary>
        /// <param name="what">List of links to delete</param>
        void Delete(params L[] what);

        /// <summary>Deactivate objects</summary>
        /// <param name="what">List of objects to deactivate</param>
        void Deactivate(params (O @object, DateTimeOffset timestamp)[] what);

        /// <summary>
        /// Updates history items already written for properties. All changes are passed as one
        /// array, not as params, so callers must build the array even for a single update.
        /// </summary>
        void UpdateHistory(PropertyHistoryItemUpdate<P>[] updates);

        /// <summary>Deactivate links</summary>
        /// <param name="what">List of links to deactivate</param>
        void Deactivate(params (L link, DateTimeOffset timestamp)[] what);

        /// <summary>Change links</summary>
        /// <param name="updates">List of link changes (specify values to be changed)</param>
        void Change(params (L link, DateTimeOffset timestamp, double? a, DateTimeOffset? from, DateTimeOffset? to)[] updates);

        /// <summary>
        /// Deletes physical representation
        /// </summary>
        /// <param name="times">Objects</param>
        void Delete(params (L link, DateTimeOffset time)[] times);

        /// <summary>
        /// Deletes history items by identifier. Unlike the other Delete overloads this returns an
        /// int, which tells the caller how many of the given items were removed. It may be fewer
        /// than requested when some are not found.
        /// </summary>
        int Delete(params PropertyHistoryItemId<P>[] what);

        /// <summary>
        /// Links objects
        /// </summary>
        /// <param name="updates">Updates</param>
        /// <returns>Created links</returns>
        IReadOnlyList<L> Link(params (O source, O target, double asset, DateTimeOffset from, DateTimeOffset to)[] updates);

        /// <summary>
        /// Adds properties
        /// </summary>
        /// <param name="what">Arguments</param>
        /// <returns>New properties</returns>
        IReadOnlyList<P> AddProperties(params (O @object, PropertyArgs[] args)[] what);
    }
}
