/*
 * Converts an authorization list to and from spreadsheet rows. GetRows writes serial number,
 * network address, access level text and old and new passwords in the same order as Titles, and
 * Parse reads cells back by those same column positions. The legend and both conversion directions
 * share one access level description helper, so text written out parses back to the same value.
 * Merge ignores the original and keeps only the imported list.
 */
using Valnevia.Swift.Model.Models.Uspd.AuthLists;
using Valnevia.Swift.Model.Objects.Devices.Uspd.Parameters.AuthLists;
using Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Impls.Repos.AuthLists;

public class AuthListTableFactory : ExportFactory<AuthList> {

  public override string FirstSheetName => Resources.AuthorizationList;

  public override IReadOnlyList<string> Titles => [Resources.SerialNumber, Resources.NetwotkAddress, Resources.AccessLevel, Resources.OldPassword, Resources.NewPassword];

  public override IEnumerable<Legend> GetLegends () {
    yield return new Legend(Resources.AccessLevel, EnumHelper.Descriptions);
  }

  public override IEnumerable<Row> GetRows (AuthList genericList) {
    // The access level is written as its description text, not its numeric value, so
    // ParseAccesLevel has to reverse that mapping.
    return genericList.Records.Select(x => new Row([x.SerialNumber, x.NetworkAddress.ToString(), EnumHelper.GetDescription(x.AccessLevel), x.OldPassword, x.NewPassword]));
  }

  public override AuthList Merge (AuthList original, AuthList other) {
    return other;
  }

  public override AuthList Parse (IReadOnlyList<Row> rows) {
    return new AuthList(rows.Select(x => new AuthRecord(x[0], ParseNetworkAddress(x[1]), ParseAccesLevel(x[2]), x[3], x[4])));
  }



  /// <summary>
  /// Any parse failure, such as empty, non-numeric or above 65535 text, becomes a FormatException
  /// that quotes the bad cell value.
  /// </summary>
  private static ushort ParseNetworkAddress (string value) {
    try {
      return ushort.Parse(value);
    } catch {
      throw new FormatException("Неверное значение сетевого адреса \"" + value + "\"");
    }
  }


  private static AccessLevelDlmsEnum ParseAccesLevel (string value) {
    try {
      return EnumHelper.GetValue(value);
    } catch {
      throw new Exception($"Неизвестный уровень доступа \"{value}\" из возможных \"{string.Join(", ", EnumHelper.Descriptions)}\"");
    }
  }

  static private AccessLevelDlmsEnumHelper EnumHelper => AccessLevelDlmsEnumHelper.Instance;
}
