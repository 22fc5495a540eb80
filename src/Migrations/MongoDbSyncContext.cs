/*
 * Holds the state for syncing one archive model type: the connection, collection, start time and
 * flags fixed at construction, progress counters that start at zero, and a free UserData slot.
 * Only the internal Update changes the counters, and it returns the same instance so one context
 * can be reused.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Migrations;

public class MongoDbSyncContext<T> : IMongoDbSyncContext where T : IArchiveModel
{
    internal MongoDbSyncContext(IMongoDBConnection connection, IMongoDBCollection<T> collection, DateTime startTime, MongoDbSyncFlags syncFlags)
    {
        Connection = connection;
        Collection = collection;
        StartTime = startTime;
        SyncFlags = syncFlags;

        Nth = 0;
        Total = 0;

        UserData = null;
    }

    public IMongoDBConnection Connection { get; }
    public IMongoDBCollection<T> Collection { get; }
    public DateTime StartTime { get; }
    public MongoDbSyncFlags SyncFlags { get; }

    public long Nth { get; private set; }
    public long Total { get; private set; }

    public object? UserData { get; set; }

    public Type ArchiveModelType { get => typeof(T); }

    internal MongoDbSyncContext<T> Update(long nth, long total)
    {
        Nth = nth;
        Total = total;
        return this;
    }
}
