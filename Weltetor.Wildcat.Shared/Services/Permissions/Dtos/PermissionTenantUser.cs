namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

/// <summary>A user's membership of a tenant: the outlets it lists, the permission groups it holds and its credentials.</summary>
public record PermissionTenantUser(Guid TenantId, bool IsTenantAdmin, IReadOnlyCollection<Guid> OutletIds,
    IReadOnlyCollection<PermissionGroup> PermissionGroups, IReadOnlyCollection<PermissionUserAuthentication> Authentications = null!);
