namespace Weltetor.Wildcat.MongoDb.Services
{
    /// <summary>
    /// Marks a lookup service; the module registers every implementation per lifetime scope.
    /// </summary>
    public interface IMongoDbService
    {
    }
}
