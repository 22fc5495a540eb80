namespace Weltetor.Wildcat.Shared.Services.Permissions.Dtos;

public class PermissionUserAuthentication
{
}
