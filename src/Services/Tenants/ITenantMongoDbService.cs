/*
 * Declares the read contract for tenants: an existence check and lookups by one id or by a list of
 * ids.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.Tenants;
using System.Threading;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Services.Tenants;

public interface ITenantMongoDbService : IMongoDbService
{
    Task<bool> AnyAsync(Guid tenantId, CancellationToken cancellationToken);
    Task<Tenant> GetByIdAsync(Guid tenantId, CancellationToken cancellationToken);
    /// <summary>
    /// Fetches a batch of tenants in one call instead of calling GetByIdAsync once per id.
    /// </summary>
    Task<IReadOnlyList<Tenant>> GetListByIdsAsync(List<Guid> tenantIds, CancellationToken cancellationToken);
}
