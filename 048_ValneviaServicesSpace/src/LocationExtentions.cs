/*
 * Reads address parts from the HouseNumber, HousingUnit and ApartmentName properties of a location
 * object, with missing text read as an empty string, and formats them through AddressUtils into
 * display names. The street name comes from the location's parent, and a meter agent is resolved
 * to its device and then to the nearest Location above that device.
 */
using Valnevia.Data.Address;
using Valnevia.Data.Properties;
using Valnevia.Data.Space;
using System;

namespace Valnevia.Services.Space
{
    public static class LocationExtentions
    {
        public static string GetHouseName(this IReadOnlyObject location)
        {
            return AddressUtils.GetHouseName(location.Get<string>(PropertyType.HouseNumber, String.Empty));
        }

        public static string GetHouse(this IReadOnlyObject location)
        {
            // Returns the raw house number, unlike GetHouseName, which formats it through
            // AddressUtils.
            return location.Get<string>(PropertyType.HouseNumber, String.Empty);
        }

        public static string GetHousingName(this IReadOnlyObject location)
        {
            return AddressUtils.GetHousingName(location.Get<string>(PropertyType.HousingUnit, String.Empty));
        }

        public static string GetApartmentName(this IReadOnlyObject location)
        {
            return AddressUtils.GetApartmentName(location.Get<string>(PropertyType.ApartmentName, String.Empty));
        }

        public static string GetApartment(this IReadOnlyObject location)
        {
            return location.Get<string>(PropertyType.ApartmentName, String.Empty);
        }

        public static string GetLocationStreetName(this IReadOnlyObject location)
        {
            // Only objects whose definition is a Location are accepted; any other object throws
            // ArgumentException.
            if (!location.Definition.Is(ObjectConsts.Location))
                throw new ArgumentException(nameof(location));
            var street = location.Parent();
            // The street prefix is added only when the direct parent is a Street; otherwise the
            // result is an empty string.
            if (street.Is(ObjectConsts.Street))
                return $"{Resources.StreetShort} {street.Name}";
            return String.Empty;
        }

        public static string GetLocationWithStreetName(this IReadOnlyObject location)
        {
            if (!location.Definition.Is(ObjectConsts.Location))
                throw new ArgumentException(nameof(location));
            // Joins the street part and the formatted house, housing and apartment part through
            // AddressUtils.
            return AddressUtils.ConcatLocationParts(location.GetLocationStreetName(), location.GetLocationName());
        }

        public static string GetLocationName(this IReadOnlyObject location)
        {
            if (!location.Definition.Is(ObjectConsts.Location))
                throw new ArgumentException(nameof(location));            
            return AddressUtils.GetLocationName(
                location.Get<string>(PropertyType.HouseNumber, String.Empty), 
                location.Get<string>(PropertyType.HousingUnit, String.Empty), 
                location.Get<string>(PropertyType.ApartmentName, String.Empty), 
                location.Get<BuildingType>(PropertyType.BuildingType));
        }

        /// <summary>
        /// Throws if the object is not an agent, returns default(O) when the agent has no device,
        /// and otherwise returns the nearest Location found by searching upward from the device.
        /// </summary>
        public static O GetLocationFromMeterAgent<O>(this O meterAgent) where O : IReadOnlyObject
        {
            if (!meterAgent.IsAgent())
                throw new ArgumentException(nameof(meterAgent));
            var meter = meterAgent.GetDevice<O>();
            if (meter == null)
                return default(O);
            return meter.GetParentOfTypeRecursive<O>(ObjectConsts.Location);
        }                
    }
}
