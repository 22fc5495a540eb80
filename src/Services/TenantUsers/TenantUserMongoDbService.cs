/*
 * Looks up tenant users through the injected tenant-user view. Each method builds a predicate,
 * either on the record's own Id or on its IdentityUserId, and passes it through with the
 * cancellation token.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.TenantUsers;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb.Services.TenantUsers;

public class TenantUserMongoDbService : ITenantUserMongoDbService, IMongoDbService
{
    private readonly IMongoDBView<TenantUser> _mongoDBView;

    public TenantUserMongoDbService(IMongoDBView<TenantUser> mongoDBView)
    {
        _mongoDBView = mongoDBView;
    }

    public Task<bool> AnyAsync(Guid tenantUserId, CancellationToken cancellationToken)
    {
        return _mongoDBView.AnyAsync(
            tenantUser => tenantUser.Id == tenantUserId,
            cancellationToken);
    }

    /// <summary>
    /// Uses the same predicate as AnyAsync but returns the first matching record from
    /// FirstOrDefaultAsync instead of a flag.
    /// </summary>
    public Task<TenantUser> GetByIdAsync(Guid tenantUserId, CancellationToken cancellationToken)
    {
        return _mongoDBView.FirstOrDefaultAsync(
            tenantUser => tenantUser.Id == tenantUserId,
            cancellationToken);
    }
    
    /// <summary>
    /// Filters on IdentityUserId rather than Id and returns every match as a list.
    /// </summary>
    public Task<IReadOnlyList<TenantUser>> GetListByIdentityUserIdAsync(Guid identityUserId, CancellationToken cancellationToken)
    {
        return _mongoDBView.ToListAsync(
            tenantUser => tenantUser.IdentityUserId == identityUserId,
            cancellationToken);
    }
}
