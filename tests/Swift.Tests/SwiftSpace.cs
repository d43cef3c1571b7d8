using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.Space;
using Valnevia.Services.Space.StorageLite;
using Valnevia.Space.Dictionary;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Swift.Tests;

/// <summary> A local space: 048's AddressSpace on 013's SQLite storage with the shipped dictionary scripts. </summary>
public static class SwiftSpace
{
    private static readonly Lazy<SpaceDictionary> Dictionary = new(() =>
    {
        var path = Path.Combine(Path.GetTempPath(), $"swift-dic-{Guid.NewGuid():N}.db");
        using (var connection = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            foreach (var script in new[] { "dictionary.sql", "dictionary.swift.sql" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Scripts", script);
                if (!File.Exists(file)) throw new FileNotFoundException($"The dictionary script {file} is not beside the tests.", file);
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(file);
                command.ExecuteNonQuery();
            }
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
        dictionary.Load();
        return dictionary;
    });

    /// <summary> A new space with the communication root and the storage of physical devices. </summary>
    public static AddressSpace Create(out LiteStorage storage) => Create(out storage, out _);

    public static AddressSpace Create(out LiteStorage storage, out string path)
    {
        path = Path.Combine(Path.GetTempPath(), $"swift-{Guid.NewGuid():N}.sqlite");
        storage = new LiteStorage(path, NullLogger.Instance);
        var space = new AddressSpace(storage, Dictionary.Value, NullLogger<AddressSpace>.Instance);
        space.Add(null, ObjectConsts.CommunicationRoot);
        space.Add(space.Add(null, ObjectConsts.PhysicRoot), ObjectConsts.PknOutsideDevices);
        return space;
    }

    /// <summary> The space kept in a storage file, opened again. </summary>
    public static AddressSpace Open(string path) =>
        new(new LiteStorage(path, NullLogger.Instance), Dictionary.Value, NullLogger<AddressSpace>.Instance);

    public static SpaceObject Add(this AddressSpace space, SpaceObject parent, ObjectConsts type) =>
        space.AddObject(parent, space.Dictionary.GetObjectByID((int)type));
}

/// <summary> Takes the commands the model pushes, as the sandbox manager does in the program. </summary>
public sealed class PushedCommands : CommandManagerBase
{
    private readonly List<IObjectCommand> _pushed = new();

    public IObjectCommand[] Snapshot() { lock (_pushed) return _pushed.ToArray(); }

    public PushedCommands() : base(NullLogger.Instance) { }

    public override bool PushCommand(IObjectCommand command)
    {
        base.PushCommand(command);
        lock (_pushed) _pushed.Add(command);
        return true;
    }

    /// <summary> As a manager does: the pushed command ends cancelled. </summary>
    public override void CancelCommand(int id)
    {
        var command = Snapshot().FirstOrDefault(c => c.Id == id);
        if (command == null) return;
        command.SetState(command.Progress, "", CommandResult.Cancelled);
        command.Complete();
    }

    public override bool CanExecute(IObjectCommand command) => true;

    public override IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types) => Snapshot();
}
