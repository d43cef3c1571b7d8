/*
 * Runs DbAddressSpaceStorage and its PostgreSQL data-access layer against a server. It covers
 * building and reopening a space, metering rows and holes, batched object inserts, loading the
 * dictionary from PostgreSQL, and DapperWrapper calls that overlap on one connection. xUnit
 * creates a new instance for each test, so the constructor picks a fresh database name every time
 * and Dispose drops that database afterwards.
 */
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Valnevia.Space.Storage.BLL;
using Valnevia.Space.Storage.DAL;
using static Valnevia.Space.Storage.DAL.DbObjects;
using Xunit;

namespace Space.Tests;

/// <summary>
/// DbAddressSpaceStorage on the PostgreSQL server named by VALNEVIA_PG; each run works in a fresh
/// database that CreateAddressSpace creates from the shipped scripts.
/// </summary>
public sealed class PostgresStorageTests : IDisposable
{
    /// <summary>
    /// A connect timeout of 10 s and a command timeout of 60 s are appended to whatever string the
    /// environment supplies.
    /// </summary>
    private readonly string _server = (Environment.GetEnvironmentVariable("VALNEVIA_PG")
        ?? "Host=127.0.0.1;Port=55432;Username=postgres;Database=postgres") + ";Timeout=10;Command Timeout=60";
    private readonly string _connectionString;
    private readonly PostgreDalFactory _factory;

    public PostgresStorageTests()
    {
        // Registers the code page encodings, which .NET does not provide by default.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        // Keeps the server and credentials of _server and replaces only the database, with a
        // random name.
        _connectionString = new NpgsqlConnectionStringBuilder(_server) { Database = $"space_{Guid.NewGuid():N}" }.ConnectionString;
        _factory = new PostgreDalFactory(_connectionString);
    }

    /// <summary>
    /// CreateAddressSpace builds the database from the Scripts folder next to the test binaries.
    /// Each test calls this at most once for its database.
    /// </summary>
    private ISpaceStorage CreateStorage()
    {
        var storage = StorageFactory.GetStorageInstance(_factory, SpaceFixture.Dictionary,
            Path.Combine(AppContext.BaseDirectory, "Scripts"), NullLogger<DbAddressSpaceStorage>.Instance);
        storage.CreateAddressSpace();
        return storage;
    }

    [Fact]
    public void SpaceOverPostgreSql()
    {
        CreateStorage();
        // The factory never calls CreateAddressSpace, so every reopen works on the database
        // created just above.
        SpaceScenario.BuildChangeAndReopen(() => StorageFactory.GetStorageInstance(_factory, SpaceFixture.Dictionary,
            Path.Combine(AppContext.BaseDirectory, "Scripts"), NullLogger<DbAddressSpaceStorage>.Instance));
    }

    [Fact]
    public void MeteringRowsOnPostgreSql()
    {
        CreateStorage();
        var t0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Row(h, v) is a one-hour row from t0+h with value v; all other fields are fixed.
        TblMeterings Row(int hour, double value) => new(7, 1, t0.AddHours(hour), t0.AddHours(hour + 1), 0, 1, 0xC0, 0, 0, value, DateTime.UtcNow);

        using var dal = _factory.GetDal();
        // An empty string means success. Hours 0, 1 and 3 are written, leaving hour 2 empty.
        Assert.Equal(string.Empty, dal.AddOrUpdateMeterings(new[] { Row(0, 1), Row(1, 2), Row(3, 4) }));
        // Writing hour 1 again changes its value from 2 to 20 instead of adding a row.
        Assert.Equal(string.Empty, dal.AddOrUpdateMeterings(new[] { Row(1, 20) }));

        var channel = new ChannelInfo(7, 1, 1, 0);
        var rows = dal.GetMeterings(new DalMeteringsFilters { Channels = new[] { channel }, TimeBegin = t0, TimeEnd = t0.AddDays(1) });
        Assert.Equal(new[] { 1d, 20d, 4d }, rows.Select(r => r.ValueMetering));

        // Within 0–5 h only the gap from 2 h to 3 h is expected; the span after the last row is
        // not listed.
        var holes = dal.GetMeteringHoles(new DalMeteringHolesFilters { Channels = new ChannelInfoBase[] { channel }, ObjectIds = new[] { 7 }, Begin = t0, End = t0.AddHours(5) });
        Assert.Equal(new[] { (t0.AddHours(2), t0.AddHours(3)) },
            holes.Select(h => (h.HoleBegin.ToUniversalTime(), h.HoleEnd.ToUniversalTime())));
    }

