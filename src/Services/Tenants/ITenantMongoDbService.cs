using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Services.Tenants;

public interface ITenantMongoDbService : IMongoDbService
{
    /// <summary>
    /// Reports whether a tenant with this id exists.
    /// </summary>
    Task<bool> AnyAsync(Guid tenantId, CancellationToken cancellationToken);
}
