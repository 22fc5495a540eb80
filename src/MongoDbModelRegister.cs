using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Concurrent;
using System.Reflection;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Migrations;
using Weltetor.Wildcat.MongoDb.Serializers;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Extensions;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// Creates the collections of archive models (with a $jsonSchema validator), builds the views of
    /// view models, and keeps what was registered. Shared by every connection of a manager.
    /// </summary>
    public class MongoDbModelRegister : IMongoDbModelRegister
    {
        private readonly IMongoDatabase _database;
        private readonly IMongoDbModels _mongoDbModels;
        private readonly ConcurrentDictionary<Type, MongoDbTypeRegistration> _registrations = new();

        internal MongoDbModelRegister(IMongoDatabase database, IMongoDbModels mongoDbModels)
        {
            _database = database;
            _mongoDbModels = mongoDbModels;
        }

        /// <summary>
        /// Set by the manager once the migration service exists, since that service takes this register.
        /// </summary>
        internal MongoDbMigrationService MigrationService { get; set; }

        public MongoDbValidationSchemaManager MongoDbValidationSchemaManager { get; } = new();

        internal async Task CallModelRegistrarAsync(CancellationToken cancellationToken)
        {
            if (!_mongoDbModels.Skip)
            {
                await _mongoDbModels.RegisterModels(this, cancellationToken);
            }
        }

        /// <summary>
        /// The model version is kept in the _migrations record named after the collection; a new
        /// collection marks the type Rebuilding, a higher model version renews the validator and
        /// marks it Forced.
        /// </summary>
        public async Task RegisterModelAsync<T>(CancellationToken cancellationToken) where T : IArchiveModel
        {
            var name = typeof(T).GetDatabaseCollectionName(DatabaseType.MongoDb);
            var version = typeof(T).GetDatabaseVersion(DatabaseType.MongoDb);
            var validator = new BsonDocument("$jsonSchema", MongoDbValidationSchemaManager.CreateValidationSchemaFromType(typeof(T)));
            var registration = new MongoDbTypeRegistration(typeof(T), false);
            var migrationData = await MigrationService.GetMigrationAsync(name, cancellationToken);

            var existing = await _database.ListCollectionNamesAsync(new ListCollectionNamesOptions { Filter = new BsonDocument("name", name) }, cancellationToken);
            if (!await existing.AnyAsync(cancellationToken))
            {
                await _database.CreateCollectionAsync(name, new CreateCollectionOptions<BsonDocument> { Validator = validator }, cancellationToken);
                registration.SyncFlags = MongoDbSyncFlags.Rebuilding;
            }
            else if (!migrationData.Data.TryGetPropertyValue("Version", out var stored) || !Version.TryParse((string?)stored, out var storedVersion) || storedVersion < version)
            {
                await _database.RunCommandAsync<BsonDocument>(new BsonDocument { { "collMod", name }, { "validator", validator } }, cancellationToken: cancellationToken);
                registration.SyncFlags = MongoDbSyncFlags.Forced;
            }

            if (registration.SyncFlags != MongoDbSyncFlags.None)
            {
                migrationData.Data["Version"] = version.ToString();
                migrationData.TimesRan++;
                migrationData.LastRunTime = DateTime.UtcNow;
                await MigrationService.UpdateMigrationAsync(migrationData, cancellationToken);
            }

            _registrations[typeof(T)] = registration;
        }

        /// <summary>
        /// Calls the type's static CreateViewIfNotExists(MongoDbMigrationManager, CancellationToken) when it has one.
        /// </summary>
        public async Task RegisterViewModelAsync<T>(CancellationToken cancellationToken) where T : class
        {
            var createView = typeof(T).GetMethod("CreateViewIfNotExists", BindingFlags.Public | BindingFlags.Static, new[] { typeof(MongoDbMigrationManager), typeof(CancellationToken) });
            if (createView != null)
            {
                await (Task)createView.Invoke(null, new object[] { new MongoDbMigrationManager(_database, this, MigrationService), cancellationToken })!;
            }

            _registrations[typeof(T)] = new MongoDbTypeRegistration(typeof(T), true);
        }

        public IEnumerable<MongoDbTypeRegistration> GetRegisteredTypes() => _registrations.Values;
    }
}
