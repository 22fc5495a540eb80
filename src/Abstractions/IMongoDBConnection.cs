namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    /// <summary>
    /// A unit of work over one session: writes run at once inside a transaction that
    /// SaveChangesAsync commits; disposing aborts what was not saved.
    /// </summary>
    public interface IMongoDBConnection : IDisposable
    {
        Task<IMongoDBCollection<T>> GetCollectionAsync<T>(CancellationToken cancellationToken) where T : IArchiveModel;

        Task<IMongoDBView<T>> GetViewAsync<T>(CancellationToken cancellationToken) where T : class;

        Task<IMongoDBJson> GetJsonAsync(string collectionName, CancellationToken cancellationToken);

        Task SaveChangesAsync(CancellationToken cancellationToken);
    }
}
