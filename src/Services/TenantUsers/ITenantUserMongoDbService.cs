/*
 * Declares the read contract for tenant users: an existence check, fetching by id, and listing by
 * identity user.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.TenantUsers;
using System.Threading;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Services.TenantUsers;

public interface ITenantUserMongoDbService : IMongoDbService
{
    Task<bool> AnyAsync(Guid tenantUserId, CancellationToken cancellationToken);
    Task<TenantUser> GetByIdAsync(Guid tenantUserId, CancellationToken cancellationToken);
    /// <summary>
    /// Returns a list because one identity user can be linked to tenant users in several tenants.
    /// </summary>
    Task<IReadOnlyList<TenantUser>> GetListByIdentityUserIdAsync(Guid identityUserId, CancellationToken cancellationToken);
}
