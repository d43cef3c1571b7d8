/*
 * Four ways a channel's reservation can be set up.
 */
namespace Valnevia.Data
{
  public enum ChannelReservationType
  {
    ChannelToChannel,
    ChannelToKp,
    ChannelToEveryKp,
    ChannelToIncomingCallEventKp,
  }
}
