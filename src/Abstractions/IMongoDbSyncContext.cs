/*
 * State for one sync pass: connection, start time, flags, the Nth and Total counters, model type
 * and settable user data.
 */
using Weltetor.Wildcat.MongoDb.Migrations;

namespace Weltetor.Wildcat.MongoDb.Abstractions;

public interface IMongoDbSyncContext
{
    IMongoDBConnection Connection { get; }
    DateTime StartTime { get; }
    MongoDbSyncFlags SyncFlags { get; }
    long Nth { get; }
    long Total { get; }
    object? UserData { get; set; }
    
    Type ArchiveModelType { get; }
}
