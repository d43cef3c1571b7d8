/*
 * Builds a PDF meter adjustment protocol with QuestPDF. CreatePdf creates a single page column and
 * calls the section methods in a fixed order, wrapping each section's column item with
 * PdfExporter.ApplySectionStyle. Each section method takes one data object and draws a heading and
 * a table. The table's header row or rows have to add up to the declared column count, and the
 * value cells then follow in the same left-to-right order. The methods keep no shared state.
 * Several sections show a plain fallback sentence when their enabled or present flag is false, and
 * the transformer current section is drawn by VerifyingReportLayoutGenerator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Reports.Mechanisms;
using Valnevia.Swift.Model.Reports.Mechanisms.PdfExporter;
using Valnevia.Swift.Model.Reports.Protocols.Adjustment.DTO;
using Valnevia.Swift.Model.Reports.Protocols.DTO;
using Valnevia.Swift.Model.Reports.Protocols.Verifying;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Protocols.Adjustment;

/// <summary>
/// Stateless layout helpers. Every method writes only into the container it is given, so sections
/// can be reordered or dropped in CreatePdf without touching the others.
/// </summary>
internal static class AdjustmentReportLayoutGenerator
{

    #region header, fields label content(data)
    /// <summary>
    /// Draws the top block: a row with the executor and customer fields, the centred two-line
    /// title, then the creation time and installation place fields.
    /// </summary>
    public static void ComposeHeader(IContainer container, HeaderData header)
    {
        container.Column(col =>
        {
            col.Row(row =>
            {
                row.RelativeItem()
                    .ScaleToFit()
                    .AlignLeft()
                    .ComposeField("Исполнитель:", width: 70, header.Executor, hint: "название и адрес организации");

                // A fixed 5-unit gap between the two relative halves, so the executor and customer
                // fields never touch when either text is long.
                row.ConstantItem(5);

                row.RelativeItem()
                    .AlignRight()
                    .ComposeField("Заказчик:", width: 50, header.Customer, hint: "название и адрес организации");

            });

            // The \r\n inside the literal splits the title over two lines, and the 18-unit padding
            // separates it from the party row above and the fields below.
            col.Item().Padding(18f)
                .AlignCenter()
                .Text("Протокол\r\nналадки узла учёта электрической энергии")
                .SemiBold();

            // One shared width value is passed to both fields below (and reused in the footer), so
            // their labels line up in a column.
            int fieldWeight = 170;

            col.Item().ComposeField("Дата и время формирования", width: fieldWeight, header.DateTimeOfCreation, hint: "");
            col.Item().ComposeField("Место установки прибора учета", width: fieldWeight, header.InstallationPlace, hint: "");
        });
    }
    #endregion

    /// <summary>
    /// Draws the meter identity section as one header row and one value row of eight cells each.
    /// </summary>
    public static void ComposeCommon(IContainer container, MeterData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading("Параметры прибора учета");
            col.Item().Table(table =>
            {
                #region columns
                table.ColumnsDefinition(coldefs =>
                {
                    // Eight relative widths give eight columns. The two numbers under 1 narrow the
                    // address column most, so the number of labels and values passed to Cells
                    // below must stay eight.
                    coldefs.RelativeColumns(new[] { 2f, 2f, 2f, 2f, 1f, 0.8f, 1f, 1f });
                });

                #endregion
                #region cells
                // Two of the eight headers are inline literals instead of Resources entries. Their
                // position still has to match VersionOfMeteringFirmware and VersionOfCommFirmware
                // in the value row.
                table.Cells(Resources.DeviceCode, Resources.SerialNumber, Resources.DateOfManufacture, Resources.Interfaces,
                    Resources.AccuracyClass, Resources.Address, "Версия метр. ПО", "Версия комм. ПО");
                table.Cells(data.DeviceCode, data.SerialNumber, data.DateOfManufacture, data.Interfaces,
                    data.AccuracyClass, data.NetworkAddress, data.VersionOfMeteringFirmware, data.VersionOfCommFirmware);
                #endregion
            });
        });
    }
    /// <summary>
    /// Draws the time section as five header cells over five values. The value order (device time,
    /// system time, difference, zone, transition) matches the header order.
    /// </summary>
    public static void ComposeTime(IContainer container, TimeData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading("Время");
            col.Item().Table(table =>
            {
                #region columns
                table.ColumnsDefinition(coldefs =>
                {
                    coldefs.RelativeColumns(5);
                });

                #endregion
                #region cells
                table.Cells(Resources.DeviceTime, Resources.SystemTime, Resources.TimeDifference, Resources.TimeZone, Resources.WinterSummerTransition);
                table.Cells(data.DeviceTime, data.SystemTime, data.TimeDifference, data.TimeZone, data.TimeZoneTransition);
                #endregion
            });
        });
    }
    /// <summary>
    /// Draws the electricity metering parameters. Its table uses a two-level header, so that cells
    /// with sub-columns (phases, transformation ratios) can sit beside cells that span both header
    /// rows.
    /// </summary>
    public static void ComposeElectricity(IContainer container, ElectricityMeteringData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.ElectricPowerParameters);
            col.Item().Table(table =>
            {
                #region columns
                table.ColumnsDefinition(coldefs =>
                {
                    // Eleven columns. Four hold the general and per-phase integration periods, two
                    // are wide (2.5) for the averaging values, two are for the absolute-value flag
                    // and the channel, and three are for the two ratios and the circuit.
                    coldefs.RelativeColumn(2);
                    coldefs.RelativeColumn(1);
                    coldefs.RelativeColumn(1);
                    coldefs.RelativeColumn(1);

                    coldefs.RelativeColumn(2.5f);
                    coldefs.RelativeColumn(2.5f);

                    coldefs.RelativeColumn(2);
                    coldefs.RelativeColumn(1.6f);

                    coldefs.RelativeColumn(2);
                    coldefs.RelativeColumn(2);
                    coldefs.RelativeColumn(2);
                });

                #endregion

                #region cells
                // Read as column spans, with true giving a two-row cell, the first header row
                // fills 1+3+1+1+1+1+2+1 = 11 columns. The phase period cell spans three columns
                // and the ratio cell spans two.
                table.Cell(2, "Период интегр., мин", true);
                table.Cell(3, "Период интегр. фаз, мин");


                table.Cell(2, "Время усредн. мощности, сек", true);
                table.Cell(2, "Дискрет. усредн. мгн. отсчетов, мс", true);
                table.Cell(2, "Учет по модулю", true);
                table.Cell(2, "Канал учета", true);
                table.Cell(2, "Коэффициенты трансформации");
                table.Cell(2, "Схема включ.", true);

                // The second header row only fills the gaps left below the two spanning cells: A,
                // B, C under the phase period and current and voltage under the ratios. This makes
                // 5 cells.
                table.Cell("A");
                table.Cell("B");
                table.Cell("C");
                table.Cell("Ток");
                table.Cell("Напр.");

                // Eleven values, one per column in the same order. Adding a column means changing
                // the widths, the header spans and this list together.
                table.Cells(data.IntegrationPeriod, data.IntegrationPeriodA, data.IntegrationPeriodB, data.IntegrationPeriodC,
                    data.PowerAveragingTime, data.DiscretizationInstant, data.MeteringByAbsoluteValue,
                    data.AccountingChannel,
                    data.TransormCoefI, data.TransormCoefU, data.SwitchingCircuit);
                #endregion
            });
        });
    }
    /// <summary>
    /// Draws the verification and working-mode section as five header cells over five values, in
    /// the same order.
    /// </summary>
    public static void ComposeVerifying(IContainer container, VerifyingData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.Verifying);
            col.Item().Table(table =>
            {
                #region columns
                table.ColumnsDefinition(coldefs =>
                {
                    coldefs.RelativeColumns(5);
                });

                #endregion
                #region cells
                table.Cells(Resources.DateOfLastVerification, Resources.WorkingMode, "Режим работы часов", "Тип энергии на дисплей", "Импульсные выходы");
                table.Cells(data.VerificationDate, data.WorkingMode, data.ClockMode, data.DisplayEnergyType, data.PulseOutputs);
                #endregion
            });
        });
    }
    /// <summary>
    /// Draws the communication modules (PLC, ZigBee, RF, RS485) with a group header row, a
    /// sub-header row and one value row.
    /// </summary>
    public static void ComposeInterfaces(IContainer container, InterfacesData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading("Модули связи");
            col.Item().Table(table =>
            {
                #region columns
                table.ColumnsDefinition(coldefs =>
                {
                    // 2 + 1 + 1 + 6 = ten columns. The two 0.7 columns are the third and fourth,
                    // which fall under the PLC net key sub-header.
                    coldefs.RelativeColumns(2);
                    coldefs.RelativeColumn(0.7f);
                    coldefs.RelativeColumn(0.7f);
                    coldefs.RelativeColumns(6);
                });

                #endregion
                #region cells
                // The group row spans 4 + 4 + 1 + 1 = 10 columns: PLC and ZigBee get four each,
                // and RF and RS485 get one column each.
                table.Cell(4, Resources.PlcInterface);
                table.Cell(4, Resources.ZigBeeInterface);
                table.Cells(Resources.RFInterface, Resources.RS485Interface);
                table.Cells(Resources.Module, Resources.SoftwareVersion);
                table.Cell(2, Resources.NetKey);

                // The PLC sub-headers (module, version and a net key spanning two) take four
                // columns, and this line adds ZigBee's four plus one each for RF and RS485, giving
                // ten in total.
                table.Cells(Resources.Module, Resources.ChannelsMask, Resources.SoftwareVersion, Resources.NetKey, Resources.SoftwareVersion, Resources.SpeedBps);
                // Four PLC values (the key is split into net and subnet, under the two-column key
                // header), four ZigBee, one RF and one RS485: ten values in group order.
                table.Cells(data.PlcEnabled, data.PlcVer, data.PlcKeyNet, data.PlcKeySubnet,
                    data.ZigbeeEnabled, data.ZigbeeMasks, data.ZigbeeVer, data.ZigbeeKey,
                    data.RfVer,
                    data.Rs485Speed);
                #endregion
            });
        });
    }
    /// <summary>
    /// Draws the GSM section as three stacked tables: module status, the two SIM profiles, and a
    /// server/client address grid. The first two have 10 units of bottom padding to separate them.
    /// </summary>
    public static void ComposeGSM(IContainer container, GsmData data)
    {

        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.GSMInterface);
            col.Item().PaddingBottom(10)
                .Table(table =>
                {
                    #region columns
                    table.ColumnsDefinition(coldefs =>
                    {
                        // The first of the five columns is narrowed to 0.5 for the module value,
                        // and the other four share equal widths.
                        coldefs.RelativeColumn(0.5f);
                        coldefs.RelativeColumns(4);
                    });

                    #endregion
                    #region cells
                    table.Cells(Resources.Module, Resources.SignalLevel, Resources.IpAddress,
                        Resources.RestartOnIdleTimeout2, Resources.SoftwareVersion);

                    table.Cells(data.Enabled, data.SignalStrength, data.IpAdress,
                                        data.WatchdogDelay, data.Version);
                    #endregion
                });
            col.Item().PaddingBottom(10)
                .Table(table =>
                {
                    #region columns
                    table.ColumnsDefinition(coldefs =>
                    {
                        coldefs.RelativeColumns(6);
                    });

                    #endregion
                    #region cells
                    // Six columns split 3 + 3, so the SIM1 and SIM2 captions each sit above their
                    // own APN, password and user name cells. The value row lists SIM1 then SIM2 in
                    // that same order.
                    table.Cell(3, "SIM1");
                    table.Cell(3, "SIM2");

                    table.Cells("APN", Resources.Password, "Имя польз.");
                    table.Cells("APN", Resources.Password, "Имя польз.");

                    table.Cells(data.Sim1Apn, data.Sim1Pass, data.Sim1Login,
                                          data.Sim2Apn, data.Sim2Pass, data.Sim2Login);
                    #endregion
                });
            col.Item()
                .Table(table =>
                {
                    #region columns
                    table.ColumnsDefinition(coldefs =>
                    {
                        coldefs.RelativeColumns(6);
                    });

                    #endregion
                    #region cells
                    // The empty corner cell and the TCP/IP server cell span both header rows, and
                    // the client caption spans the remaining four columns: 1 + 1 + 4 = 6.
                    table.Cell(2, "", true);
                    table.Cell(2, Resources.ServerTCPIP, true);
                    table.Cell(4, "Клиент TCP/IP");

                    // Produces the second header row of four numbered server captions under the
                    // client group. For example, the third is the Server resource text followed by
                    // " 3".
                    for (int i = 1; i <= 4; i++)
                    {
                        table.Cell($"{Resources.Server} {i}");
                    }

                    // Each of these rows is a label, the server value, then clients 1 to 4, which
                    // is six cells per row and matches the six columns.
                    table.Cells($"{Resources.IpAddress} 1", data.SrvTcpIp1,
                                data.CliServ1Ip1, data.CliServ2Ip1,
                                data.CliServ3Ip1, data.CliServ4Ip1);
                    table.Cells($"{Resources.IpAddress} 2", data.SrvTcpIp2,
                                data.CliServ1Ip2, data.CliServ2Ip2,
                                data.CliServ3Ip2, data.CliServ4Ip2);

                    table.Cells(Resources.TcpPort, data.SrvTcpPort,
                                data.CliServ1Port, data.CliServ2Port,
                                data.CliServ3Port, data.CliServ4Port);

                    table.Cells(Resources.PhoneNumber, data.SrvTcpTel,
                                data.CliServ1Tel, data.CliServ2Tel,
                                data.CliServ3Tel, data.CliServ4Tel);

                    table.Cells(Resources.ConnectionMode, data.SrvTcpMode,
                                data.CliServ1Mode, data.CliServ2Mode,
                                data.CliServ3Mode, data.CliServ4Mode);

                    #endregion
                });
        });
    }
    /// <summary>
    /// Draws the tariff section: a summary table, an hour-by-day tariff grid with coloured cells,
    /// and the week, season and special-day tables of the active schedule.
    /// </summary>
    public static void ComposeTariffs(IContainer container, TariffsData tariff)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.TariffCalendars);

            #region tariff data table
            col.Item().PaddingBottom(10)
                .Table(table =>
                {
                    #region columns
                    // One 0.5 column followed by five equal ones. The narrow first column holds
                    // the current tariff value, and the six values below keep the header order.
                    table.ColumnsDefinition(coldefs =>
                    {
                        coldefs.RelativeColumn(0.5f);
                        coldefs.RelativeColumns(5);
                    });

                    #endregion
                    #region cells
                    table.Cells(Resources.CurrentTariff, "Время активации расписания", Resources.DateOfLastCalendarActivation,
                        Resources.ActiveTariffCalendar, Resources.PassiveTariffCalendar, Resources.SpecialDaysTable);

                    table.Cells(tariff.CurrentTariff, tariff.TimeOfSheduleActivation, tariff.DateOfLastCalendarActivation,
                                tariff.ActiveTariffName, tariff.PassiveTarifName, tariff.SpecialDaysName);
                    #endregion
                });
            #endregion

            #region table of days 
            col.Item().PaddingBottom(10)
                .Table(table =>
                {
                    #region columns
                    // 1 + 24 = 25 columns: a name column four units wide and one column for each
                    // hour of the day.
                    table.ColumnsDefinition(coldefs =>
                    {
                        coldefs.RelativeColumn(4);
                        coldefs.RelativeColumns(24);
                    });

                    #endregion
                    #region cells
                    table.Cell(Resources.DaysHoursHeader);
                    // Produces 24 hour captions formatted with two digits, so 7 becomes "07".
                    // These sit to the right of the corner caption.
                    table.Cells(24, i => $"{i:00}");

                    // Each day adds one row of its name plus 24 hour cells. An empty Days list
                    // leaves only the caption row.
                    foreach (var d in tariff.Days)
                    {
                        table.Cell(d.Name);
                        table.Cells(new[] { d.H00, d.H01, d.H02, d.H03, d.H04, d.H05, d.H06, d.H07, d.H08, d.H09, d.H10, d.H11, d.H12, d.H13, d.H14,
                                        d.H15, d.H16, d.H17, d.H18, d.H19, d.H20, d.H21, d.H22, d.H23 }, (cell, data) =>
                                            {
                                                // A value that is an int from 1 to 8 gets its own
                                                // background colour for that tariff number. Any
                                                // other int, null, or a value of another type falls
                                                // to the default branch and gets "#0000".
                                                string color = data is int p_h ? p_h switch
                                                {
                                                    1 => "#FF8C00",
                                                    2 => "#90EE90",
                                                    3 => "#FFFF00",
                                                    4 => "#6495ED",
                                                    5 => "#FF4500",
                                                    6 => "#9932CC",
                                                    7 => "#FFC0CB",
                                                    8 => "#DDA0DD",
                                                    _ => "#0000",
                                                } : "#0000";
                                                // The background is set before the shared cell style
                                                // and content are applied, so every hour cell keeps
                                                // the same borders while only its fill varies.
                                                cell.Background(color).ApplyCellStyle().Content(data);
                                            });
                    }
                    #endregion
                });
            #endregion

            #region weeks(field is active schedule) tariff table
            col.Item().Text("Активное расписание, недели");
            // An eight-column table: the week name plus one column per weekday from Monday to
            // Sunday.
            col.Item().PaddingBottom(10)
                .Table(8, (table) =>
            {
                #region columns
                table.Cells(Resources.Week, Resources.Monday,
                    Resources.Tuesday,
                    Resources.Wednesday,
                    Resources.Thursday,
                    Resources.Friday,
                    Resources.Saturday,
                    Resources.Sunday);

                // Each week becomes eight cells in the header order. Reordering the array here
                // without reordering the headers would put day values under the wrong weekday.
                table.Cells(tariff.Weeks, w => new[] {w.Name,
                        w.Monday,
                        w.Tuesday,
                        w.Wednesday,
                        w.Thursday,
                        w.Friday,
                        w.Saturday,
                        w.Sunday });
                #endregion
            });
            #endregion

            #region Seasons tariff table
            col.Item().Text("Активное расписание, сезоны");
            // Three columns: the season name, the start date as day.month, and the week the season
            // uses.
            col.Item().PaddingBottom(10)
                .Table(3, (table) =>
            {
                #region columns
                table.Cells(Resources.Season, "Начало, дд.мм", Resources.Week);

                table.Cells(tariff.Seasons, s => new[] {
                                                s.Name,
                                                s.StartDate,
                                                s.WeekName});
                #endregion
            });
            #endregion

            #region special days tariff table
            col.Item().Text("Таблица специальных дней");
            col.Item().Table(2, (table) =>
            {
                #region columns
                table.Cells(Resources.Date, Resources.TariffDay);

                // An object array is built because Date and DayNumber are passed together as one
                // row of two cells under the date and tariff day headers.
                table.Cells(tariff.SpecialDays, specialDays =>
                    new object[] { specialDays.Date, specialDays.DayNumber });
                #endregion
            });
            #endregion
        });
    }
    /// <summary>
    /// Lays out the display loops as a two-column table of label and value pairs, manual loop first
    /// and auto loop second. Unlike the other sections it has no heading.
    /// </summary>
    public static void ComposeDisplayConfig(IContainer container, DisplayConfigurationData data)
    {

        container.Table(2, new[]{   Resources.ManualLoop, data.Manual,
                                    Resources.AutoLoop, data.Auto });
    }
    /// <summary>
    /// Draws the upper and lower alarm thresholds. When IsEnabled is false, the "no thresholds set"
    /// sentence is shown instead of the table.
    /// </summary>
    public static void ComposeThresholds(IContainer container, ThresholdsData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.Thresholds);
            col.Item().ShowEither(data.IsEnabled, c =>
            {
                c.Table(table =>
                {
                    // Twelve columns. The spans read 3 (voltage) + 4 (power, sum and three phases)
                    // + 3 (current) + 1 + 1 (differential current and temperature, each two rows
                    // tall) = 12.
                    table.Columns(12);

                    #region cells
                    table.Cell(3, Resources.UFullNameWithUnit);
                    table.Cell(4, Resources.ActiveDirectPower + " " + Resources.ActivePowerUnits);
                    table.Cell(3, Resources.IFullNameWithUnit);
                    table.Cell(2, "Дифф. ток, А", true);
                    table.Cell(2, "T, ⁰С", true);

                    table.Cells("A", "B", "C", Resources.Summ, "A", "B", "C", "A", "B", "C");
                    // Two rows of twelve: every value ending in H first, then every value ending
                    // in L, each following the sub-header order A, B, C, sum, A, B, C, A, B, C,
                    // then differential current and temperature.
                    table.Cells(data.UaH, data.UbH, data.UcH,
                                data.PsumH, data.PaH, data.PbH, data.PcH,
                                data.IaH, data.IbH, data.IcH, data.IDH, data.TH,
                                data.UaL, data.UbL, data.UcL,
                                data.PsumL, data.PaL, data.PbL, data.PcL,
                                data.IaL, data.IbL, data.IcL, data.IDL, data.TL);

                    #endregion
                });
            }, c => c.Text("Пороги не заданы"));
        });
    }
    public static void ComposeSpodesThresholds(IContainer container, ThresholdsSpodesData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.ThresholdsSpodes);
            // Uses IsPresent rather than an enabled flag. When it is false, the same "no
            // thresholds set" sentence is shown in place of the four-column table.
            col.Item().ShowEither(data.IsPresent, c =>
            {
                c.Table(4, (table) =>
                {
                    table.Cells(Resources.VoltageDipWithUnit,
                        Resources.OvervoltageWithUnit,
                        Resources.VoltageInterruption,
                        Resources.ExcessLoadTangent);

                    // The values follow the header order one for one. Umin lands under the dip
                    // header and Umax under the overvoltage header.
                    table.Cells(data.Umin, data.Umax, data.Ubreak, data.TgFiOverload);
                });
            }, c => c.Text("Пороги не заданы"));
        });
    }
    /// <summary>
    /// Draws load-management data as two independent blocks: the relay state and the power
    /// thresholds. Each has its own flag and its own fallback sentence, so one can show a table
    /// while the other shows text.
    /// </summary>
    public static void ComposePowerManagement(IContainer container, PowerManagementRelaysData pmdt, PowerManagementThresholdsData thrs)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.PowerManagement);
            col.Item().PaddingBottom(10)
                .ShowEither(pmdt.IsEnabed, c =>
            {
                c.Table(table =>
                {
                    table.ColumnsDefinition(coldefs =>
                    {
                        // Two columns of width 4 and four equal columns, six in total. The wide
                        // pair holds the control mode and the button disconnect setting.
                        coldefs.RelativeColumns(2, 4);
                        coldefs.RelativeColumns(4);
                    });
                    // The two wide captions each take one column and two header rows, and the
                    // relay state caption spans four columns: 1 + 1 + 4 = 6. The second row then
                    // places ABC, A, B and C under it.
                    table.Cells(new[] { "Режим управления", "Отключение реле с кнопок" }, 1, 2);
                    table.Cell(4, "Текущее состояние реле");
                    table.Cells("ABC", "A", "B", "C");
                    table.Cells(pmdt.Enable, pmdt.LocalControl, pmdt.StateABC, pmdt.StateA, pmdt.StateB, pmdt.StateC);
                });
            }, c => c.Text("управление нагрузкой не включено"));

            // The thresholds block follows the relay block independently. A disabled relay block
            // does not hide it.
            col.Item().PaddingBottom(10)
                .ShowEither(thrs.IsEnabled, c =>
            {
                c.Table(13, (table) =>
                {
                    // Thirteen columns: the averaged and instantaneous power captions span four
                    // each, voltage spans three, and differential current and magnetic field are
                    // two-row cells: 4 + 4 + 3 + 1 + 1 = 13.
                    table.Cells(new[] { "Мощность активная прямая усредненная, Вт", "Мощность активная прямая мгновенная, Вт" }, 4, 1);
                    table.Cell(3, Resources.UFullNameWithUnit);
                    table.Cells(new[] { "Дифф. ток, А", "Магн. поле,с" }, 1, 2);

                    table.Cells(Resources.Summ, "A", "B", "C", Resources.Summ, "A", "B", "C", "A", "B", "C");
                    table.Cells(thrs.Psum, thrs.Pa, thrs.Pb, thrs.Pc,
                        thrs.PIsum, thrs.PIa, thrs.PIb, thrs.PIc,
                        thrs.Ua, thrs.Ub, thrs.Uc,
                        thrs.Idiff, thrs.Magnetic);
                });
            }, c => c.Text("Пороги для управления нагрузкой не заданы"));
        });
    }
    /// <summary>
    /// Draws instantaneous measurements. The first column holds the vector diagram, and a parameter
    /// grid of sum and per-phase values sits to its right.
    /// </summary>
    public static void ComposeMeasurements(IContainer container, MeasuresData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.MeasurementResult);
            col.Item().Table(table =>
            {
                #region columns
                // 1 + 1 + 4 = six columns. The first (width 3) is taken by the diagram, which
                // leaves five for the parameter name, the sum and three phases.
                table.ColumnsDefinition(coldefs =>
                {
                    coldefs.RelativeColumn(3);
                    coldefs.RelativeColumn(4);
                    coldefs.RelativeColumns(4);
                });

                #endregion
                #region cells
                // Spans 14 rows: one header row plus the 13 parameter rows below. Adding or
                // removing a parameter row needs this number changed with it. When no diagram is
                // given, the error text is shown centred in the same cell.
                table.Cell()
                    .RowSpan(14)
                    .ApplyCellStyle()
                    .ShowEither(data.VectorDiagram is not null,
                c =>
                    c.Svg(data.VectorDiagram!),
                c =>
                    c.AlignCenter().AlignMiddle().Text(Resources.Error));

                table.Cells(Resources.Parameter,
                            Resources.Summ, "А(АВ)", "B(ВC)", "C(CA)");

                // Every row is a label and four values. The character '-' fills the positions
                // where a quantity has no sum, for example line voltages, or no phases, for
                // example frequency and temperature.
                table.Cells(
                "Мощность активная прямая, Вт", data.PSum, data.PA, data.PB, data.PC,
                "Мощность активная обратная, Вт", data.PISum, data.PIA, data.PIB, data.PIC,
                "Мощность реактивная прямая, вар", data.QSum, data.QA, data.QB, data.QC,
                "Мощность реактивная обратная, вар", data.QISum, data.QIA, data.QIB, data.QIC,
                "Полная мощность, ВА", data.PSSum, data.PSA, data.PSB, data.PSC,
                "Линейное напряжение, В", '-', data.UAB, data.UBC, data.UCA,
                "Среднеквадратичное значение напряжения, В", '-', data.UA, data.UB, data.UC,
                "Среднеквадратичное значение тока, А", '-', data.IA, data.IB, data.IC,
                "Ток нейтрали, А", data.I, '-', '-', '-',
                "Частота сети, Гц", data.F, '-', '-', '-',
                "Угол между фазами, град.", '-', data.AngleAB, data.AngleBC, data.AngleCA,
                Resources.CosFi, '-', data.CosA, data.CosB, data.CosC,
                Resources.TemperatureInsideDevice, data.T, '-', '-', '-');
                #endregion
            });
        });
    }
    /// <summary>
    /// Draws energy totals. Active energy gets a sum plus three phases in each direction, while
    /// reactive energy has only sums.
    /// </summary>
    public static void ComposeEnergy(IContainer container, EnergyData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.Energy);
            col.Item().Table(table =>
            {
                #region columns
                // Eight equal columns plus two of width 1.5, ten in total. The narrower pair holds
                // the two reactive sums.
                table.ColumnsDefinition(coldefs =>
                {
                    coldefs.RelativeColumns(8);
                    coldefs.RelativeColumns(2, 1.5f);
                });
                // The active forward and reverse captions span four columns each, and the two
                // reactive captions take one each: 4 + 4 + 1 + 1 = 10. This matches the ten
                // sub-headers and the ten values below.
                table.Cells(new[] { "Активная прямая", "Активная обратная" }, 4, 1);
                table.Cells("Реактивная прямая", "Реактивная обратная");
                table.Cells(Resources.Summ, "A", "B", "C", Resources.Summ, "A", "B", "C", Resources.Summ, Resources.Summ);
                table.Cells(data.Psum, data.PA, data.PB, data.PC, data.PIsum, data.PIA, data.PIB, data.PIC, data.Qsum, data.QIsum);

                #endregion
            });

        });
    }
    /// <summary>
    /// Draws diagnostics as a two-column table of label and value pairs: working time, time since
    /// energy reset, and meter state.
    /// </summary>
    public static void ComposeDiagnostic(IContainer container, DiagnosticsData data)
    {
        container.Column(col =>
        {
            col.Item().ComposeHeading(Resources.Diagnostic);
            col.Item().Table(2, (table) =>
            {
                table.Cells(
                    Resources.WorkingTime, data.WorkingTime,
                    Resources.TimeSinceEnergyReset, data.TimeFromReset,
                    "Состояние счетчика", data.MeterState);
            });
        });
    }
    /// <summary>
    /// Delegates to the verifying report's layout, so this section looks the same in both
    /// protocols, and a change there changes this report too.
    /// </summary>
    public static void ComposeTransformator(IContainer container, IReadOnlyList<TransformatorAmperageData> data)
    {
        VerifyingReportLayoutGenerator.ComposeTransformatorAmperage(container, data);
    }

    #region footer, column and one field
    /// <summary>
    /// Draws the conclusion block with four signature fields, each showing the position and name
    /// joined by a space over the same hint text.
    /// </summary>
    public static void ComposeFooter(IContainer container, FooterData footer)
    {
        string hint = "должность ФИО дата подпись";
        container.Column(col =>
        {
            col.Item().Text("ЗАКЛЮЧЕНИЕ:");
            int fieldWeight = 170;

            // String concatenation treats a null position or name as empty, so a fully blank
            // signer still renders as a single space and not as an error.
            col.Item().ComposeField("Протокол подготовил", width: fieldWeight, footer.ReportMakerPosition + " " + footer.ReportMakerName, hint);
            col.Item().ComposeField("СОГЛАСОВАНО", width: fieldWeight, footer.FirstPosition + " " + footer.FirstName, hint: hint);
            // The third and fourth fields have empty labels, so they read as extra lines under the
            // approval label above.
            col.Item().ComposeField("", width: fieldWeight, footer.SecondPosition + " " + footer.SecondName, hint: hint);
            col.Item().ComposeField("", width: fieldWeight, footer.ThirdPosition + " " + footer.ThirdName, hint: hint);
        });
    }
    #endregion

    /// <summary>
    /// Builds, but does not render, the QuestPDF document. All sections are placed on one page
    /// definition in the order of the calls below, and the caller generates the PDF from the
    /// returned Document.
    /// </summary>
    public static Document CreatePdf(HeaderData header, MeterData meter, TimeData time, ElectricityMeteringData electricity,
    VerifyingData verifying, InterfacesData interfaces, GsmData gsm, TariffsData tariffs, DisplayConfigurationData display,
    ThresholdsData thresholds, ThresholdsSpodesData thresholdsSpodes, PowerManagementRelaysData powerman, PowerManagementThresholdsData thresholdsPower, MeasuresData measures,
    EnergyData energy, DiagnosticsData diag, IReadOnlyList<TransformatorAmperageData> transAmp,
    FooterData footer)
    {
        return Document.Create(container =>
        {
            // Every section is added as one item of this single column, so the page order is
            // exactly the order of the Compose calls.
            container.InsertPage(null, null, Unit.Centimetre).Column(pageColumn =>
            {
                // Each section receives a fresh column item wrapped by ApplySectionStyle, so the
                // section methods only draw their own content and never style the section frame.
                ComposeHeader(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), header);
                ComposeCommon(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), meter);
                ComposeTime(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), time);
                ComposeElectricity(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), electricity);
                ComposeVerifying(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), verifying);
                ComposeInterfaces(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), interfaces);
                ComposeGSM(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), gsm);
                ComposeTariffs(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), tariffs);
                ComposeDisplayConfig(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), display);
                ComposeThresholds(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), thresholds);
                ComposeSpodesThresholds(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), thresholdsSpodes);
                ComposePowerManagement(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), powerman, thresholdsPower);
                ComposeMeasurements(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), measures);
                ComposeEnergy(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), energy);
                ComposeDiagnostic(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), diag);
                ComposeTransformator(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), transAmp);

                ComposeFooter(pageColumn.Item().Element(PdfExporter.ApplySectionStyle), footer);
            });
        });
    }
}
