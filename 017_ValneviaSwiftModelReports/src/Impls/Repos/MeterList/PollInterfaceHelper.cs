/*
 * Maps each poll interface value to the fixed text used in meter list sheets, and the meter list
 * factory reverses this text through the base class when parsing. Values outside the listed cases
 * throw ArgumentOutOfRangeException.
 */
using Valnevia.Swift.Model.Helpers;
using Valnevia.Swift.Model.Models.Uspd;

namespace Valnevia.Swift.Model.Reports.Impls.Repos.MeterList;

public class PollInterfaceHelper : EnumDescriptionHolder<UspdPollInterface> {
  public override string GetDescription(UspdPollInterface value) {
    return value switch {
      UspdPollInterface.Auto => "Авто",
      UspdPollInterface.Plc1 => "PLC-1",
      UspdPollInterface.Plc2 => "PLC-2",
      UspdPollInterface.Rf => "RF",
      UspdPollInterface.Rs485_1 => "RS485-1",
      UspdPollInterface.Rs485_2 => "RS485-2",
      UspdPollInterface.Rs485_3 => "RS485-3",
      UspdPollInterface.ZigBee => "ZigBee",
      _ => throw new ArgumentOutOfRangeException(nameof(value))
    };
  }
}
