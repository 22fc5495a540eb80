/*
 * Configuration read by the MongoDB layer: the connection string, channel capacities, commit size,
 * full-channel policy, an optional database name override and the watched collections.
 */
namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public interface IMongoDBSettings
    {
        string ConnectionString { get; }

        int WatcherBoundedChannelMaxCapacity { get; }

        int SyncerBoundedChannelMaxCapacity { get; }

        int SyncerCommitSize { get; }

        SyncerFullPolicy SyncerPolicy { get; }

        string? DatabaseNameOverride { get; }

        IEnumerable<string> GetWatchCollections();
    }
}
