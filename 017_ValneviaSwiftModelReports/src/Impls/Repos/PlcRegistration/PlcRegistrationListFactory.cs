/*
 * Converts the PLC registration list to and from sheet rows of serial number, network address and
 * device type. The device type legend and both conversion directions share one description helper.
 * Parse builds every item at once through ToArray, so a bad address or unknown device type text
 * fails during the call itself. Merge discards the original and keeps only the imported list.
 */
using Valnevia.Swift.Model.Helpers;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Model.Models.PLC;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.PLC.DlmsModel;
using Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;

namespace Valnevia.Swift.Model.Reports.Impls.Repos.PlcRegistration;

public class PlcRegistrationListFactory : ExportFactory<PlcRegistrationList> {

  public override string FirstSheetName => Resources.RegistrationList + " " + Resources.PlcInterface;

  public override IReadOnlyList<string> Titles => [Resources.SerialNumber, Resources.NetwotkAddress, Resources.DeviceType];

  public override IEnumerable<Legend> GetLegends () {
    yield return new Legend(Resources.DeviceType, VendorTypeExcelHelper.Instance.Descriptions);
  }


  public override IEnumerable<Row> GetRows (PlcRegistrationList genericList) {
    return genericList.Records.Select(x => new Row([x.SerialNumber, x.NetworkAddress.ToString(), VendorTypeExcelHelper.Instance.GetDescription(x.VendorType)]));
  }

  public override PlcRegistrationList Merge (PlcRegistrationList original, PlcRegistrationList other) {
    return other;
  }


  public override PlcRegistrationList Parse (IReadOnlyList<Row> rows) {
    return new PlcRegistrationList(rows.Select(x => new PlcRegistrationListItem(x[0], ParseNetworkAddress(x[1]), ParseVendorType(x[2]))).ToArray());
  }


  private static ushort ParseNetworkAddress (string value) {
    try {
      return ushort.Parse(value);
    } catch {
      // Any unparsable address, whether empty, non-numeric or above 65535, is reported as a
      // FormatException that quotes the cell text.
      throw new FormatException($"{Resources.BadNetworkAddress} \"" + value + "\"");
    }
  }

  private static VendorType ParseVendorType (string value) {
    try {
      return VendorTypeExcelHelper.Instance.GetValue(value);
    } catch {
      // The message lists every accepted description so the user can see which text is expected.
      throw new Exception(string.Format(Resources.UnknownDeviceTypeFrom, value, string.Join(", ", VendorTypeExcelHelper.Instance.Descriptions)));
    }
  }


  /// <summary>
  /// Singleton description holder for vendor types. Three known vendors map to resource texts, and
  /// any other value falls back to its enum name, so GetRows never throws for an unlisted vendor.
  /// </summary>
  private class VendorTypeExcelHelper : EnumDescriptionHolder<VendorType> {

    static public VendorTypeExcelHelper Instance { get; } = new VendorTypeExcelHelper();

    public override string GetDescription(VendorType value) {
      return value switch {
        VendorType.Valnevia => Resources.VendorTypeValneviaExcelMatch,
        VendorType.EnergomeraCE => Resources.VendorTypeEnergomeraExcelMatch,
        VendorType.Energomera2024 => Resources.VendorTypeEnergomera2024ExcelMatch,
        _ => value.ToString(),
      };
    }
  }
}
