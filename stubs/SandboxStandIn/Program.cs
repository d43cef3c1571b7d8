// Stand-in for the sandbox plugin host, the separate program that MireRio starts with
// start_server.sh (not in the tree). It serves the generated Sandbox interface through the Ice
// replacement on localhost:<port>, keeps the objects and tag values the manager sends, writes them
// to sandbox-<port>.log in the logs path, and answers through SandboxCallback the way a plugin
// would. It loads no plugins; a command's arguments stand for the device's answer:
//   QueryCurrentData (700010): each Double argument is reported as a measure (type = argument type);
//   QueryEventsLog (700012): each Double argument is reported as an event (code = argument type);
//   WriteParameter (700036): each argument naming a property of the object is reported back as
//   that property's new value;
// then every command gets a successful result carrying its arguments (less the priority the manager appends).
// It also stands in for the meters behind a configurator's device (agent) object: a SwiftCommand
// (700030) carries gzipped DlmsCosem XML and is answered with the command id (4 bytes, little-endian)
// followed by the gzipped answer document, in which each GET item holds the value kept for that
// object at its address (CID/LN/Att), each SET item's value is kept so that it reads back, each
// ACTION is done (a relay's disconnect or reconnect sets its disconnect control's states), and every
// item is stamped; an address with no value kept gets the meter's "object does not exist" error (4).
// A time correction sets the meter's clock to this machine's time and answers the shift, a firmware
// image is taken, a selective read answers the buffer's columns and rows kept, in the range asked.
// The meters start from the values of the file that VALNEVIA_METER_VALUES names, or with none
// (DlmsCosemAnswers.cs). Kill ends the process at once,
// Shutdown or the loss of the manager's connection ends it in order.
using System.Collections.Concurrent;
using MireRio;

var port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 0;
var logDir = args.Length > 2 ? SandboxServant.FromWinePath(args[2]) : Path.GetTempPath();
// The configurator's command documents are windows-1251.
System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
DlmsCosemAnswers.Load();
var empty = Array.Empty<string>();
var initData = new Ice.InitializationData { properties = Ice.Util.createProperties() };
initData.properties.setProperty("Ice.MessageSizeMax", "20480");
using var communicator = Ice.Util.initialize(ref empty, initData);
Ice.ObjectAdapter adapter;
try
{
    adapter = communicator.createObjectAdapterWithEndpoints("sandbox", $"tcp -h localhost -p {port}");
}
catch (Ice.LocalException ex)
{
    Console.WriteLine(1);
    Console.Error.WriteLine(ex.Message);
    return 1;
}

Directory.CreateDirectory(logDir);
var servant = new SandboxServant(communicator, Path.Combine(logDir, $"sandbox-{port}.log"));
adapter.add(servant, Ice.Util.stringToIdentity("sandbox"));
adapter.activate();
Console.WriteLine(0);
Console.Out.Flush();
communicator.waitForShutdown();
return 0;

internal sealed class SandboxServant : SandboxDisp_
{
    private const long QueryCurrentData = 700010, QueryEventsLog = 700012, WriteParameter = 700036, SwiftCommand = 700030;
    // The argument of a SwiftCommand and of its result: PropertyType.Value, the gzipped DlmsCosem XML.
    private const long ValueArgument = 232;
    // The manager's last argument of every command: its priority (PropertyType.Priority).
    private const long PriorityArgument = 530;

    private sealed class SbObject
    {
        public long SmHandle;
        public readonly ConcurrentDictionary<long, Variant> Tags = new ConcurrentDictionary<long, Variant>();
        public readonly ConcurrentDictionary<long, long> Qualities = new ConcurrentDictionary<long, long>();
        // The values of the meter behind the object, by DLMS address "CID=..;LN=..;Att=..".
        public readonly ConcurrentDictionary<string, string> Dlms = DlmsCosemAnswers.Meter();
    }

