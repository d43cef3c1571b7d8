/*
 * XML-serializable shape of a tariff calendar. A day holds a tariff number for each hour, a week
 * lists day indexes, and a season has a start time and a week index. The calendar holds named
 * arrays of days, weeks and seasons.
 */
using System;

namespace Valnevia.Data.Tariffs
{
  public static class XmlSerialization
  {
    [Serializable]
    public class Day
    {
      public int[] HoursTariffs { get; set; }
      public string Name { get; set; }
    }

    [Serializable]
    public class Week
    {
      public string Name { get; set; }
      public int[] DaysIndexes { get; set; }
    }

    [Serializable]
    public class Season
    {
      public string Name { get; set; }
      public DateTime StartTime { get; set; }
      public int WeekIndex { get; set; }
    }

    public class Calendar
    {
      public Day[] Days { get; set; }
      public Week[] Weeks { get; set; }
      public Season[] Seasons { get; set; }
      public string Name { get; set; }
    }
  }
}
