/*
 * Pin is value 0, so it is also the default AuthenticationType of PermissionUserAuthentication.
 */
namespace Weltetor.Wildcat.Shared.Authentication.Enums;

public enum AuthenticationTypes
{
    Pin
}
