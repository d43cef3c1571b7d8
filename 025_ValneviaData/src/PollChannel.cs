/*
 * Which channel a poll uses: main, first reserve or second reserve.
 */
namespace Valnevia.Data
{
  public enum PollChannel
  {
    Main,
    FirstReserve,
    SecondReserve,
  }
}
