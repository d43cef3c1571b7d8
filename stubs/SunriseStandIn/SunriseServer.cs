// Stand-in for the Sunrise server (a server that commands meters; not in the tree, not rebuilt): it
// holds an address space (048's AddressSpace on 013's SQLite storage, with the dictionary of 050's
// scripts) and serves the storage, the manager (the dictionary) and the polling service (commands)
// that DASClient calls, in DASClient's framing.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DASClient;
using DASClient.CommandService;
using DASClient.PollingService;
using DASClient.SunriseSet;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Logic;
using Valnevia.Services.Space.StorageLite;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace SunriseStandIn;

public sealed class SunriseServer : IDisposable
{
    /// <summary>The scripts of the dictionary the configurator ships, in the order they run.</summary>
    private static readonly string[] DictionaryScripts = { "dictionary.sql", "dictionary.swift.sql" };

    private static readonly Dictionary<string, MethodInfo> StorageMethods = typeof(ISpaceStorage).GetInterfaces().Append(typeof(ISpaceStorage))
        .SelectMany(i => i.GetMethods()).ToDictionary(ServiceLink.Key);

    private readonly TcpListener _listener;
    private readonly LiteStorage _storage;
    private readonly string _dictionaryPath;
    private readonly object _guard = new object();
    private readonly ConcurrentDictionary<int, ConcurrentDictionary<string, string>> _meters = new ConcurrentDictionary<int, ConcurrentDictionary<string, string>>();
    private readonly ConcurrentDictionary<TcpClient, bool> _clients = new ConcurrentDictionary<TcpClient, bool>();

    /// <summary>Opens the space in <paramref name="spaceFile"/>, adds the channels it lacks and starts serving.</summary>
    public SunriseServer(string host, int port, string spaceFile, IEnumerable<string> channels, int? dictionaryVersion = null)
    {
        _dictionaryPath = Path.Combine(Path.GetTempPath(), $"sunrise-server-dictionary-{Guid.NewGuid():N}.db");
        var dictionary = BuildDictionary(_dictionaryPath, dictionaryVersion);
        _storage = new LiteStorage(spaceFile, NullLogger.Instance);
        Space = new AddressSpace(_storage, dictionary, NullLogger<AddressSpace>.Instance);
        AddChannels(channels);

        _listener = new TcpListener(Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork), port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        Task.Run(AcceptLoop);
    }

    public int Port { get; }

    /// <summary>The server's space.</summary>
    private AddressSpace Space { get; }

    public void Dispose()
    {
        _listener.Stop();
        // The connections still open end too, so no worker waits on a client that stays.
        foreach (var client in _clients.Keys)
            client.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(_dictionaryPath);
    }

    /// <summary>The dictionary database of the shipped scripts, at <paramref name="path"/>.</summary>
    private static SpaceDictionary BuildDictionary(string path, int? version)
    {
        using (var connection = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            foreach (var script in DictionaryScripts)
            {
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", script));
                command.ExecuteNonQuery();
            }
            if (version != null)
            {
                using var command = connection.CreateCommand();
                command.CommandText = "UPDATE CfgRelPropertyObject SET DefaultValue = @version WHERE IDObject = -2 AND IDProperty = @property";
                command.Parameters.AddWithValue("@version", version.Value.ToString());
                command.Parameters.AddWithValue("@property", (int)PropertyType.DictionaryVersion);
                command.ExecuteNonQuery();
            }
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
        dictionary.Load();
        return dictionary;
    }

    /// <summary>The roots the configurator works under, and a TCP/IP channel for each name the space lacks.</summary>
    private void AddChannels(IEnumerable<string> names)
    {
        var logic = new SpaceLogic(Space);
        SpaceObject Root(ObjectConsts type) =>
            Space.Roots.FirstOrDefault(r => r.Definition.ID == (int)type) ?? Space.AddObject(null, Space.Dictionary.GetObjectByID((int)type));
        var communication = Root(ObjectConsts.CommunicationRoot);
        var physic = Root(ObjectConsts.PhysicRoot);
        if (!physic.AllLinks.Any(l => l.To.Definition.ID == (int)ObjectConsts.PknOutsideDevices))
            Space.AddObject(physic, Space.Dictionary.GetObjectByID((int)ObjectConsts.PknOutsideDevices));
        var channelType = Space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp);
        foreach (var name in names.Where(n => !communication.AllLinks.Any(l => l.To.Name == n)))
            Space.Rename(this, (logic.AddObject(communication, channelType), name));
    }

