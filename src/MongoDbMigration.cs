/*
 * Defines the base class for database migrations and the helpers they use on a collection's JSON
 * Schema validator. Subclasses supply a name, a single-run flag, a sort position, a flag for
 * running in the background, and the work in ExecuteAsync. The helpers find a collection's
 * listCollections entry by name, which both validation helpers use first. GetValidationSchemaAsync
 * reads the $jsonSchema under options.validator, and UpdateValidationSchemaAsync rewrites it with
 * a collMod command.
 */
using Weltetor.Wildcat.Shared.ValueObjects;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb
{
    public abstract class MongoDbMigration
    {
        public abstract string Name { get; }
        /// <summary>
        /// When true, the service skips this migration once its stored record has a LastRunTime;
        /// when false it runs at every startup.
        /// </summary>
        public abstract bool IsSingle { get; }
        /// <summary>
        /// The service runs migrations in ascending Position.Position order within each group.
        /// </summary>
        public abstract SortPosition Position { get; }
        /// <summary>
        /// True puts the migration in the group run after the status reaches CriticalFinished, so
        /// waiting callers do not wait for it.
        /// </summary>
        public abstract bool RunAsync { get; }

        /// <summary>
        /// The record passed in is saved back by the service after this returns, so changes made to
        /// it, such as to Data, are persisted.
        /// </summary>
        public abstract Task ExecuteAsync(IMongoDatabase mongoDatabase, MongoDbMigrationData mongoDbMigrationData, CancellationToken cancellationToken);

        protected async Task<BsonDocument?> GetCollectionByNameAsync(
            IMongoDatabase mongoDatabase,
            string name,
            CancellationToken cancellationToken)
        {
            var filterBuilder = Builders<BsonDocument>.Filter;

            // The name filter matches at most one collection, so the first entry is the only one,
            // or null when none exists.
            var cursor = await mongoDatabase.ListCollectionsAsync(
                new ListCollectionsOptions { Filter = filterBuilder.Eq<string>("name", name) },
                cancellationToken);

            return await cursor?.FirstOrDefaultAsync(cancellationToken)!;
        }

        protected async Task<IReadOnlyCollection<string>> GetAllCollectionNamesAsync(IMongoDatabase mongoDatabase, CancellationToken cancellationToken)
        {
            var cursor = await mongoDatabase.ListCollectionNamesAsync(null, cancellationToken);

            return await cursor?.ToListAsync(cancellationToken)!;
        }

        protected async Task<BsonDocument?> GetValidationSchemaAsync(IMongoDatabase mongoDatabase, string collectionName, CancellationToken cancellationToken)
        {
            var collection = await GetCollectionByNameAsync(mongoDatabase, collectionName, cancellationToken);

            if (collection == null)
            {
                return null;
            }

            // Each step checks the value is a document before descending, so a collection without
            // a validator, or with a non-document $jsonSchema, yields null.
            if (collection.TryGetElement("options", out var options) &&
                options.Value.IsBsonDocument &&
                options.Value.AsBsonDocument.TryGetElement("validator", out var validator) &&
                validator.Value.IsBsonDocument &&
                validator.Value.AsBsonDocument.TryGetElement("$jsonSchema", out var jsonSchema) &&
                jsonSchema.Value.IsBsonDocument)
            {
                return jsonSchema.Value.AsBsonDocument;
            }

            return null;
        }

        protected async Task<BsonDocument?> UpdateValidationSchemaAsync(
            IMongoDatabase mongoDatabase,
            string collectionName,
            BsonDocument? validationSchema,
            string validationLevel = "strict",
            string validationAction = "error",
            CancellationToken cancellationToken = default)
        {
            var collection = await GetCollectionByNameAsync(mongoDatabase, collectionName, cancellationToken);

            if (collection == null)
            {
                return null;
            }

            // Only a collection that already has a validator document is changed; otherwise null
            // is returned and no command is sent.
            BsonDocument? validator = null;
            if (collection.TryGetElement("options", out var options) &&
                options.Value.IsBsonDocument &&
                options.Value.AsBsonDocument.TryGetElement("validator", out var validatorElement) &&
                validatorElement.Value.IsBsonDocument)
            {
                validator = validatorElement.Value.AsBsonDocument;
            }
            else
            {
                return null;
            }
            // Replaces only the $jsonSchema key and keeps the validator's other keys; passing null
            // for validationSchema removes the schema.
            if (validator.Contains("$jsonSchema"))
            {
                validator.Remove("$jsonSchema");
            }

            if (validationSchema is not null)
            {
                validator.Add("$jsonSchema", validationSchema);
            }
            // collMod sends the whole validator together with the level and action, which default
            // to strict and error.
            var command = new BsonDocumentCommand<BsonDocument>(new BsonDocument
        {
            { "collMod", collectionName },
            { "validator", validator },
            { "validationLevel", validationLevel },
            { "validationAction", validationAction }
        });

            return await mongoDatabase.RunCommandAsync(command, null, cancellationToken);
        }
    }
}