    private readonly Ice.Communicator _communicator;
    private readonly string _logPath;
    private readonly ConcurrentDictionary<long, SbObject> _objects = new ConcurrentDictionary<long, SbObject>();
    private long _nextHandle;
    private SandboxCallbackPrx _callback;

    public SandboxServant(Ice.Communicator communicator, string logPath)
    {
        _communicator = communicator;
        _logPath = logPath;
    }

    /// <summary>"z:\\tmp\\logs\\" (the Wine form the manager passes on Linux) becomes "/tmp/logs/".</summary>
    public static string FromWinePath(string path) =>
        path.StartsWith("z:", StringComparison.OrdinalIgnoreCase)
            ? System.Text.RegularExpressions.Regex.Replace(path.Substring(2), @"\\+", "/")
            : path;

    private void Log(string line)
    {
        lock (_objects)
            File.AppendAllText(_logPath, $"{DateTime.UtcNow:O} {line}{Environment.NewLine}");
    }

    private static string Show(Variant v) => v == null ? "null" : v.Type switch
    {
        VariantValueType.Bool => v.BoolValue.Value.ToString(),
        VariantValueType.Uint => v.UintValue.Value.ToString(),
        VariantValueType.Float => v.FloatValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
        VariantValueType.Double or VariantValueType.DateTime => v.DoubleValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
        VariantValueType.String => v.StringValue.Value,
        VariantValueType.Array => Convert.ToHexString(v.ArrayValue.Value),
        _ => v.IntValue.HasValue ? v.IntValue.Value.ToString() : "?"
    };

    public override void Shutdown(Ice.Current current = null)
    {
        Log("Shutdown");
        Task.Delay(100).ContinueWith(_ => _communicator.shutdown());
    }

    public override void Kill(Ice.Current current = null)
    {
        Log("Kill");
        Environment.Exit(3);
    }

    public override void HealthCheck(Ice.Current current = null)
    {
    }

