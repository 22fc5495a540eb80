/*
 * Checks what resolving the first connection sets up in the test database. It covers the
 * migrations index, collection validators, views and indexes, and the model register. It also
 * covers the register's sync flags across model versions and the order and records of migrations.
 * Each test resolves IMongoDBConnection in a throwaway scope first, so setup has run whichever
 * test goes first. The migration classes at the end log into a shared static list. Their positions
 * and RunAsync flags decide the expected order.
 */
using Autofac;
using MongoDB.Bson;
using MongoDB.Driver;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Migrations;
using Weltetor.Wildcat.MongoDb.Models.ApiTokens;
using Weltetor.Wildcat.MongoDb.Models.Companies.MemberCompanyDetails;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.ValueObjects;
using Xunit;

namespace Weltetor.Wildcat.MongoDb.Tests.Core;

[Collection("mongo")]
public class SetupTests(MongoFixture fixture)
{
    [Fact]
    public async Task FirstConnectionSetsUpDatabaseCollectionsAndViews()
    {
        using (var scope = fixture.Container.BeginLifetimeScope())
            scope.Resolve<IMongoDBConnection>();

        var database = new MongoClient(fixture.ConnectionString).GetDatabase(MongoFixture.DatabaseName);
        var collections = await (await database.ListCollectionsAsync()).ToListAsync();
        // Looks up a collection's listCollections entry by name. Single fails if that entry is
        // missing.
        BsonDocument Info(string name) => collections.Single(i => i["name"] == name);

        // Migration records carry a unique ascending index on Name, so each migration has at most
        // one record.
        Assert.Contains(await (await database.GetCollection<BsonDocument>("_migrations").Indexes.ListAsync()).ToListAsync(), i => i["key"] == new BsonDocument("Name", 1) && i["unique"] == true);
        Assert.True(Info("ApiToken")["options"]["validator"]["$jsonSchema"].IsBsonDocument);
        // A view reports type "view" and names its source collection in options.viewOn.
        Assert.Equal(("view", "IdentityUser"), (Info("IdentityUserAdminCheck")["type"].AsString, Info("IdentityUserAdminCheck")["options"]["viewOn"].AsString));
        Assert.Equal(("view", "Company"), (Info("MemberCompanyDetail")["type"].AsString, Info("MemberCompanyDetail")["options"]["viewOn"].AsString));
        Assert.Contains(await (await database.GetCollection<BsonDocument>("Company").Indexes.ListAsync()).ToListAsync(), i => i["name"] == "Deleted");
        var registered = fixture.Container.Resolve<IMongoDBManager>().GetModelRegister().GetRegisteredTypes().ToList();
        // Models backed by a view are registered as read-only.
        Assert.False(registered.Single(i => i.Type == typeof(ApiToken)).IsReadonly);
        Assert.True(registered.Single(i => i.Type == typeof(MemberCompanyDetail)).IsReadonly);
    }

    [Fact]
    public async Task RegisterFlagsANewCollectionRebuildingAndAHigherModelVersionForced()
    {
        using (var scope = fixture.Container.BeginLifetimeScope())
            scope.Resolve<IMongoDBConnection>();
        var register = fixture.Container.Resolve<IMongoDBManager>().GetModelRegister();
        MongoDbSyncFlags Flags(Type type) => register.GetRegisteredTypes().Single(i => i.Type == type).SyncFlags;

        // The first registration creates the Versioned collection, so it is flagged Rebuilding.
        await register.RegisterModelAsync<VersionedV1>(default);
        var created = Flags(typeof(VersionedV1));
        // Registering the same version again leaves the flags at None.
        await register.RegisterModelAsync<VersionedV1>(default);
        var unchanged = Flags(typeof(VersionedV1));
        // VersionedV2 uses the same collection name with a higher version, so it is flagged
        // Forced.
        await register.RegisterModelAsync<VersionedV2>(default);

        Assert.Equal((MongoDbSyncFlags.Rebuilding, MongoDbSyncFlags.None, MongoDbSyncFlags.Forced), (created, unchanged, Flags(typeof(VersionedV2))));
    }

    [Fact]
    public async Task MigrationsRunOnceInPositionOrderBlockingBeforeBackground()
    {
        using (var scope = fixture.Container.BeginLifetimeScope())
            scope.Resolve<IMongoDBConnection>();
        // Some migrations run after setup returns, so the test polls the static status until all
        // have finished.
        while (MongoDbMigrationService.MigraitonStatus != MongoDbMigrationStatus.CompletelyFinished)
            await Task.Delay(10);

        // Second and Third have RunAsync false and run first, in position order. First, at
        // position 1, has RunAsync true and so comes last.
        Assert.Equal(new[] { "Second", "Third", "First" }, TestMigration.Ran);
        var records = await new MongoClient(fixture.ConnectionString).GetDatabase(MongoFixture.DatabaseName)
            .GetCollection<MongoDbMigrationData>("_migrations").Find(i => i.Name.StartsWith("Test")).ToListAsync();
        // Each migration is marked IsSingle, has one record, ran once and has a run time.
        Assert.All(records, i => Assert.True(i.TimesRan == 1 && i.LastRunTime.HasValue));
        Assert.Equal(3, records.Count);
    }
}

public abstract class TestMigration : MongoDbMigration
{
    /// <summary>
    /// The list is static and shared by every migration instance. The lock guards it because
    /// migrations may add from different threads.
    /// </summary>
    public static readonly List<string> Ran = new();
    /// <summary>
    /// The Test prefix lets the records query above pick out exactly these three migrations.
    /// </summary>
    public override string Name => "Test" + GetType().Name;
    public override bool IsSingle => true;

    public override Task ExecuteAsync(IMongoDatabase mongoDatabase, MongoDbMigrationData mongoDbMigrationData, CancellationToken cancellationToken)
    {
        lock (Ran)
            Ran.Add(GetType().Name);
        return Task.CompletedTask;
    }
}

public class First : TestMigration
{
    public override SortPosition Position => new(1);
    public override bool RunAsync => true;
}

public class Second : TestMigration
{
    public override SortPosition Position => new(2);
    public override bool RunAsync => false;
}

public class Third : TestMigration
{
    public override SortPosition Position => new(3);
    public override bool RunAsync => false;
}

/// <summary>
/// Both models map to the collection Versioned and differ only in Version.
/// </summary>
[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Versioned", Version = "1.0")]
public class VersionedV1(Guid id) : IArchiveModel
{
    public Guid Id { get; } = id;
    public IArchiveMetadata? ArchiveMetadata { get; set; }
}

[DatabaseModelProperties(DatabaseType.MongoDb, CollectionName = "Versioned", Version = "2.0")]
public class VersionedV2(Guid id) : IArchiveModel
{
    public Guid Id { get; } = id;
    public IArchiveMetadata? ArchiveMetadata { get; set; }
}
