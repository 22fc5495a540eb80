/*
 * Sets up the client, the target database and the register and migration service once. Each
 * OpenConnectionAsync then starts a fresh session, so each connection has its own transaction.
 */
using MongoDB.Driver;
using Serilog;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Extensions;
using Weltetor.Wildcat.MongoDb.Serializers;
using Weltetor.Wildcat.Shared.Services;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// Owns the client, the shared model register and the migration service; every connection
    /// waits for the blocking migrations first.
    /// </summary>
    public class MongoDbManager : IMongoDBManager
    {
        private readonly MongoClient _mongoClient;
        private readonly IMongoDatabase _database;
        private readonly IMongoDbModels _mongoDbModels;
        private readonly MongoDbModelRegister _mongoDbModelRegister;
        private readonly MongoDbMigrationService _mongoDbMigrationService;

        public MongoDbManager(IMongoDBSettings mongoDBSettings, ILogger logger, IEnvironmentService environmentService, IMongoDbModels mongoDbModels)
        {
            // Default serializers are registered before any model is read or written through this
            // client.
            MongoDbTypeSerializationProvider.RegisterDefaults();
            _mongoClient = new MongoClient(mongoDBSettings.ConnectionString);
            // The database name is chosen by the environment service from the settings.
            _database = _mongoClient.GetDatabase(environmentService.GetDatabaseName(mongoDBSettings));
            _mongoDbModels = mongoDbModels;
            _mongoDbModelRegister = new MongoDbModelRegister(_database, mongoDbModels);
            _mongoDbMigrationService = new MongoDbMigrationService(_mongoClient, logger, environmentService, mongoDBSettings, _mongoDbModelRegister);
            // The register and the migration service need each other, so the service is attached
            // after both exist; until this line the register's MigrationService is unset.
            _mongoDbModelRegister.MigrationService = _mongoDbMigrationService;
        }

        public async Task<IMongoDBConnection> OpenConnectionAsync(CancellationToken cancellationToken)
        {
            await _mongoDbMigrationService.WaitForMigrationsAsync(_mongoDbModels, cancellationToken);

            return new MongoDbConnection(await _mongoClient.StartSessionAsync(cancellationToken: cancellationToken), _database);
        }

        public IMongoDbModelRegister GetModelRegister() => _mongoDbModelRegister;

        /// <summary>
        /// Read by MongoDbChangeWatcher, which casts the manager to reach it.
        /// </summary>
        internal IMongoDatabase Database => _database;

        /// <summary>
        /// Disposing the manager disposes the client that every connection's session came from.
        /// </summary>
        public void Dispose() => _mongoClient.Dispose();
    }
}