    private async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await _listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    /// <summary>Answers the calls of one client until it disconnects.</summary>
    private void Serve(TcpClient client)
    {
        _clients[client] = true;
        using (client)
        {
            var stream = client.GetStream();
            try
            {
                for (var request = ServiceLink.ReadFrame(stream); request != null; request = ServiceLink.ReadFrame(stream))
                {
                    var service = request.ReadString();
                    var method = request.ReadString();
                    var body = request.ReadBytes(request.ReadInt32());
                    byte[] answer = null;
                    string error = null;
                    try
                    {
                        answer = Answer(service, method, body);
                    }
                    catch (Exception ex)
                    {
                        error = (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message;
                    }
                    ServiceLink.WriteFrame(stream, w =>
                    {
                        w.Write(error == null);
                        if (error != null)
                        {
                            w.Write(error);
                            return;
                        }
                        w.Write(answer.Length);
                        w.Write(answer);
                    });
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // the client went away, or the server stopped
            }
        }
        _clients.TryRemove(client, out _);
    }

    private byte[] Answer(string service, string method, byte[] body)
    {
        switch (service)
        {
            case AddressSpaceStorage2Client.ServiceName:
                if (!StorageMethods.TryGetValue(method, out var storageMethod))
                    throw new NotSupportedException($"The storage has no method {method}.");
                var known = ServiceLink.KnownTypes(storageMethod);
                var args = (object[])ServiceLink.Decode(body, known);
                object result;
                lock (_guard)
                    result = ServiceLink.ToWire(storageMethod.Invoke(_storage, args), storageMethod.ReturnType);
                // The arguments go back too: the storage gives ids through them.
                return ServiceLink.Encode(new[] { result, args }, known);
            case AddressSpaceManagerClient.ServiceName when method == AddressSpaceManagerClient.DictionaryMethod:
                return ServiceLink.Encode(File.ReadAllBytes(_dictionaryPath), new[] { typeof(byte[]) });
            case PollingServiceClient.ServiceName when method == PollingServiceClient.ExecuteMethod:
                var command = (CommandMessage)((object[])ServiceLink.Decode(body, PollingServiceClient.KnownTypes))[0];
                return ServiceLink.Encode(Execute(command), PollingServiceClient.KnownTypes);
            default:
                throw new NotSupportedException($"No service {service} with a method {method}.");
        }
    }

    /// <summary>
    /// Answers a command as the sandbox stand-in does, in place of the meters behind the object: a
    /// Swift command's DlmsCosem request is done on the values kept for that object (its answer,
    /// the command id and the gzipped document, is the result); every other command succeeds with
    /// its arguments as the result.
    /// </summary>
    private CommandAnswer Execute(CommandMessage command)
    {
        var answer = new CommandAnswer { Result = CommandResult.Success, State = string.Empty, PropertyTypes = command.PropertyTypes, Values = command.Values };
        if (command.Type == CommandType.SwiftCommand)
        {
            var request = Array.IndexOf(command.PropertyTypes, (int)PropertyType.Value);
            var kept = _meters.GetOrAdd(command.ObjectId, _ => DlmsCosemAnswers.Meter());
            answer.PropertyTypes = new[] { (int)PropertyType.Value };
            answer.Values = new object[] { DlmsCosemAnswers.Answer(kept, (byte[])command.Values[request], command.Id, Console.Error.WriteLine) };
        }
        return answer;
    }
}
