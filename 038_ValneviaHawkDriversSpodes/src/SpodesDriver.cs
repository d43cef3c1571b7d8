/*
 * Drives a meter through a SPODES (DLMS/COSEM) protocol object and a connection taken from a
 * connected route. It opens and closes the association, reads the serial number, clock, single
 * parameters, measures and profile tables, and writes parameters. It also calls methods, shifts
 * the clock and transfers firmware images. Every exchange goes through
 * ReadDataBlockEnumerableAsync: it sends a frame, passes the received bytes to the protocol to
 * collect into a SpodesReply, and asks for further parts until the reply is full. Most public
 * operations first check that the protocol reports an open session and otherwise return
 * SessionRequired results without touching the link. State kept between calls includes the
 * conformance negotiated in the AARE, the cached serial number and firmware id, and the protocol
 * flags set from them.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Data.Measures;
using Valnevia.Hawk.Extensions;
using Valnevia.Hawk.Protocols.Spodes;
using Valnevia.Swift.HopeToDevice;
using Microsoft.Extensions.Logging;
using Proj = Valnevia.Hawk.Drivers.Spodes.Properties.Resources;
using DriverStrings = Valnevia.Hawk.Drivers.Strings.Properties.Resources;

namespace Valnevia.Hawk.Drivers.Spodes
{
    using Conformance = Gurux.DLMS.Enums.Conformance;
    using DeviceType = Valnevia.Swift.HopeToDevice.DeviceType;

    public sealed partial class SpodesDriver
        : DriverBase
    {
        /// <summary>
        /// Body that a full table reply must match byte for byte to be reported as an empty table
        /// by IsEmptyTable.
        /// </summary>
        private static readonly byte[] _emptyTable = [1, 0];
        /// <summary>
        /// Data object read at attribute 2 as an octet string by ReadSerialNumberAsync.
        /// </summary>
        private static readonly SpodesParamId SerialNumberId = new( SpodesClass.Data, "0.0.96.1.0.255", 2 );
        private static readonly SpodesParamId CurrentTimeId = new( SpodesClass.Clock, "0.0.1.0.0.255", 2 );   //  CL08, LN 0.0.1.0.0.255, ATTR 2
        /// <summary>
        /// One factory shared by every driver instance; the static helpers below use it to map a
        /// serial number to a DeviceType.
        /// </summary>
        private static readonly HopeToDeviceFactory _hopeToDevice = LoadHopeToDevice();
        /// <summary>
        /// Threshold for the minor part of the firmware version in SupportStandardAction: when the
        /// major part is 0, the minor part must be at least this value.
        /// </summary>
        private const short _minorSWVersionNeedCorrectAction = 50;
        /// <summary>
        /// Returned as the session timeout by every successful OpenSessionAsync; every failed open
        /// returns TimeSpan.Zero instead.
        /// </summary>
        private readonly TimeSpan _sessionAutoCloseTimeout = TimeSpan.FromSeconds( 60.0f );   // 60 секунд
        /// <summary>
        /// Empty until a serial read succeeds; ReadSerialNumberInternal reads again only while this
        /// stays empty, so a successful read is reused for later actions and image transfers.
        /// </summary>
        private string _serialNumber;
        /// <summary>
        /// Cached text of the firmware id object; stays empty when the read gives no value, so the
        /// next action or image transfer tries again.
        /// </summary>
        private string _realFirmwareId;
        /// <summary>
        /// Upper bound for one read-list request: ReadListAsync throws above it, and
        /// ReadSpodesParamsAsync closes a pack when it reaches it.
        /// </summary>
        private const int _maxParamsInList = 7;
        /// <summary>
        /// Set only when the AARE parses successfully. Until then it holds the enum's default zero
        /// value, so the MultipleReferences test in ReadSpodesParamsAsync fails and every id is
        /// read singly.
        /// </summary>
        private Conformance _negotiatedConformance;
        private readonly ConnectedRoute _route;
        private readonly ISpodesProtocol _protocol;
        private readonly IConnection _channel;
        private readonly ArrayPool<byte> _arrayPool;

        /// <summary>
        /// The route must not be null, and its Protocol must implement ISpodesProtocol, or the cast
        /// below throws InvalidCastException. The name is checked here as well as in the base call.
        /// </summary>
        public SpodesDriver( string name, ConnectedRoute route, ILogger<SpodesDriver> logger )
            : base( name, logger )
        {
            if ( string.IsNullOrEmpty( name ) ) {
                throw new ArgumentException( "'name' cannot be null or empty.", nameof( name ) );
            }

            _route = route;
            _protocol = ( ISpodesProtocol )_route.Protocol;
            _channel = _route.Connection;
            _arrayPool = ArrayPool<byte>.Shared;
            // Both caches start empty, which is what the *Internal readers test to decide whether
            // a device read is needed.
            _serialNumber = string.Empty;
            _realFirmwareId = string.Empty;
        }

        /// <summary>
        /// Holds nothing that needs releasing and sends nothing, so an open session is not closed
        /// by disposal.
        /// </summary>
        public override ValueTask DisposeAsync()
        {
            return ValueTask.CompletedTask;
        }

        public override async Task<OpenSessionResult> OpenSessionAsync( CancellationToken cancellation )
        {
            // Request and reply buffers are sized from the protocol limits and released when the
            // method returns, on every return path.
            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );
            string? requestName;

            requestName = "SNRM";
            // SNRM is a single frame, unlike the AARQ and authentication steps below, which may be
            // split into several frames.
            var snrmRequest = _protocol.SNRMRequest( buf.Request );
            List<ReadOnlyMemory<byte>> commRequestList = [snrmRequest];

            var reply = new SpodesReply();

            // Receive failures other than cancellation are thrown as exceptions by
            // ReadDataBlockEnumerableAsync; any other non-success result returns early with a zero
            // timeout.
            var snrmResult = await ReadDataBlockAsync( requestName, snrmRequest, buf.Reply, reply, cancellation ).ConfigureAwait( false );

            if ( IsNoSuccessWithLogging( requestName, snrmResult.Result, out var commResult ) ) {
                return new OpenSessionResult( commResult, TimeSpan.Zero, snrmResult.Timestamp );
            }
            LogApdu( requestName, reply );

            //  При нуле успех, иначе - нет
            if ( _protocol.ParseSNRMAnswer( reply ) is not SpodesResult.Success ) {
                return new OpenSessionResult( CommunicationResult.Error, TimeSpan.Zero, snrmResult.Timestamp );
            }
            LogDebug( "Parse SNRM Answer - Ok\r\nGenerate AARQ request" );

            // The AARQ may come as several frames; each is sent in order, and all answers are
            // collected into the same reply object.
            commRequestList = _protocol.AARQRequest( buf.Request );

            // Cleared so the AARE parse does not see the SNRM answer bytes collected above.
            reply.Clear();

            requestName = "AARQ";
            foreach ( var item in commRequestList ) {
                snrmResult = await ReadDataBlockAsync( requestName, item, buf.Reply, reply, cancellation ).ConfigureAwait( false );

                if ( IsNoSuccessWithLogging( requestName, snrmResult.Result, out commResult ) ) {
                    return new OpenSessionResult( commResult, TimeSpan.Zero, snrmResult.Timestamp );
                }
            }

            LogApdu( "AARE", reply );

            LogDebug( "Parsing AARE reply..." );

            // A failed AARE maps to AccessAuthorization only when the protocol reports
            // InvalidPassword; every other failure becomes a generic Error.
            var aareResult = _protocol.ParseAAREResponse( reply );
            if ( aareResult.Result is not SpodesResult.Success ) {

                if ( aareResult.Result is SpodesResult.InvalidPassword ) {
                    return new OpenSessionResult( CommunicationResult.AccessAuthorization, TimeSpan.Zero, snrmResult.Timestamp );
                }

                return new OpenSessionResult( CommunicationResult.Error, TimeSpan.Zero, snrmResult.Timestamp );
            }

            LogDebug( $"Parse AARE reply - Ok" );

            // Stored before the authentication step, so a session that later fails authentication
            // still leaves this value set.
            _negotiatedConformance = aareResult.NegotiatedConformance;

            LogDebug( "Сеанс с устройством установлен" );

            // Without a required authentication step, the session counts as open with the
            // auto-close timeout.
            if ( !aareResult.IsAuthenticationRequired ) {
                return new OpenSessionResult( CommunicationResult.Success, _sessionAutoCloseTimeout, snrmResult.Timestamp );
            }

            LogDebug( "Требуется аутентификация" );

            // Second association step, requested only when the AARE says authentication is
            // required; its frames are again sent in order into one cleared reply.
            commRequestList = _protocol.ApplicationAssociationRequest( buf.Request );

            reply.Clear();

            requestName = "ApplicationAssociation";
            foreach ( var item in commRequestList ) {
                snrmResult = await ReadDataBlockAsync( requestName, item, buf.Reply, reply, cancellation ).ConfigureAwait( false );

                if ( IsNoSuccessWithLogging( requestName, snrmResult.Result, out commResult ) ) {
                    return new OpenSessionResult( commResult, TimeSpan.Zero, snrmResult.Timestamp );
                }
            }

            LogApdu( requestName, reply );

            LogDebug( "Parsing ApplicationAssociation reply..." );

            // Any parse result other than Success fails the open with a generic Error and a zero
            // timeout.
            if ( _protocol.ParseApplicationAssociationAnswer( reply ) is var resultAA and not SpodesResult.Success ) {
                return new OpenSessionResult( CommunicationResult.Error, TimeSpan.Zero, snrmResult.Timestamp );
            }

            LogDebug( $"Аутентификация пройдена успешно!" );

            return new OpenSessionResult( CommunicationResult.Success, _sessionAutoCloseTimeout, snrmResult.Timestamp );
        }

        public override async Task<CommunicationResult> CloseSessionAsync( CancellationToken cancellation )
        {
            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );

            var requestName = "Close Session";
            // A single disconnect frame; success means only that the exchange completed, and the
            // reply is logged but not parsed.
            var dissconeRequest = this._protocol.DisconnectRequest( buf.Request );
            List<ReadOnlyMemory<byte>> commRequestList = new();
            commRequestList.Add( dissconeRequest );

            var reply = new SpodesReply();

            var dissconeResult = await ReadDataBlockAsync( requestName, dissconeRequest, buf.Reply, reply, cancellation ).ConfigureAwait( false );
            if ( IsNoSuccessWithLogging( requestName, dissconeResult.Result, out var commResult ) ) {
                return commResult;
            }

            LogApdu( requestName, reply );

            LogDebug( "Сеанс связи с устройством закрыт" );

            return CommunicationResult.Success;
        }

        public override async Task<SerialReadResult> ReadSerialNumberAsync( CancellationToken cancellation )
        {
            // The session check comes first, so no request is built when the association is down.
            if ( _protocol.IsSessionOpen() is false ) {
                return new SerialReadResult( CommunicationResult.SessionRequired, string.Empty );
            }

            var pair = await ReadParamAsync( "Serial number", SerialNumberId, DataType.OctetString, cancellation ).ConfigureAwait( false );

            // A read that succeeds but gives a null value yields an empty serial number, with the
            // communication result unchanged.
            var result = new SerialReadResult( pair.ToCommResult(), pair.Value?.ToString() ?? string.Empty );

            if ( result.CommResult is CommunicationResult.Success ) {
                // Caching here lets ReadSerialNumberInternal skip the device read for later
                // actions and image transfers.
                _serialNumber = result.SerialNumber;

                LogInfo( "Получен серийный номер устройства: {sn}", result.SerialNumber );

                // Two protocol options are chosen from the device type: when IsLorlaVex is true,
                // bit string lengths are in bytes and block numbering starts at 0; otherwise it
                // starts at 1.
                var isValnevia = IsLorlaVex( _serialNumber );
                _protocol.BitStringLengthInBytes = isValnevia;
                _protocol.StartingBlockIndex = isValnevia ? 0u : 1u;
            } else {
                LogError( "Сбой при чтении серийного номера" );
            }

            return result;
        }

        public override async Task<ClockInfoReadResult> ReadClockInfoAsync( DeviceId deviceId, CancellationToken cancellation )
        {
            // Only the device itself is addressed; any other id throws before the session check.
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            if ( _protocol.IsSessionOpen() is false ) {
                return new ClockInfoReadResult( CommunicationResult.SessionRequired, new TimeZoneShort( TimeSpan.MinValue, TimeSpan.MinValue, null, null ) );
            }

            // Clock attributes 3, 5, 6, 7 and 8 are read in one read-list request, so result
            // indexes 0 to 4 follow this order.
            List<SpodesParamId> fieldIdList = [
                // LN: 0.0.1.0.0.255, IC: 8, BaseUtcOffset
                new(SpodesClass.Clock, "0.0.1.0.0.255", 3),
                // LN: 0.0.1.0.0.255, IC: 8, DaylightDate
                new(SpodesClass.Clock, "0.0.1.0.0.255", 5),
                // LN: 0.0.1.0.0.255, IC: 8, StandardDate
                new(SpodesClass.Clock, "0.0.1.0.0.255", 6),
                // LN: 0.0.1.0.0.255, IC: 8, DaylightOffset
                new(SpodesClass.Clock, "0.0.1.0.0.255", 7),
                // LN: 0.0.1.0.0.255, IC: 8, DaylightEnabled
                new(SpodesClass.Clock, "0.0.1.0.0.255", 8),
            ];

            // ReadListAsync is called directly, so these five items go as one list without the
            // MultipleReferences check that ReadSpodesParamsAsync makes.
            var propertyValueList = await ReadListAsync( "Clock Info", fieldIdList, cancellation ).ConfigureAwait( false );

            // The first failing item decides the whole result; for example, if only attribute 6
            // fails, its code is returned and the other four values are dropped.
            var error = propertyValueList.FirstOrDefault( r => r.CommResult != CommunicationResult.Success )?.CommResult;
            if ( error is not null ) {
                return new ClockInfoReadResult( error.Value, new TimeZoneShort( TimeSpan.MinValue, TimeSpan.MinValue, null, null ) );
            }

            // Indexes are reordered for GetTimeZoneShort: 0 is attribute 3, 3 is attribute 7, 4 is
            // attribute 8, 2 is attribute 6 and 1 is attribute 5.
            return new ClockInfoReadResult( CommunicationResult.Success,
                GetTimeZoneShort(
                    propertyValueList[0].Value,//  0.0.1.0.0.255 : BaseUtcOffsetValue    -   минуты смещения TimeZone от UTC БЕЗ учета смещения летнего времени
                    propertyValueList[3].Value,//  0.0.1.0.0.255 : DaylightOffsetValue  -   время смещения(смещение от UTC сезонное) минуты
                    propertyValueList[4].Value,//  0.0.1.0.0.255 : DaylightEnabledValue -   признак перехода на летнее время/обратно
                    propertyValueList[2].Value,//  0.0.1.0.0.255 : StandardDateValue    -   (DLMSDate(MaxValue: Шаблон даты, после которого происходит начало зимнего времени
                    propertyValueList[1].Value //  0.0.1.0.0.255 : DaylightDateValue    -   (DLMSDate(MaxValue: Шаблон даты, после которого происходит начало летнего времени
                    ) );
        }

        /// <summary>
        /// Offsets come as minutes; for example, 180 becomes three hours. A null offset becomes
        /// TimeSpan.MinValue, the same marker the failure paths above use.
        /// </summary>
        private static TimeZoneShort GetTimeZoneShort( object? baseUtcOffsetValue, object? daylightOffsetValue, object? dayLightEnabledValue, object? standardDateValue, object? daylightDateValue )
        {
            var baseUtcOffset = baseUtcOffsetValue is null ? TimeSpan.MinValue : TimeSpan.FromMinutes( Convert.ToInt32( baseUtcOffsetValue ) );
            var daylightOffset = daylightOffsetValue is null ? TimeSpan.MinValue : TimeSpan.FromMinutes( Convert.ToInt32( daylightOffsetValue ) );
            // A missing flag counts as disabled.
            var daylightEnabled = dayLightEnabledValue is not null && Convert.ToBoolean( dayLightEnabledValue );

            TimeZoneInfo.TransitionTime? standardDate = null;
            TimeZoneInfo.TransitionTime? daylightDate = null;
            // The transition dates are kept only when the flag is set and the values are already
            // TimeZoneInfo.TransitionTime objects; any other type, or a disabled flag, leaves both
            // null.
            if ( daylightEnabled ) {
                if ( daylightDateValue is TimeZoneInfo.TransitionTime daylightTransition ) {
                    daylightDate = daylightTransition;
                }
                if ( standardDateValue is TimeZoneInfo.TransitionTime standardTransition ) {
                    standardDate = standardTransition;
                }
            }

            return new TimeZoneShort( baseUtcOffset, daylightOffset, standardDate, daylightDate );
        }

        public override async Task<TimeReadResult> ReadTimeAsync( DeviceId deviceId, CancellationToken cancellation )
        {
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            if ( _protocol.IsSessionOpen() is false ) {
                return new TimeReadResult( CommunicationResult.SessionRequired, DateTimeOffset.MinValue, false, TimeSpan.MinValue, DateTimeOffset.MinValue );
            }

            // Attribute 2 of the Clock object is read with a DateTime target type.
            var pair = await ReadParamAsync( "Time", CurrentTimeId, DataType.DateTime, cancellation ).ConfigureAwait( false );

            // Only a SpodesTime value gives a real time; any other value or a failure returns
            // DateTimeOffset.MinValue with the same timestamps.
            if ( pair.Value is SpodesTime spodesTime ) {
                // The delta is taken between the send and receive timestamps of the exchange, and
                // Diff is the receive timestamp minus the device time.
                LogInfo( "Получено время устройства: {Time}, лето: {Daylight}, дельта: {Delta}{NL}Bias: {Bias}{NL}Разница с ПК: {Diff}", spodesTime.Time, spodesTime.Daylight, pair.SendTimestamp.Delta( pair.Timestamp ), Environment.NewLine, spodesTime.Time.Offset, Environment.NewLine, pair.Timestamp - spodesTime.Time );

                return new TimeReadResult( pair.ToCommResult(), spodesTime.Time, spodesTime.Daylight, pair.SendTimestamp.Delta( pair.Timestamp ), pair.Timestamp );
            }

            return new TimeReadResult( pair.ToCommResult(), DateTimeOffset.MinValue, false, pair.SendTimestamp.Delta( pair.Timestamp ), pair.Timestamp );
        }

        public override async IAsyncEnumerable<ParamReadResult> ReadParamsAsync( DeviceId deviceId, IReadOnlyList<ParamId> paramIds, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            // In an async iterator this throw happens on the first MoveNextAsync, not when the
            // method is called.
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            // With no session, one NotExecuted result is produced per requested id, in input
            // order, and nothing is sent.
            if ( _protocol.IsSessionOpen() is false ) {
                foreach ( var paramId in paramIds ) {
                    yield return new ParamReadResult( CommunicationResult.SessionRequired, paramId, null, DateTimeOffset.Now, ReadParamResultCode.NotExecuted );
                }
                yield break;
            }

            // Capacity is the request count, but the list can grow beyond it because scaler ids
            // are inserted before the values that need them.
            List<SpodesParamId> readList = new( paramIds.Count );
            HashSet<ulong> requestedIds = [];
            foreach ( var paramId in paramIds ) {
                // The id set lets the loop below pass on only results for ids the caller asked
                // for, so scaler results read only for the protocol are held back. A duplicated id
                // is read twice, and both results pass.
                AddToReadListWithScaler( readList, paramId.ToSpodes() );
                requestedIds.Add( paramId );
            }

            // The request name is used only for logs and error messages.
            var requestName = $"Чтение списка параметров {paramIds.Count} шт.";
            await foreach ( var result in ReadSpodesParamsAsync( requestName, readList, progress, cancellation ).ConfigureAwait( false ) ) {
                if ( requestedIds.Contains( result.ParamId ) ) {
                    yield return result;
                }
            }
        }

        public override async IAsyncEnumerable<MeasureReadResult> ReadMeasuresAsync( DeviceId deviceId, IReadOnlyList<MeasureType> measures, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            if ( _protocol.IsSessionOpen() is false ) {
                foreach ( var measure in measures ) {
                    // With no session, every measure gets a NotExecuted result with NaN, and
                    // nothing is sent.
                    yield return new MeasureReadResult( CommunicationResult.SessionRequired, measure, Double.NaN, DateTimeOffset.Now, ReadParamResultCode.NotExecuted );
                }
                yield break;
            }

            List<SpodesParamId> readList = new( measures.Count );
            Dictionary<ulong, MeasureType> saved = new();
            foreach ( var measure in measures ) {
                // A measure with no parameter mapping is answered at once as NotSupported, before
                // any device reads, so such results come first.
                var paramId = measure.ToParamId();
                if ( paramId is null ) {
                    yield return new MeasureReadResult( CommunicationResult.Success, measure, Double.NaN, DateTimeOffset.Now, ReadParamResultCode.NotSupported );
                    continue;
                }

                AddToReadListWithScaler( readList, paramId );
                // Keyed by the numeric id, so an incoming result can be matched back to its
                // measure; scaler results find no key and are skipped.
                saved[paramId.ToParamId()] = measure;
            }

            var requestName = "Чтение измерений";
            await foreach ( var result in ReadSpodesParamsAsync( requestName, readList, progress, cancellation ).ConfigureAwait( false ) ) {
                if ( saved.TryGetValue( result.ParamId, out var measure ) ) {
                    var value = result.Value is null ? Double.NaN : Convert.ToDouble( result.Value );
                    yield return new MeasureReadResult( result.CommResult, measure, value, result.Timestamp, result.ReadResult );
                }
            }
        }

        public override async IAsyncEnumerable<TableRowReadResult> ReadTableAsync( ParamId tableId, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            // With no session, one empty NotExecuted row is returned and nothing else.
            if ( _protocol.IsSessionOpen() is false ) {
                yield return new TableRowReadResult( CommunicationResult.SessionRequired, tableId, DateTimeOffset.Now, [], ReadParamResultCode.NotExecuted );
                yield break;
            }

            var profileId = tableId.ToSpodes();

            // Progress weights for the three stages: captured objects, scalers, then rows, which
            // take most of the range.
            var multiProgress = new SteppedProgress( progress, [1, 1, 100] );

            // Captured objects and column scalers must be known before rows can be turned into
            // typed cells, so any failure here ends the read with that failure's codes.
            var prepareResult = await this.PrepareToReadTable( tableId, multiProgress, cancellation ).ConfigureAwait( false );
            if ( prepareResult.IsSuccess is false ) {
                yield return new TableRowReadResult( prepareResult.CommunicationResult, tableId, DateTimeOffset.Now, [], prepareResult.ReadResult );
                yield break;
            }

            using Buffers buf = new( _protocol.MaxRequestLength, _protocol.MaxReplyLength );

            // Whole-table read: one Get request for the table's attribute, with no selective
            // access.
            var readRequestFrame = _protocol.ReadRequest( profileId.Cid, profileId.LN, profileId.Attr, buf.Request );

            List<ReadOnlyMemory<byte>> requestFrames = new( 1 ) { readRequestFrame };
            await foreach ( var result in ReadTableAsync( tableId, requestFrames, buf, multiProgress, cancellation ).ConfigureAwait( false ) ) {
                yield return result;
            }
        }

        public override async IAsyncEnumerable<TableRowReadResult> ReadTableAsync( ParamId tableId, ParamId filterColumnId, object from, object to, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            if ( _protocol.IsSessionOpen() is false ) {
                yield return new TableRowReadResult( CommunicationResult.SessionRequired, tableId, DateTimeOffset.Now, [], ReadParamResultCode.NotExecuted );
                yield break;
            }

            var profileId = tableId.ToSpodes();

            // Same three progress stages as the whole-table read.
            var multiProgress = new SteppedProgress( progress, [1, 1, 100] );

            var prepareResult = await this.PrepareToReadTable( tableId, multiProgress, cancellation ).ConfigureAwait( false );
            if ( prepareResult.IsSuccess is false ) {
                yield return new TableRowReadResult( prepareResult.CommunicationResult, tableId, DateTimeOffset.Now, [], prepareResult.ReadResult );
                yield break;
            }

            using Buffers buf = new( _protocol.MaxRequestLength, _protocol.MaxReplyLength );

            // The protocol builds the frames for reading only rows whose filter column lies
            // between from and to; their count is decided by the protocol.
            var requestFrames = _protocol.ReadRowByRangeRequest( profileId, filterColumnId.ToSpodes(), from, to, buf.Request );

            await foreach ( var result in ReadTableAsync( tableId, requestFrames, buf, multiProgress, cancellation ).ConfigureAwait( false ) ) {
                yield return result;
            }
        }

        public override async IAsyncEnumerable<TableRowReadResult> ReadTableAsync( ParamId tableId, ParamId filterColumnId, object from, object to,
            ParamId filterColumnIdEx, object filterValue,
            IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            if ( _protocol.IsSessionOpen() is false ) {
                yield return new TableRowReadResult( CommunicationResult.SessionRequired, tableId, DateTimeOffset.Now, [], ReadParamResultCode.NotExecuted );
                yield break;
            }

            var profileId = tableId.ToSpodes();

            var multiProgress = new SteppedProgress( progress, [1, 1, 100] );

            var prepareResult = await this.PrepareToReadTable( tableId, multiProgress, cancellation ).ConfigureAwait( false );
            if ( prepareResult.IsSuccess is false ) {
                yield return new TableRowReadResult( prepareResult.CommunicationResult, tableId, DateTimeOffset.Now, [], prepareResult.ReadResult );
                yield break;
            }

            using Buffers buf = new( _protocol.MaxRequestLength, _protocol.MaxReplyLength );

            // Adds a second filter column and value to the range filter; rows are still parsed as
            // they arrive in the shared private reader.
            var requestFrames = _protocol.ReadRowByRangeRequest( profileId, filterColumnId.ToSpodes(), from, to,
                filterColumnIdEx.ToSpodes(), filterValue, buf.Request );

            await foreach ( var result in ReadTableAsync( tableId, requestFrames, buf, multiProgress, cancellation ).ConfigureAwait( false ) ) {
                yield return result;
            }
        }

        /// <summary>
        /// Prepare outcome for table reads; IsSuccess needs both the read code and the
        /// communication code to be Success.
        /// </summary>
        private record struct PrepareResult( ReadParamResultCode ReadResult, CommunicationResult CommunicationResult )
        {
            public bool IsSuccess => ReadResult == ReadParamResultCode.Success && CommunicationResult == CommunicationResult.Success;
        }

        private async Task<PrepareResult> PrepareToReadTable( ParamId tableId, SteppedProgress progress, CancellationToken cancellation )
        {
            // Only profile-generic objects hold tables; any other class throws
            // HawkUnknownParamIdException, which the iterators above raise on enumeration.
            var profileId = tableId.ToSpodes();
            if ( profileId.Cid != SpodesClass.ProfileGeneric ) {
                throw new HawkUnknownParamIdException( tableId );
            }

            // Captured objects (attribute 3) are read only when the protocol says it lacks them;
            // the value is not used here, only the outcome of the read.
            if ( _protocol.NeedReadCaptureObjects( profileId ) ) {
                progress.Notify( "Чтение Captured Objects..." );

                var captObjReqName = $"Чтение Captured Objects для таблицы {profileId}";
                var captObjPid = new SpodesParamId( profileId.Cid, profileId.LN, 3 );
                var captObjResult = await ReadParamAsync( captObjReqName, captObjPid, null, cancellation ).ConfigureAwait( false );

                if ( captObjResult.CommResult is not CommunicationResult.Success || captObjResult.ReadResult is not ReadParamResultCode.Success ) {
                    return new PrepareResult( captObjResult.ReadResult, captObjResult.CommResult );
                }
            }
            // Step one is marked complete even when no read was needed.
            progress.Notify( 1, "Чтение Captured Objects - Ok" );

            // Scaler ids for captured columns whose scalers are not yet known; an empty list skips
            // the step.
            var requestFieldsIDs = _protocol.GetUnReadScalersForProfileCapturedObjectsList( profileId );
            progress.NextStep();

            if ( requestFieldsIDs.Count > 0 ) {
                progress.Notify( "Чтение масштабных коэффициентов..." );

                var readRequestName = $"Чтение масштабных коэффициентов для таблицы {profileId}";
                // Any scaler that fails to read stops the preparation with that scaler's codes;
                // the successful ones are not passed on.
                await foreach ( var result in ReadSpodesParamsAsync( readRequestName, requestFieldsIDs, progress, cancellation ).ConfigureAwait( false ) ) {
                    if ( result.CommResult is not CommunicationResult.Success || result.ReadResult is not ReadParamResultCode.Success ) {
                        return new PrepareResult( result.ReadResult, result.CommResult );
                    }
                }
            }
            progress.Notify( 1, "Чтение масштабных коэффициентов - OK" );

            return new PrepareResult( ReadParamResultCode.Success, CommunicationResult.Success );
        }

        public override async IAsyncEnumerable<ParamWriteResult> WriteParamsAsync( DeviceId deviceId, IReadOnlyList<WriteParamArg> @params, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            // With no session, every item gets NotExecuted and nothing is sent.
            if ( _protocol.IsSessionOpen() is false ) {
                foreach ( var item in @params ) {
                    yield return new ParamWriteResult( CommunicationResult.SessionRequired, item.ParamId, DateTimeOffset.Now, WriteParamResultCode.NotExecuted );
                }
                yield break;
            }

            // Two progress steps weighted 1 to 2: reading types and scalers, then writing.
            var multiProgress = new SteppedProgress( progress, [1, 2] );

            List<WriteParamArg> readyToWriteList = new( @params.Count );

            // Ready items are gathered in the order PrepareWriteParams yields them. Items whose
            // data type is already known come first in input order, then those whose type had to
            // be read; for example, inputs A (unknown) and B (known) are written B then A.
            await foreach ( var readResult in PrepareWriteParams( @params, multiProgress, cancellation ).ConfigureAwait( false ) ) {
                // The first failing preparation read ends the whole write with one result for that
                // item, so later items get no result at all.
                if ( readResult.CommResult is not CommunicationResult.Success || readResult.ReadResult is not ReadParamResultCode.Success ) {
                    yield return new ParamWriteResult( readResult.CommResult, readResult.ParamId, readResult.Timestamp, ( WriteParamResultCode )readResult.ReadResult );
                    yield break;
                }
                // Matches by ParamId; with duplicate ids, the first matching argument is taken
                // each time.
                var saved = @params.First( p => p.ParamId == readResult.ParamId );
                readyToWriteList.Add( saved );
            }

            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );

            multiProgress.NextStep( "Запись параметров..." );
            var writeCount = 0;
            foreach ( var nextItem in readyToWriteList ) {
                var paramId = nextItem.ParamId.ToSpodes();
                // The protocol encodes the value for the parameter's type; an encoding error gives
                // InvalidRequest for this item only, and the loop goes on without sending it.
                var commandRequests = _protocol.WriteParamRequest( paramId, nextItem.Value, buf.Request, out var errorCode );
                if ( errorCode is not WriteParamResultCode.Success ) {
                    yield return new ParamWriteResult( CommunicationResult.Success, nextItem.ParamId, DateTimeOffset.Now, WriteParamResultCode.InvalidRequest );
                    writeCount++;
                    continue;
                }

                // A fresh reply per item, so each write answer is parsed on its own.
                var reply = new SpodesReply();

                var requestName = $"Запись параметра {paramId}";
                multiProgress.Notify( requestName );

                foreach ( var commandRequest in commandRequests ) {
                    var commandResult = await ReadDataBlockAsync( requestName, commandRequest, buf.Reply, reply, cancellation ).ConfigureAwait( false );

                    // A failed exchange stops the whole batch after one result for the current
                    // item; items not yet written get no result.
                    if ( IsNoSuccessWithLogging( requestName, commandResult.Result, out var commResult2 ) ) {
                        yield return new ParamWriteResult( commResult2, nextItem.ParamId, DateTimeOffset.Now, commResult2.ToWriteParamResultCode() );
                        yield break;
                    }
                }

                LogApdu( requestName, reply );

                var parseWriteResult = _protocol.ParseWriteParamAnswer( paramId, reply );
                LogDebug( "Результат записи параметра {pid}: {result}", paramId, parseWriteResult.writeResult );

                yield return new ParamWriteResult( CommunicationResult.Success, nextItem.ParamId, DateTimeOffset.Now, parseWriteResult.writeResult );

                writeCount++;
                // Reports straight to the caller's progress as written over ready; for example,
                // after 3 of 4 it reports 0.75.
                progress?.Notify( ( ( double )writeCount ) / readyToWriteList.Count, Proj.WrittenFromProgress, writeCount, readyToWriteList.Count );
            }
        }

        private async IAsyncEnumerable<ParamReadResult> PrepareWriteParams( IReadOnlyList<WriteParamArg> @params, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            // Collects scalers and type-unknown params into one batch, so a single
            // ReadSpodesParamsAsync pass covers both.
            List<SpodesParamId> readRequestList = new( @params.Count );
            HashSet<ulong> savedTypeUnknowns = [];
            foreach ( var item in @params ) {
                var pid = item.ParamId.ToSpodes();

                // The scaler is queued before the param itself, so it is requested first in the
                // same batch.
                if ( _protocol.NeedReadScaler( pid, out var scalerPid ) && scalerPid is not null ) {
                    readRequestList.Add( scalerPid );
                }

                if ( !_protocol.IsParamDataTypeKnown( pid ) ) {
                    readRequestList.Add( pid );
                    savedTypeUnknowns.Add( item.ParamId );
                } else {
                    // A param whose type is already known needs no read and is reported ready at
                    // once with a null value.
                    yield return new ParamReadResult( CommunicationResult.Success, item.ParamId, null, DateTimeOffset.Now, ReadParamResultCode.Success );
                }
            }

            // When nothing needs reading, the yields above are the whole output.
            if ( readRequestList.Count == 0 ) {
                yield break;
            }

            var requestName = "Чтение списка параметров для команды SET";
            await foreach ( var result in ReadSpodesParamsAsync( requestName, readRequestList, progress, cancellation ).ConfigureAwait( false ) ) {
                // Only results for type-unknown params are passed on; scaler results are read and
                // then held back.
                if ( savedTypeUnknowns.Contains( result.ParamId ) ) {
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Puts the scaler id, when the protocol asks for one, directly before the value id, so the
        /// scaler is requested first.
        /// </summary>
        private void AddToReadListWithScaler( List<SpodesParamId> readList, SpodesParamId paramId )
        {
            if ( _protocol.NeedReadScaler( paramId, out var scalerPid ) && scalerPid is not null ) {
                readList.Add( scalerPid );
            }
            readList.Add( paramId );
        }

        private async IAsyncEnumerable<ParamReadResult> ReadSpodesParamsAsync( string requestName, IReadOnlyList<SpodesParamId> paramIds, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            // Read lists are used only for more than one id and when the device accepted
            // MultipleReferences in the AARE; otherwise the else branch reads each id on its own.
            if ( paramIds.Count > 1
                && ( _negotiatedConformance & Conformance.MultipleReferences ) != 0) {
                // currentPack counts ids already read and reported, not ids waiting in
                // currentParamIds.
                var currentPack = 0;
                List<SpodesParamId>? currentParamIds = new( _maxParamsInList );

                foreach ( var paramId in paramIds ) {
                    // When at most one id is left after the reported ones, it is read with a
                    // single Get. For 8 ids, the first 7 go as a list, and the 8th sees 8 − 7 = 1
                    // and is read singly.
                    if ( paramIds.Count - currentPack <= 1 ) {
                        var single = await ReadParamAsync( $"Чтение {paramId}", paramId, default, cancellation ).ConfigureAwait( false );
                        yield return new ParamReadResult( single.CommResult, paramId.ToParamId(), single.Value, single.Timestamp, single.ReadResult );

                        currentPack++;
                        progress?.Notify( ( ( double )currentPack ) / paramIds.Count, string.Format( Proj.ReadedFromProgress, currentPack, paramIds.Count ) );
                        continue;
                    }

                    // ids are gathered until a pack is full or the gathered ids reach the end.
                    // With 9 ids, the first 7 go as a list. The 8th sees 9 − 7 = 2 and is queued,
                    // and the 9th brings 7 + 2 to 9, so the last two go as a list of 2.
                    currentParamIds.Add( paramId );

                    if ( currentParamIds.Count >= _maxParamsInList  || currentPack + currentParamIds.Count >= paramIds.Count) {

                        // Each pack holds at most _maxParamsInList ids, which keeps ReadListAsync
                        // within its limit.
                        var pairs = await ReadListAsync( requestName, currentParamIds, cancellation ).ConfigureAwait( false );

                        // The pack counter moves on and the list is cleared before yielding, so
                        // the next pack starts empty.
                        currentPack += currentParamIds.Count;
                        currentParamIds.Clear();

                        foreach ( var pair in pairs ) {
                            LogDebug( "Получено значение параметра {pid}: {value}", pair.Id, pair.Value );
                            yield return new ParamReadResult( pair.CommResult, pair.Id.ToParamId(), pair.Value, pair.Timestamp, pair.ReadResult );
                        }

                        progress?.Notify( ( ( double )currentPack ) / paramIds.Count, Proj.ReadedFromProgress, currentPack, paramIds.Count );
                    }
                }
            } else {
                // Fallback path: one Get per id, with progress after each; for example, 2 of 5
                // read reports 0.4.
                var readedCount = 0;
                foreach ( var paramId in paramIds ) {
                    var pair = await ReadParamAsync( $"Чтение {paramId}", paramId, default, cancellation ).ConfigureAwait( false );
                    yield return new ParamReadResult( pair.CommResult, paramId.ToParamId(), pair.Value, pair.Timestamp, pair.ReadResult );

                    readedCount++;
                    progress?.Notify( ( ( double )readedCount ) / paramIds.Count, Proj.ReadedFromProgress, readedCount, paramIds.Count );
                }
            }
        }

        private async Task<TimedValueWithResult> ReadParamAsync( string requestName, SpodesParamId pid, DataType? targetType, CancellationToken cancellation )
        {
            // Buffers are local to this call, so each single read uses its own rented request and
            // reply memory.
            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );

            var request = _protocol.ReadRequest( pid.Cid, pid.LN, pid.Attr, buf.Request );
            // The reply is bound to the parameter id, unlike the list and association replies
            // created without one.
            var reply = new SpodesReply( pid );

            var result = await ReadDataBlockAsync( requestName, request, buf.Reply, reply, cancellation ).ConfigureAwait( false );
            // A failed exchange returns a null value, with the communication result also mapped
            // into the read code.
            if ( IsNoSuccessWithLogging( requestName, result.Result, out var commResult ) ) {
                return new TimedValueWithResult( pid, null, result.Timestamp, result.SendTimestamp, commResult.ToReadParamResultCode(), commResult );
            }
            LogApdu( requestName, reply );

            var readResult = _protocol.ParseReadAnswer( pid, reply, targetType );
            // A device or parse error is returned with CommunicationResult.Success and the parse
            // code, so callers can tell link failures from read failures. A Success parse with a
            // null value is also returned here, keeping its Success code and a null value.
            if ( readResult.ReadResult is not ReadParamResultCode.Success || readResult.Value is null ) {
                LogError( "Ошибка при получении параметра '{Name}': {1}", requestName, readResult.ReadResult );
                return new TimedValueWithResult( pid, null, result.Timestamp, result.SendTimestamp, readResult.ReadResult, CommunicationResult.Success );
            }

            LogDebug( "Получено значение параметра {pid}: {value}", pid, readResult.Value );

            return new TimedValueWithResult( pid, readResult.Value, result.Timestamp, result.SendTimestamp, ReadParamResultCode.Success, CommunicationResult.Success );
        }

        private void LogApdu( string requestName, SpodesReply reply )
        {
            // Nothing is formatted unless debug logging is on, which avoids building hex dumps for
            // every exchange.
            if ( IsDebug is false ) { return; }

            if ( reply.Data.Length > 0 ) {
                LogDebug( "Содержимое APDU для '{Name}':{NL}{APDU}", requestName, Environment.NewLine, reply.Data.ToHex( 20, 2 ) );
            }
        }

        /// <summary>
        /// Drains the per-part exchanges and returns the last one. It stops at the first
        /// unsuccessful result, so that result is what the caller checks.
        /// </summary>
        private async Task<SendAndReceiveResult> ReadDataBlockAsync( string requestName, ReadOnlyMemory<byte> query, Memory<byte> readBuffer, SpodesReply reply, CancellationToken cancellation )
        {
            SendAndReceiveResult? result = null;
            await foreach ( var receiveResult in ReadDataBlockEnumerableAsync( requestName, query, readBuffer, reply, cancellation ).ConfigureAwait( false ) ) {
                result = receiveResult;
                // Breaking here disposes the iterator, so it stops before the throw that follows a
                // failed receive.
                if ( receiveResult.Result != ConnectionResult.Success ) {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the query, then keeps asking for the next part until the protocol marks the reply
        /// full. The same read buffer is reused for every part, so each part is collected into the
        /// reply before the next receive overwrites it.
        /// </summary>
        private async IAsyncEnumerable<SendAndReceiveResult> ReadDataBlockEnumerableAsync( string requestName, ReadOnlyMemory<byte> query, Memory<byte> readBuffer, SpodesReply reply, [EnumeratorCancellation] CancellationToken cancellation )
        {
            var request = query;
            while ( true ) {
                // The send timestamp and the receive result come from the connection; OnSending
                // and OnReceived let the base class and the protocol frame the bytes.
                var (sendTimestamp, receiveResult) = await _channel.SendAndReceiveWithDelayAsync( request, readBuffer, cancellation, OnSending, OnReceived ).ConfigureAwait( false );

                var exchange = new SendAndReceiveResult( sendTimestamp, receiveResult );
                // Every raw exchange is yielded first, so the consumer sees a failed result and
                // can stop before the iterator goes on to throw.
                yield return exchange;

                // A cancelled receive ends the sequence quietly after the yield above; any other
                // receive failure throws.
                if ( receiveResult.Result != CommunicationResult.Success ) {
                    if ( receiveResult.Result != CommunicationResult.Canceled ) {
                        throw new Exception( $"Ошибка обмена для запроса '{requestName}' - {receiveResult.Result}" );
                    }

                    yield break;
                }

                // Only the bytes actually received are passed on; the rest of the buffer may still
                // hold older data.
                var dataBuf = readBuffer[..receiveResult.BytesReceived];

                _protocol.CollectReply( dataBuf.Span, reply );

                if ( reply.Result is SpodesResult.Cancelled ) {
                    // Не была получена последняя часть блока
                    yield break;
                }

                // Any reply state other than Success or Cancelled ends the exchange with an
                // exception that carries the protocol's error message.
                if ( reply.Result != SpodesResult.Success ) {
                    throw new Exception( $"Ошибка выполнения запроса '{requestName}' - {reply.ErrorMessage}" );
                }

                // Rows that came with this part, and the complete reply, are reported once parsed.
                if ( reply.HasNewValues || reply.IsFull ) {
                    yield return exchange;
                }

                if ( reply.IsFull ) {
                    yield break;
                }

                // The reply goes on in further HDLC segments or data blocks: the next part is asked for.
                request = _protocol.ReceiverReady( new byte[Consts.DefaultMaxTXRXSize], reply );
            }
        }

        /// <summary>
        /// Sends a read-list request for up to seven ids and parses one result per id.
        /// </summary>
        private async Task<List<TimedValueWithResult>> ReadListAsync( string requestName, List<SpodesParamId> paramIds, CancellationToken cancellation )
        {
            // Throws when asked for more than seven ids; ReadSpodesParamsAsync splits lists so
            // this limit holds.
            if ( paramIds.Count > _maxParamsInList ) {
                throw new SpodesTooManyItemsInList( paramIds.Count, _maxParamsInList, "Read List" );
            }

            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );
            var requests = _protocol.ReadListRequest( paramIds, buf.Request );
            var reply = new SpodesReply();

            var timestamp = DateTimeOffset.MinValue;
            var timestampSende = DateTimeOffset.MinValue;
            // The request may span several frames; each answer is collected into the same reply
            // before the single parse below.
            foreach ( var request in requests ) {
                var result = await ReadDataBlockAsync( requestName, request, buf.Reply, reply, cancellation ).ConfigureAwait( false );
                if ( IsNoSuccessWithLogging( requestName, result.Result, out var commResult ) ) {
                    // One failed frame gives every requested id the same error result.
                    return ResultExtensions.ToErrorResult( paramIds, commResult.ToReadParamResultCode(), commResult );
                }
                // Only the timestamps of the last frame are kept, and they are stamped on every
                // item in the list.
                timestamp = result.Timestamp;
                timestampSende = result.SendTimestamp;
            }
            LogApdu( requestName, reply );

            return [.. _protocol.ParseReadListAnswer( paramIds, reply )
                .Select( r => new TimedValueWithResult( r.Id, r.Value, timestamp, timestampSende, r.ReadResult, CommunicationResult.Success ) )];
        }

        /// <summary>
        /// Shared row reader for the three public table reads: every frame is sent in order into
        /// one reply bound to the profile, and rows are yielded as each part is parsed.
        /// </summary>
        private async IAsyncEnumerable<TableRowReadResult> ReadTableAsync( ParamId tableId, List<ReadOnlyMemory<byte>> requestFrames, Buffers buffers, SteppedProgress multiProgress, [EnumeratorCancellation] CancellationToken cancellation )
        {
            var profileId = tableId.ToSpodes();

            var reply = new SpodesReply( profileId );
            var requestName = $"Чтение таблицы {profileId}";

            var timestamp = DateTimeOffset.MinValue;
            var timestampSende = DateTimeOffset.MinValue;

            // Moves progress to the row stage, whose weight is set by the caller's
            // SteppedProgress.
            multiProgress.NextStep();
            multiProgress.Notify( Proj.ReadTableRows );
            foreach ( var request in requestFrames ) {
                await foreach ( var result in ReadDataBlockEnumerableAsync( requestName, request, buffers.Reply, reply, cancellation ).ConfigureAwait( false ) ) {
                    // A failed exchange ends the read with one empty row carrying the mapped code.
                    if ( IsNoSuccessWithLogging( requestName, result.Result, out var commResult ) ) {
                        yield return new TableRowReadResult( commResult, tableId, DateTimeOffset.Now, [], commResult.ToReadParamResultCode() );
                        yield break;
                    }
                    timestamp = result.Timestamp;
                    timestampSende = result.SendTimestamp;

                    // Rows are parsed as soon as a part brings them, so the caller gets rows
                    // before the whole table has arrived; continue skips the empty check for that
                    // part.
                    if ( reply.HasNewValues ) {
                        foreach ( var row in ParseReadTable( tableId, reply, multiProgress ) ) {
                            yield return row;
                        }
                        continue;
                    }

                    // Only a full reply whose data exactly matches the empty-table body produces
                    // the placeholder row.
                    if ( IsEmptyTable( reply ) ) {
                        yield return EmptyTableResult( tableId );
                    }
                }
            }
        }

        /// <summary>
        /// True only for a full reply, so a partial reply that happens to start with these bytes
        /// does not count.
        /// </summary>
        private static bool IsEmptyTable( SpodesReply reply )
        {
            return reply.IsFull && reply.Data.SequenceEqual( _emptyTable );
        }

        /// <summary>
        /// Builds one row whose cells follow the captured columns, with NaN values and
        /// TemporarilyUnavailable, so the caller can tell an empty table from a failed read.
        /// </summary>
        private TableRowReadResult EmptyTableResult( ParamId tableId )
        {
            var profileId = tableId.ToSpodes();

            var capturedObjList = _protocol.GetCapturedObjects( profileId );

            var tableCells = new TableCell[capturedObjList.Count];
            for ( int i = 0; i < tableCells.Length; i++ ) {
                tableCells[i] = new TableCell( capturedObjList[i].ToParamId(), Double.NaN );
            }

            return new TableRowReadResult( CommunicationResult.Success, tableId, DateTimeOffset.Now, tableCells, ReadParamResultCode.TemporarilyUnavailable );
        }

        /// <summary>
        /// Turns the rows newly collected in the reply into result rows, skipping any row whose
        /// column count does not match the captured objects.
        /// </summary>
        private IEnumerable<TableRowReadResult> ParseReadTable( ParamId tableId, SpodesReply reply, SteppedProgress progress )
        {
            var profileId = tableId.ToSpodes();

            // DeviceReportingError is handled like Success here, so rows already delivered are
            // still yielded before the error is reported.
            var tableReadResult = _protocol.ParseReadRowsAnswer( profileId, reply );

            // Any other failure code gives one empty row with that code and no cells.
            if ( tableReadResult.ReadResult is not ReadParamResultCode.Success and not ReadParamResultCode.DeviceReportingError ) {
                yield return new TableRowReadResult( CommunicationResult.Success, tableId, DateTimeOffset.Now, [], tableReadResult.ReadResult );
                yield break;
            }

            if ( tableReadResult.Value is object?[][] table ) {
                // Share of rows processed so far; for example, 50 processed of 200 in total
                // reports 0.25.
                var percent = ( ( double )reply.ProcessedCount ) / reply.TotalCount;
                LogInfo( "Получено новых записей таблицы !!!!!!! {TableId}: {Count}, всего {ProcessedCount} из {TotalCount}", profileId, table.Length, reply.ProcessedCount, reply.TotalCount );

                var rowIndex = 0;
                // Cells are matched to columns by position in this captured-object list.
                var capturedObjectsParamIds = _protocol.GetCapturedObjects( profileId );
                foreach ( var record in table ) {
                    var tableCells = GetReadedRow( record, rowIndex, capturedObjectsParamIds );
                    if ( tableCells is not null ) {
                        yield return new TableRowReadResult( CommunicationResult.Success, tableId, DateTimeOffset.Now, tableCells, ReadParamResultCode.Success );
                    }
                    // The index counts skipped rows too, so warnings give the row's position
                    // within this part.
                    rowIndex++;
                }
                progress.Notify( percent, Proj.ReadedFromProgress, reply.ProcessedCount, reply.TotalCount );
            } else {
                // A value that is not a row array gives one empty row with the parse code.
                yield return new TableRowReadResult( CommunicationResult.Success, tableId, DateTimeOffset.Now, [], tableReadResult.ReadResult );
            }

            // After the rows, an extra empty row carries DeviceReportingError so the caller learns
            // the table was cut short.
            if ( tableReadResult.ReadResult is ReadParamResultCode.DeviceReportingError ) {
                yield return new TableRowReadResult( CommunicationResult.Success, tableId, DateTimeOffset.Now, [], tableReadResult.ReadResult );
            }
        }

        /// <summary>
        /// Returns null when the value count differs from the column count; for example, 5 values
        /// against 6 captured columns drops the row with a warning.
        /// </summary>
        private TableCell[]? GetReadedRow( object?[] record, int rowIndex, List<SpodesParamId> capturedObjectsParamIds )
        {
            if ( record.Length != capturedObjectsParamIds.Count ) {
                LogWarn( "Запись №{RowIndex} таблицы содержит некорректное количество значений столбцов: {ValuesCount} != {CapturedCount}", rowIndex, record.Length, capturedObjectsParamIds.Count );
                return null;
            }

            var tableCells = new TableCell[capturedObjectsParamIds.Count];
            for ( int i = 0; i < record.Length; i++ ) {
                // Значения столбцов таблицы не содержат тип, преобразуем как double или текст основываясь на тип столбца таблицы
                tableCells[i] = new TableCell( capturedObjectsParamIds[i].ToParamId(), _protocol.ConvertValue( capturedObjectsParamIds[i], record[i], DataType.OctetString ) ?? Double.NaN );
            }

            // The per-cell dump is built only when debug logging is on.
            if ( IsDebug ) {
                var text = string.Join( Environment.NewLine, tableCells.Select( cell => $"  {cell.ColumnId.ToSpodes()}: {cell.Value}" ) );
                LogDebug( text );
            }

            return tableCells;
        }

        private async Task<CommunicationResult> ReadSerialNumberInternal( CancellationToken cancellation )
        {
            // Если номер не прочитан, то читаем до тех пор пока не считается или не закроется сессия
            if ( string.IsNullOrEmpty( _serialNumber ) ) {
                // ReadSerialNumberAsync also fails with SessionRequired when the association is
                // down, and that result is passed back to the caller.
                var serialResult = await ReadSerialNumberAsync( cancellation ).ConfigureAwait( false );
                if ( serialResult.CommResult is not CommunicationResult.Success ) {
                    return serialResult.CommResult;
                }

                _serialNumber = serialResult.SerialNumber;

                // The same protocol options as in ReadSerialNumberAsync are set from the device
                // type, so they hold even when the serial comes from this path.
                var isValnevia = IsLorlaVex( _serialNumber );
                _protocol.BitStringLengthInBytes = isValnevia;
                _protocol.StartingBlockIndex = isValnevia ? 0u : 1u;
            }
            return CommunicationResult.Success;
        }

        private async Task<CommunicationResult> ReadRealFirmwareIdInternal( CancellationToken cancellation )
        {
            // Если firmwareId не прочитан, то читаем до тех пор пока не считается или не закроется сессия
            if ( string.IsNullOrEmpty( _realFirmwareId ) ) {
                // Data object read at attribute 2 as an octet string; its text is used only as a
                // version string in SupportStandardAction.
                SpodesParamId id = new( SpodesClass.Data, "1.0.0.2.128.255", 2 );
                var result = await ReadParamAsync( "Чтение RealFirmwareId", id, DataType.OctetString, cancellation ).ConfigureAwait( false );
                // A parse failure still has CommunicationResult.Success, so it passes this check
                // with a null value and leaves the cache empty.
                if ( result.CommResult is not CommunicationResult.Success ) {
                    return result.CommResult;
                }

                // A null value leaves the cache empty, so the next call tries again.
                _realFirmwareId = result.Value?.ToString() ?? string.Empty;
            }

            return CommunicationResult.Success;
        }

        /// <summary>
        /// Runs a method on the device after choosing the action service variant from the cached
        /// serial number and firmware id.
        /// </summary>
        public override async Task<ActionResult> ExecuteActionAsync( ParamId actionId, object? actionArgs, IProgress? progress, CancellationToken cancellation )
        {
            if ( _protocol.IsSessionOpen() is false ) {
                return new ActionResult( CommunicationResult.SessionRequired, actionId, DateTimeOffset.Now, ActionResultCode.NotExecuted );
            }

            // Progress weights: serial number, firmware id, then the method call.
            var multiProgress = new SteppedProgress( progress, [1, 1, 6] );

            // Определить версию прошивки устройства что бы выставить опцию InvalidActionService
            // Если считывания не было сделано, считываем его
            var commRes = await ReadSerialNumberInternal( cancellation ).ConfigureAwait( false );
            if ( commRes is not CommunicationResult.Success ) {
                return new ActionResult( commRes, actionId, DateTimeOffset.Now, ActionResultCode.CommunicationError );
            }
            multiProgress.Notify( 1, "Чтение серийного номера" );

            var firmwareIdRequestName = "Чтение RealFirmwareId";
            multiProgress.NextStep( firmwareIdRequestName );
            commRes = await ReadRealFirmwareIdInternal( cancellation ).ConfigureAwait( false );
            if ( commRes is not CommunicationResult.Success ) {
                return new ActionResult( commRes, actionId, DateTimeOffset.Now, ActionResultCode.CommunicationError );
            }
            multiProgress.Notify( 1, firmwareIdRequestName );

            // The flag stays on the protocol after this call and also shapes later method frames,
            // including those sent during image transfer.
            var invalidActionService = SupportStandardAction( _serialNumber, _realFirmwareId ) is false;
            if ( invalidActionService ) {
                LogDebug( "Использовать нестандартный Action" );
            }
            _protocol.InvalidActionService = invalidActionService;
            multiProgress.NextStep();

            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );
            var requestName = $"Вызов метода {actionId.ToSpodes()}";
            // The method request may span several frames; all answers are collected into one reply
            // before parsing.
            var commandRequests = _protocol.MethodRequest( actionId.ToSpodes(), actionArgs, buf.Request );
            var reply = new SpodesReply();

            multiProgress.Notify( requestName );
            foreach ( var commandRequest in commandRequests ) {
                var commandResult = await ReadDataBlockAsync( requestName, commandRequest, buf.Reply, reply, cancellation ).ConfigureAwait( false );

                // A failed exchange returns at once with the mapped action code; remaining frames
                // are not sent.
                if ( IsNoSuccessWithLogging( requestName, commandResult.Result, out var commResult ) ) {
                    return new ActionResult( commResult, actionId, DateTimeOffset.Now, commResult.ToActionResultCode() );
                }
            }
            LogApdu( requestName, reply );

            var actionResult = _protocol.ParseMethodAnswer( actionId.ToSpodes(), reply );
            LogDebug( "Результат вызова метода {actionId}: {result}", actionId.ToSpodes(), actionResult );

            return new ActionResult( CommunicationResult.Success, actionId, DateTimeOffset.Now, actionResult );
        }

        /// <summary>
        /// Transfers a firmware image after the same serial, firmware id and action-variant setup
        /// as ExecuteActionAsync.
        /// </summary>
        public override async Task<ImageTransferResult> TransferImageAsync( Stream imageContent, int imageType, IProgress? progress, CancellationToken cancellation )
        {
            if ( _protocol.IsSessionOpen() is false ) {
                return new ImageTransferResult( CommunicationResult.SessionRequired, DateTimeOffset.Now, ImageTransferResultCode.NotExecuted );
            }

            // Получить серийный номер устройства
            var commRes = await ReadSerialNumberInternal( cancellation ).ConfigureAwait( false );
            if ( commRes is not CommunicationResult.Success ) {
                return new ImageTransferResult( commRes, DateTimeOffset.Now, commRes.ToImageTransferResultCode() );
            }

            commRes = await ReadRealFirmwareIdInternal( cancellation ).ConfigureAwait( false );
            if ( commRes is not CommunicationResult.Success ) {
                return new ImageTransferResult( commRes, DateTimeOffset.Now, commRes.ToImageTransferResultCode() );
            }

            var invalidActionService = SupportStandardAction( _serialNumber, _realFirmwareId ) is false;
            if ( invalidActionService ) {
                LogDebug( "Использовать нестандартный Action" );
            }
            _protocol.InvalidActionService = invalidActionService;

            using var buf = new Buffers( _protocol.MaxRequestLength, _protocol.MaxReplyLength );
            try {
                // The writer decides the request sequence; this loop only sends its frames and
                // hands each reply back to it.
                var writer = _protocol.GetImageWriter( imageContent, imageType );
                var writeResult = ImageWriteResult.Proccessing;
                try {
                    // Each round asks the writer for frames, sends them, and parses the reply; the
                    // loop goes on while the writer reports Proccessing.
                    do {
                        var commandRequests = writer.GetRequest( buf.Request, out var requestName );

                        // A null or empty frame list ends the loop, with writeResult left as the
                        // last parsed state.
                        if ( commandRequests is null || commandRequests.Count == 0) {
                            break;
                        }

                        // A fresh reply per round, so each writer step parses only its own answer.
                        var reply = new SpodesReply();

                        foreach ( var commandRequest in commandRequests ) {
                            var commandResult = await ReadDataBlockAsync( requestName, commandRequest, buf.Reply, reply, cancellation ).ConfigureAwait( false );

                            // A failed exchange returns at once; the finally block below still
                            // closes the session.
                            if ( IsNoSuccessWithLogging( requestName, commandResult.Result, out var commResult ) ) {
                                return new ImageTransferResult( commResult, DateTimeOffset.Now, commResult.ToImageTransferResultCode() );
                            }
                        }

                        LogApdu( requestName, reply );

                        writeResult = writer.ParseReply( reply, progress );
                    } while ( writeResult is ImageWriteResult.Proccessing );

                    // Only a writer that finished with Done counts as Accepted.
                    return new ImageTransferResult( CommunicationResult.Success, DateTimeOffset.Now,
                        writeResult is ImageWriteResult.Done ? ImageTransferResultCode.Accepted : unchecked(( ImageTransferResultCode )( -1 )) );
                } finally {
                    // Не зависимо ни от чего закрываем сессию
                    await CloseSessionAsync( cancellation ).ConfigureAwait( false );
                }
            } catch ( Exception ex ) {
                // Every exception from the writer setup or the transfer loop is logged here, then
                // rethrown unchanged.
                LogError( ex, "Не смогли создать ImageWriter: " + ex.Message );
                throw;
            }
        }

        public override async Task<SetTimeResult> SetTimeAsync( DeviceId deviceId, DateTimeOffset time, IProgress? progress, CancellationToken cancellation )
        {
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            if ( _protocol.IsSessionOpen() is false ) {
                return new SetTimeResult( CommunicationResult.SessionRequired, DateTime.Now, SetTimeResultCode.NotExecuted );
            }

            List<ParamWriteResult> writeResult = [];
            // Clock attribute 2 is written as an ordinary parameter, so type and scaler
            // preparation works as in WriteParamsAsync.
            var timePid = SpodesClass.Clock.ToParamId( "0.0.1.0.0.255", 2 );
            await foreach ( var result in WriteParamsAsync( deviceId, [new( timePid, time )], progress, default ).ConfigureAwait( false ) ) { writeResult.Add( result ); }

            // For a single param, WriteParamsAsync yields exactly one result when it completes, so
            // index 0 exists; its timestamp is passed on as a DateTime.
            return new SetTimeResult( writeResult[0].CommResult, writeResult[0].Timestamp.DateTime, writeResult[0].WriteResult.ToSetTimeResultCode() );
        }

        public override async Task<TimeSyncResult> TimeSyncAsync( DeviceId deviceId, TimeSpan shift, IProgress? progress, CancellationToken cancellation )
        {
            if ( deviceId != DeviceId.Self ) {
                throw new ArgumentOutOfRangeException( nameof( deviceId ), deviceId, DriverStrings.SelfDeviceOnlyRequestSupported );
            }

            // The limits are checked before the session check and report Success without any
            // exchange; for example, 58 s or −60 s exceeds the upper limit.
            if ( Math.Abs( shift.TotalSeconds ) > 57 ) {
                return new TimeSyncResult( CommunicationResult.Success, DateTime.Now, TimeSyncResultCode.ShiftLimitExceeded );
            }

            // Shifts under one second in size are refused; for example, 0.4 s gives
            // ShiftLowLimitExceeded.
            if ( Math.Abs( shift.TotalSeconds ) < 1 ) {
                return new TimeSyncResult( CommunicationResult.Success, DateTime.Now, TimeSyncResultCode.ShiftLowLimitExceeded );
            }

            if ( _protocol.IsSessionOpen() is false ) {
                return new TimeSyncResult( CommunicationResult.SessionRequired, DateTime.Now, TimeSyncResultCode.NotExecuted );
            }

            // Clock method 6 takes the shift in seconds as a short.
            var timeSyncAction = SpodesClass.Clock.ToParamId( "0.0.1.0.0.255", 6 );

            // The cast drops the fraction toward zero; for example, 30.7 s is sent as 30 and −30.7
            // s as −30.
            var result = await ExecuteActionAsync( timeSyncAction, ( short )shift.TotalSeconds, progress, cancellation ).ConfigureAwait( false );

            return new TimeSyncResult( result.CommResult, result.Timestamp.DateTime, result.ExecuteResult.ToTimeSyncResultCode() );
        }

        /// <summary>A reply is complete when the protocol finds a whole frame in it.</summary>
        protected override bool OnReceived( ReadOnlyMemory<byte> receivedBytes, out ReadOnlyMemory<byte> fullReply )
            => _protocol.IsFullReply( receivedBytes, out fullReply );

        /// <summary>
        /// True whenever the protocol reports no open association, so callers know to run
        /// OpenSessionAsync first.
        /// </summary>
        public override bool NeedOpenSession => _protocol.IsSessionOpen() is false;

        private static HopeToDeviceFactory LoadHopeToDevice()
        {
            return new HopeToDeviceFactory();
        }

        /// <summary>
        /// True for every device type except one, including serials the factory does not recognise;
        /// the result picks the bit string and block numbering options.
        /// </summary>
        private static bool IsLorlaVex( string serialNumber )
        {
            return _hopeToDevice.GetDeviceType( serialNumber ) is not DeviceType.ACRON_3_01_3D;
        }

        /// <summary>
        /// True for the two DeviceType values checked below; these never get the standard action
        /// service.
        /// </summary>
        private static bool IsCommunicator( string serialNumber )
        {
            var deviceType = _hopeToDevice.GetDeviceType( serialNumber );
            return deviceType is DeviceType.RCEM_100 or DeviceType.RCEM_M_100;
        }

        /// <summary>
        /// Used only when the firmware version string does not match the version pattern.
        /// </summary>
        private static bool IsS03BCounter( string serialNumber )
        {
            var deviceType = _hopeToDevice.GetDeviceType( serialNumber );
            return deviceType is DeviceType.SPODES_3_03_B;
        }

        /// <summary>
        /// Matches digits, a dot, digits and an optional third dot part anywhere in the text; for
        /// example, "v1.52.3" gives 1 and 52.
        /// </summary>
        [GeneratedRegex( @"(\d+)\.(\d+)(\.\d+){0,1}" )]
        private static partial Regex FirmwareVersionRegex();

        /// <summary>
        /// Decides whether the standard action service is used. With no version, every device type
        /// except the two checked by IsCommunicator qualifies. With a parsable version, major above
        /// 0 or minor at least 50 is needed, again excluding those types. An unparsable version
        /// qualifies only the type checked by IsS03BCounter.
        /// </summary>
        private static bool SupportStandardAction( string serialNumber, string version )
        {
            if ( string.IsNullOrEmpty( version ) ) {
                return !IsCommunicator( serialNumber );
            }

            Match match = FirmwareVersionRegex().Match( version );
            if ( match.Success ) {
                int minor;
                int major;
                try {
                    // Only the first two groups are used; the optional third part does not affect
                    // the choice.
                    major = Convert.ToInt16( match.Groups[1].Value );
                    minor = Convert.ToInt16( match.Groups[2].Value );
                } catch ( FormatException ) {
                    // On a format error both parts become 0, which fails the version test below.
                    minor = 0;
                    major = 0;
                }

                // For example, "0.49" fails because 49 < 50, "0.50" passes, and "1.0" passes
                // because major is above 0; the IsCommunicator exclusion applies in every case.
                return ( major > 0 || minor >= _minorSWVersionNeedCorrectAction ) && !IsCommunicator( serialNumber );
            }

            // Если не выполнилось регулярное выражение, то версия прошивки неизвестна, проверить на счетчик СПОДЭС 3.03
            return IsS03BCounter( serialNumber );
        }

    }
}
