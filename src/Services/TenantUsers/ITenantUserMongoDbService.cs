using Weltetor.Wildcat.MongoDb.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace Weltetor.Wildcat.MongoDb.Services.TenantUsers;

public interface ITenantUserMongoDbService : IMongoDbService
{
    /// <summary>
    /// Reports whether a tenant user with this id exists.
    /// </summary>
    Task<bool> AnyAsync(Guid tenantUserId, CancellationToken cancellationToken);
}
