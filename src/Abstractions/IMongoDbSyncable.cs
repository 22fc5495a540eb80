/*
 * Marks an item that can be synced, identified by its Guid Id.
 */
namespace Weltetor.Wildcat.MongoDb.Abstractions;

public interface IMongoDbSyncable
{
	public Guid Id { get; }
}
