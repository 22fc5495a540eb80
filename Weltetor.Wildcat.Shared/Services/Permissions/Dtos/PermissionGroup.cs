using Weltetor.Wildcat.Shared.Enums;

namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

/// <summary>A permission group; a tenant user's entries carry only Id and OutletId, hence the defaults.</summary>
public record PermissionGroup(Guid Id, Guid? OutletId = null, Guid TenantId = default, string Name = "",
    PermissionGroupTypes Type = default, IReadOnlyCollection<Guid> Permissions = null!)
{
    /// <summary>A group stands for its id where group ids are compared.</summary>
    public static implicit operator Guid(PermissionGroup permissionGroup) => permissionGroup.Id;
}
