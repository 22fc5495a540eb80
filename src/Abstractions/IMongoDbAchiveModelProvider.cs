using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Abstractions;

/// <summary>
/// Provider for reading archive models of type T; only types implementing IArchiveModel can be
/// used.
/// </summary>
public interface IMongoDbAchiveModelProvider<T> where T: IArchiveModel
{
    Task<IEnumerable<T>> GetAllAsync(int nth, CancellationToken cancellationToken);
    Task<T> GetFirstAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// Called by the full sync once per page; asks GetAllAsync for page context.Nth unless overridden.
    /// </summary>
    Task<IEnumerable<T>> SyncGetAllAsync(IMongoDbSyncContext context, CancellationToken cancellationToken) => GetAllAsync((int)context.Nth, cancellationToken);
}
