/*
 * Declares the read contract for outlets: existence checks, fetching one outlet by id, and
 * fetching several by a list of ids.
 */
using Weltetor.Wildcat.MongoDb.Abstractions;
using Weltetor.Wildcat.MongoDb.Models.Outlets;
using System.Threading;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Services.Outlets;

public interface IOutletMongoDbService : IMongoDbService
{
    Task<bool> AnyAsync(Guid outletId, CancellationToken cancellationToken);
    /// <summary>
    /// This overload also requires the outlet to belong to the given tenant, so an outlet id from
    /// another tenant gives false.
    /// </summary>
    Task<bool> AnyAsync(Guid tenantId, Guid outletId, CancellationToken cancellationToken);
    Task<Outlet> GetByIdAsync(Guid outletId, CancellationToken cancellationToken);
    Task<IReadOnlyList<Outlet>> GetListByIdsAsync(List<Guid> outletIds, CancellationToken cancellationToken);
}
