/*
 * Typed data-access contract for one collection of IArchiveModel documents. Reads take LINQ filter
 * expressions over T, and results are returned as a list, streamed as an IAsyncEnumerable, or
 * counted. Writes cover inserts, filtered changes to metadata, tags and single fields, deletes,
 * and whole-entity update or synchronize, each offered for one item or for many.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using System.Linq.Expressions;
using System.Text.Json.Nodes;

namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public interface IMongoDBCollection<T>
        where T : IArchiveModel
    {
        IQueryable<T> AsQueryable(TimeSpan? timeout);

        /// <summary>
        /// Takes the wider IArchiveModel rather than T, so metadata can be read from any archive
        /// model and not only this collection's type.
        /// </summary>
        IArchiveMetadata GetArchiveMetadata(IArchiveModel entity);

        Task<T?> FirstOrDefaultAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken);
        IAsyncEnumerable<T> WhereAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken = default);
        /// <summary>
        /// Skip and limit are both nullable, so either one can be left out independently of the
        /// filter.
        /// </summary>
        Task<IReadOnlyList<T>> ToListAsync(Expression<Func<T, bool>> filter, int? skip, int? limit, CancellationToken cancellationToken);
        Task<long> CountAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken);

        Task InsertAsync(T data, CancellationToken cancellationToken);

        Task InsertAsync(IEnumerable<T> data, CancellationToken cancellationToken);

        Task<long> UpdateMetadataAsync(Expression<Func<T, bool>> filter, string property, JsonNode metadata, CancellationToken cancellationToken);

        Task<long> SetMetadataTagAsync(Expression<Func<T, bool>> filter, string key, string value, CancellationToken cancellationToken);

        /// <summary>
        /// This overload picks the field with a typed selector; the next one names it as a string,
        /// so TField is not checked against the real field there.
        /// </summary>
        Task<long> SetPropertyAsync<TField>(Expression<Func<T, bool>> filter, Expression<Func<T, TField>> field, TField newValue, CancellationToken cancellationToken);

        Task<long> SetPropertyAsync<TField>(Expression<Func<T, bool>> filter, string propertyName, TField newValue, CancellationToken cancellationToken);

        Task<long> RemovePropertyAsync(Expression<Func<T, bool>> filter, string propertyName, CancellationToken cancellationToken);

        Task<long> DeleteAsync(Expression<Func<T, bool>> filter, CancellationToken cancellationToken);

        Task<long> UpdateAsync(T data, CancellationToken cancellationToken);

        Task<long> UpdateAsync(IEnumerable<T> data, CancellationToken cancellationToken);

        Task<long> SynchronizeAsync(T data, CancellationToken cancellationToken);

        Task<long> SynchronizeAsync(IEnumerable<T> data, CancellationToken cancellationToken);
    }
}
