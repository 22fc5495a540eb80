/*
 * Contract for a model set with a Skip flag and asynchronous model registration.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;

namespace Weltetor.Wildcat.MongoDb
{
    public interface IMongoDbModels
    {
        bool Skip { get; }

        Task RegisterModels(IMongoDbModelRegister mongoDbModelRegister, CancellationToken cancellationToken);
    }
}
