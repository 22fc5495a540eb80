/*
 * Two lookups for permission checks: one user by provider id and outlet, which may be null, or a
 * sequence of users by PIN, tenant and outlet.
 */
using Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

namespace Weltetor.Wildcat.Shared.Services.Permissions;

public interface IPermissionUserProvider
{
    Task<PermissionUser?> GetPermissionUserByIdAsync(string providerUserId, Guid outletId, CancellationToken cancellationToken);
    Task<IEnumerable<PermissionUser>> GetPermissionUsersByPinAsync(string pin, Guid tenantId, Guid outletId, CancellationToken cancellationToken);
}
