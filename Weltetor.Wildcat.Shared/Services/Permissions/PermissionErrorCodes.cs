/*
 * Error code constants whose values equal their own names through nameof.
 */
namespace Weltetor.Wildcat.Shared.Services.Permissions;

public static class PermissionErrorCodes
{
    public const string UserIsNotTenantUserForOutlet = nameof(UserIsNotTenantUserForOutlet);
}
