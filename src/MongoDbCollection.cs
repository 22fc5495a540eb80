/*
 * Wraps one typed collection so that every read and write runs in the connection's session and
 * therefore inside its transaction. Inserts and whole-document replaces pass each model through
 * Stamp, which creates its archive metadata on first use and marks it modified. The filter-based
 * updates change fields in place and do not stamp. Replace-based UpdateAsync only touches existing
 * documents, while SynchronizeAsync upserts.
 */
using MongoDB.Driver;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.Shared.Databases;
using Weltetor.Wildcat.Shared.Extensions;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// An archive collection inside the connection's session. Documents are matched by the element
    /// Id; the metadata lives in the document under ArchiveMetadata.
    /// </summary>
    internal class MongoDbCollection<T>(IClientSessionHandle session, IMongoCollection<T> collection) : IMongoDBCollection<T>
        where T : IArchiveModel
    {
        /// <summary>
        /// Root field name for the dotted paths of the metadata updates; for example, property
        /// "price" gives ArchiveMetadata.Data.price.
        /// </summary>
        private const string Metadata = nameof(IArchiveModel.ArchiveMetadata);

        public IQueryable<T> AsQueryable(TimeSpan? timeout)
        {
            // A null timeout leaves MaxTime unset, so the query gets no server time limit.
            return collection.AsQueryable(session, new AggregateOptions { MaxTime = timeout });
        }

        public IArchiveMetadata GetArchiveMetadata(IArchiveModel entity)
        {
            var type = entity.GetType();
            // The ??= stores the new metadata on the entity, so later calls return the same
            // object. Version and name come from the runtime type, not T; with no entry assembly
            // the assembly name is empty.
            return entity.ArchiveMetadata ??= new MongoDbArchiveMetadata(type.GetDatabaseVersion(DatabaseType.MongoDb), Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty, type.Name, null, null, null, null);
        }

        public async Task<T?> FirstOrDefaultAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken)
        {
            // Returns default when nothing matches.
            return await collection.Find(session, filter).FirstOrDefaultAsync(cancellationToken);
        }

        public async IAsyncEnumerable<T> WhereAsync(Expression<Func<T, bool>> filter, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // Documents are yielded batch by batch; the using disposes the cursor even when the
            // caller stops enumerating early.
            using var cursor = await collection.FindAsync(session, filter, cancellationToken: cancellationToken);
            while (await cursor.MoveNextAsync(cancellationToken))
            {
                foreach (var item in cursor.Current)
                {
                    yield return item;
                }
            }
        }

        public async Task<IReadOnlyList<T>> ToListAsync(Expression<Func<T, bool>> filter, int? skip, int? limit, CancellationToken cancellationToken)
        {
            // A null skip or limit adds no skip or limit.
            return await collection.Find(session, filter).Skip(skip).Limit(limit).ToListAsync(cancellationToken);
        }

        public Task<long> CountAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken)
        {
            return collection.CountDocumentsAsync(session, filter, cancellationToken: cancellationToken);
        }

        public Task InsertAsync(T data, CancellationToken cancellationToken)
        {
            return collection.InsertOneAsync(session, Stamp(data), cancellationToken: cancellationToken);
        }

        public Task InsertAsync(IEnumerable<T> data, CancellationToken cancellationToken)
        {
            // Select is lazy, so each item is stamped only when the driver enumerates the
            // sequence.
            return collection.InsertManyAsync(session, data.Select(Stamp), cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Sets ArchiveMetadata.Data.{property}.
        /// </summary>
        public Task<long> UpdateMetadataAsync(Expression<Func<T, bool>> filter, string property, JsonNode metadata, CancellationToken cancellationToken)
        {
            return UpdateAsync(filter, Builders<T>.Update.Set<JsonNode>($"{Metadata}.{nameof(IArchiveMetadata.Data)}.{property}", metadata), cancellationToken);
        }

        public Task<long> SetMetadataTagAsync(Expression<Func<T, bool>> filter, string key, string value, CancellationToken cancellationToken)
        {
            // Sets one key of the Tags; for example, key "origin" gives
            // ArchiveMetadata.Tags.origin, and the other tags stay as they are.
            return UpdateAsync(filter, Builders<T>.Update.Set<string>($"{Metadata}.{nameof(IArchiveMetadata.Tags)}.{key}", value), cancellationToken);
        }

        public Task<long> SetPropertyAsync<TField>(Expression<Func<T, bool>> filter, Expression<Func<T, TField>> field, TField newValue, CancellationToken cancellationToken)
        {
            return UpdateAsync(filter, Builders<T>.Update.Set(field, newValue), cancellationToken);
        }

        public Task<long> SetPropertyAsync<TField>(Expression<Func<T, bool>> filter, string propertyName, TField newValue, CancellationToken cancellationToken)
        {
            // The property name is used as a raw field path and is not checked against T.
            return UpdateAsync(filter, Builders<T>.Update.Set<TField>(propertyName, newValue), cancellationToken);
        }

        public Task<long> RemovePropertyAsync(Expression<Func<T, bool>> filter, string propertyName, CancellationToken cancellationToken)
        {
            // Unset removes the field from every matching document.
            return UpdateAsync(filter, Builders<T>.Update.Unset(propertyName), cancellationToken);
        }

        public async Task<long> DeleteAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken)
        {
            // Deletes every match, not just the first one.
            return (await collection.DeleteManyAsync(session, filter, cancellationToken: cancellationToken)).DeletedCount;
        }

        /// <summary>
        /// Without upsert, a model whose Id has no document is skipped and not counted.
        /// </summary>
        public Task<long> UpdateAsync(T data, CancellationToken cancellationToken) => ReplaceAsync(new[] { data }, false, cancellationToken);

        public Task<long> UpdateAsync(IEnumerable<T> data, CancellationToken cancellationToken) => ReplaceAsync(data, false, cancellationToken);

        public Task<long> SynchronizeAsync(T data, CancellationToken cancellationToken) => ReplaceAsync(new[] { data }, true, cancellationToken);

        public Task<long> SynchronizeAsync(IEnumerable<T> data, CancellationToken cancellationToken) => ReplaceAsync(data, true, cancellationToken);

        private T Stamp(T data)
        {
            GetArchiveMetadata(data).UpdateModified();
            return data;
        }

        private async Task<long> UpdateAsync(Expression<Func<T, bool>> filter, UpdateDefinition<T> update, CancellationToken cancellationToken)
        {
            // ModifiedCount leaves out matched documents whose fields already held the new values,
            // so it can be lower than the number of matches.
            return (await collection.UpdateManyAsync(session, filter, update, cancellationToken: cancellationToken)).ModifiedCount;
        }

        /// <summary>
        /// Replaces each document by Id; an upsert inserts the missing ones and counts them too.
        /// </summary>
        private async Task<long> ReplaceAsync(IEnumerable<T> data, bool upsert, CancellationToken cancellationToken)
        {
            // ToList runs the Select at once, so every item is stamped here, before the empty
            // check and before the write.
            var requests = data.Select(i => new ReplaceOneModel<T>(Builders<T>.Filter.Eq(nameof(IMongoDbSyncable.Id), i.Id), Stamp(i)) { IsUpsert = upsert }).ToList();
            if (requests.Count == 0)
            {
                // An empty request list returns 0 without contacting the server.
                return 0;
            }

            var result = await collection.BulkWriteAsync(session, requests, cancellationToken: cancellationToken);
            // For example, three models where one is changed, one is already equal and one is
            // inserted by upsert give 1 + 1 = 2.
            return result.ModifiedCount + result.Upserts.Count;
        }
    }
}
