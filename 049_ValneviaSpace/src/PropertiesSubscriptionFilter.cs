/*
 * Pairs an object filter with a property filter to select the property changes of a subscription.
 */
using System;

namespace Valnevia.Space
{
    public readonly struct PropertiesSubscriptionFilter
    {
        public readonly ObjectsFilterEx ObjectsFilter;
        public readonly PropertiesFilter PropertiesFilter;

        public PropertiesSubscriptionFilter(ObjectsFilterEx objectsFilter, PropertiesFilter propertiesFilter)
        {
            // Both filters are required, and either one being null throws.
            ObjectsFilter = objectsFilter ?? throw new ArgumentNullException(nameof(objectsFilter));
            PropertiesFilter = propertiesFilter ?? throw new ArgumentNullException(nameof(propertiesFilter));
        }
    }
}
