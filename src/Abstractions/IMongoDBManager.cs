/*
 * Disposable entry point that opens a connection asynchronously and exposes the model register.
 */
namespace Weltetor.Wildcat.MongoDb.Abstractions
{
    public interface IMongoDBManager : IDisposable
    {
        Task<IMongoDBConnection> OpenConnectionAsync(CancellationToken cancellationToken);

        IMongoDbModelRegister GetModelRegister();
    }
}
