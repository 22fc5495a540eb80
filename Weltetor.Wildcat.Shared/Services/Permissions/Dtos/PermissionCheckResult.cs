namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

/// <summary>The user who passed and the tenant user that granted it (null for a global admin or when not through a tenant user).</summary>
public record PermissionCheckResult(PermissionUser PermissionUser, PermissionTenantUser? PermissionTenantUser);
