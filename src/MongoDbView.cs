/*
 * Read-only queries over the collection or view whose name comes from T, all run in the
 * connection's session.
 */
using MongoDB.Driver;
using System.Linq.Expressions;
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb
{
    internal class MongoDbView<T>(IClientSessionHandle session, IMongoCollection<T> collection) : IMongoDBView<T>
        where T : class
    {
        public async Task<bool> AnyAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken)
        {
            // Limit 1 stops counting at the first match, so the call only tells whether any
            // document matches.
            return await collection.CountDocumentsAsync(session, filter, new CountOptions { Limit = 1 }, cancellationToken) > 0;
        }

        public async Task<T?> FirstOrDefaultAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken)
        {
            // Returns null when nothing matches.
            return await collection.Find(session, filter).FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<IReadOnlyList<T>> ToListAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken)
        {
            return await collection.Find(session, filter).ToListAsync(cancellationToken);
        }
    }
}
