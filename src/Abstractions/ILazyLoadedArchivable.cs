/*
 * Syncable item whose archive models load asynchronously from a service scope, reporting the type
 * it loads.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Weltetor.Wildcat.MongoDb.Abstractions;

public interface ILazyLoadedArchivable : IMongoDbSyncable
{
    Task<IEnumerable<IArchiveModel>> GetLazyLoadedAsync(IServiceScope serviceScope, CancellationToken cancellationToken);
    Type GetLazyLoadedType();
}
