/*
 * Checks that tenants exist and looks them up by id over the injected tenant view. Each call
 * builds a predicate on Tenant.Id and passes the cancellation token through unchanged.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.Tenants;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb.Services.Tenants;

public class TenantMongoDbService : ITenantMongoDbService, IMongoDbService
{
    private readonly IMongoDBView<Tenant> _mongoDBView;

    public TenantMongoDbService(IMongoDBView<Tenant> mongoDBView)
    {
        _mongoDBView = mongoDBView;
    }

    public Task<bool> AnyAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        return _mongoDBView.AnyAsync(
            i => i.Id == tenantId,
            cancellationToken);
    }

    public Task<Tenant> GetByIdAsync(Guid tenantId, CancellationToken cancellationToken)
    {
        return _mongoDBView.FirstOrDefaultAsync(
            i => i.Id == tenantId,
            cancellationToken);
    }

    /// <summary>
    /// Tests each tenant against tenantIds, so duplicate ids in the list do not duplicate results,
    /// and an empty list matches nothing.
    /// </summary>
    public Task<IReadOnlyList<Tenant>> GetListByIdsAsync(List<Guid> tenantIds, CancellationToken cancellationToken)
    {
        return _mongoDBView.ToListAsync(
            tenant => tenantIds.Any(id => id == tenant.Id),
            cancellationToken);
    }
}
