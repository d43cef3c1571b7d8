/*
 * Builds DLMS/COSEM command files as XML byte arrays and parses the reply files back into result
 * objects. Each writer calls CreateDocument to make the declaration and a DlmsCosemCommand root
 * carrying the command ID and numeric type. It then builds a command element named by
 * CommandType.Description() with Item children, and FinishDocument attaches everything and saves
 * it in the declared windows-1251 encoding. Each reader loads the bytes into an XPathDocument,
 * reads the root's SerialNumber, and calls CheckCommandAttributes to require a single root without
 * ErrMsg. It then selects the command element with GetXpathByCommand and walks its Item children.
 * The class keeps no state beyond constants and the encoding provider registered once in the
 * static constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Common.Strings;
using Grid;
using VELRENIA;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using VELRENIA.Model.DLMS.Schedule;
using VELRENIA.Utils;
using Valnevia.Swift.Model.Core.Commands.Results;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Strings.Properties;
using Module = VELRENIA.Model.DLMS.Module;
using PropertyExtensions = Grid.PropertyExtensions;
using Resources = Valnevia.Swift.Strings.Properties.Resources;
using CommandType = VELRENIA.Model.DLMS.CommandSerializer.CommandType;

namespace Valnevia.Swift.Model.Core
{
	/// <summary>
	/// Сериализация и десериализация команд в формат комадного файла.
	/// </summary>
	internal static class CommandSerializer
	{
		/// <summary>
		/// Public error codes; ObjectNotExistsError has the same value as the string
		/// ObjectNotExist, which is what selective-get replies are filtered on.
		/// </summary>
		public const int ObjectNotExistsError = 4;
		public const int WriteProtectedError = 3;
		/// <summary>
		/// Serves two roles: the default for WriteYearSchedule bounds meaning "delete nothing", and
		/// the error code reported when a failed reply gives no ErrCode of its own.
		/// </summary>
		public const int NoIndex = -1;
		/// <summary>
		/// Kept as a string because FilterErrorCodes is compared against errorCode.ToString().
		/// </summary>
		const string ObjectNotExist = "4";
		/// <summary>
		/// Attribute and element names shared by the writers and the readers, so changing one
		/// alters both the produced and the accepted file format.
		/// </summary>
		const string CommandIdAttr = "ID";
		const string CommandTypeAttr = "Type";
		const string ItemCIDAttr = "CID";
		const string ItemLNAttr = "LN";
		const string ItemAttAttr = "Att";
		const string ItemErrCodeAttr = "ErrCode";
		const string ItemErrMsgAttr = "ErrMsg";
		const string ItemNameAttr = "Name";
		const string ItemTimestampAttr = "TimeStamp";
		const string ItemValueDataTypeAttr = "DataType";
		const string ItemDoNotGroupAttr = "DoNotGroup";
		const string ItemCaptureObjectsAttr = "CaptureObjects";
		const string ItemCloseSessionAttr = "CloseSession";
		const string FileNameAttr = "FileName";
		const string IndexAttr = "Index";
		const string ModuleAttr = "Module";
		const string ImportFileNameAttr = "ImportFileName";
		const string SerialNumberAttr = "SerialNumber";
		const string DlmsCosemCommandNode = "DlmsCosemCommand";
		const string DlmsCosemItemNode = "Item";
		/// <summary>
		/// Relative XPath steps, evaluated from an Item node, locating the column definitions and
		/// rows of a selective-get table.
		/// </summary>
		const string DlmsCosemColumnNode = "Columns/Column";
		const string DlmsCosemRowNode = "Rows/Row";
		const string DlmsCosemCellNode = "Cell";
		/// <summary>
		/// Absolute paths to the command element under the root, one per CommandType, chosen by
		/// GetXpathByCommand.
		/// </summary>
		const string DlmsCosemSetCommandNode = "/DlmsCosemCommand/SET";
		const string DlmsCosemGetCommandNode = "/DlmsCosemCommand/GET";
		const string DlmsCosemSelectiveGetCommandNode = "/DlmsCosemCommand/SELECTIVE_GET";
		const string DlmsCosemActionCommandNode = "/DlmsCosemCommand/ACTION";
		const string DlmsCosemImageCommandNode = "/DlmsCosemCommand/IMAGE";
		const string DlmsCosemCorrectTimeCommandNode = "/DlmsCosemCommand/CORRECT_TIME";
		
		/// <summary>
		/// Written into the XML declaration; XmlDocument.Save encodes the output using it, which is
		/// why the code-page provider must be registered.
		/// </summary>
		const string XmlCodePage = "WINDOWS-1251";

		/// <summary>
		/// Selective-get items whose ErrCode parses to one of these are dropped instead of
		/// reported; ErrCode "04" parses to 4, becomes "4" and is therefore filtered too.
		/// </summary>
		static readonly IEnumerable<string> FilterErrorCodes = new[] {ObjectNotExist};

		// The command files are windows-1251, a code page .NET has only through this provider.
		static CommandSerializer() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

		/// <summary>
		/// Builds a SET file with one Item at a fixed address whose value is "1" and which requests
		/// closing the session, named with the localized restart text.
		/// </summary>
		public static byte[] RestartDevice(int id)
		{
			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.SET, out output, out root);						
				
			var command = output.CreateElement(CommandType.SET.Description());
			command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
			
			// The address text is parsed by ParameterFactory so its class id, logical name and
			// attribute can be written back as separate attributes.
			var address = ParameterFactory.Create("CID=1;LN=1.0.128.50.0.255;Att=2");
			var item = output.CreateElement(DlmsCosemItemNode);
			item.SetAttribute(ItemCIDAttr, address.ClassId.ToString());
			item.SetAttribute(ItemLNAttr, address.LogicalName.AsString);
			item.SetAttribute(ItemAttAttr, address.Attribute.ToString());
			// CloseSession is set unconditionally here, whereas for other SET items SetObis copies
			// it only when the parameter definition provides it.
			item.SetAttribute(ItemCloseSessionAttr, "1");
			item.SetAttribute(ItemNameAttr, Resources.RestartingDevice);
			item.InnerText = "1";
			command.AppendChild(item);
			
			return FinishDocument(root, command, output);
		}

        /// <summary>
        /// Builds an ACTION file with one Item at the relay's class id and logical name, with Att
        /// set to 2; DisconnectRelay is identical apart from using 1.
        /// </summary>
        internal static byte[] ReconnectRelay(int id, Device device, RelayModule relay)
        {
            XmlDocument output;
            XmlElement root;
            CreateDocument(id, CommandType.ACTION, out output, out root);

            var command = output.CreateElement(CommandType.ACTION.Description());
            // Only the class id and logical name come from the relay state; the attribute number
            // is replaced, so the relay's own attribute is not used.
            var address = new ParameterAddress(relay.ObjectState.Address.ClassId,
                                               relay.ObjectState.Address.LogicalName,
                                               2);
            var item = CreateCommandElement(output, address, string.Format("Reconnect {0}", relay.Name));

            command.AppendChild(item);

            return FinishDocument(root, command, output);
        }

        /// <summary>
        /// Counterpart of ReconnectRelay with Att 1; no TimeStamp attribute is written on the
        /// ACTION element.
        /// </summary>
        internal static byte[] DisconnectRelay(int id, Device device, RelayModule relay)
        {
            XmlDocument output;
            XmlElement root;
            CreateDocument(id, CommandType.ACTION, out output, out root);

            var command = output.CreateElement(CommandType.ACTION.Description());
            var address = new ParameterAddress(relay.ObjectState.Address.ClassId,
                                               relay.ObjectState.Address.LogicalName,
                                               1);
            var item = CreateCommandElement(output, address, string.Format("Disconnect {0}", relay.Name));

            command.AppendChild(item);

            return FinishDocument(root, command, output);
        }

	    /// <summary>
	    /// Same layout as RestartDevice but at a different fixed logical name and with the
	    /// localized energy-reset text as the item name.
	    /// </summary>
	    public static byte[] ResetEnergy(int id)
		{
		    XmlDocument output;
		    XmlElement root;
		    CreateDocument(id, CommandType.SET, out output, out root);

		    var command = output.CreateElement(CommandType.SET.Description());
		    command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

		    var address = ParameterFactory.Create("CID=1;LN=1.0.128.50.1.255;Att=2");
		    var item = output.CreateElement(DlmsCosemItemNode);
		    item.SetAttribute(ItemCIDAttr, address.ClassId.ToString());
		    item.SetAttribute(ItemLNAttr, address.LogicalName.AsString);
		    item.SetAttribute(ItemAttAttr, address.Attribute.ToString());
		    item.SetAttribute(ItemCloseSessionAttr, "1");
		    item.SetAttribute(ItemNameAttr, Resources.ResettingEnergy);
		    item.InnerText = "1";
		    command.AppendChild(item);

		    return FinishDocument(root, command, output);
		}

	    /// <summary>
	    /// Builds a SET file for one parameter, encoding the given value with the parameter's
	    /// definition instead of the device's stored value.
	    /// </summary>
	    public static byte[] Write(int id, Device device, ParameterAddress address, object value)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}

			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.SET, out output, out root);						
				
			var command = output.CreateElement(CommandType.SET.Description());
			command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

			// The address must exist in the device's parameter set; an unknown address aborts with
			// SwiftException before anything is returned.
			var parameter = device.Get(address);
            if (parameter == null)
			{
				throw new SwiftException(Resources.LogicErrorInProgram);
			}

		    var item = output.CreateElement(DlmsCosemItemNode);
            SetObis(parameter, item);

			// Boolean results of EncodedValue are normalised to digits, case-insensitively: "True"
			// becomes "1", "FALSE" becomes "0"; any other text is written unchanged.
			var resultValue = PropertyExtensions.EncodedValue(parameter.Definition, value);
			if (string.Compare("true", resultValue, true) == 0)
			{
				resultValue = "1";
			}
			else if (string.Compare("false", resultValue, true) == 0)
			{
				resultValue = "0";
			}
			item.InnerText = resultValue;
	
			command.AppendChild(item);
			
			return FinishDocument(root, command, output);
		}

		/// <summary>
		/// Builds one command of the given type covering several addresses; for SET the device's
		/// current values are encoded as item text, for other types items carry only the address
		/// attributes.
		/// </summary>
		public static byte[] Write(int id, Device device, IEnumerable<ParameterAddress> addresses, CommandType commandType, DateTime? begin = null, DateTime? end = null)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}

			if (addresses == null)
			{
				throw new ArgumentNullException("addresses");
			}

			XmlDocument output;
			XmlElement root;
			CreateDocument(id, commandType, out output, out root);									

			var command = output.CreateElement(commandType.Description());
			// Begin and End bounds, formatted with the invariant culture, are written only for
			// SELECTIVE_GET and only when supplied; for other types they are ignored.
			if (commandType == CommandType.SELECTIVE_GET)
			{
                if (begin != null)
                {
                    command.SetAttribute("Begin", begin.Value.ToString(CultureInfo.InvariantCulture));
                }

                if (end != null)
                {
                    command.SetAttribute("End", end.Value.ToString(CultureInfo.InvariantCulture));
                }
			}

			command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

			// Addresses the device does not know are skipped silently, and for SET so are
			// parameters with a null value, so an empty or fully filtered input still yields a
			// command element with no items.
			foreach (var address in addresses)
			{
				var parameter = device.Get(address);
				if (parameter == null)
			    {
					continue;
				}

				if (commandType == CommandType.SET && parameter.Value == null)
				{
					continue;
				}

				var item = output.CreateElement(DlmsCosemItemNode);

				// An address with class id 0 produces no Item in the output.
				if (address.ClassId != 0)
				{
					SetObis(parameter, item);
					// Same true/false-to-digit normalisation as the single-value Write.
					if(commandType == CommandType.SET)
					{
						var resultValue = PropertyExtensions.EncodedValue(parameter.Definition, parameter.Value);
						if (string.Compare("true", resultValue, true) == 0)
						{
							resultValue = "1";
						}
						else if (string.Compare("false", resultValue, true) == 0)
						{
							resultValue = "0";
						}
						item.InnerText = resultValue;
					}					
					
					command.AppendChild(item);
				}
			}
			
			return FinishDocument(root, command, output);
		}

		/// <summary>
		/// Builds an IMAGE file whose command element carries the firmware bytes as text, an empty
		/// FileName and the module number as an integer string.
		/// </summary>
		public static byte[] UpdateFirmware(int id, byte[] firmware, Module module)
		{
			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.IMAGE, out output, out root);						
				
			var command = output.CreateElement(CommandType.IMAGE.Description());
			command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
			command.SetAttribute(FileNameAttr, string.Empty);
			command.SetAttribute(ModuleAttr, Convert.ToString((int)module));
			// BitConverter.ToString gives "0A-1B-FF" for three bytes; replacing the dashes yields
			// "0A 1B FF". An empty array gives empty text.
			command.InnerText = BitConverter.ToString(firmware).Replace("-", " ");			
			
			return FinishDocument(root, command, output);
		}

		/// <summary>
		/// Builds a SET file writing a date-time to the parameter at a fixed address, which must
		/// exist in the device and whose stored value must be a byte array.
		/// </summary>
		public static byte[] SetTime(int id, Device device, DateTime? time)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			
			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.SET, out output, out root);

			var command = output.CreateElement(CommandType.SET.Description());
			command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

			var parameter = device.Get(ParameterFactory.Create("CID=8;LN=0.0.1.0.0.255;Att=2"));
            if (parameter == null)
			{
				throw new SwiftException(Resources.LogicErrorInProgram);
			}

		    var item = output.CreateElement(DlmsCosemItemNode);
		    SetObis(parameter, item);

			// Unlike the other writers, the item also gets its own TimeStamp besides the one on
			// the command element.
			item.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

			// With no time given, the current UTC time is shifted by the offset of the device
			// clock's current time, e.g. UTC 10:00 plus an offset of +03:00 gives 13:00.
			if (time == null || !time.HasValue)
			{
				time = (DateTime.UtcNow + device.Clock.CalculateCurrentDeviceTime().Offset);
			}

			// The parameter's stored bytes are deserialised first, and only the date-time is
			// replaced before re-serialising with the type tag, so the new value is written into
			// the same OctetDateTime structure.
			var dateTime = new OctetDateTime();
			dateTime.Deserialize((byte[]) parameter.Value, 0);
			dateTime.AsDateTime = time.Value;
		    var bytes = dateTime.SerializeWithType();
		    
		    var resultValue = PropertyExtensions.EncodedValue(parameter.Definition, bytes);
			
			item.InnerText = resultValue;
			command.AppendChild(item);
			
			return FinishDocument(root, command, output);
		}

		/// <summary>
		/// Thin wrapper; because Read is an iterator, nothing is parsed until the result is
		/// enumerated.
		/// </summary>
		public static IEnumerable<ParameterGetSetResult> ReadGet(byte[] xmlData)
        {
            return Read(xmlData, CommandType.GET);
        }

        /// <summary>
        /// Iterator that parses a SELECTIVE_GET reply into one result per Item: either an error
        /// result or a Table built from the item's columns and rows. Parsing and all exceptions
        /// happen lazily during enumeration.
        /// </summary>
        public static IEnumerable<ParameterSelectiveGetResult> ReadSelectiveGet(byte[] xmlData)
        {
            var reader = new MemoryStream(xmlData);
            var doc = new XPathDocument(reader);
            var xmlNav = doc.CreateNavigator();

            var tables = new List<Table>();

            var errors = new List<string>();
            // A root with ErrMsg, or not exactly one root, falls to the NotImplementedException
            // branch rather than producing an error result.
            if (CheckCommandAttributes(xmlNav, ref errors))
            {

                // Выбираем вывод результатов и начинаем его обработку
                var result = xmlNav.Select(GetXpathByCommand(CommandType.SELECTIVE_GET));
                // Unlike the GET/SET reader, a reply lacking the SELECTIVE_GET element is treated
                // as malformed and throws.
                if (result.Count == 0)
                {
                    throw new SwiftException(Common.Strings.Properties.Resources.WrongDataFormat);
                }

                // Выбираем вывод результатов
                result.MoveNext();
                var resultNav = result.Current;

                var xmlCommandItems = resultNav.Select(DlmsCosemItemNode);
                foreach (XPathNavigator itemNode in xmlCommandItems)
                {
                    var name = itemNode.GetAttribute(ItemNameAttr, string.Empty);
                    var errorCode = ExtractErrorCode(itemNode);
                    var errorMessage = itemNode.GetAttribute(ItemErrMsgAttr, string.Empty);
                   var parameterAddress = ExtractParameterAddress(itemNode);

                    // An item counts as failed only when ErrMsg is non-blank; ErrCode alone does
                    // not decide it, and codes listed in FilterErrorCodes are skipped entirely.
                    if (!string.IsNullOrWhiteSpace(errorMessage))
                    {
                        if (!FilterErrorCodes.Contains(errorCode.ToString()))
                        {
                            yield return new ParameterSelectiveGetResult(parameterAddress, errorCode, errorMessage);
                        }
                    }
                    else
                    {
                        // Извлекаем определения столбцов результата
                        var table = new Table(ExtractValueDefinition(itemNode), ExtractColumnDefinitions(itemNode)) { Name = name };

                        // Извлекаем собственно строки таблицы
                        ExtractRows(itemNode, table);

                        if (table.ColumnDefs.Count > 0)
                        {
                            tables.Add(table);
                        }

                        // A table is yielded even when it has no columns or rows, with the parse
                        // time as its timestamp.
                        yield return new ParameterSelectiveGetResult(table, parameterAddress, DateTime.UtcNow);
                    }

                }
            }
            else
            {
                throw new NotImplementedException("Эта ветка разбора результата не реализована");
            }

        }

        /// <summary>
        /// Same deferred parsing as ReadGet, but selecting the SET element of the reply.
        /// </summary>
        public static IEnumerable<ParameterGetSetResult> ReadSet(byte[] xmlData)
        {
            return Read(xmlData, CommandType.SET);
        }

		/// <summary>
		/// Eagerly parses an ACTION reply into one ActionResult per Item and returns the root's
		/// SerialNumber through the out parameter.
		/// </summary>
		public static IEnumerable<ActionResult> ReadAction(byte[] xmlData, out string serialNumber)
		{
			var reader = new MemoryStream(xmlData);
			var doc = new XPathDocument(reader);
			var xmlNav = doc.CreateNavigator();

		    // The serial number is read before any validation, so it is set even when the method
		    // then throws.
		    serialNumber = GetSerialNumber(xmlNav);

			var errors = new List<string>();
			var executionResult = new List<ActionResult>();
			if (CheckCommandAttributes(xmlNav, ref errors))
			{
				var xpath = GetXpathByCommand(CommandType.ACTION);

				// Выбираем вывод результатов и начинаем его обработку
				var result = xmlNav.Select(xpath);
				// A reply without an ACTION element yields an empty list rather than an error.
				if (result.Count != 0)
				{
					// Выбираем вывод результатов
					result.MoveNext();
					var resultNav = result.Current;

					var xmlCommandItems = resultNav.Select(DlmsCosemItemNode);
					while (xmlCommandItems.MoveNext())
					{
						var item = xmlCommandItems.Current;
						
						executionResult.Add(ExtractActionResult(item));
					}
				}

				return executionResult;
			    
			}

			throw new NotImplementedException("Эта ветка разбора результата не реализована");
		}

		/// <summary>
		/// Builds a CORRECT_TIME file whose command element is empty, with no items and no
		/// timestamp.
		/// </summary>
		public static byte[] CorrectTime(int id)
		{
			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.CORRECT_TIME, out output, out root);						
				
			var command = output.CreateElement(CommandType.CORRECT_TIME.Description());
			
			return FinishDocument(root, command, output);
		}

		/// <summary>
		/// Builds an ACTION file with one item per given address, each using attribute 1; an empty
		/// argument list gives a command with no items.
		/// </summary>
		public static byte[] CleanProfiles(int id, Device device, params ParameterAddress[] profiles)
		{
			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.ACTION, out output, out root);						
				
			var command = output.CreateElement(CommandType.ACTION.Description());
			foreach (var profile in profiles)
			{
				// Any address whose class id is not 7 aborts the whole build with SwiftException,
				// so no partial document is returned.
				if (profile.ClassId != 7)
				{
					throw new SwiftException(Resources.OperationApplicableOnlyForClassProfile);
				}

				var item = output.CreateElement(DlmsCosemItemNode);
				item.SetAttribute(ItemCIDAttr, profile.ClassId.ToString());
				item.SetAttribute(ItemLNAttr, profile.LogicalName.AsString);
				// The address's own attribute is ignored and 1 is written for every item.
				item.SetAttribute(ItemAttAttr, "1");
				var parameter = device.Get(profile);
                // Falls back to the logical-name text as the item name when the device does not
                // know the address.
                item.SetAttribute(ItemNameAttr, parameter != null ? parameter.Definition.Description : profile.LogicalName.AsString);
				command.AppendChild(item);
			}
			
			return FinishDocument(root, command, output);
		}

		/// <summary>
		/// Reduces an ACTION reply to a single code and message: the command-level ErrCode first,
		/// then each Item in order, stopping at the first non-zero code.
		/// </summary>
		public static void ReadAction(byte[] xmlData, out int errorCode, out string errorMessage)
		{
			var reader = new MemoryStream(xmlData);
			var doc = new XPathDocument(reader);
			var xmlNav = doc.CreateNavigator();

            GetSerialNumber(xmlNav);

		    var errors = new List<string>();
			errorCode = 0;
			errorMessage = string.Empty;
			if (CheckCommandAttributes(xmlNav, ref errors))
			{
				var xpath = GetXpathByCommand(CommandType.ACTION);

				// Выбираем вывод результатов и начинаем его обработку
				var result = xmlNav.Select(xpath);
				if (result.Count != 0)
				{
					// Выбираем вывод результатов
					result.MoveNext();
					var resultNav = result.Current;

					// A non-zero code on the ACTION element itself wins over anything in its
					// items.
					errorCode = ExtractErrorCode(resultNav);
					errorMessage = resultNav.GetAttribute(ItemErrMsgAttr, string.Empty);

					if (errorCode != 0)
					{
						return;
					}

					var xmlCommandItems = resultNav.Select(DlmsCosemItemNode);
					// Outputs are overwritten per item, so with item codes 0, 3, 0 the method
					// returns 3 with the second item's message; if all are 0 the last item's
					// message remains.
					while (xmlCommandItems.MoveNext())
					{
						var item = xmlCommandItems.Current;
						errorCode = ExtractErrorCode(item);
						errorMessage = item.GetAttribute(ItemErrMsgAttr, string.Empty);

						if (errorCode != 0)
						{
							return;
						}
					}
				}
			}
			else if (errors.Count > 0)
			{
				// A root error without its own code still counts as a failure.
				errorCode = ExtractErrorCode(xmlNav.SelectSingleNode("/" + DlmsCosemCommandNode));
				if (errorCode == 0)
				{
					errorCode = NoIndex;
				}
				errorMessage = errors[0];
			}
		}

		/// <summary>
		/// Like the void ReadAction but looks only at the IMAGE element's own ErrCode and ErrMsg,
		/// not at any items.
		/// </summary>
		public static void ReadImage(byte[] xmlData, out int errorCode, out string errorMessage)
		{
			var reader = new MemoryStream(xmlData);
			var doc = new XPathDocument(reader);
			var xmlNav = doc.CreateNavigator();

            GetSerialNumber(xmlNav);

            var errors = new List<string>();
			errorCode = 0;
			errorMessage = string.Empty;
            if (CheckCommandAttributes(xmlNav, ref errors))
			{

				var xpath = GetXpathByCommand(CommandType.IMAGE);

				// Выбираем вывод результатов и начинаем его обработку
				var result = xmlNav.Select(xpath);
				if (result.Count != 0)
				{
					// Выбираем вывод результатов
					result.MoveNext();
					var resultNav = result.Current;

					// With no IMAGE element in an otherwise valid reply, the outputs stay at 0 and
					// empty.
					errorCode = ExtractErrorCode(resultNav);
					errorMessage = resultNav.GetAttribute(ItemErrMsgAttr, string.Empty);
				}
			}
			else if (errors.Count > 0)
			{
				// A root error without its own code still counts as a failure.
				errorCode = ExtractErrorCode(xmlNav.SelectSingleNode("/" + DlmsCosemCommandNode));
				if (errorCode == 0)
				{
					errorCode = NoIndex;
				}
				errorMessage = errors[0];
			}
		}

		/// <summary>
		/// Returns the integer text of the CORRECT_TIME element when it has no ErrMsg, and 0 when
		/// it does; any other reply shape sets errorCode to NoIndex and throws.
		/// </summary>
		public static int ReadCorrectTime(byte[] xmlData, out int errorCode, out string errorMessage)
		{
			var reader = new MemoryStream(xmlData);
			var doc = new XPathDocument(reader);
			var xmlNav = doc.CreateNavigator();

            GetSerialNumber(xmlNav);

            var errors = new List<string>();
            if (CheckCommandAttributes(xmlNav, ref errors))
			{
				
				var xpath = GetXpathByCommand(CommandType.CORRECT_TIME);
			
				// Выбираем вывод результатов и начинаем его обработку
				var result = xmlNav.Select(xpath);
				if (result.Count != 0)
				{
					// Выбираем вывод результатов
					result.MoveNext();
					var resultNav = result.Current;				

					errorCode = ExtractErrorCode(resultNav);
					errorMessage = resultNav.GetAttribute(ItemErrMsgAttr, string.Empty);

                    // XPathNavigator.Value is the element's full text content, and Int32.Parse
                    // throws on non-numeric or empty text.
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        return Int32.Parse(resultNav.Value);
                    }
                    return 0;
                }
			}
			// Reached when the root check fails or the CORRECT_TIME element is absent; the outputs
			// are set before throwing so they are assigned on every path.
			errorCode = NoIndex;
			errorMessage = "Эта ветка разбора результата не реализована";
			throw new NotImplementedException(errorMessage);
			
		}

		/// <summary>
		/// Builds an ACTION file inserting each schedule record as hex-encoded bytes, optionally
		/// followed by one action deleting a range of records.
		/// </summary>
		public static byte[] WriteYearSchedule(int id, IEnumerable<ScheduleTableEntry> records, int deleteFrom = NoIndex, int deleteTo = NoIndex)
		{
			XmlDocument output;
			XmlElement root;
			CreateDocument(id, CommandType.ACTION, out output, out root);

			var command = output.CreateElement(CommandType.ACTION.Description());
			command.SetAttribute(ItemTimestampAttr, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));

			// One fixed address is used for every inserted record; the delete step uses a
			// different attribute at the same logical name.
			var address = ParameterFactory.Create("CID=10;LN=0.0.13.0.128.255;Att=2");

			foreach (var record in records)
			{
				// Each item is named with the record number and marked with data type 2.
				var item = CreateCommandElement(output, address, string.Format(Resources.InsertingRecord, record.Number), 2);

				var bytes = record.SerializeWithType();
				item.InnerText = VELRENIA.Model.DLMS.Utils.ByteArrayToHexString(bytes);

				command.AppendChild(item);
			}

		    // Both bounds must be non-negative, so the NoIndex defaults, or a call such as
		    // deleteFrom 0 with deleteTo -1, add no delete item; the delete is appended after all
		    // inserts.
		    if (deleteFrom >= 0 && deleteTo >= 0)
		    {
		        AddDeleteYearScheduleRecordsAction(output, deleteFrom, deleteTo, command);
		    }

			return FinishDocument(root, command, output);
		}

        /// <summary>
        /// Appends one Item carrying a DeleteMethodStruct with the first and last index, serialised
        /// with its type and hex-encoded like the inserted records.
        /// </summary>
        private static void AddDeleteYearScheduleRecordsAction(XmlDocument output, int from, int to, XmlElement command)
        {
            var address = ParameterFactory.Create("CID=10;LN=0.0.13.0.128.255;Att=3");
            var item = CreateCommandElement(output, address, string.Format(Resources.RemoveRecordsFromTo, from, to), 2);
            // The bounds are narrowed to ushort, so only values 0 to 65535 are carried as given.
            var bytes = new DeleteMethodStruct()
            {
                FirstIndex = (ushort)from,
                LastIndex = (ushort)to,
            }.SerializeWithType();
            item.InnerText = VELRENIA.Model.DLMS.Utils.ByteArrayToHexString(bytes);
            command.AppendChild(item);
        }

		/// <summary>
		/// Copies a parameter's address parts and name onto an Item, then copies four optional DLMS
		/// meta attributes from its definition.
		/// </summary>
		static void SetObis(Parameter parameter, XmlElement command)
		{
		    command.SetAttribute(ItemCIDAttr, parameter.Address.ClassId.ToString());
		    command.SetAttribute(ItemLNAttr, parameter.Address.LogicalName.AsString);
		    command.SetAttribute(ItemAttAttr, parameter.Address.Attribute.ToString());
		    command.SetAttribute(ItemNameAttr, parameter.Name);

		    // Each meta attribute is read with an empty default and written only when non-empty,
		    // so an item lacks attributes its definition does not define.
		    var useValueDataType = parameter.Definition.DLMSMetaAttribute(ItemValueDataTypeAttr, string.Empty);
		    if (!string.IsNullOrEmpty(useValueDataType))
		    {
		        command.SetAttribute(ItemValueDataTypeAttr, useValueDataType);
		    }
		    
		    var useDontGroupIntoSingle = parameter.Definition.DLMSMetaAttribute(ItemDoNotGroupAttr, string.Empty);
		    if (!string.IsNullOrEmpty(useDontGroupIntoSingle))
		    {
		        command.SetAttribute(ItemDoNotGroupAttr, useDontGroupIntoSingle);
		    }

		    var useAsCaptureObject = parameter.Definition.DLMSMetaAttribute(ItemCaptureObjectsAttr, string.Empty);
		    if (!string.IsNullOrEmpty(useAsCaptureObject))
		    {
		        command.SetAttribute(ItemCaptureObjectsAttr, useAsCaptureObject);
		    }

		    var useOnLastCommand = parameter.Definition.DLMSMetaAttribute(ItemCloseSessionAttr, string.Empty);
		    if (!string.IsNullOrEmpty(useOnLastCommand))
		    {
                command.SetAttribute(ItemCloseSessionAttr, useOnLastCommand);
		    }
		}

		// Разбирает результат команд GET и SET
		static IEnumerable<ParameterGetSetResult> Read(byte[] xmlData, CommandType type)
		{
			// Read is an iterator, so this ArgumentException and every parse error surface only
			// when the caller starts enumerating.
			if (type != CommandType.SET && type != CommandType.GET)
			{
				throw new ArgumentException("type");
			}

			var reader = new MemoryStream(xmlData);
			var doc = new XPathDocument(reader);
			var xmlNav = doc.CreateNavigator();

		    // When the root has a SerialNumber, it is yielded first as a result for a fixed
		    // address, ahead of and independent of the command items.
		    var serialNumber = GetSerialNumber(xmlNav);
            if (!string.IsNullOrEmpty(serialNumber))
            {
                yield return new ParameterGetSetResult(serialNumber, 
                    ParameterFactory.Create("CID=1;LN=0.0.96.1.0.255;Att=2"),
                    DateTime.UtcNow);
            }
            
            var errors = new List<string>();
			if (CheckCommandAttributes(xmlNav, ref errors))
			{
				var xpath = GetXpathByCommand(type);

				// Выбираем вывод результатов и начинаем его обработку
				var result = xmlNav.Select(xpath);
				if (result.Count != 0)
				{
					// Выбираем вывод результатов
					result.MoveNext();
					var resultNav = result.Current;

					// Выбираем результаты работы и начинаем разбор
					var xmlCommandItems = resultNav.Select(DlmsCosemItemNode);
					while (xmlCommandItems.MoveNext())
					{
						var item = xmlCommandItems.Current;
					    // Items whose timestamp is DateTime.MinValue are dropped, for example a
					    // successful item without a TimeStamp attribute, where TryParse fails.
					    var parameter = ExtractParameterGetResult(item);
                        if (parameter.Timestamp == DateTime.MinValue)
                        {
                            continue;
                        }

					    yield return parameter;
					}
				}

			}
			else
			{
				throw new NotImplementedException("Эта ветка разбора результата не реализована");
			}
		}

		/// <summary>
		/// A missing or empty ErrCode means 0; a non-numeric value makes Int32.Parse throw
		/// FormatException.
		/// </summary>
		static int ExtractErrorCode(XPathNavigator item)
		{
			var errCodeAttribute = item.GetAttribute(ItemErrCodeAttr, string.Empty);
			if (!string.IsNullOrEmpty(errCodeAttribute))
			{
				return Int32.Parse(errCodeAttribute);
			}
			return 0;
		}

		// Извлекает из повтора параметров GET конкретные данные
		static ParameterGetSetResult ExtractParameterGetResult(XPathNavigator item)
		{
			// An item is a success when ErrMsg is empty, regardless of ErrCode; its text becomes
			// the value and its TimeStamp is parsed as UTC, falling back to DateTime.MinValue when
			// unparsable.
			var parameterAddress = ExtractParameterAddress(item);
		    var errorCode = ExtractErrorCode(item);
			var errorMessage = item.GetAttribute(ItemErrMsgAttr, string.Empty);

		    if (string.IsNullOrEmpty(errorMessage))
			{
			    DateTime timestamp;
				DateTime.TryParse(item.GetAttribute(ItemTimestampAttr, string.Empty),
					CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out timestamp);
				return new ParameterGetSetResult(item.Value, parameterAddress, timestamp);

			}
			return new ParameterGetSetResult(parameterAddress, errorCode, errorMessage);

		}

		// Извлекает результат выполнения действия с объектом
		static ActionResult ExtractActionResult(XPathNavigator item)
		{
			// Every item yields an ActionResult, successful or not; success is judged by the
			// caller from the code and message.
			var errorMessage = item.GetAttribute(ItemErrMsgAttr, string.Empty);
			var parameterAddress = ExtractParameterAddress(item);
			var errorCode = ExtractErrorCode(item);
			
			var result = new ActionResult(parameterAddress, errorCode, errorMessage);
			return result;
		}

        /// <summary>
        /// Iterator over the Column children of an Item, checking each optional Index against its
        /// position; being lazy, these checks run only when the sequence is enumerated.
        /// </summary>
        static IEnumerable<ValueDefinition> ExtractColumnDefinitions(XPathNavigator itemNode)
        {
            if (itemNode.Name != DlmsCosemItemNode)
            {
                throw new ArgumentException(string.Format(Resources.UnexpectedNode, DlmsCosemItemNode, itemNode.Name));
            }

            var columns = itemNode.Select(DlmsCosemColumnNode);
            if (columns.Count == 0)
            {
                yield break;
            }

            var index = 0;
            foreach (XPathNavigator column in columns)
            {
                CheckIndex(column, index);
                yield return ExtractValueDefinition(column);
                index++;
            }
        }

        /// <summary>
        /// Fills the table with one row per Row child, copying cell text by position after checking
        /// the row's optional Index.
        /// </summary>
        static void ExtractRows(XPathNavigator itemNode, Table table)
        {
            if (itemNode.Name != DlmsCosemItemNode)
            {
                throw new ArgumentException(string.Format(Resources.UnexpectedNode, DlmsCosemItemNode, itemNode.Name));
            }

            var rows = itemNode.Select(DlmsCosemRowNode);
            if (rows.Count == 0)
            {
                return;
            }

            int rowIndex = 0;
            foreach (XPathNavigator row in rows)
            {
                CheckIndex(row, rowIndex);
                var cells = row.Select(DlmsCosemCellNode);
                // A row with no cells adds nothing to the table but still advances the index, so
                // later Index checks keep counting it.
                if (cells.Count == 0)
                {
                    rowIndex++;
                    continue;
                }

                // A non-empty row must have exactly one cell per column definition, e.g. 3 columns
                // and 2 cells throw FormatException.
                if (cells.Count != table.ColumnDefs.Count)
                {
                    throw new FormatException(string.Format(Resources.UnexpectedColumnCount, table.ColumnDefs.Count, cells.Count));
                }

                var tableRow = table.AddRow();
                int columnIndex = 0;
                foreach (XPathNavigator cell in cells)
                {
                    tableRow[columnIndex] = cell.Value;
                    columnIndex++;
                }

                rowIndex++;
            }

        }

        /// <summary>
        /// GetAttribute returns an empty string for a missing attribute, so an item without CID or
        /// Att makes Int32.Parse throw FormatException.
        /// </summary>
        private static ParameterAddress ExtractParameterAddress(XPathNavigator item)
        {
            return ParameterFactory.Create(Int32.Parse(item.GetAttribute(ItemCIDAttr, string.Empty)), 
                item.GetAttribute(ItemLNAttr, string.Empty), Int32.Parse(item.GetAttribute(ItemAttAttr, string.Empty)));
        }

        /// <summary>
        /// Starts every outgoing file: a declaration naming the code page, and a root element that
        /// is not yet attached to the document until FinishDocument runs.
        /// </summary>
        static void CreateDocument(int id, CommandType commandType, out XmlDocument output, out XmlElement root)
        {
            output = new XmlDocument();
            XmlDeclaration xmlDeclaration = output.CreateXmlDeclaration("1.0", XmlCodePage, null);
            output.AppendChild(xmlDeclaration);

            root = output.CreateElement(DlmsCosemCommandNode);
            root.SetAttribute(CommandIdAttr, id.ToString());
            // The command type is written as its numeric enum value, not its name.
            root.SetAttribute(CommandTypeAttr, ((int)commandType).ToString());
        }

		/// <summary>
		/// Creates an Item with the address attributes, plus Name and DataType only when supplied;
		/// the caller must append it to a command element.
		/// </summary>
		static XmlElement CreateCommandElement(XmlDocument output, ParameterAddress address, string name = null, int? dataType = null)
		{
			var item = output.CreateElement(DlmsCosemItemNode);
			item.SetAttribute(ItemCIDAttr, address.ClassId.ToString());
			item.SetAttribute(ItemLNAttr, address.LogicalName.AsString);
			item.SetAttribute(ItemAttAttr, address.Attribute.ToString());
			if (name != null)
			{
				item.SetAttribute(ItemNameAttr, name);
			}
			if (dataType.HasValue)
			{
				// Convert.ToString of the nullable writes the number, e.g. 2 becomes "2".
				item.SetAttribute(ItemValueDataTypeAttr, Convert.ToString(dataType));
			}
			return item;
		}

		/// <summary>
		/// Returns true only for exactly one root element with an empty ErrMsg; a non-empty ErrMsg
		/// is added to errors and gives false, while a missing root gives false with errors
		/// unchanged, which callers use to tell the two apart.
		/// </summary>
		static bool CheckCommandAttributes(XPathNavigator xmlNav, ref List<string> errors)
		{
		    var surroundingCommand = xmlNav.Select(string.Format("/{0}", DlmsCosemCommandNode));
		    if (surroundingCommand.Count != 1)
		    {
		        return false;
		    }

		    surroundingCommand.MoveNext();
		    var element = surroundingCommand.Current;
		    
		    ExtractErrorCode(element);
		    var errMsg = element.GetAttribute(ItemErrMsgAttr, string.Empty);
		    if (string.IsNullOrEmpty(errMsg))
		    {
		        return true;			
		    } 
		
		    errors.Add(errMsg);
		    return false;
		}

        /// <summary>
        /// Returns the root's SerialNumber, or an empty string when the root is missing or lacks
        /// the attribute.
        /// </summary>
        private static string GetSerialNumber(XPathNavigator xmlNav)
        {
            var surroundingCommand = xmlNav.Select(string.Format("/{0}", DlmsCosemCommandNode));
            if (surroundingCommand.Count != 1)
            {
                return string.Empty;
            }

            surroundingCommand.MoveNext();
            var element = surroundingCommand.Current;

            return element.GetAttribute(SerialNumberAttr, string.Empty);
        }

	    /// <summary>
	    /// Must be called once per document, after the command element is complete: an XmlDocument
	    /// takes only one root, so a second call on the same output fails.
	    /// </summary>
	    static byte[] FinishDocument(XmlElement root, XmlElement cmdinf, XmlDocument output)
	    {
	        root.AppendChild(cmdinf);
	        output.AppendChild(root);

	        var stream = new MemoryStream();
	        // The document is saved in the encoding named by its declaration, so the resulting
	        // bytes are windows-1251.
	        output.Save(stream);

	        return stream.ToArray();
	    }

		/// <summary>
		/// Maps a command type to the absolute path of its element in a reply; any type not listed
		/// gives an empty string.
		/// </summary>
		static string GetXpathByCommand(CommandType commandType)
		{
			var commandSubtree = string.Empty;
			switch (commandType)
			{
                case CommandType.GET:
					commandSubtree = DlmsCosemGetCommandNode;
					break;

                case CommandType.SET:
					commandSubtree = DlmsCosemSetCommandNode;
					break;

                case CommandType.ACTION:
					commandSubtree = DlmsCosemActionCommandNode;
					break;

                case CommandType.IMAGE:
					commandSubtree = DlmsCosemImageCommandNode;
					break;

                case CommandType.CORRECT_TIME:
					commandSubtree = DlmsCosemCorrectTimeCommandNode;
					break;

                case CommandType.SELECTIVE_GET:
                    commandSubtree = DlmsCosemSelectiveGetCommandNode;
					break;
			}
			return commandSubtree;
		}


		/// <summary>
		/// Formats the three parts in the same CID=...;LN=...;Att=... layout used by the address
		/// strings parsed with ParameterFactory in this class.
		/// </summary>
		private static string CombineCode(string cid, string ln, string att)
		{
			return string.Format("CID={0};LN={1};Att={2}", cid, ln, att);
		}

		/// <summary>
		/// A node without Index passes; otherwise Index must equal the expected position, e.g.
		/// Index="2" at position 1 throws FormatException, as does non-numeric text from
		/// Convert.ToInt32.
		/// </summary>
		static void CheckIndex(XPathNavigator node, int index)
		{
			string idxString = node.GetAttribute(IndexAttr, string.Empty);
			if (!string.IsNullOrEmpty(idxString) && index != Convert.ToInt32(idxString))
			{
				throw new FormatException(string.Format(VELRENIA.Model.Properties.Resources.UnexpectedIndex, index, Convert.ToInt32(idxString)));
			}
		}

		/// <summary>
		/// Reads CID and Att as ushort and sbyte, so CID must be 0 to 65535 and Att -128 to 127; an
		/// empty, non-numeric or out-of-range value such as Att="200" is rethrown as
		/// FormatException naming all three parts.
		/// </summary>
		static void ExtractObisCode(XPathNavigator item, out ushort cid, out string ln, out sbyte att)
		{
			string cidValue = item.GetAttribute(ItemCIDAttr, string.Empty);
			ln = item.GetAttribute(ItemLNAttr, string.Empty);
			string attValue = item.GetAttribute(ItemAttAttr, string.Empty);

			try
			{
				cid = Convert.ToUInt16(cidValue);
				att = Convert.ToSByte(attValue);
			}
			catch (Exception)
			{
				throw new FormatException(string.Format(VELRENIA.Model.Properties.Resources.OBISCodeWrongFormat, cidValue, ln, attValue));
			}
		}

		/// <summary>
		/// Used both for a selective-get item's own value definition and for each of its columns,
		/// so both require valid CID, LN and Att attributes.
		/// </summary>
		static ValueDefinition ExtractValueDefinition(XPathNavigator item)
		{
			ushort cid;
			string ln;
			sbyte att;
			ExtractObisCode(item, out cid, out ln, out att);
			return new ValueDefinition(cid, ln, att);
		}
	}
}
