/*
 * Names an archive record to delete by Id and runtime type; the model constructor takes the
 * concrete class, not the declared one.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb.Migrations;

public class MongoDbSyncDelete : IMongoDbSyncable
{
    public MongoDbSyncDelete(Guid id, Type type)
    {
        Id = id;
        Type = type;
    }

    public MongoDbSyncDelete(IArchiveModel archiveModel)
    {
        Id = archiveModel.Id;
        Type = archiveModel.GetType();
    }

    public Guid Id { get; }
    public Type Type { get; }
}
