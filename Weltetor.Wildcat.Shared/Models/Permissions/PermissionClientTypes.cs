/*
 * No named values are declared; the default instance holds 0.
 */
namespace Weltetor.Wildcat.Shared.Models.Permissions;

public enum PermissionClientTypes
{
}
