using Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

namespace Weltetor.Wildcat.Shared.Services.Permissions;

public interface IPermissionService
{
    /// <summary>Checks that the signed-in user, or else the user of the command's PIN, holds the permission at the command's outlet.</summary>
    Task<PermissionCheckResult> CheckPinPermissionAsync(IPinPermission command, Guid permissionId, string? errorMessage, CancellationToken cancellationToken);
}
