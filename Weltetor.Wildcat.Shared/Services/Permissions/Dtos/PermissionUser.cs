/*
 * A user as permission checks see it: IPermissionUserProvider returns it by provider id or by PIN,
 * and PermissionCheckResult pairs it with the PermissionTenantUser that granted access. The
 * constructor stores each argument as given, collections by reference. A collection that its
 * creator changes later therefore shows the change through these properties.
 */
using Weltetor.Wildcat.Shared.Dtos;
using Weltetor.Wildcat.Shared.ValueObjects;

namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

public class PermissionUser : IDto
{
    public PermissionUser(Guid identityUserId, IReadOnlyCollection<PermissionUserAuthentication> authentications, PersonalName name, string email,
        bool isAdmin, IReadOnlyCollection<PermissionTenantUser> tenantUsers, IReadOnlyCollection<PermissionOutlet> outlets,
        IReadOnlyCollection<PermissionGroup> permissionGroups)
    {
        IdentityUserId = identityUserId;
        Authentications = authentications;
        Name = name;
        Email = email;
        IsAdmin = isAdmin;
        TenantUsers = tenantUsers;
        Outlets = outlets;
        PermissionGroups = permissionGroups;
    }

    public Guid IdentityUserId { get; }
    public IReadOnlyCollection<PermissionUserAuthentication> Authentications { get; }
    public PersonalName Name { get; }
    public string Email { get; }
    public bool IsAdmin { get; }
    public IReadOnlyCollection<PermissionTenantUser> TenantUsers { get; }
    public IReadOnlyCollection<PermissionOutlet> Outlets { get; }
    public IReadOnlyCollection<PermissionGroup> PermissionGroups { get; }
}
