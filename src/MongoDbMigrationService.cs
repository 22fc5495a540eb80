/*
 * Runs the process's migrations once, before callers go on. All instances share static status,
 * flags and a one-slot semaphore. WaitForMigrationsAsync serializes callers. On the first call it
 * ensures the database and its _migrations collection exist, runs the model registrar and starts
 * DoMigrationsAsync without awaiting it. It then polls the status. DoMigrationsAsync finds
 * migration classes by reflection and runs the blocking ones. It then sets CriticalFinished and
 * runs the background ones, which end in CompletelyFinished. Each migration's record is fetched or
 * created by name before it runs and replaced after it succeeds.
 */
using Weltetor.Wildcat.Shared.Services;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.MongoDb.Migrations;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using Serilog;
using System.Diagnostics;
using System.Reflection;
using System.Text.Json.Nodes;

namespace Weltetor.Wildcat.MongoDb
{
    public class MongoDbMigrationService
    {
        /// <summary>
        /// Held as a long so Interlocked can read and swap it; MigraitonStatus exposes it as the
        /// enum.
        /// </summary>
        private static long _migrationStatus = (long)MongoDbMigrationStatus.NotFinished;
        /// <summary>
        /// Set only when this process created the database; it stays false when the database
        /// already existed.
        /// </summary>
        private static volatile bool _hasDatabaseCreation = false;
        private static volatile bool _migrationsStarted = false;
        /// <summary>
        /// Static with one slot, so callers across all instances enter WaitForMigrationsAsync one
        /// at a time.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public static MongoDbMigrationStatus MigraitonStatus => (MongoDbMigrationStatus)Interlocked.Read(ref _migrationStatus);

        private readonly MongoClient _mongoClient;
        private readonly ILogger _logger;
        private readonly IEnvironmentService _environmentService;
        private readonly IMongoDBSettings _mongoDBSettings;
        private readonly MongoDbModelRegister _mongoDbModelRegister;

        internal MongoDbMigrationService(MongoClient mongoClient, ILogger logger, IEnvironmentService environmentService, IMongoDBSettings mongoDBSettings, MongoDbModelRegister mongoDbModelRegister)
        {
            _mongoClient = mongoClient;
            _logger = logger;
            _environmentService = environmentService;
            _mongoDBSettings = mongoDBSettings;
            _mongoDbModelRegister = mongoDbModelRegister;
        }

        internal async Task WaitForMigrationsAsync(IMongoDbModels? mongoDbModels, CancellationToken cancellationToken)
        {
            _semaphore.Wait(cancellationToken);
            _logger.Information("Acquired mongodb semaphore.");
            try
            {
                // Once the blocking group has finished, later callers return at once, even while
                // background migrations still run.
                if (MigraitonStatus != MongoDbMigrationStatus.NotFinished)
                {
                    _logger.Information("Skipping mongodb migration already ran.");
                    return;
                }

                // Migrations that a caller stopped waiting for are still running: later callers
                // wait for them instead of registering and migrating a second time.
                if (!_migrationsStarted)
                {
                    _logger.Information("Running mongodb migration.");
                    if (!_hasDatabaseCreation)
                    {
                        await CreateDatabaseIfNotExistsAsync(cancellationToken);
                        _logger.Information("Created mongodb database.");
                    }

                    // Model registration runs before any migration starts.
                    await _mongoDbModelRegister.CallModelRegistrarAsync(cancellationToken);

                    _migrationsStarted = true;
                    // Not awaited; the loop below decides when this call returns.
                    _ = DoMigrationsAsync();
                }

                // DoMigrationsAsync sets CriticalFinished on both its success and failure paths,
                // so this loop ends either way. Cancellation throws from Task.Delay and the
                // finally still releases the semaphore; the migrations go on.
                while (MigraitonStatus == MongoDbMigrationStatus.NotFinished)
                {
                    await Task.Delay(10, cancellationToken);
                }
            }
            finally
            {
                _semaphore.Release();
                _logger.Information("Released mongodb semaphore.");
            }
        }