    public override long CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType,
        long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues,
        double[] propTimestamps, long[] propQualities, Ice.Current current = null)
    {
        // The root is handle 0; any other parent must have been created before.
        if (sbParentHandle != 0 && !_objects.ContainsKey(sbParentHandle))
        {
            Log($"CreateObject {opcObjectName} refused: no parent {sbParentHandle}");
            return -1;
        }

        var obj = new SbObject { SmHandle = smObjectHandle };
        for (var i = 0; i < propIDs.Length; i++)
        {
            obj.Tags[propIDs[i]] = propValues[i];
            obj.Qualities[propIDs[i]] = propQualities[i];
        }

        var handle = Interlocked.Increment(ref _nextHandle);
        _objects[handle] = obj;
        Log($"CreateObject {handle} {opcObjectName} type={opcObjectType} sm={smObjectHandle} parent={sbParentHandle} props={propIDs.Length}");
        return handle;
    }

    public override bool DestroyObject(long sbObjectHandle, Ice.Current current = null)
    {
        Log($"DestroyObject {sbObjectHandle}");
        return _objects.TryRemove(sbObjectHandle, out _);
    }

    public override bool PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.Current current = null)
    {
        Log($"PrepareGroup {sbObjectHandle} props={propIDs.Length}");
        return _objects.ContainsKey(sbObjectHandle);
    }

    public override bool SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles,
        Ice.Current current = null)
    {
        var all = true;
        for (var i = 0; i < ids.Length; i++)
        {
            if (!_objects.TryGetValue(sbObjectsHandles[i], out var obj))
            {
                all = false;
                continue;
            }

            obj.Tags[ids[i]] = values[i];
            obj.Qualities[ids[i]] = qualities[i];
            Log($"SetTagData {sbObjectsHandles[i]} {ids[i]}={Show(values[i])}");
        }

        return all;
    }

    public override ObjectCommandResult PushCommand(long type, long ID, long sbObjectHandle, long period, long[] argTypes,
        Variant[] argValues, Ice.Current current = null)
    {
        Log($"PushCommand {type} id={ID} object={sbObjectHandle} args={argTypes.Length}");
        if (type == (long)SBCommands.CommandCancel)
            return ObjectCommandResult.ocrSuccessed; // commands run at once, nothing is left to cancel
        if (!_objects.TryGetValue(sbObjectHandle, out var obj) || _callback == null)
            return ObjectCommandResult.ocrFailed;

        // Executing now (a queued command would count as finished to the caller's await), answered
        // shortly after the reply, as a plugin does, so results arrive through the callback once the push has returned.
        Task.Delay(100).ContinueWith(_ => Execute(obj, type, ID, argTypes, argValues));
        return ObjectCommandResult.ocrProcessing;
    }

    private void Execute(SbObject obj, long type, long id, long[] argTypes, Variant[] argValues)
    {
        try
        {
            var now = DateTime.UtcNow.ToOADate();
            var doubles = Enumerable.Range(0, argTypes.Length).Where(i => argValues[i]?.Type == VariantValueType.Double).ToArray();
            long[] Fill(int n, long v) => Enumerable.Repeat(v, n).ToArray();
            double[] FillD(int n, double v) => Enumerable.Repeat(v, n).ToArray();
            switch (type)
            {
                case QueryCurrentData when doubles.Length > 0:
                    _callback.OnMeasures(Fill(doubles.Length, obj.SmHandle), doubles.Select(i => argTypes[i]).ToArray(),
                        Fill(doubles.Length, 0), doubles.Select(i => argValues[i].DoubleValue.Value).ToArray(),
                        Fill(doubles.Length, 0), FillD(doubles.Length, now), FillD(doubles.Length, now),
                        new byte[doubles.Length], new byte[doubles.Length]);
                    break;
                case QueryEventsLog when doubles.Length > 0:
                    _callback.OnEvents(Fill(doubles.Length, obj.SmHandle), doubles.Select(i => argTypes[i]).ToArray(),
                        doubles.Select(i => argValues[i].DoubleValue.Value).ToArray(), FillD(doubles.Length, now));
                    break;
                case SwiftCommand:
                    var request = Array.FindIndex(argTypes, t => t == ValueArgument);
                    var answer = DlmsCosemAnswers.Answer(obj.Dlms, argValues[request].ArrayValue.Value, id, Log);
                    _callback.OnCommandResult(obj.SmHandle, type, id, (long)SandboxResultType.Result, (long)ObjectCommandResult.ocrSuccessed,
                        new[] { ValueArgument }, new[] { new Variant { Type = VariantValueType.Array, ArrayValue = answer } });
                    return;
                case WriteParameter:
                    var own = Enumerable.Range(0, argTypes.Length).Where(i => obj.Tags.ContainsKey(argTypes[i])).ToArray();
                    foreach (var i in own)
                        obj.Tags[argTypes[i]] = argValues[i];
                    if (own.Length > 0)
                        _callback.OnChangeProperty(Fill(own.Length, obj.SmHandle), own.Select(i => argTypes[i]).ToArray(),
                            Fill(own.Length, obj.SmHandle), Fill(own.Length, 2 | 32), own.Select(i => argValues[i]).ToArray(),
                            FillD(own.Length, now), own.Select(i => (short)obj.Qualities[argTypes[i]]).ToArray());
                    break;
            }

            var results = Enumerable.Range(0, argTypes.Length).Where(i => argTypes[i] != PriorityArgument).ToArray();
            _callback.OnCommandResult(obj.SmHandle, type, id, (long)SandboxResultType.Result, (long)ObjectCommandResult.ocrSuccessed,
                results.Select(i => argTypes[i]).ToArray(), results.Select(i => argValues[i]).ToArray());
        }
        catch (Exception ex)
        {
            Log($"Command {id} failed: {ex.Message}");
        }
    }

    public override void InitiateCallback(SandboxCallbackPrx proxy, Ice.Current current = null)
    {
        Log($"InitiateCallback {proxy}");
        _callback = proxy;
        // The host lives as long as the manager's connection.
        current?.con?.setCloseCallback(_ => _communicator.shutdown());
    }
}
