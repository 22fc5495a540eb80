/*
 * Gives migration code one handle on a MongoDB database, along with the helpers it needs. It
 * forwards validation-schema building to the model register, reads and saves migration records
 * through the migration service, and creates ascending indexes on named collections.
 */
using MongoDB.Bson;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb.Migrations;

public sealed class MongoDbMigrationManager
{
    private readonly MongoDbModelRegister _mongoDbModelRegister;
    private readonly MongoDbMigrationService _mongoDbMigrationService;

    /// <summary>
    /// The constructor is internal, so only code in this assembly can create a manager.
    /// </summary>
    internal MongoDbMigrationManager(
        IMongoDatabase mongoDatabase,
        MongoDbModelRegister mongoDbModelRegister,
        MongoDbMigrationService mongoDbMigrationService)
    {
        Database = mongoDatabase;
        _mongoDbModelRegister = mongoDbModelRegister;
        _mongoDbMigrationService = mongoDbMigrationService;
    }

    public IMongoDatabase Database { get; }

    /// <summary>
    /// Returns whatever BsonDocument the register's validation schema manager builds for the given
    /// type.
    /// </summary>
    public BsonDocument BuildValidationSchemaFromType(Type t)
    {
        return _mongoDbModelRegister.MongoDbValidationSchemaManager.CreateValidationSchemaFromType(t);
    }

    /// <summary>
    /// Passes the name and token unchanged to the migration service.
    /// </summary>
    public Task<MongoDbMigrationData> GetMigrationDataAsync(string name, CancellationToken cancellationToken)
    {
        return _mongoDbMigrationService.GetMigrationAsync(name, cancellationToken);
    }
    
    public Task UpdateMigrationAsync(MongoDbMigrationData migrationData, CancellationToken cancellationToken)
    {
        return _mongoDbMigrationService.UpdateMigrationAsync(migrationData, cancellationToken);
    }

    /// <summary>
    /// Creates an ascending index per entry; an index that already exists is left as it is.
    /// </summary>
    public Task EnsureIndicesAsync(string collectionName, MongoDbIndexData[] indices, CancellationToken cancellationToken)
    {
        // Sends every entry in a single CreateManyAsync call on the untyped collection, keyed on
        // its Field and named by its Name.
        return Database.GetCollection<BsonDocument>(collectionName).Indexes.CreateManyAsync(
            indices.Select(i => new CreateIndexModel<BsonDocument>(Builders<BsonDocument>.IndexKeys.Ascending(i.Field), new CreateIndexOptions { Name = i.Name })),
            cancellationToken);
    }
}
