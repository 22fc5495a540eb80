/*
 * Answers existence checks and lookups for outlets by passing a predicate on the outlet id, and
 * optionally the tenant id, to the injected outlet view. The service keeps no state beyond that
 * view.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using MongoDB.Driver;

namespace Weltetor.Wildcat.MongoDb.Services.Outlets;

public class OutletMongoDbService : IOutletMongoDbService, IMongoDbService
{
    private readonly IMongoDBView<Outlet> _mongoDBView;

    public OutletMongoDbService(IMongoDBView<Outlet> mongoDBView)
    {
        _mongoDBView = mongoDBView;
    }

    public Task<bool> AnyAsync(Guid outletId, CancellationToken cancellationToken)
    {
        return _mongoDBView.AnyAsync(
            outlet => outlet.Id == outletId,
            cancellationToken);
    }

    /// <summary>
    /// Matches only when the outlet also belongs to the given tenant, so an outlet id from another
    /// tenant yields false.
    /// </summary>
    public Task<bool> AnyAsync(Guid tenantId, Guid outletId, CancellationToken cancellationToken)
    {
        return _mongoDBView.AnyAsync(
            outlet => outlet.Id == outletId && outlet.TenantId == tenantId,
            cancellationToken);
    }

    public Task<Outlet> GetByIdAsync(Guid outletId, CancellationToken cancellationToken)
    {
        return _mongoDBView.FirstOrDefaultAsync(
            outlet => outlet.Id == outletId,
            cancellationToken);
    }

    /// <summary>
    /// Selects outlets whose Id occurs in outletIds; an empty list matches none.
    /// </summary>
    public Task<IReadOnlyList<Outlet>> GetListByIdsAsync(List<Guid> outletIds, CancellationToken cancellationToken)
    {
        return _mongoDBView.ToListAsync(
            outlet => outletIds.Any(id => id == outlet.Id),
            cancellationToken);
    }
}
