/*
 * Builds readable location strings from street, house, housing and apartment parts. Each non-empty
 * part except the street and a private-house apartment gets a short prefix from the resources, and
 * ConcatLocationParts joins the non-empty pieces with ", ". The building type decides which parts
 * appear and how they are labelled.
 */
using System.Linq;
using System.Text;
using Valnevia.Data.Properties;
using Valnevia.Data.Space;

namespace Valnevia.Data.Address
{
  public static class AddressUtils
  {
    /// <summary>
    /// The street is passed as is, without the street prefix that GetStreetName would add.
    /// </summary>
    public static string GetLocationName(string street, string houseNumber, string housing, string apartment, BuildingType buildingType)
    {
      return ConcatLocationParts(
        street,
        GetLocationName(houseNumber, housing, apartment, buildingType));
    }

    public static string GetLocationName(string houseNumber, string housing, string apartment, BuildingType buildingType)
    {
      switch (buildingType)
      {
        case BuildingType.PrivateHouse:
          // A private house without an apartment yields only house and housing, e.g. "<house
          // prefix> 5, <housing prefix> 2".
          if (string.IsNullOrEmpty(apartment))
          {
            return ConcatLocationParts(
              GetHouseName(houseNumber),
              GetHousingName(housing));
          }
          // In a private house the apartment text is appended raw, with no apartment prefix.
          return ConcatLocationParts(
            GetHouseName(houseNumber),
            GetHousingName(housing),
            apartment);
        case BuildingType.Electroinstallation:
          // Only the house number is returned, unprefixed; housing and apartment are ignored.
          return houseNumber;
        case BuildingType.ApartamentHouse:
        // Any other enum value is treated like an apartment house.
        default:
          return ConcatLocationParts(
            GetHouseName(houseNumber),
            GetHousingName(housing),
            GetApartmentName(apartment));
      }


    }
    public static string ConcatLocationParts(params string[] parts)
    {
      // The capacity is the total length of the parts plus 3 per part, enough for every ", "
      // separator; null parts count as 0.
      var sb = new StringBuilder(parts.Sum(p => p?.Length ?? 0) + parts.Length * 3);
      var first = true;
      foreach (string p in parts)
      {
        if (!string.IsNullOrEmpty(p))
        {
          // The separator goes only between kept parts, so null or empty parts leave no doubled
          // commas: ("A", null, "B") gives "A, B", and all empty parts give "".
          if (!first)
          {
            sb.Append(", ");
          }
          first = false;
          sb.Append(p);
        }
      }

      return sb.ToString();
    }
    public static string GetHouseName(string house)
    {
      // A null or empty value gives "", which ConcatLocationParts then skips.
      return !string.IsNullOrEmpty(house) ? Resources.HouseShort + " " + house : string.Empty;
    }

    public static string GetHousingName(string housing)
    {
      return !string.IsNullOrEmpty(housing) ? Resources.HousingShort + " " + housing : string.Empty;
    }

    public static string GetApartmentName(string apartment)
    {
      return !string.IsNullOrEmpty(apartment) ? Resources.ApartmentShort + " " + apartment : string.Empty;
    }

    public static string GetStreetName(string street)
    {
      return !string.IsNullOrEmpty(street) ? Resources.StreetShort + " " + street : string.Empty;
    }
  }
}