        internal async Task CreateDatabaseIfNotExistsAsync(CancellationToken cancellationToken)
        {
            // Registered once, whether or not the database is new.
            // Stored records carry the type name as a required discriminator, and Id maps to the
            // document id.
            BsonClassMap.TryRegisterClassMap<MongoDbMigrationData>(map =>
            {
                map.AutoMap();
                map.SetDiscriminatorIsRequired(true);
                map.SetDiscriminator(typeof(MongoDbMigrationData).Name);
                map.SetIdMember(map.GetMemberMap("Id"));
            });

            var databasesCursor = await _mongoClient.ListDatabaseNamesAsync(cancellationToken);
            var databases = await databasesCursor.ToListAsync(cancellationToken);

            // The name check ignores case; an existing database returns early, so neither the
            // collection nor the index is created.
            if (databases.Any(i => string.Equals(i, _environmentService.GetDatabaseName(_mongoDBSettings), StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            var database = _mongoClient.GetDatabase(_environmentService.GetDatabaseName(_mongoDBSettings));

            // Creating the collection is what brings a new database into existence.
            await database.CreateCollectionAsync("_migrations");

            // The unique index on Name gives one record per migration, which the lookups and
            // replacements by Name rely on.
            var indexModel = new CreateIndexModel<MongoDbMigrationData>(
                Builders<MongoDbMigrationData>.IndexKeys.Ascending(i => i.Name),
                new CreateIndexOptions
                {
                    Unique = true
                }
            );

            var collection = database.GetCollection<MongoDbMigrationData>("_migrations");

            await collection.Indexes.CreateOneAsync(indexModel);

            _hasDatabaseCreation = true;
        }

        private async Task DoMigrationsAsync(CancellationToken cancellationToken = default)
        {
            // Guards against running the sequence again once any status has been set.
            if (MigraitonStatus != MongoDbMigrationStatus.NotFinished)
            {
                return;
            }

            try
            {
                var mongoDbMigrations = GetMongoDbMigrations().ToList();

                var runAsync = new List<MongoDbMigration>();
                var runBlocking = new List<MongoDbMigration>();

                foreach (var migration in mongoDbMigrations)
                {
                    // Names are compared ordinally and the first one found wins, so later classes
                    // with the same name are logged and dropped.
                    if (runAsync.Concat(runBlocking).Any(i => string.Equals(i.Name, migration.Name)))
                    {
                        _logger.Warning("Skipping migration {MigrationName} duplicate", migration.Name);
                        continue;
                    }

                    if (migration.RunAsync)
                    {
                        runAsync.Add(migration);
                        continue;
                    }

                    runBlocking.Add(migration);
                }

                // Blocking migrations finish before the status changes, so waiting callers resume
                // only after them.
                await RunMigrationsAsync(runBlocking, cancellationToken);

                _logger.Information("Finished {MigrationCount} Blocking Migrations", runBlocking.Count);
                // From here the polling loop in WaitForMigrationsAsync ends and callers go on.
                Interlocked.Exchange(ref _migrationStatus, (long)MongoDbMigrationStatus.CriticalFinished);

                // Background migrations are not awaited; CompletelyFinished is set in the
                // continuation.
                RunMigrationsAsync(runAsync, cancellationToken)
                .ContinueWith(async m =>
                {
                    await m;
                    Interlocked.Exchange(ref _migrationStatus, (long)MongoDbMigrationStatus.CompletelyFinished);
                    _logger.Information("Finished {MigrationCount} Async Migrations", runAsync.Count);
                });
            }
            catch (Exception ex)
            {
                // Setting the status here also ends the wait loop when discovery or sorting
                // throws; the background group then never runs.
                Interlocked.Exchange(ref _migrationStatus, (long)MongoDbMigrationStatus.CriticalFinished);
                _logger.Fatal(ex, "Mongo db migration task failed");
            }
        }

        private async Task RunMigrationsAsync(IEnumerable<MongoDbMigration> mongoDbMigrations, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();

            // Ties in Position keep the order the types were found, because OrderBy is stable.
            foreach (var migration in mongoDbMigrations.OrderBy(i => i.Position.Position))
            {
                try
                {

                    var migrationData = await GetMigrationAsync(migration.Name, cancellationToken);

                    // Single-run migrations with a recorded run are skipped; a failed earlier
                    // attempt leaves LastRunTime unset, so it is retried.
                    if (migrationData.LastRunTime.HasValue && migration.IsSingle)
                    {
                        _logger.Information("Skipping Migration {MigrationName}", migration.Name);
                        continue;
                    }

                    _logger.Information("Starting Migration {MigrationName}", migration.Name);
                    stopwatch.Restart();

                    await migration.ExecuteAsync(_mongoClient.GetDatabase(_environmentService.GetDatabaseName(_mongoDBSettings)), migrationData, cancellationToken);

                    // The record is updated only after ExecuteAsync returns normally; a throw
                    // skips this and the save below.
                    migrationData.TimesRan++;
                    migrationData.LastRunTime = DateTime.UtcNow;
                    migrationData.Elapsed = stopwatch.Elapsed;

                    await UpdateMigrationAsync(migrationData, cancellationToken);

                    _logger.Information("Finished Migration {MigrationName} {TimeTaken}", migration.Name, stopwatch.Elapsed);
                }
                catch (Exception ex)
                {
                    // A failure is logged and the loop moves on, so one broken migration does not
                    // stop the rest.
                    _logger.Error(ex, "Failed Migration {MigrationName} {TimeTaken}", migration.Name, stopwatch.Elapsed);
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the stored record for the name, or inserts a new one with TimesRan 0 and empty
        /// Data so a later replace finds it.
        /// </summary>
        internal async Task<MongoDbMigrationData> GetMigrationAsync(string migrationName, CancellationToken cancellationToken)
        {
            var db = _mongoClient.GetDatabase(_environmentService.GetDatabaseName(_mongoDBSettings));
            var collection = db.GetCollection<MongoDbMigrationData>("_migrations");

            var filter = Builders<MongoDbMigrationData>.Filter
                .Where(i => i.Name == migrationName);

            var find = await collection.FindAsync(filter, cancellationToken: cancellationToken);

            var result = find.FirstOrDefault(cancellationToken);

            if (result is null)
            {
                result = new MongoDbMigrationData
                {
                    Id = ObjectId.GenerateNewId(),
                    Name = migrationName,
                    TimesRan = 0,
                    Data = new JsonObject()
                };

                await collection.InsertOneAsync(result, cancellationToken: cancellationToken);
            }

            return result;
        }

        internal async Task UpdateMigrationAsync(MongoDbMigrationData migrationData, CancellationToken cancellationToken)
        {
            var db = _mongoClient.GetDatabase(_environmentService.GetDatabaseName(_mongoDBSettings));
            var collection = db.GetCollection<MongoDbMigrationData>("_migrations");

            var filter = Builders<MongoDbMigrationData>.Filter
                .Where(i => i.Name == migrationData.Name);

            // Replaces the whole document matched by Name with the in-memory record.
            await collection.ReplaceOneAsync(filter, migrationData, cancellationToken: cancellationToken);
        }

        private IEnumerable<MongoDbMigration> GetMongoDbMigrations()
        {
            // Scans every loaded assembly for concrete classes that derive from MongoDbMigration.
            var migrationTypes = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => typeof(MongoDbMigration).IsAssignableFrom(type)
                    && !type.IsAbstract
                    && type.IsClass);

            foreach (var type in migrationTypes)
            {
                // Activator.CreateInstance needs a parameterless constructor; the list is built
                // lazily and forced by ToList in DoMigrationsAsync.
                yield return (Activator.CreateInstance(type) as MongoDbMigration)!;
            }
        }
    }
}
