/*
 * Balance group kinds numbered from 1, so 0 is not a defined value.
 */
namespace Valnevia.Data.Balance
{
  public enum BalanceGroupType
  {
    SubstBalance = 1,
    FiderLosses = 2,
    UserGroup = 3,
  }
}
