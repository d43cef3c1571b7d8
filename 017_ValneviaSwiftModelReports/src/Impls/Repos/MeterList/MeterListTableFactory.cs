/*
 * Converts the list of polled meters to and from two-column sheet rows (address, interface) and
 * merges an imported list into an existing one. Interface values are written and read back as
 * descriptions from the shared PollInterfaceHelper, which also supplies the legend. Parse stops at
 * the first bad cell, with a message giving that cell's 1-based row and column.
 */
using Valnevia.Swift.Model.Models.Uspd;
using Valnevia.Swift.Model.Models.Uspd.MeterList;
using Valnevia.Swift.Model.Reports.Mechanisms.RepoExportImport;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Impls.Repos.MeterList;

public class MeterListTableFactory : ExportFactory<Models.Uspd.MeterList.MeterList> {

  private readonly PollInterfaceHelper _pollInterfaceHelper = new PollInterfaceHelper();

  public MeterListTableFactory() {
    Titles = [Resources.Address, Resources.Interface];
  }

  public override IReadOnlyList<string> Titles { get; }

  public override string FirstSheetName => Resources.TableOfPollingMeters;


  public override IEnumerable<Legend> GetLegends () {
    yield return new Legend(Resources.Interface, _pollInterfaceHelper.Descriptions);
  }


  public override IEnumerable<Row> GetRows (Models.Uspd.MeterList.MeterList genericList) {
    foreach (var item in genericList.List) {
      yield return new Row([item.Address.ToString(), _pollInterfaceHelper.GetDescription(item.Interface)]);
    }
  }

  public override Models.Uspd.MeterList.MeterList Parse (IReadOnlyList<Row> rows) {
    // Empty input gives an empty list rather than an error.
    if (!rows.Any()) return new Models.Uspd.MeterList.MeterList();

    var result = new List<AddressAndInterface>();

    for (var i = 0; i < rows.Count; i++) {
      var row = rows[i];

      ushort address;
      try { address = ushort.Parse(row[0]); } catch { throw new Exception(GetErrorParseMessage(i, 0, row[0])); }

      UspdPollInterface pollInterface;
      try { pollInterface = _pollInterfaceHelper.GetValue(row[1]); } catch { throw new Exception(GetErrorParseMessage(i, 1, row[1])); }

      result.Add(new AddressAndInterface(address, pollInterface));
    }

    return new Models.Uspd.MeterList.MeterList(result);
  }

  /// <summary>
  /// Items of original keep their position but take the entry from other with the same address,
  /// where the first match wins. Entries of other whose addresses are not already present are then
  /// appended. For example, original [1:Plc1, 2:Rf] and other [2:Auto, 3:ZigBee] give [1:Plc1,
  /// 2:Auto, 3:ZigBee].
  /// </summary>
  public override Models.Uspd.MeterList.MeterList Merge (Models.Uspd.MeterList.MeterList original, Models.Uspd.MeterList.MeterList other) {
    var result = new List<AddressAndInterface>(original.List);

    for (var i = 0; i < original.List.Count; i++) {
      var origItem = result[i];
      var otherItem = other.List.FirstOrDefault(x => x.Address == origItem.Address);

      if (otherItem != null)
        result[i] = otherItem;
    }

    var listToAdd = other.List.Where(x => !result.Any(o => o.Address == x.Address));
    result.AddRange(listToAdd);

    return new Models.Uspd.MeterList.MeterList(result);
  }

  private string GetErrorParseMessage(int rowIndex, int columnIndex, string invaidValue) {
    // Indices are shifted by one so the message matches sheet numbering: row index 2 and column 0
    // are reported as row 3, column 1.
    return string.Format(Resources.InvalidValueOnRowAndColumn, rowIndex + 1, columnIndex + 1, invaidValue);
  }
}