    [Fact]
    public void OneBatchAddsARootAndAChild()
    {
        var storage = CreateStorage();
        AddObjectArgs Args(int parentId, ObjectConsts definition, string name)
            => new(parentId, (int)definition, name, [], Relation.Contains, 1, DateTimeOffset.UtcNow, DateTimeOffset.MaxValue, Guid.Empty);
        var root = Args(AddObjectArgs.RootId, ObjectConsts.PhysicRoot, "Root");
        storage.AddObjects(new[] { root });

        var group = Args(root.OutId, ObjectConsts.Group, "Group");
        // The group's parent comes from the first batch, and a second root comes before the group
        // in this batch.
        storage.AddObjects(new[] { Args(AddObjectArgs.RootId, ObjectConsts.PhysicRoot, "Root 2"), group });

        // The link id written into the group's args must match the link actually stored from root
        // to group.
        Assert.Equal(group.OutLinkId, storage.GetLinks(root.OutId).Single(l => l.ToId == group.OutId).LinkId);
    }

    [Fact]
    public void ShippedDictionaryLoadsFromPostgreSql()
    {
        // Only an empty database is created here; the dictionary script then fills it directly.
        _factory.CreateDatabase();
        using (var connection = new NpgsqlConnection(_connectionString))
        {
            connection.Open();
            using var script = new NpgsqlCommand(File.ReadAllText(SpaceFixture.DictionaryScript), connection);
            script.ExecuteNonQuery();
        }

        var dictionary = new Valnevia.Space.Dictionary.SpaceDictionary(Valnevia.Services.Space.DbUtils.CreateConnection(_connectionString));
        dictionary.Load();

        // Compared by ID, name and property count against the dictionary that SpaceFixture loads.
        Assert.Equal(SpaceFixture.Dictionary.Objects.Select(o => (o.ID, o.Name, o.Properties.Count)).OrderBy(o => o.ID),
            dictionary.Objects.Select(o => (o.ID, o.Name, o.Properties.Count)).OrderBy(o => o.ID));
    }

    [Fact]
    public void WrapperCallsWaitForAQueryOnTheSameConnection()
    {
        _factory.CreateDatabase();
        using var connection = new NpgsqlConnection(_connectionString);
        using var wrapper = new DapperWrapper(connection, NullLogger.Instance);
        // Starts a slow query on a worker thread and waits until the connection reports Executing.
        // It then runs call on the same connection. Both must finish, and the query must still
        // return 1.
        void WhileQueryRuns(Action call)
        {
            var query = Task.Run(() => wrapper.Query<int>("SELECT 1 FROM pg_sleep(0.5)"));
            // Waits up to five seconds, so call is sure to overlap the running query.
            Assert.True(SpinWait.SpinUntil(() => connection.FullState.HasFlag(System.Data.ConnectionState.Executing), 5000));
            call();
            Assert.Equal(new[] { 1 }, query.Result);
        }

        WhileQueryRuns(() => wrapper.Exec("SELECT 1"));
        // Creates a procedure that does nothing, for CallProc to call.
        wrapper.Exec("CREATE PROCEDURE nothing() LANGUAGE sql AS 'SELECT 1'");
        WhileQueryRuns(() => wrapper.CallProc<object>("nothing", null));
    }

    public void Dispose()
    {
        // Clearing the pools releases idle connections to the database, and FORCE ends any
        // sessions still attached.
        NpgsqlConnection.ClearAllPools();
        // Connects to the server's own database, because a database cannot be dropped from a
        // connection to itself.
        using var connection = new NpgsqlConnection(_server);
        connection.Open();
        using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{new NpgsqlConnectionStringBuilder(_connectionString).Database}\" WITH (FORCE)", connection);
        drop.ExecuteNonQuery();
    }
}
