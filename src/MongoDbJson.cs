/*
 * Gives schema-less access to a named collection. Filters are written against each document as a
 * Dictionary<string, object>. FirstOrDefaultAsync, WhereAsync and ToListAsync convert their
 * results to JsonNode through a shared serializer, while AsQueryable and CountAsync work on the
 * dictionaries directly. All calls run in the connection's session.
 */
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Serializers;

namespace Weltetor.Wildcat.MongoDb
{
    /// <summary>
    /// Filters a collection's documents as string-keyed dictionaries and reads them as JsonNode.
    /// </summary>
    internal class MongoDbJson(IClientSessionHandle session, IMongoCollection<Dictionary<string, object>> collection) : IMongoDBJson
    {
        /// <summary>
        /// One static instance serves every MongoDbJson object.
        /// </summary>
        private static readonly TextJsonSerializer<JsonNode> _jsonSerializer = new();

        public IQueryable<Dictionary<string, object>> AsQueryable(TimeSpan? timeout)
        {
            return collection.AsQueryable(session, new AggregateOptions { MaxTime = timeout });
        }

        public async Task<JsonNode?> FirstOrDefaultAsync(Expression<Func<Dictionary<string, object>, bool>> filter, CancellationToken cancellationToken)
        {
            // Returns null when nothing matches.
            return await Find(filter).FirstOrDefaultAsync(cancellationToken);
        }

        public async IAsyncEnumerable<JsonNode> WhereAsync(Expression<Func<Dictionary<string, object>, bool>> filter, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // Batches are yielded as they arrive; the cursor is disposed even when enumeration
            // stops early.
            using var cursor = await Find(filter).ToCursorAsync(cancellationToken);
            while (await cursor.MoveNextAsync(cancellationToken))
            {
                foreach (var item in cursor.Current)
                {
                    yield return item;
                }
            }
        }

        public async Task<IReadOnlyList<JsonNode>> ToListAsync(Expression<Func<Dictionary<string, object>, bool>> filter, int? skip, int? limit, CancellationToken cancellationToken)
        {
            // A null skip or limit adds none.
            return await Find(filter).Skip(skip).Limit(limit).ToListAsync(cancellationToken);
        }

        public Task<long> CountAsync(Expression<Func<Dictionary<string, object>, bool>> filter, CancellationToken cancellationToken)
        {
            return collection.CountDocumentsAsync(session, filter, cancellationToken: cancellationToken);
        }

        private IFindFluent<Dictionary<string, object>, JsonNode> Find(Expression<Func<Dictionary<string, object>, bool>> filter)
        {
            // As swaps the result serializer, so each document is read as JsonNode while the
            // filter still runs against the dictionary shape.
            return collection.Find(session, filter).As(_jsonSerializer);
        }
    }
}
