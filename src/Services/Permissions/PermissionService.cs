/*
 * Decides whether the calling user, or else a user found by a PIN override, holds a given
 * permission at the command's outlet. CheckPinPermissionAsync resolves the caller's id and loads
 * that user along with the matching outlet. It then passes each candidate to CheckPermission and
 * returns the first user that passes, together with the tenant user that qualified it, if any.
 * Every path without a qualifying user ends in the same BadRequestException.
 */
using Weltetor.Wildcat.Shared.Exceptions;
using Weltetor.Wildcat.Shared.Services.Permissions;
using Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

namespace Weltetor.Wildcat.MongoDb.Services.Permissions;

public class PermissionService : IPermissionService
{
    private readonly IUserIdProvider _userIdProvider;
    private readonly IPermissionUserProvider _permissionUserProvider;
    public PermissionService(IUserIdProvider userIdProvider, IPermissionUserProvider permissionUserProvider)
    {
        _userIdProvider = userIdProvider;
        _permissionUserProvider = permissionUserProvider;
    }

    public async Task<PermissionCheckResult> CheckPinPermissionAsync(IPinPermission command, Guid permissionId,
        string? errorMessage, CancellationToken cancellationToken)
    {
        // A null or empty provider id skips all checks and goes straight to the exception.
        var providerUserId = await _userIdProvider.GetProviderUserIdAsync(cancellationToken);

        if (!string.IsNullOrEmpty(providerUserId))
        {
            var permissionUser = await _permissionUserProvider.GetPermissionUserByIdAsync(providerUserId, command.OutletId, cancellationToken);
            // The outlet comes from the caller's own outlets, so the PIN override is tried only
            // when the caller is linked to the command's outlet.
            var outlet = permissionUser?.Outlets.FirstOrDefault(i => i.Id == command.OutletId);

            if (CheckPermission(permissionUser, outlet, permissionId, out var permissionTenantUser))
            {
                // The null-forgiving operator holds because CheckPermission returns true only for
                // a non-null user. For an admin, permissionTenantUser is null.
                return new PermissionCheckResult(permissionUser!, permissionTenantUser);
            }

            if (!string.IsNullOrEmpty(command.PinOverride) && outlet != null)
            {
                // Candidates are scoped to the outlet's tenant and outlet, and the first one in
                // returned order that passes wins.
                var permissionUsers = await _permissionUserProvider.GetPermissionUsersByPinAsync(
                    command.PinOverride, outlet!.TenantId, outlet.Id, cancellationToken);

                foreach (var enumeratedPermissionUser in permissionUsers)
                {
                    if (CheckPermission(enumeratedPermissionUser, outlet, permissionId, out permissionTenantUser))
                    {
                        return new PermissionCheckResult(enumeratedPermissionUser, permissionTenantUser);
                    }
                }
            }
        }

        throw new BadRequestException(PermissionErrorCodes.UserIsNotTenantUserForOutlet, 
            $"This user is not a tenant user for the outlet");
    }

    /// <summary>
    /// The checks run in order. A null user fails, an admin passes with no tenant user, and a
    /// missing outlet fails. Next, a tenant admin in the outlet's tenant passes. Otherwise the user
    /// needs a tenant user in that tenant that lists the outlet and one of the groups granting
    /// permissionId.
    /// </summary>
    private bool CheckPermission(PermissionUser? permissionUser, PermissionOutlet? outlet, Guid permissionId, out PermissionTenantUser? permissionTenantUser)
    {
        if (permissionUser == null)
        {
            permissionTenantUser = null;
            return false;
        }

        if (permissionUser.IsAdmin)
        {
            permissionTenantUser = null;
            return true;
        }

        if (outlet == null)
        {
            permissionTenantUser = null;
            return false;
        }

        permissionTenantUser = permissionUser.TenantUsers.FirstOrDefault(i => i.TenantId == outlet.TenantId && i.IsTenantAdmin);
        if (permissionTenantUser != null)
        {
            return true;
        }

        // Groups are taken from the user's whole list, and tenant scoping comes from the tenant
        // user check below. For example, groups G1 {P} and G2 {Q} with permissionId P give [G1].
        var permissionGroupIds = permissionUser.PermissionGroups.Where(i => i.Permissions.Contains(permissionId))
            .Select(i => i.Id)
            .ToList();

        if (permissionGroupIds.Count == 0)
        {
            return false;
        }

        permissionTenantUser = permissionUser.TenantUsers.FirstOrDefault(i => i.TenantId == outlet.TenantId
            && i.OutletIds.Contains(outlet.Id)
            && i.PermissionGroups.Any(j => permissionGroupIds.Contains(j)));

        if (permissionTenantUser != null)
        {
            return true;
        }

        return false;
    }
}
