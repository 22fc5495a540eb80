/*
 * Contract for pushing archive models and deletes to MongoDB: models arrive as lazy-loaded,
 * archivable or ready IArchiveModel sequences, and QueueLength and IsIdle expose the syncer's
 * state. The example host syncs with forceWait true, then awaits WaitForIdleAsync before reading
 * records back.
 */
using Weltetor.Wildcat.MongoDb.Migrations;

namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public interface IMongoDbSyncer
    {
        long QueueLength { get; }
        bool IsIdle { get; }

        ValueTask SynchronizeArchiveModelsAsync(IEnumerable<ILazyLoadedArchivable> archiveModels, CancellationToken cancellationToken);
        ValueTask SynchronizeArchiveModelsAsync(IEnumerable<IArchivable> archiveModels, CancellationToken cancellationToken);
        ValueTask SynchronizeArchiveModelsAsync(IEnumerable<IArchiveModel> archiveModels, bool forceWait, CancellationToken cancellationToken);
        ValueTask SynchronizeDeleteAsync(IEnumerable<MongoDbSyncDelete> mongoDbSyncDeletes, bool forceWait, CancellationToken cancellationToken);
        ValueTask SynchronizeAllAsync(CancellationToken cancellationToken);
        ValueTask SynchronizeAllAsync<T>(CancellationToken cancellationToken) where T : IArchiveModel;
        ValueTask WaitForIdleAsync(CancellationToken cancellationToken);
    }
}
