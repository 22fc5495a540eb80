/*
 * Options for IMongoDBSettings.SyncerPolicy: Wait, Throw or Drop.
 */
namespace Weltetor.Wildcat.MongoDb
{
    public enum SyncerFullPolicy
    {
        Wait,
        Throw,
        Drop
    }
}
