namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    /// <summary>
    /// Archive models get a collection with a validator; view models are read-only.
    /// </summary>
    public interface IMongoDbModelRegister
    {
        Task RegisterModelAsync<T>(CancellationToken cancellationToken) where T : IArchiveModel;

        Task RegisterViewModelAsync<T>(CancellationToken cancellationToken) where T : class;

        IEnumerable<MongoDbTypeRegistration> GetRegisteredTypes();
    }
}
