using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

/// <summary>A permission group; a tenant user's entries carry only Id and OutletId.</summary>
public record PermissionGroup(Guid Id, Guid? OutletId, Guid TenantId, string Name, PermissionGroupTypes Type, IReadOnlyCollection<Guid> Permissions)
{
    /// <summary>A group stands for its id where group ids are compared.</summary>
    public static implicit operator Guid(PermissionGroup permissionGroup) => permissionGroup.Id;
}
