/*
 * Holds one client session and keeps a transaction open on it from construction to disposal. The
 * collection, view and JSON wrappers it hands out all share that session, and changes become
 * durable only through SaveChangesAsync.
 */
using MongoDB.Driver;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Extensions;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// One session with an open transaction; SaveChangesAsync commits it and starts the next,
    /// whether or not the commit succeeded.
    /// </summary>
    internal class MongoDbConnection : IMongoDBConnection
    {
        private readonly IClientSessionHandle _session;
        private readonly IMongoDatabase _database;

        public MongoDbConnection(IClientSessionHandle session, IMongoDatabase database)
        {
            _session = session;
            _database = database;
            // Every operation of the wrappers handed out below runs inside this transaction.
            _session.StartTransaction();
        }

        public Task<IMongoDBCollection<T>> GetCollectionAsync<T>(CancellationToken cancellationToken) where T : IArchiveModel
        {
            // The collection name comes from the model type; each call builds a new wrapper over
            // the same session.
            return Task.FromResult<IMongoDBCollection<T>>(new MongoDbCollection<T>(_session, _database.GetCollection<T>(typeof(T).GetDatabaseCollectionName(DatabaseType.MongoDb))));
        }

        public Task<IMongoDBView<T>> GetViewAsync<T>(CancellationToken cancellationToken) where T : class
        {
            return Task.FromResult<IMongoDBView<T>>(new MongoDbView<T>(_session, _database.GetCollection<T>(typeof(T).GetDatabaseCollectionName(DatabaseType.MongoDb))));
        }

        public Task<IMongoDBJson> GetJsonAsync(string collectionName, CancellationToken cancellationToken)
        {
            // Here the collection is named by the caller, and its documents are read as
            // string-keyed dictionaries.
            return Task.FromResult<IMongoDBJson>(new MongoDbJson(_session, _database.GetCollection<Dictionary<string, object>>(collectionName)));
        }

        public async Task SaveChangesAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A commit failure reaches the caller only after the finally block has opened the
                // next transaction.
                await _session.CommitTransactionAsync(cancellationToken);
            }
            finally
            {
                _session.StartTransaction();
            }
        }

        public void Dispose()
        {
            // Anything written since the last successful SaveChangesAsync is aborted here.
            if (_session.IsInTransaction)
            {
                _session.AbortTransaction();
            }

            _session.Dispose();
        }
    }
}
