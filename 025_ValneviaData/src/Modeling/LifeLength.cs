/*
 * Lengths of a period: day, week or month.
 */
namespace Valnevia.Data.Modeling
{
  public enum LifeLength
  {
    Day,
    Week,
    Month
  }
}
