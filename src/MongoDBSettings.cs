/*
 * Settings object for the MongoDB watcher and syncer, exposed through IMongoDBSettings, with
 * defaults for the channel capacities and commit size.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Collections.Generic;

namespace Weltetor.Wildcat.MongoDb;
public class MongoDBSettings : IMongoDBSettings
{
    public string ConnectionString { get; set; }
    public List<string> WatchCollections { get; set; }

    /// <summary>
    /// Returns the list itself, so the result is null until WatchCollections is assigned.
    /// </summary>
    public IEnumerable<string> GetWatchCollections() => WatchCollections;

    public string DatabaseNameOverride { get; set; }

    public SyncerFullPolicy SyncerPolicy { get; set; }


    public int WatcherBoundedChannelMaxCapacity { get; set; } = 10;

    public int SyncerBoundedChannelMaxCapacity { get; set; } = 100;
    public int SyncerCommitSize { get; set; } = 1000;
}
