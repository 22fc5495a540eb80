namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

/// <summary>A user's membership of a tenant: the outlets it lists and the permission groups it holds.</summary>
public record PermissionTenantUser(Guid TenantId, bool IsTenantAdmin, IReadOnlyCollection<Guid> OutletIds,
    IReadOnlyCollection<PermissionGroup> PermissionGroups);
