/*
 * Member-less marker, implemented by PermissionUser, IArchiveModel and MpsGiftCardIntegration.
 */
namespace Weltetor.Wildcat.Shared.Dtos;

public interface IDto
{
}
