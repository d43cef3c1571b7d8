/*
 * Relay schedule limits: a period from 4 to 10, and at most 99 records.
 */
namespace Valnevia.Data.Schedule.Relay
{
  public static class Consts
  {
    public const int MinSchedulePeriod = 4;
    public const int MaxSchedulePeriod = 10;
    public const int MaxRecordsCount = 99;
  }
}
