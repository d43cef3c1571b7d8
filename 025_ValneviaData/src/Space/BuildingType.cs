/*
 * Building kinds; AddressUtils uses them to choose which address parts appear.
 */
using System.ComponentModel;

namespace Valnevia.Data.Space
{
  public enum BuildingType
  {
    [Description("Частный дом")] PrivateHouse,
    [Description("Многоквартирный дом")] ApartamentHouse,
    [Description("Электроустановка")] Electroinstallation
  }
}
