/*
 * Schemaless read contract: filters are expressions over each document as a Dictionary<string,
 * object>, and results come back as JsonNode values, either singly, streamed, paged by nullable
 * skip and limit, or counted. No write methods are declared.
 */
using MongoDB.Bson;
using System.Linq.Expressions;
using System.Text.Json.Nodes;

namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public interface IMongoDBJson
    {
        IQueryable<Dictionary<string, object>> AsQueryable(TimeSpan? timeout);

        Task<JsonNode?> FirstOrDefaultAsync(Expression<Func<Dictionary<string, object>, bool>> filter, CancellationToken cancellationToken);
        
        IAsyncEnumerable<JsonNode> WhereAsync(Expression<Func<Dictionary<string, object>, bool>> filter, CancellationToken cancellationToken = default);

        Task<IReadOnlyList<JsonNode>> ToListAsync(Expression<Func<Dictionary<string, object>, bool>> filter, int? skip, int? limit, CancellationToken cancellationToken);

        Task<long> CountAsync(Expression<Func<Dictionary<string, object>, bool>> filter, CancellationToken cancellationToken);
    }
}
